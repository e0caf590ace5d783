/*
 * Drives the buttons of the main menu, the in-game menu, the settings, save and load lists and the
 * debug cheats; its public methods are wired as click or value-change handlers on the buttons that
 * carry it. Awake caches the Manager object's General, ManageUI and ManageContent components, plus
 * the button's own child texts, image and lock overlay. Methods that open a menu destroy and
 * re-instantiate prefab buttons under ManageUI containers, give each copy its data (an index nr, a
 * Race, GameMode, MonsterHuntType or file name), and call its Refresh...Button to show whether it
 * is locked. Option groups share a Unity tag: selecting one colours every same-tag object white
 * and itself green, and the Refresh...Activity methods recolour a group from General's current
 * settings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class MainMenuButtons : MonoBehaviour
{
    private GameObject manager;
    private General general;
    private ManageUI manageUI;
    private ManageContent manageContent;
    private Image image;

    /// <summary>
    /// Filled in Awake from a child named "Image" when one exists, so an Inspector assignment is
    /// replaced whenever that child is present.
    /// </summary>
    public Image imageObjectImage; //Optional Image
    private GameObject imageObject;

    /// <summary>
    /// Any value above zero makes CustomMouseEnter, CustomMouseDown, LoadGame and
    /// LoadReplayFromMainMenu return early; Awake resets it to 0, and UpdateWithUnlockedItemData
    /// sets it to 1.
    /// </summary>
    public int disabled;
    public int initiallyActive; //not used

    /// <summary>
    /// Index whose meaning depends on the button's group: a difficulty, AI difficulty or map size
    /// list index, a player count for the AI number options, or ten times a UI scale factor for UI
    /// scale options.
    /// </summary>
    public int nr;

    /// <summary>
    /// Shown by Update after the pointer has rested on the button long enough; the Refresh...Button
    /// methods overwrite it with a description or an unlock requirement.
    /// </summary>
    public string tipText;
    /// <summary>
    /// Sum of general.dTime while the pointer stays inside the button; reset to 0 as soon as it
    /// leaves.
    /// </summary>
    private float mouseOverDuration;
    private RectTransform rectTransform;
    /// <summary>
    /// Holds a save file name with its extension for save and load list entries, and a localization
    /// name for the language entries; an empty value marks the button that saves under a newly
    /// typed name.
    /// </summary>
    public string associatedFname; //with files, which this button is related to

    public Button button;
    private GameObject textObject;
    private GameObject textShadowObject;
    public Text text;
    public Text textShadow;

    public MonsterHuntType monsterHuntType;
    public GameObject lockedOverLay;

    public Race race;
    public GameMode gameMode;

    public UnlockedItemData unlockedItemData;

    public int isPrimary;

    private Slider slider;
    private Toggle toggle;

    /// <summary>
    /// Any value above zero stops the 1.05 hover enlargement in Update, though leaving the button
    /// still resets the scale to one.
    /// </summary>
    public int noHoverScale;

    public GameObject textIconGroup;
    public Text textIconText;
    public Text textIconTextShadow;

    public int onlyDebug; //This button is only usable in debug mode

    private void Awake ()
    {
    	// Every button looks up the same object named "Manager" and takes its shared components,
    	// so all instances read and write one General state.
    	manager = GameObject.Find("Manager");
    	general = manager.GetComponent<General>();
        manageUI = manager.GetComponent<ManageUI>();
        manageContent = manager.GetComponent<ManageContent>();
        if (manageContent == null)
        {
            Debug.Log("Managecontet null");
        }
        image = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();
        button = GetComponent<Button>();
        slider = GetComponent<Slider>();
        toggle = GetComponent<Toggle>();
        // Child names are fixed: "Text" is the label, "Text (1)" its shadow copy; missing children
        // leave the fields as they were.
        Transform t = transform.Find("Text");
        if (t) { textObject = t.gameObject;}
        if (textObject){text = textObject.GetComponent<Text>();}
        t = transform.Find("Text (1)");
        if (t) { textShadowObject = t.gameObject; }
        if (textShadowObject) { textShadow = textShadowObject.GetComponent<Text>(); }
        // Resets any Inspector value, so a button starts enabled until UpdateWithUnlockedItemData
        // marks it.
        disabled = 0;
        mouseOverDuration = 0;
        if (manageUI == null)
        {
            Debug.LogError("Managui null in awake");
        }

        // The optional icon child "Image"; race avatars are expected to have one, hence the
        // warning below.
        t = transform.Find("Image");
        if (t != null)
        {
            imageObject = t.gameObject;
            if (imageObject != null)
            {
                imageObjectImage = imageObject.GetComponent<Image>();
                if (imageObjectImage == null)
                {
                    Debug.LogWarning("Imageobject not null but imageobjectimage null!");
                }
            }
        }
        if (transform.tag == "RaceAvatar" && imageObjectImage == null)
        {
            Debug.LogWarning("Raceavatar imageobjectimage null");
        }


        // The lock overlay is found by name here and toggled by the Refresh...Button methods;
        // RefreshMapSizeButton is the only one that checks it for null.
        t = transform.Find("LockedOverLay");
        if (t != null) { lockedOverLay = t.gameObject; }


        //Find stuff for the achivement texts

        Transform tx = transform.Find("TextIconGroup");
        if (tx != null)
        {
            textIconGroup = tx.gameObject;
            textIconText = tx.Find("Text").GetComponent<Text>();
            textIconTextShadow = tx.Find("Text (1)").GetComponent<Text>();
        }
    }

    /// <summary>
    /// Hover handling done by hand rather than through pointer events: it rebuilds the button's
    /// rectangle each frame and tests the mouse position against it.
    /// </summary>
    private void Update()
    {
        Vector3 scale = transform.lossyScale;
        // Rectangle origin is the pivot position plus the scaled local rect offset. Example:
        // position x 400, rect x -50, width 100, lossy scale 1 gives a rect from x 350 to 450.
        Rect rect = new Rect(transform.position.x + scale.x * rectTransform.rect.x,
            transform.position.y + scale.y * rectTransform.rect.y,
            scale.x * rectTransform.rect.width, scale.y * rectTransform.rect.height);
        // Only a Button whose interactable flag is false blocks hovering; a Button with enabled
        // false (as locked entries get) still scales and still shows its unlock tooltip.
        int active = 1;
        if (button != null)
        {
            if (button.interactable == false)
            {
                active = 0;
            }
        }

        // Sliders are skipped so dragging a slider never rescales it.
        if (slider == null && active > 0)
        {
            if (rect.Contains(Input.mousePosition) == true)
            {

                mouseOverDuration += general.dTime;
                if (noHoverScale <= 0)
                {
                    transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
                }
                // The tooltip appears once the accumulated general.dTime reaches 100, and is
                // requested again on every later frame while the pointer stays inside.
                if (tipText != string.Empty && mouseOverDuration >= 100f)
                {
                    manageUI.ShowToolTip(rect.x, rect.y, tipText);
                }

            }
            else
            {
                // Leaving the rect restarts the tooltip delay and drops any hover scale, including
                // the smaller one set by CustomMouseEnter.
                mouseOverDuration = 0;
                transform.localScale = Vector3.one;
            }
        }

    }

    /// <summary>
    /// Event-trigger alternative to the Update hover: gives a 1.03 enlargement unless the button is
    /// disabled, non-interactable or a slider.
    /// </summary>
    public void CustomMouseEnter()
    {
        if (disabled > 0) { return; }
        if (button != null && button.interactable == false) { return; }
        if (slider != null) { return; }
        transform.localScale = new Vector3(1.03f, 1.03f, 1.03f);
    }

    /// <summary>
    /// Plays the click sound on press. It checks the Button component's enabled flag, which the
    /// Refresh...Button methods switch off for locked entries, so locked entries stay silent.
    /// </summary>
    public void CustomMouseDown()
    {
        if (disabled > 0) { return; }
        if (button.enabled == false) { return; }
        general.manageSound.PlaySound(general.manageSound.clickSound, -1f, 0);
    }

   

    /// <summary>
    /// White marks an unselected option; SetActiveVisual's green marks the selected one.
    /// </summary>
    public void SetPassiveVisual()
    {
        image.color = Color.white;
    }

    public void SetActiveVisual()
    {
        image.color = manageUI.colorHappyGreen;
    }

    public void SetSameTagObjectsPassive()
    {
        SetTagObjectsPassive(tag);
    }

    /// <summary>
    /// Every object carrying the given tag is expected to have this component. Callers clear the
    /// group first and then call SetActiveVisual on themselves, otherwise their own green would be
    /// overwritten with white.
    /// </summary>
    public void SetTagObjectsPassive(string ttag)
    {
        List<GameObject> ts = new List<GameObject>(GameObject.FindGameObjectsWithTag(ttag));
        foreach (GameObject g in ts)
        {
            MainMenuButtons m = g.GetComponent<MainMenuButtons>();
            m.SetPassiveVisual();
        }
    }

    /// <summary>
    /// Opens the game mode step of a new game: rebuilds one button per ManageContent game mode,
    /// then hides the other new-game panels and marks the current mode.
    /// </summary>
    public void NewGameGameMode()
    {
        //populate gamemode content
        foreach (Transform child in manageUI.gameModeButtons.transform)
        {
            // Destroy only takes effect at the end of the frame, so the old buttons still exist
            // for the rest of this call and are recoloured together with the new ones by
            // RefreshGameModeButtonsActivity.
            Destroy(child.gameObject);
        }

        for (int i = 0; i < manageContent.gameModes.Count; i++)
        {
            // Instantiating an active prefab runs its Awake at once, so the new copy's text,
            // button and overlay fields are ready before its data is set and RefreshGameModeButton
            // runs.
            GameObject newButton = Instantiate(manageUI.gameModeButtonPref, Vector2.zero, Quaternion.identity);
            newButton.transform.SetParent(manageUI.gameModeButtons.transform);
            MainMenuButtons but = newButton.GetComponent<MainMenuButtons>();
            but.gameMode = manageContent.gameModes[i];
            but.RefreshGameModeButton();
        }
        general.isInMainMenu = 1;
        manageUI.newGameGameModeMenu.SetActive(true);
        manageUI.newGameRacesMenu.SetActive(false);
        manageUI.SetStartMenuAndLogoActive(false);
        manageUI.newGameMonsterHuntMenu.SetActive(false);
        manageUI.newGameFullConquestMenu.SetActive(false);
        manageUI.newGameSkirmishMenu.SetActive(false);
        manageUI.menuBackImage.SetActive(true);
        // Marks the current mode before recolouring, so the button matching general.gameMode ends
        // up green.
        manageUI.ActivateGameMode(general.gameMode);
        RefreshGameModeButtonsActivity();
        manageUI.UpdateRaceAvatars();
        general.isNetworkGame = 0;
    }

    /// <summary>
    /// Opens the race step: rebuilds race buttons for races the player may pick, hides every other
    /// new-game or post-game panel, and marks general.selectedRace.
    /// </summary>
    public void NewGameRaces()
    {
        // The build number stays visible only in debug mode; BackToMainMenuStart turns it back on.
        if (general.debugModeCE <= 0)
        {
            manageUI.buildNumberGroup.SetActive(false);
        }
        //Destroy old
        foreach (Transform child in manageUI.raceButtons.transform)
        {
            Destroy(child.gameObject);
        }


        //Add new
        for (int i = 0; i < manageContent.races.Count; i++)
        {
            // Races with selectableByPlayer of 0 or below get no button at all, unlike locked
            // races, which get a locked button.
            if (manageContent.races[i].selectableByPlayer <= 0) { continue; }
            GameObject newButton = Instantiate(manageUI.raceButtonPref, Vector2.zero, Quaternion.identity);
            newButton.transform.SetParent(manageUI.raceButtons.transform);
            MainMenuButtons but = newButton.GetComponent<MainMenuButtons>();
            but.race = manageContent.races[i];
            but.RefreshRaceButton();
        }
        manageUI.ActivateRace(general.selectedRace);
        general.isInMainMenu = 1;
        manageUI.newGameRacesMenu.SetActive(true);

        manageUI.SetStartMenuAndLogoActive(false);
        manageUI.statsMenu.SetActive(false);
        manageUI.newGameGameModeMenu.SetActive(false);
        manageUI.newGameMonsterHuntMenu.SetActive(false);
        manageUI.newGameFullConquestMenu.SetActive(false);
        manageUI.newGameSkirmishMenu.SetActive(false);
        manageUI.treasureMenu.SetActive(false);
        manageUI.unlockedMenu.SetActive(false);
        manageUI.menuBackImage.SetActive(true);
        general.isNetworkGame = 0;
        RefreshRaceButtonsActivity();
        manageUI.ShowHideLockUnlockOptions(manageUI.newGameRacesMenu);
    }

    /// <summary>
    /// Reached from the end-of-level screen, so it only swaps the stats panel for the game mode
    /// panel without rebuilding its buttons.
    /// </summary>
    public void NewGameGameModeFromLevelFinishedScreen()
    {
        manageUI.newGameGameModeMenu.SetActive(true);
        manageUI.statsMenu.SetActive(false);
        manageUI.menuBackImage.SetActive(true);
    }


    /// <summary>
    /// Routes by the id of the chosen game mode: id 1 opens full conquest, id 2 opens the skirmish
    /// against computer players, and any other id opens monster hunt.
    /// </summary>
    public void NewGameFromGameMode()
    {
        switch (general.gameMode.id)
        {
            case 1:
                NewGameFullConquest();
                break;
            case 2:
                NewGameComputers();
                break;
            default:
                NewGameMonsterHunt();
                break;
        }
    }


    /// <summary>
    /// Sets up a single-player game in which the boss must die, opens its panel preselecting the
    /// last unlocked hunt, and rebuilds the difficulty and monster buttons before recolouring each
    /// group.
    /// </summary>
    private void NewGameMonsterHunt()
    {
        general.victoryCondition = 0; //Boss monster has to be killed
        general.activePlayersNr = 1; //singleplayer
        general.RefreshPlayersNr();
        general.isInMainMenu = 1;
        manageUI.newGameGameModeMenu.SetActive(false);
        manageUI.newGameMonsterHuntMenu.SetActive(true);
        manageUI.ActivateMonsterHuntType(general.GetLastUnlockedMonsterHunt());
        manageUI.UpdateRaceAvatars();
        manageUI.ShowHideLockUnlockOptions(manageUI.newGameMonsterHuntMenu);

        //populate difficulty content
        if (manageUI.difficultyButtonsMonsterhunt != null)
        {
            foreach (Transform child in manageUI.difficultyButtonsMonsterhunt.transform)
            {
                Destroy(child.gameObject);
            }
        }

        // One difficulty button per name; each copy's nr is its index into the parallel difficulty
        // lists read by RefreshDifficultyButton.
        for (int i = 0; i<general.difficultyLevelNames.Count; i++)
        {
            GameObject newButton = Instantiate(manageUI.difficultyButtonPref, Vector2.zero, Quaternion.identity);
            // Unlike the destroy loop above, this loop does not check difficultyButtonsMonsterhunt
            // for null, so the container must exist for the panel to be built.
            newButton.transform.SetParent(manageUI.difficultyButtonsMonsterhunt.transform);
            MainMenuButtons but = newButton.GetComponent<MainMenuButtons>();
            but.nr = i;
            but.RefreshDifficultyButton();
        }

        foreach (Transform child in manageUI.monsterButtons.transform)
        {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < manageContent.monsterHuntTypes.Count; i++)
        {
            GameObject newButton = Instantiate(manageUI.monsterButtonPref, Vector2.zero, Quaternion.identity);
            newButton.transform.SetParent(manageUI.monsterButtons.transform);
            MainMenuButtons but = newButton.GetComponent<MainMenuButtons>();
            but.monsterHuntType = manageContent.monsterHuntTypes[i];
            but.RefreshMonsterButton();
        }

        // Recolours after all copies exist so the tag searches find them;
        // RefreshSizeButtonsActivity also reaches any map size buttons of other panels still in
        // the scene.
        RefreshAllDifficultyButtonsActivity();
        RefreshSizeButtonsActivity();
        RefreshMonsterButtonsActivity();
    }

    /// <summary>
    /// Sets up a single-player game won by controlling the whole map, and rebuilds its difficulty
    /// and map size buttons.
    /// </summary>
    private void NewGameFullConquest()
    {
        general.victoryCondition = 1; //Map has to be fully controlled
        general.activePlayersNr = 1; //singleplayer
        general.RefreshPlayersNr();
        general.isInMainMenu = 1;
        manageUI.newGameGameModeMenu.SetActive(false);
        manageUI.newGameFullConquestMenu.SetActive(true);
        manageUI.UpdateRaceAvatars();
        manageUI.ShowHideLockUnlockOptions(manageUI.newGameFullConquestMenu);

        //populate difficulty content
        if (manageUI.difficultyButtonsFullConquest != null)
        {
            foreach (Transform child in manageUI.difficultyButtonsFullConquest.transform)
            {
                Destroy(child.gameObject);
            }
        }

        for (int i = 0; i < general.difficultyLevelNames.Count; i++)
        {
            GameObject newButton = Instantiate(manageUI.difficultyButtonPref, Vector2.zero, Quaternion.identity);
            newButton.transform.SetParent(manageUI.difficultyButtonsFullConquest.transform);
            MainMenuButtons but = newButton.GetComponent<MainMenuButtons>();
            but.nr = i;
            but.RefreshDifficultyButton();
        }

        //populate mapsize content
        if (manageUI.mapSizeButtonsFullConquest != null)
        {
            foreach (Transform child in manageUI.mapSizeButtonsFullConquest.transform)
            {
                Destroy(child.gameObject);
            }
        }
        // One map size button per name; nr indexes mapSizeNames, mapSizeLocked, the description
        // lists and mapSizeSizes.
        for (int i = 0; i < general.mapSizeNames.Count; i++)
        {
            GameObject newButton = Instantiate(manageUI.mapSizeButtonPref, Vector2.zero, Quaternion.identity);
            newButton.transform.SetParent(manageUI.mapSizeButtonsFullConquest.transform);
            MainMenuButtons but = newButton.GetComponent<MainMenuButtons>();
            but.nr = i;
            but.RefreshMapSizeButton();
        }


        RefreshAllDifficultyButtonsActivity();
        RefreshSizeButtonsActivity();
    }
    /// <summary>
    /// Sets up the game against computer players: map difficulty defaults to index 1 of
    /// difficultyLevelMultipliers, and the player count is at least 2. Example: a default of 1
    /// becomes 2, a default of 4 stays 4.
    /// </summary>
    private void NewGameComputers()
    {
        general.difficulty = general.difficultyLevelMultipliers[1]; //normal difficulty
        general.activePlayersNr = Mathf.Max(2,general.defaultActivePlayersNr); //computer game with one human and one AI 
        general.RefreshPlayersNr();
        general.isInMainMenu = 1;
        manageUI.newGameGameModeMenu.SetActive(false);
        manageUI.newGameSkirmishMenu.SetActive(true);
        manageUI.ShowHideLockUnlockOptions(manageUI.newGameSkirmishMenu);

        //populate difficulty content
        if (manageUI.aiDifficultyButtons != null)
        {
            foreach (Transform child in manageUI.aiDifficultyButtons.transform)
            {
                Destroy(child.gameObject);
            }
        }

        // AI difficulty buttons use the separate aiDifficulty lists, and the map size buttons
        // below go into mapSizeButtonsAI rather than the conquest container.
        for(int i = 0; i < general.aiDifficultyLevelNames.Count; i++)
        {
            GameObject newButton = Instantiate(manageUI.aiDifficultyButtonPref, Vector2.zero, Quaternion.identity);
            newButton.transform.SetParent(manageUI.aiDifficultyButtons.transform);
            MainMenuButtons but = newButton.GetComponent<MainMenuButtons>();
            but.nr = i;
            but.RefreshAIDifficultyButton();
        }

        //populate mapsize content
        if (manageUI.mapSizeButtonsAI != null)
        {
            foreach (Transform child in manageUI.mapSizeButtonsAI.transform)
            {
                Destroy(child.gameObject);
            }
        }
        for (int i = 0; i < general.mapSizeNames.Count; i++)
        {
            GameObject newButton = Instantiate(manageUI.mapSizeButtonPref, Vector2.zero, Quaternion.identity);
            newButton.transform.SetParent(manageUI.mapSizeButtonsAI.transform);
            MainMenuButtons but = newButton.GetComponent<MainMenuButtons>();
            but.nr = i;
            but.RefreshMapSizeButton();
        }

        RefreshAiDifficultyButtonsActivity();
        RefreshSizeButtonsActivity();
        RefreshAiNumberButtonsActivity();
        manageUI.UpdateRaceAvatars();
    }

    /// <summary>
    /// Opens the first multiplayer step with index-1 difficulty and the default player count, and
    /// shows the network manager and its log.
    /// </summary>
    public void NewGameGameModeMultiplayer()
    {
        general.isInMainMenu = 1;
        manageUI.multiStep1Menu.SetActive(true);
        manageUI.SetStartMenuAndLogoActive(false);
        manageUI.menuBackImage.SetActive(true);
        general.difficulty = general.difficultyLevelMultipliers[1];
        general.activePlayersNr = general.defaultActivePlayersNr;
        general.RefreshPlayersNr();
        general.isInMainMenu = 1;
        RefreshSizeButtonsActivity();
        RefreshSeedSettingField();
        general.net.ShowNetworkManagerHud();
        general.net.ShowLogScrollView();
    }

    /// <summary>
    /// Starts a replay straight from the main menu with four active players, leaving menu state
    /// before the replay loads.
    /// </summary>
    public void LoadReplayFromMainMenu()
    {
        if (disabled > 0) { return; }
        general.isInMainMenu = 0;
        general.activePlayersNr = 4; //Override gamemode's maxplayers
        general.RefreshPlayersNr();
        if (manageUI.introText != null) { manageUI.introText.SetActive(false); }
        general.manageReplays.LoadReplay();
    }

    /// <summary>
    /// Opens settings from either the main menu or the in-game menu and copies the stored settings
    /// into the controls before showing them.
    /// </summary>
    public void SettingsFromMainOrIngameMenu()
    {
        manageUI.settingsMenu.SetActive(true);
        manageUI.SetStartMenuAndLogoActive(false);
        manageUI.inGameMenu.SetActive(false);
        if (general.isInMainMenu == 1)
        {
            manageUI.menuBackImage.SetActive(true);
        }
        else
        {
            manageUI.menuBackDarken.SetActive(true);
        }

        // Assigning a slider's value or a toggle's isOn runs its change listeners, which the
        // Toggle... handlers below ignore while general.ignoreToggleActions is 1.
        manageUI.soundSlider.value = general.soundSetting / 10;
        manageUI.musicSlider.value = general.musicSetting / 10;
        manageUI.scrollSpeedSlider.value = manageUI.cameraMoves.scrollSpeed;
        manageUI.zoomSpeedSlider.value = manageUI.cameraMoves.zoomSpeed;

        //Check for debug mode
        if (Input.GetKey (KeyCode.Z) && Input.GetKey (KeyCode.X) && Input.GetKey (KeyCode.B) 
            && !Input.GetKey (KeyCode.C) && !Input.GetKey (KeyCode.V) && !Input.GetKey (KeyCode.LeftControl))
        {
            if (general.debugModeCE <= 0)
            {
                general.debugModeCE = 1;
            }else
            {
                general.debugModeCE = 0;
            }
            Debug.LogWarning("Debug mode set: "+ general.debugModeCE); //Only active on this session of the game
            if (general.loadSounds > 0 && general.soundSetting > 0)
            {
                general.manageSound.PlaySoundOnScreen(general.manageSound.circleGetSound,  general.manageSound.circleGetSound.volume,0,0 );
            }
        }

        // Any edge scroll value other than 0 shows the toggle as on; only a full screen value of
        // exactly 1 shows that toggle as on.
        if (general.edgeScrollSetting == 0) { manageUI.edgeScrollToggle.isOn = false; } else { manageUI.edgeScrollToggle.isOn = true; }

        RefreshUIScaleButtonsActivity();

        if (general.fullScreenSetting == 1)
        {
            manageUI.fullScreenToggle.isOn = true;
        }else
        {
            manageUI.fullScreenToggle.isOn = false;
        }

        List<GameObject> ts = new List<GameObject>(GameObject.FindGameObjectsWithTag("UIScaleOption"));
       
        // In the main menu, UI scale options above 1.0 (nr over 10) are blocked when the screen is
        // under 1080 pixels tall. Example: nr 12 on a 900 pixel screen is disabled, nr 10 stays
        // enabled. During a game every scale option is disabled and its tooltip is set to the
        // localized explanation.
        if (general.isInMainMenu > 0)
        {
            foreach (GameObject g in ts)
            {
                if (Screen.height < 1080 && g.GetComponent<MainMenuButtons>().nr > 10)
                {
                    //Don't let me switch to bigger UI scale
                    g.GetComponent<Button>().interactable = false;
                }
                else
                {
                    g.GetComponent<Button>().interactable = true;
                }
                g.GetComponent<MainMenuButtons>().tipText = string.Empty;
            }
        }
        else
        {
            foreach (GameObject g in ts)
            {
                g.GetComponent<MainMenuButtons>().tipText = general.localizationManager.dictionary["option_disabled_during_game"];
                g.GetComponent<Button>().interactable = false; //Can't adjust UI scale outside of main menu
            }
        }
    }

    public void ShowCreditsMenu()
    {
        manageUI.creditsMenu.SetActive(true);
        manageUI.SetStartMenuAndLogoActive(false);
    }


    /// <summary>
    /// Lists every save file as a load button under loadGameContent, replacing the entries shown
    /// before.
    /// </summary>
    public void LoadGameFromMainOrIngameMenu()
    {
        manageUI.loadGameMenu.SetActive(true);
        manageUI.SetStartMenuAndLogoActive(false);
        manageUI.inGameMenu.SetActive(false);
        if (general.isInMainMenu == 1)
        {
            manageUI.menuBackImage.SetActive(true);
        }
        else
        {
            manageUI.menuBackDarken.SetActive(true);
        }
        //Delete old option-entries from UI
        foreach (Transform child in manageUI.loadGameContent.transform)
        {
            Destroy(child.gameObject);
        }

        general.saving.GetListOfSaveGames();
        int saveFileCount = general.saving.saveFileInfos.GetLength(0);
        for (int s = 0; s < saveFileCount; s++)
        {
            GameObject newButtonObject = Instantiate(manageUI.loadThisGamePrefab, Vector2.zero, Quaternion.identity);
            newButtonObject.transform.SetParent(manageUI.loadGameContent.transform);
            MainMenuButtons butt = newButtonObject.GetComponent<MainMenuButtons>();
            // The full file name, extension included, is kept for LoadGame to build the path from.
            butt.associatedFname = general.saving.saveFileInfos[s].Name;
            if (butt.text != null && butt.textShadow != null)
            {
                string c = general.saving.saveFileInfos[s].Name;
                // Drops the last four characters for display. Example: "castle run.sav" shows as
                // "castle run".
                c = c.Substring(0, c.Length - 4);
                butt.text.text = c;
                butt.textShadow.text = butt.text.text;
            }
            else
            {
                Debug.LogWarning("Load option doesnt have texts");
            }
        }
        RectTransform rtransform = manageUI.loadGameContent.GetComponent<RectTransform>();
        // Each entry gets 45 units of list height, so six files make the scroll content 270 tall.
        rtransform.sizeDelta = new Vector2(0, saveFileCount * 45);
    }

    

    public void RestartLevel()
    {
        general.RestartLevel();
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    /// <summary>
    /// Pauses before showing the menu; ContinueGame reverses both steps.
    /// </summary>
    public void ShowIngameMenu()
    {
        general.Pause();
        manageUI.ShowInGameMenu();
    }

    public void ContinueGame()
    {
        general.UnPause();
        manageUI.HideAllMenus();

    }

    /// <summary>
    /// Opens the save panel with one overwrite button per existing file, and proposes a new file
    /// name built from game mode, difficulty and map size.
    /// </summary>
    public void SaveGame()
    {

        manageUI.saveGameMenu.SetActive(true);
        manageUI.inGameMenu.SetActive(false);
        manageUI.menuBackDarken.SetActive(true);

        //Delete old option-entries from UI
        foreach (Transform child in manageUI.saveGameContent.transform)
        {
            Destroy(child.gameObject);
        }

        general.saving.GetListOfSaveGames();
        int saveFileCount = general.saving.saveFileInfos.GetLength(0);
        for (int s = 0; s < saveFileCount; s++)
        {
            GameObject newButtonObject = Instantiate(manageUI.saveToThisFilePrefab, Vector2.zero, Quaternion.identity);
            newButtonObject.transform.SetParent(manageUI.saveGameContent.transform);
            MainMenuButtons butt = newButtonObject.GetComponent<MainMenuButtons>();
            butt.associatedFname = general.saving.saveFileInfos[s].Name;
            if (butt.text != null && butt.textShadow != null)
            {
                string c = general.saving.saveFileInfos[s].Name;
                c = c.Substring(0, c.Length - 4);
                butt.text.text = c;
                butt.textShadow.text = butt.text.text;
            }
            else
            {
                Debug.LogWarning("SaveToThisFile option doesnt have texts");
            }
        }
        RectTransform rtransform = manageUI.saveGameContent.GetComponent<RectTransform>();
        rtransform.sizeDelta = new Vector2(0, saveFileCount * 45);

        //Set a default save file name    
        string fname = string.Empty;

        string diffName = manageUI.difficultyNameAtGameStart;
        // The third entry of gameModes is compared by reference; for that mode the name comes from
        // the AI difficulty chosen at game start instead of the map difficulty.
        if (general.gameMode == manageContent.gameModes[2])
        {
            diffName = manageUI.aiDifficultyNameAtGameStart;
        }
        fname += general.gameMode.name + " " + diffName + " " + general.MapSizeNameFromMultiplier(general.mapSize); //Not very unique though ...

        // Clean swaps "/" and ":" for "-", so a name such as "a/b:c" becomes "a-b-c".
        fname = Clean(fname);
        manageUI.saveFileNameInput.text = fname;
    }


    /// <summary>
    /// Handles both the new-name button (associatedFname empty) and the buttons of existing files,
    /// and asks for confirmation whenever the target file already exists.
    /// </summary>
    public void SaveGameTry()
    {
        string fname = string.Empty;
        if (associatedFname == string.Empty)
        {
            //Make a file name and start the saving if the file doesnt already exist
            fname = Clean(manageUI.saveFileNameInput.text);
            if (fname == string.Empty)
            {
                // Random.Range with integer bounds returns 0 to 99999, so an empty input becomes a
                // name like "savegame 4821.sav".
                fname = "savegame " + Mathf.RoundToInt(UnityEngine.Random.Range(0, 100000)); //If nothing was written, replace it with a random number for sure uniqueness
            }
            fname += ".sav";
        }else
        {
            //Save to existing file
            fname = associatedFname;
        }
        
        // The path is the save directory plus "/" plus the name; only File.Exists decides between
        // overwrite confirmation and saving straight away.
        string direcPlusSeperator = general.saving.saveGameDirectory + "/";
        if (System.IO.File.Exists(direcPlusSeperator + fname))
        {
            //Ask Confirmation for overwrite
            manageUI.overWriteMenu.SetActive(true);
            manageUI.saveGameMenu.SetActive(false);
            // The name is stashed in general.saving so that SaveGameActuallyAndReturn, run later
            // by the overwrite confirmation, saves to the same file.
            general.saving.fNameToSave = fname;
        }
        else
        {
            //Save to non-existing file
            general.saving.fNameToSave = fname;
            SaveGameActuallyAndReturn();
        }
    }


    /// <summary>
    /// Final save step shared by a direct save and a confirmed overwrite: it cleans the stashed
    /// name again, saves, resumes and closes every menu.
    /// </summary>
    public void SaveGameActuallyAndReturn()
    {
        string fname = general.saving.fNameToSave;
        fname = Clean(fname);
        general.saving.Save(fname);
        general.UnPause();
        manageUI.HideAllMenus();
    }


    /// <summary>
    /// From the main menu it first starts a game with four active players and the intro skipped,
    /// then loads the chosen file into it; in game it loads straight away.
    /// </summary>
    public void LoadGame()
    {
        if (disabled > 0) { return; }
        //if classconquest isn't running, load level and run with that
        if (general.isInMainMenu > 0)
        {

            general.isInMainMenu = 0;
            general.activePlayersNr = 4; //Override gamemode's maxplayers
            general.RefreshPlayersNr();
            general.noMoreIntro = 1;
            general.StartGame(1);
            if (manageUI.introText != null) { manageUI.introText.SetActive(false); }
        }

        general.StartLoading(general.saving.saveGameDirectory + "/" + associatedFname);
        general.UnPause();
        manageUI.HideAllMenus();
    }

    /// <summary>
    /// Ends the current level by hand. Application.Quit does not return early, so the lines after
    /// it still run in the same call.
    /// </summary>
    public void QuitAndShowFinish()
    {
        if (general.isNetworkGame > 0)
        {
            Debug.Log("Quitting network game");
            Application.Quit();
        }
        // A result of 0 means the level has not finished yet; it becomes 2 and the quit is
        // reported to analytics before the replay is saved.
        if (general.levelFinishResult == 0)
        {
            general.levelFinishResult = 2;
            general.manageAnalytics.LevelQuitted();
        }
        general.manageReplays.SaveReplay();
        manageUI.ShowGameFinished();
    }

    /// <summary>
    /// Leaves the treasury, saving it first; the flag set by ShowTreasureMenu decides between
    /// returning to the start menu and continuing to unlocked items or the race step.
    /// </summary>
    public void TreasuryContinueOption()
    {
        general.treasury.SaveTreasury();
        if (manageUI.enteredTreasuryFromMainMenu == 1)
        {
            manageUI.SetStartMenuAndLogoActive(true);
            manageUI.treasureMenu.SetActive(false);
        }else
        {
            if (general.recentlyUnlockedItems.Count > 0)
            {
                manageUI.ShowUnlockedMenu();
            }
            else
            {
                NewGameRaces();
            }
        }
    }

    /// <summary>
    /// After a victory the stats screen leads to the treasury, entered with flag 0; otherwise it
    /// leads to newly unlocked items if there are any, and to the race step if not.
    /// </summary>
    public void ExitStatsOption()
    {
        if (general.levelFinishResult == ConstantsAndTools.LEVELFINISH_VICTORY) //came from victory
        {
            manageUI.enteredTreasuryFromMainMenu = 0;
            ShowTreasureMenu(0); //Go to treasury
        }else
        {
            if (general.recentlyUnlockedItems.Count > 0)
            {
                manageUI.ShowUnlockedMenu();
            }
            else
            {
                NewGameRaces();
            }
        }
    }

    /// <summary>
    /// Pass 1 when opening from the main menu and 0 after a level; TreasuryContinueOption reads the
    /// stored value.
    /// </summary>
    public void ShowTreasureMenu(int enteredTreasuryFromMainMenu) //Note, that general levelFinish result should not be null when entering from victory screen, so can't set entrance
    {
        manageUI.enteredTreasuryFromMainMenu = enteredTreasuryFromMainMenu;
        manageUI.statsMenu.SetActive(false);
        manageUI.SetStartMenuAndLogoActive(false);
        manageUI.ShowTreasureMenu();
    }

    public void ResetTreasury()
    {
        general.treasury.ClearTreasurePieces();
    }

    public void RefreshAllDifficultyButtonsActivity()
    {
        List<GameObject> ts = new List<GameObject>(GameObject.FindGameObjectsWithTag("DifficultyOption"));
        foreach (GameObject g in ts)
        {
            MainMenuButtons m = g.GetComponent<MainMenuButtons>();
            m.RefreshThisDifficultyButtonActivity();
        }
    }

    /// <summary>
    /// Green when the stored difficulty equals this button's multiplier; two levels sharing a
    /// multiplier would both turn green.
    /// </summary>
    public void RefreshThisDifficultyButtonActivity()
    {
        if (general.difficulty == general.difficultyLevelMultipliers[nr])
        {
            SetActiveVisual();
        }else
        {
            SetPassiveVisual();
        }
    }

    /// <summary>
    /// Fills a difficulty button from the lists at index nr. When the locked list has fewer than
    /// nr+1 entries (for example nr 3 with three entries) it returns and leaves the prefab's text
    /// unchanged.
    /// </summary>
    private void RefreshDifficultyButton()
    {
        if (general.difficultyLevelLocked.Count < nr + 1) { return; }
        text.text = general.difficultyLevelNames[nr];
        textShadowObject.SetActive(true);
        textShadow.text = general.difficultyLevelNames[nr];
        if (general.difficultyLevelLocked[nr] > 0)
        {
            
            // Locked: overlay shown, text dimmed, shadow hidden, Button disabled, and the tooltip
            // tells how to unlock. Update still shows that tooltip because it checks only
            // interactable.
            lockedOverLay.SetActive(true);
            text.color= ManageUI.HexToColorRGBA("FFFFFF80", 50);
            textShadowObject.SetActive(false);
            button.enabled = false;
            tipText = general.difficultyLevelUnlockDescription[nr] ;
        }else
        {
            lockedOverLay.SetActive(false);
            textObject.SetActive(true);
            text.color = Color.white;
            textShadowObject.SetActive(true);
            button.enabled = true;
            tipText = general.difficultyLevelDescriptions[nr];

        }
    }


    /// <summary>
    /// Same pattern as RefreshDifficultyButton, using the AI difficulty lists.
    /// </summary>
    private void RefreshAIDifficultyButton()
    {
        if (general.aiDifficultyLevelLocked.Count < nr + 1) { return; }
        text.text = general.aiDifficultyLevelNames[nr];
        textShadow.text = text.text;
        if (general.aiDifficultyLevelLocked[nr] > 0)
        {
            lockedOverLay.SetActive(true);
            text.color = ManageUI.HexToColorRGBA("FFFFFF80", 50);
            textShadowObject.SetActive(false);
            button.enabled = false;
            tipText = general.aiDifficultyLevelUnlockDescription[nr];
        }else
        {
            lockedOverLay.SetActive(false);
            textObject.SetActive(true);
            text.color = Color.white;
            textShadowObject.SetActive(true);
            button.enabled = true;
            tipText = general.aiDifficultyLevelDescriptions[nr];

        }
    }


    /// <summary>
    /// Same pattern for map sizes; it also works on prefabs without a lock overlay.
    /// </summary>
    private void RefreshMapSizeButton()
    {
        if (general.mapSizeLocked.Count < nr + 1) { return; }
        text.text = general.mapSizeNames[nr];
        textShadow.text = general.mapSizeNames[nr];
        if (general.mapSizeLocked[nr] > 0)
        {
            if (lockedOverLay != null) { lockedOverLay.SetActive(true); }
            text.color = ManageUI.HexToColorRGBA("FFFFFF80", 50);
            textShadowObject.SetActive(false);
            button.enabled = false;
            tipText = general.mapSizeUnlockDescription[nr];
        }else
        {
            if (lockedOverLay != null) { lockedOverLay.SetActive(false); }
            textObject.SetActive(true);
            text.color = Color.white;
            textShadowObject.SetActive(true);
            button.enabled = true;
            tipText = general.mapSizeDescriptions[nr];

        }
    }


    /// <summary>
    /// Stores the multiplier at nr, recolours the group from the new value, and sends the change to
    /// other players in a network game.
    /// </summary>
    public void SetDifficultyToNr()
    {
        general.difficulty = general.difficultyLevelMultipliers[nr];
        RefreshAllDifficultyButtonsActivity();
        SendNewSettingsInMultiplayerIfNeeded();
    }
    /// <summary>
    /// An AI difficulty sets two parallel values from index nr: the computer players' strength and
    /// the map difficulty that goes with it.
    /// </summary>
    public void SetAiDifficultyToNr()
    {
        general.activeAIStrength = general.aiDifficultyLevelMultipliers[nr];
        general.difficulty = general.aiDifficultyMapDifficulties[nr];
        RefreshAiDifficultyButtonsActivity();
        SendNewSettingsInMultiplayerIfNeeded();
    }

    public void RefreshSizeButtonsActivity()
    {
        List<GameObject> ts = new List<GameObject>(GameObject.FindGameObjectsWithTag("MapSizeOption"));
        foreach (GameObject g in ts)
        {
            MainMenuButtons m = g.GetComponent<MainMenuButtons>();
            m.RefreshThisSizeButtonsActivity();
        }
    }

    /// <summary>
    /// Compares the stored map size with the size value at this button's nr.
    /// </summary>
    public void RefreshThisSizeButtonsActivity()
    {
        if (general.mapSize == general.mapSizeSizes[nr])
        {
            SetActiveVisual();
        }else
        {
            SetPassiveVisual();
        }
    }

    public void RefreshUIScaleButtonsActivity()
    {
        List<GameObject> ts = new List<GameObject>(GameObject.FindGameObjectsWithTag("UIScaleOption"));
        foreach (GameObject g in ts)
        {
            MainMenuButtons m = g.GetComponent<MainMenuButtons>();
            m.RefreshThisUIScaleButtonsActivity();
        }
    }

    /// <summary>
    /// A button is green when the canvas scale factor equals nr divided by 10. Example: nr 8 is
    /// green at scale 0.8.
    /// </summary>
    private void RefreshThisUIScaleButtonsActivity()
    {
        if (manageUI.canvasScaler.scaleFactor == nr/10f)
        {
            SetActiveVisual();
        }else
        {
            SetPassiveVisual();
        }
    }

    /// <summary>
    /// Clears the map size group, marks itself, then stores the size at nr and sends the change in
    /// a network game.
    /// </summary>
    public void SetSizeToNr()
    {
        SetSameTagObjectsPassive();
        SetActiveVisual();
        general.mapSize = general.mapSizeSizes[nr];
        SendNewSettingsInMultiplayerIfNeeded();
    }

    public void SelectMonsterOption()
    {
        SetSameTagObjectsPassive();
        SetActiveVisual();
        manageUI.ActivateMonsterHuntType(monsterHuntType);
    }

    public void SelectRaceOption()
    {
        SetSameTagObjectsPassive();
        SetActiveVisual();
        manageUI.ActivateRace(race);
    }
    public void SelectGameModeOption()
    {
        SetSameTagObjectsPassive();
        SetActiveVisual();
        manageUI.ActivateGameMode(gameMode);
    }

    public void RefreshMonsterButtonsActivity()
    {
        List<GameObject> ts = new List<GameObject>(GameObject.FindGameObjectsWithTag("MonsterOption"));
        foreach (GameObject g in ts)
        {
            MainMenuButtons m = g.GetComponent<MainMenuButtons>();
            m.RefreshThisMonsterOptionActivity();
        }
    }

    public void RefreshThisMonsterOptionActivity()
    {
        if (general.selectedMonsterHuntType == monsterHuntType)
        {
            SetActiveVisual();
        }

        else
        {
            SetPassiveVisual();
        }
    }

    public void RefreshRaceButtonsActivity()
    {
        List<GameObject> ts = new List<GameObject>(GameObject.FindGameObjectsWithTag("RaceOption"));
        foreach (GameObject g in ts)
        {
            MainMenuButtons m = g.GetComponent<MainMenuButtons>();
            m.RefreshThisRaceOptionActivity();
        }
    }

    public void RefreshGameModeButtonsActivity()
    {
        List<GameObject> ts = new List<GameObject>(GameObject.FindGameObjectsWithTag("GameModeOption"));
        foreach (GameObject g in ts)
        {
            MainMenuButtons m = g.GetComponent<MainMenuButtons>();
            m.RefreshThisGameModeOptionActivity();
        }
    }


    public void RefreshThisRaceOptionActivity()
    {
        if (general.selectedRace == race)
        {
            SetActiveVisual();
        }else
        {
            SetPassiveVisual();
        }
    }

    public void RefreshThisGameModeOptionActivity()
    {
        if (general.gameMode == gameMode)
        {
            SetActiveVisual();
        }
        else
        {
            SetPassiveVisual();
        }
    }

    public void RefreshAiNumberButtonsActivity()
    {
        List<GameObject> ts = new List<GameObject>(GameObject.FindGameObjectsWithTag("AiNumberOption"));
        foreach (GameObject g in ts)
        {
            MainMenuButtons m = g.GetComponent<MainMenuButtons>();
            m.RefreshThisAINumberOptionActivity();
        }
    }

    /// <summary>
    /// For these options nr is a total player count compared with general.activePlayersNr.
    /// </summary>
    public void RefreshThisAINumberOptionActivity()
    {
        if (general.activePlayersNr == nr)
        {
            SetActiveVisual();
        }
        else
        {
            SetPassiveVisual();
        }
    }

    public void RefreshSeedSettingField()
    {
        Debug.Log("Refreshing Seed setting field");
    }

    /// <summary>
    /// Ais1, Ais2e and Ais3 do the same thing: they select this button within its tag group and set
    /// the player count to its nr.
    /// </summary>
    public void Ais1()
    {
        SetSameTagObjectsPassive();
        SetActiveVisual();
        general.activePlayersNr = nr;
        general.RefreshPlayersNr();
    }
    public void Ais2e()
    {
        SetSameTagObjectsPassive();
        SetActiveVisual();
        general.activePlayersNr = nr;
        general.RefreshPlayersNr();
    }
    public void Ais3()
    {
        SetSameTagObjectsPassive();
        SetActiveVisual();
        general.activePlayersNr = nr;
        general.RefreshPlayersNr();
    }

    public void RefreshAiDifficultyButtonsActivity()
    {
        List<GameObject> ts = new List<GameObject>(GameObject.FindGameObjectsWithTag("AiDifficultyOption"));
        foreach (GameObject g in ts)
        {
            MainMenuButtons m = g.GetComponent<MainMenuButtons>();
            m.RefreshThisAIDifficultyButtonActivity();
        }
    }

    public void RefreshThisAIDifficultyButtonActivity()
    {
        if (general.activeAIStrength == general.aiDifficultyLevelMultipliers[nr])
        {
            SetActiveVisual();
        }else
        {
            SetPassiveVisual();
        }
    }

    /// <summary>
    /// Starts the configured new game; noMoreIntro 0 lets the intro run, unlike LoadGame, which
    /// sets 1.
    /// </summary>
    public void NewGameActualStart()
    {
        general.playerName = "You"; //Is needed for network multiplayer
        general.isInMainMenu = 0;
        general.noMoreIntro = 0;
        general.StartGame(1);
    }

    /// <summary>
    /// Returns to the start menu from any main menu panel and shows the build number again;
    /// NewGameRaces hides it unless debug mode is on.
    /// </summary>
    public void BackToMainMenuStart()
    {
        general.isInMainMenu = 1;
        manageUI.SetStartMenuAndLogoActive(true);
        manageUI.newGameGameModeMenu.SetActive(false);
        manageUI.newGameRacesMenu.SetActive(false);
        manageUI.newGameMonsterHuntMenu.SetActive(false);
        manageUI.newGameSkirmishMenu.SetActive(false);
        manageUI.multiStep1Menu.SetActive(false);
        manageUI.inGameMenu.SetActive(false);
        manageUI.settingsMenu.SetActive(false);
        manageUI.creditsMenu.SetActive(false);
        manageUI.statsMenu.SetActive(false);
        manageUI.menuBackImage.SetActive(true);
        manageUI.buildNumberGroup.SetActive(true); // Will be deactivated in Newgameraces if debugger not active
    }

    /// <summary>
    /// Both zoom buttons pass the same ManageUI step, positive to zoom in one way and negated for
    /// the other direction.
    /// </summary>
    public void ZoomPlus()
    {
        manageUI.cameraMoves.ChangeZoom(manageUI.buttonZoomSpeed);
    }
    public void ZoomMinus()
    {
        manageUI.cameraMoves.ChangeZoom(-manageUI.buttonZoomSpeed);
    }

    //IN SETTINGS MENU
    public void BackToMainOrIngameMenu()
    {
        // The panels to close and the background to show depend on whether the settings or load
        // panel was opened from the main menu or from a running game.
        if (general.isInMainMenu == 1)
        {
            manageUI.SetStartMenuAndLogoActive(true);
            manageUI.newGameGameModeMenu.SetActive(false);
            manageUI.inGameMenu.SetActive(false);
            manageUI.settingsMenu.SetActive(false);
            manageUI.creditsMenu.SetActive(false);
            manageUI.loadGameMenu.SetActive(false);
            manageUI.menuBackImage.SetActive(true);

        }else
        {
            manageUI.inGameMenu.SetActive(true);
            manageUI.settingsMenu.SetActive(false);
            manageUI.loadGameMenu.SetActive(false);
            manageUI.saveGameMenu.SetActive(false);
            manageUI.overWriteMenu.SetActive(false);
            manageUI.menuBackDarken.SetActive(true);
        }
    }

    //IN SAVING MENU
    public void BackToSavingMenu()
    {
        manageUI.saveGameMenu.SetActive(true);
        manageUI.overWriteMenu.SetActive(false);
    }

    public void BackToSettingsMenu()
    {
        manageUI.settingsMenu.SetActive(true);
        manageUI.localizationMenu.SetActive(false);
    }

    public void DownloadUpdate()
    {
        general.manageUpdates.GoToUpdatePage();
        Application.Quit();
    }

    public void SkipUpdate()
    {
        manageUI.SetStartMenuAndLogoActive(true);
        manageUI.updateMenu.SetActive(false);
    }

    //IN SETTINGS
    public void ToggleSoundSetting()
    {
        if (general == null) {
            manager = GameObject.Find("Manager");
            general = manager.GetComponent<General>();
        }

        if (general.ignoreToggleActions == 1) { return; }
        // Slider value is scaled to whole steps of ten. Example: 0.73 becomes 7.3 and rounds to 7.
        general.SetSound( Mathf.RoundToInt(slider.value * 10));
        
    }

    public void ToggleMusicSetting()
    {
        if (general == null)
        {
            manager = GameObject.Find("Manager");
            general = manager.GetComponent<General>();
        }
        if (general.ignoreToggleActions == 1) { return; }
        general.SetMusic(Mathf.RoundToInt(slider.value * 10));

    }

    public void ToggleFullScreen()
    {
        if (general == null)
        {
            manager = GameObject.Find("Manager");
            general = manager.GetComponent<General>();
        }
        if (general.ignoreToggleActions == 1) { return; }
        // A checked toggle passes IS_FULLSCREEN, an unchecked one IS_NOT_FULLSCREEN.
        if (toggle.isOn)
        {
            general.SetFullScreen(ConstantsAndTools.IS_FULLSCREEN);
        }else
        {
            general.SetFullScreen(ConstantsAndTools.IS_NOT_FULLSCREEN);
        }

    }

    public void ToggleScrollSpeed()
    {
        if (general == null)
        {
            manager = GameObject.Find("Manager");
            general = manager.GetComponent<General>();
        }
        if (general.ignoreToggleActions == 1) { return; }
        general.SetScrollSpeed(slider.value);

    }

    public void ToggleEdgeScroll()
    {
        if (general == null)
        {
            manager = GameObject.Find("Manager");
            general = manager.GetComponent<General>();
        }
        if (general.ignoreToggleActions == 1) { return; }
        if (toggle.isOn)
        {
            general.SetEdgeScroll(1);
        }
        else
        {
            general.SetEdgeScroll(0);
        }

    }

    public void ToggleZoomSpeed()
    {
        if (general == null)
        {
            manager = GameObject.Find("Manager");
            general = manager.GetComponent<General>();
        }
        if (general.ignoreToggleActions == 1) { return; }
        general.SetZoomSpeed(slider.value);
    }

    /// <summary>
    /// Unlike the other handlers it does not look General up and only warns when it is null. Reads
    /// ManageUI's quality toggle: checked selects quality 0, unchecked 1.
    /// </summary>
    public void ToggleQualitySetting()
    {
        if (general == null)
        {
            Debug.LogWarning("General null");
            return;
        }
        if (general.ignoreToggleActions == 1) { return; }
        if (general.manageUI.qualityToggle.isOn)
        {
            general.SetQuality(0);
        }else
        {
            general.SetQuality(1);
        }

        // Every existing non-null Thing updates its animation so the new quality applies to
        // objects already on the map.
        foreach (Thing t in general.allThings)
        {
            if (t != null) { t.UpdateAnimationWithSpeeds(); }
        }
    }

    public void ToggleUIScale()
    {
        if (general == null)
        {
            manager = GameObject.Find("Manager");
            general = manager.GetComponent<General>();
        }
        if (general.ignoreToggleActions == 1) { return; }
        // Applies nr/10 as the UI scale (nr 12 gives 1.2) and recolours the scale group.
        general.SetUIScale(nr/10f);
        RefreshUIScaleButtonsActivity();
    }

    /// <summary>
    /// Victory condition 0 means the boss must be killed and 1 means the map must be fully
    /// controlled, as in the new-game setups above.
    /// </summary>
    public void VictoryBoss()
    {
        SetSameTagObjectsPassive();
        SetActiveVisual();
        general.victoryCondition = 0;
    }

    public void VictoryConquest()
    {
        SetSameTagObjectsPassive();
        SetActiveVisual();
        general.victoryCondition = 1;
    }

    public void SetSeedValueFromField()
    {
        //parse from manageUI.setSeedField.text
        uint result;
        // Text that is not a whole number between 0 and 4294967295 (letters, a minus sign, an
        // empty field) leaves the seed unchanged and sends nothing.
        if (!uint.TryParse(manageUI.setSeedField.text, out result)) { return; }
        general.multiplayerSeed = result;
        // Marks the seed as fixed so General knows it was chosen by hand.
        general.multiplayerSeedIsFixed = 1;
        Debug.Log("multiseed: " + general.multiplayerSeed);
        SendNewSettingsInMultiplayerIfNeeded();
    }

    /// <summary>
    /// Every settings change made from the option buttons goes through here and is broadcast only
    /// while a network game is active.
    /// </summary>
    private void SendNewSettingsInMultiplayerIfNeeded()
    {
        if (general.isNetworkGame > 0)
        {
            general.net.SendNewSettingsToEveryone();
        }
    }

    /// <summary>
    /// Replaces only "/" and ":" with "-"; the other characters of the name are kept.
    /// </summary>
    private string Clean(string str)
    {
        return str.Replace("/", "-").Replace(":", "-");
    }

    /// <summary>
    /// Unlocked hunts show their sprite and an enabled Button. Locked ones show the overlay, hide
    /// the image and take the localized unlock criteria as their tooltip.
    /// </summary>
    public void RefreshMonsterButton()
    {
        if (monsterHuntType.locked <= 0)
        {
            imageObjectImage.gameObject.SetActive(true);
            imageObjectImage.sprite = monsterHuntType.sprite;
            lockedOverLay.SetActive(false);
            button.enabled = true;
        }else
        {
            lockedOverLay.SetActive(true);
            imageObjectImage.gameObject.SetActive(false);
            button.enabled = false;
            tipText = general.localizationManager.dictionary["other_monster_hunt_base_unlock_criteria"];
        }
        
    }

    /// <summary>
    /// Locked races hide their image and use the race's unlock description as their tooltip;
    /// unlocked ones set the sprite without showing the image object again.
    /// </summary>
    public void RefreshRaceButton()
    {
        if (race.locked <= 0)
        {
            lockedOverLay.SetActive(false);
            imageObjectImage.sprite= race.sprite;
            button.enabled = true;

        }else
        {
            lockedOverLay.SetActive(true);
            imageObjectImage.gameObject.SetActive(false);
            button.enabled = false;
            tipText = race.unLockDescription;
        }
    }

    /// <summary>
    /// Locked modes get the overlay and an empty sprite but keep the tooltip they had.
    /// </summary>
    public void RefreshGameModeButton()
    {
        if (gameMode.locked <= 0)
        {
            lockedOverLay.SetActive(false);
            button.enabled = true;
            imageObjectImage.sprite = gameMode.sprite;
        }else
        {
            lockedOverLay.SetActive(true);
            imageObjectImage.sprite = null;
            button.enabled = false;
        }
    }

    public void ShowHideCheats()
    {
        if (manageUI.cheatsBlock.activeSelf)
        {
            manageUI.cheatsBlock.SetActive(false);
        }else
        {
            manageUI.cheatsBlock.SetActive(true);
        }
    }

    /// <summary>
    /// Debug cheat: declares victory, sets certainVictoryDelay to 500, and resumes play with the
    /// menus closed.
    /// </summary>
    public void WinGame()
    {
        general.DeclareVictoryWithDelay();
        general.certainVictoryDelay = 500;
        general.UnPause();
        manageUI.HideAllMenus();
    }
    public void LoseGame()
    {
        general.LoseLevel();
    }

    public void GainResources()
    {
        // Adds 10000 to each of the first three resource slots of the locally controlled player.
        for (int i = 0; i < 3; i++)
        {
            general.locallyControlledPlayer.resources[i] += 10000;
        }
        manageUI.UpdateResourceShowing();
        general.UnPause();
        manageUI.HideAllMenus();
    }

    public void CreateEveryCreature()
    {
        general.generateMap.CreateEveryCreature();
        general.UnPause();
        manageUI.HideAllMenus();
    }

    public void CreateHorseArchers()
    {
        general.generateMap.CreateHorseArchers(100);
        general.UnPause();
        manageUI.HideAllMenus();
    }
    public void CreateSuperDummy()
    {
        general.generateMap.CreateSuperDummy(1);
        general.UnPause();
        manageUI.HideAllMenus();
    }
    public void CreateDragons()
    {
        general.generateMap.CreateDragons(20);
        general.UnPause();
        manageUI.HideAllMenus();
    }

    public void DeletePlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
        general.UnPause();
        manageUI.HideAllMenus();
    }

    /// <summary>
    /// Unlocks everything, then rebuilds whichever new-game panel is open so its buttons show the
    /// new state.
    /// </summary>
    public void UnlockAll()
    {
        manageContent.UnLockLockables();
        if (manageUI.newGameRacesMenu.activeSelf) { NewGameRaces(); }
        if (manageUI.newGameMonsterHuntMenu.activeSelf) { NewGameMonsterHunt(); }
        if (manageUI.newGameFullConquestMenu.activeSelf) { NewGameFullConquest(); }
        if (manageUI.newGameSkirmishMenu.activeSelf) { NewGameComputers(); }
    }

    /// <summary>
    /// Races and monster hunts are locked from index 1 on, so the first of each stays available,
    /// while every map size, difficulty and AI difficulty is locked. The result is saved before the
    /// open panel is rebuilt.
    /// </summary>
    public void LockAll()
    {
        for (int i = 1; i < manageContent.races.Count; i++)
        {
            manageContent.races[i].locked = 1;
        }

        for (int i = 1; i < manageContent.monsterHuntTypes.Count; i++)
        {
            manageContent.monsterHuntTypes[i].locked = 1;
        }

        for (int i = 0; i < general.mapSizeNames.Count; i++)
        {
            general.mapSizeLocked[i] = 1;
        }

        for (int i = 0; i < general.difficultyLevelNames.Count; i++)
        {
            general.difficultyLevelLocked[i] = 1;
        }
        for (int i = 0; i < general.aiDifficultyLevelLocked.Count; i++)
        {
            general.aiDifficultyLevelLocked[i] = 1;
        }


        general.SaveUnlockedStatuses();

        if (manageUI.newGameRacesMenu.activeSelf) { NewGameRaces(); }
        if (manageUI.newGameMonsterHuntMenu.activeSelf) { NewGameMonsterHunt(); }
        if (manageUI.newGameFullConquestMenu.activeSelf) { NewGameFullConquest(); }
        if (manageUI.newGameSkirmishMenu.activeSelf) { NewGameComputers(); }
    }


    public void LanguageMenu()
    {
        //Go to localize menu
        manageUI.UpdateLanguageMenu();
    }

    /// <summary>
    /// associatedFname is passed to General as the localization to load, then the settings panel is
    /// shown again.
    /// </summary>
    public void LoadThisLocalization()
    {
        general.SetLocalization(associatedFname);
        manageUI.settingsMenu.SetActive(true);
        manageUI.localizationMenu.SetActive(false);
    }

    public void ToggleTreasuryDebug()
    {
        manageUI.treasuryDebugMenu.SetActive(!manageUI.treasuryDebugMenu.activeSelf);
    }

    /// <summary>
    /// Adds five victories to every difficulty level in memory; nothing here writes them to
    /// storage.
    /// </summary>
    public void AddNonAIVictoriesNonSaving()
    {
        for (int i = 0; i < general.difficultyLevelNames.Count; i++)
        {
            general.difficultyLevelVictories[i] += 5;
        }
    }

    public void AddAIVictoriesNonSaving()
    {
        for (int i = 0; i < general.aiDifficultyLevelNames.Count; i++)
        {
            general.aiDifficultyLevelVictories[i] += 5;
        }
    }

    public void ClearVictoriesNonSaving()
    {
        for (int i = 0; i < general.difficultyLevelNames.Count; i++)
        {
            general.difficultyLevelVictories[i] = 0;
        }
        for (int i = 0; i < general.aiDifficultyLevelNames.Count; i++)
        {
            general.aiDifficultyLevelVictories[i] = 0;
        }

    }

    public void ResetSteamAchievements()
    {
        general.steamStatsAndAchievements.ResetSteamAchievements();
    }

   
    /// <summary>
    /// Fills a read-only entry describing one unlockable. The first field set wins, in this order:
    /// map size id, difficulty id, AI difficulty id, race, monster hunt; ids of -1 and null objects
    /// count as absent.
    /// </summary>
    public void UpdateWithUnlockedItemData(UnlockedItemData u) //This is actually used by steama achievement lines
    {
        unlockedItemData = u;
        // Marks the entry as disabled so the CustomMouseEnter and CustomMouseDown effects never
        // apply to it.
        disabled = 1;
        Dictionary<string, string> d = general.localizationManager.dictionary;
        if (u.mapsizeId > -1)
        {
            imageObjectImage.enabled = false;
            textIconText.text = general.mapSizeNames[u.mapsizeId];
            textIconTextShadow.text = textIconText.text;
            text.text = "<color=#F6EF0DFF>" + d["option_map_size"] +": " + general.mapSizeNames[u.mapsizeId] + " </color>\n";
            text.text += general.mapSizeDescriptions[u.mapsizeId];
        }
        else if (u.difficultyLevelId > -1)
        {
            textIconGroup.SetActive(false);
            imageObjectImage.sprite = general.treasury.GetTreasureTypeOfDifficultyLevel(u.difficultyLevelId).sprites[0];
            text.text = "<color=#F6EF0DFF>" + d["title_difficulty"] + ": " + general.difficultyLevelNames[u.difficultyLevelId] + "</color>\n";
            text.text += general.difficultyLevelDescriptions[u.difficultyLevelId];
        }
        else if (u.aiDifficultyLevelId > -1)
        {
            textIconGroup.SetActive(false);
            imageObjectImage.sprite = general.treasury.GetTreasureTypeOfDifficultyLevel(u.aiDifficultyLevelId).sprites[0];
            text.text = "<color=#F6EF0DFF>" + d["title_computer_player_personality"] + ": " + general.aiDifficultyLevelNames[u.aiDifficultyLevelId] + "</color>\n";
            text.text += general.aiDifficultyLevelDescriptions[u.aiDifficultyLevelId];
        }
        else if (u.race != null)
        {
            // The race is looked up again by id in ManageContent so the entry shows that race's
            // sprite and texts.
            Race r = manageContent.races[u.race.id];
            textIconGroup.SetActive(false);
            imageObjectImage.sprite = r.sprite;
            text.text = "<color=#F6EF0DFF>" + r.name + "</color>\n";
            text.text += r.description + "\n";
            text.text += "<color=#F6EF0DFF>" + r.perkDescription + "</color>\n";
        }
        else if (u.monsterHuntType != null)
        {
            MonsterHuntType m = u.monsterHuntType;
            textIconGroup.SetActive(false);
            imageObjectImage.sprite = m.thingType.sprite;
            text.text = "<color=#F6EF0DFF>" + d["game_modes_monster_hunt_name"] + ": " + m.name + " </color>\n";
            text.text += m.description;
        }else
        {
            // An item with none of the fields set has nothing to show, so its entry destroys
            // itself.
            Debug.Log("Destroying steam achievement line");
            Destroy(gameObject);
        }
    }

    public void HideTreasuryHelpModal()
    {
        // Records that the treasury help modal has been seen, passing 1, before hiding it.
        general.SetTreasuryHelpModalHasBeenShown(1);
        manageUI.treasuryHelpModal.SetActive(false);
    }

    public void CloseIntroVideo()
    {
        // Closes the intro, shows the menu background and falls through to the normal start menu
        // state.
        manageUI.introMenu.SetActive(false);
        manageUI.menuBackImage.SetActive(true);
        BackToMainMenuStart();
    }
}
