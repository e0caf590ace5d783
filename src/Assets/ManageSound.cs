/*
 * Loads sound clips from Resources under sound/ into Sound objects and plays them in three ways.
 * UI clicks go through the one AudioSource on this object. Positional sounds spawn a prefab under
 * WorldAudioSources at a map position, and non-positional sounds spawn one under
 * ScreenAudioSources. Sound volumes are scaled by General.soundSetting out of 1000, and music by
 * General.musicSetting. Update picks a random new music track during play once the previous track
 * has ended and a countdown has run out. ImportSounds fills the Sound fields, which stay null or
 * empty until it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ManageSound : MonoBehaviour
{
    public GameObject manager;
    public GenerateMap generateMap;
    public General general;
    public ManageUI manageUI;

    public AudioSource audioSource;

    public GameObject prefWorldAudioSource;
    public GameObject prefScreenAudioSource;

    public GameObject worldAudioSources;
    public GameObject screenAudioSources;

    public float uiSoundVolume;
    /// <summary>
    /// Falls by general.dTime each frame during play, and new music starts only once it reaches 0
    /// or below. Awake starts it at 100, a new track resets it to 3000, and StopInGameMusic sets it
    /// to 2000.
    /// </summary>
    private int countDownToPlayNextMusic;

    public float indexOfLastGoodStartingMusic;


    //Sound Stuff:

    public Sound circleGetSound;
    public Sound levelWinSound;
    public Sound levelLostSound;
    public Sound createSound;
    public Sound moverSound;
    public Sound clickSound;
    public Sound selectSound;
    public Sound movingHereSound;
    public Sound levelUpSound;
    public Sound textBubbleSound;
    public Sound confirmOrderSound;
    public Sound underAttack;
    public Sound techResearched;
    public Sound mainTheme;
    public Sound doorSlide;

    public List<Sound> fleshHitFlesh = new List<Sound>();
    public List<Sound> fleshHitMetal = new List<Sound>();
    public List<Sound> woodHitFlesh = new List<Sound>();
    public List<Sound> metalHitFlesh = new List<Sound>();
    public List<Sound> metalHitWood = new List<Sound>();
    public List<Sound> metalHitMetal = new List<Sound>();
    public List<Sound> mineSounds = new List<Sound>();
    public List<Sound> farmSounds = new List<Sound>();
    public List<Sound> hitSounds = new List<Sound>();
    public List<Sound> arrowHitSounds = new List<Sound>();
    public List<Sound> arrowFlySounds = new List<Sound>();
    public List<Sound> bushHarvestSounds = new List<Sound>();
    public List<Sound> chopSounds = new List<Sound>();

    public List<Sound> explosionSounds = new List<Sound>();
    public List<Sound> deathFrogMan = new List<Sound>();
    public List<Sound> deathGenericMonster = new List<Sound>();
    public List<Sound> deathGoblin = new List<Sound>();
    public List<Sound> deathHuman = new List<Sound>();
    public List<Sound> deathMermaid = new List<Sound>();
    public List<Sound> deathSplorchLarge = new List<Sound>();
    public List<Sound> deathSplorchSmall = new List<Sound>();
    public List<Sound> deathUndead = new List<Sound>();

    public List<Sound> magicLaunch = new List<Sound>();
    public List<Sound> magicLaunchNecro = new List<Sound>();
    public List<Sound> magicLaunchWizard = new List<Sound>();
    public List<Sound> magicLaunchDragon = new List<Sound>();
    public List<Sound> magicLaunchFrenzyMage = new List<Sound>();
    public List<Sound> magicLaunchFrog = new List<Sound>();
    public List<Sound> magicLaunchHealer = new List<Sound>();
    public List<Sound> magicLaunchDruid = new List<Sound>();

    public List<Sound> magicHitBurn = new List<Sound>();
    public List<Sound> magicHitFreeze = new List<Sound>();
    public List<Sound> magicHitPoison = new List<Sound>();
    public List<Sound> heal = new List<Sound>();

    public List<Sound> ambientDesert = new List<Sound>();
    public List<Sound> ambientForest = new List<Sound>();
    public List<Sound> ambientLake = new List<Sound>();
    public List<Sound> ambientSnow = new List<Sound>();

    public List<Sound> cash = new List<Sound>();
    /// <summary>
    /// Every Sound created by LoadSound or LoadListOfSound, so ResetSounds can reach them all.
    /// </summary>
    public List<Sound> allSounds = new List<Sound>();

    public List<Sound> music = new List<Sound>();
    /// <summary>
    /// The tracks used as the opening song. ImportSounds fills this list with music[2], music[4]
    /// and music[5].
    /// </summary>
    public List<Sound> musicFirstSongOptions = new List<Sound>();

    /// <summary>
    /// Held so that PlayMainThemeIfNotPlaying starts only one main theme at a time.
    /// </summary>
    public ScreenAudioSource mainThemeAudioSource;
    public ScreenAudioSource musicAudioSource;

    public AudioListener audioListener;

    void Awake()
    {
        manager = GameObject.Find("Manager");
        generateMap = manager.GetComponent<GenerateMap>();
        general = manager.GetComponent<General>();
        manageUI = manager.GetComponent<ManageUI>();
        audioSource = GetComponent<AudioSource>();
        worldAudioSources = GameObject.Find("WorldAudioSources");
        screenAudioSources = GameObject.Find("ScreenAudioSources");
        audioListener = GameObject.Find("AudioListener").GetComponent<AudioListener>();
        uiSoundVolume = 0.4f;
        countDownToPlayNextMusic = 100;

        indexOfLastGoodStartingMusic = 2;
    }

    private void Update()
    {
        // Music logic runs only outside the main menu, before the level has a result, and while
        // certainVictoryDelay equals -999. The countdown keeps falling while music is off, so
        // turning music on later can start a track at once.
        if(general.isInMainMenu <= 0 && general.levelFinishResult <= 0 && general.certainVictoryDelay == -999)
        {
            
            countDownToPlayNextMusic -= general.dTime;
            if (general.musicSetting > 0 && countDownToPlayNextMusic <= 0)
            {
                int startNewMusic = 0;
                // Unity's == null is also true for a destroyed component, so once StopInGameMusic
                // destroys the track's object, this branch starts a new track.
                if (musicAudioSource == null)
                {
                    startNewMusic = 1;
                }
                if (startNewMusic == 0)
                {
                    if (!musicAudioSource.audioSource.isPlaying)
                    {
                        startNewMusic = 1;
                    }
                }
                if (startNewMusic > 0)
                {
                    // While levelDuration is under 10000, only the opening songs are picked, and
                    // after that any track. Volume is musicSetting / 1000, so a setting of 500
                    // gives 0.5. Passing isMusic 1 stops soundSetting from scaling it again.
                    if (general.levelDuration < 10000)
                    {
                        musicAudioSource = PlaySoundOnScreenRandom(musicFirstSongOptions, 0, general.musicSetting / 1000f, 1);
                    }
                    else
                    {
                        musicAudioSource = PlaySoundOnScreenRandom(music, 0, general.musicSetting / 1000f, 1);
                    }
                    
                    countDownToPlayNextMusic = 3000;
                }
            }
        }
    }

    /// <summary>
    /// Plays on the single shared AudioSource, so each call swaps its clip and a newer sound
    /// replaces one still playing. With isMusic 0, soundSetting must be nonzero, and with isMusic
    /// 1, musicSetting must be nonzero; other values pass both checks. A volume of -1 means the
    /// Sound's own volume is used.
    /// </summary>
    public void PlaySound(Sound sound, float volume = -1, int isMusic = 0)
    {
        if(general.soundSetting == 0 && isMusic == 0)
        {
            return;
        }
        if(general.musicSetting == 0 && isMusic == 1)
        {
            return;
        }
        if(sound == null)
        {
            return;
        }
        if (sound.audioClip == null)
        {
            return;
        }

        audioSource.clip = sound.audioClip;
        
        if (volume == -1)
        {
            volume = sound.volume;
        }
        if (isMusic == 0)
        {
            // Scaled by soundSetting out of 1000: a Sound volume of 0.4 with soundSetting 500
            // plays at 0.2.
            volume = volume * general.soundSetting / 1000f;
        }
        audioSource.volume = volume;
        audioSource.Play();
    }



    /// <summary>
    /// Spawns a WorldAudioSource prefab at the position and lets it play, passing loop through to
    /// it. Returns null when sound is off.
    /// </summary>
    public WorldAudioSource PlaySoundInWorld(Sound sound, V2Int posV2, float volume = -1, int loop = 0)
    {
        if (general.soundSetting == 0)
        {
            return null;
        }
        if (volume == -1)
        {
            volume = sound.volume;
        }
        volume = volume * general.soundSetting / 1000f;
        // Map coordinates are integers in thousandths of a world unit, so (1500, -2000) becomes
        // (1.5, -2, 0).
        Vector3 pos = new Vector3(posV2.x / 1000f, posV2.y / 1000f, 0);
        GameObject wAS = Instantiate(prefWorldAudioSource, pos, Quaternion.identity);
        wAS.transform.SetParent(worldAudioSources.transform);
        WorldAudioSource wASS = wAS.GetComponent<WorldAudioSource>();
        wASS.PlaySound(sound, volume, loop);
        return wASS;
    }

    public WorldAudioSource PlaySoundInWorldRandom(List<Sound> soundList, V2Int posV2, int loop = 0)
    {
        if (soundList == null) { return null; }
        if (soundList.Count <= 0) { return null; }
        // The int overload of Random.Range excludes its upper bound, so with 3 sounds the index is
        // 0, 1 or 2. FloorToInt leaves the value unchanged.
        int randomIndex = Mathf.FloorToInt(UnityEngine.Random.Range(0, soundList.Count));
        return PlaySoundInWorld(soundList[randomIndex], posV2, soundList[randomIndex].volume, loop);
    }






    /// <summary>
    /// Two separate gates apply here. The isMusic argument decides whether soundSetting must be on
    /// and whether it scales the volume, while the Sound's own isMusic flag requires musicSetting
    /// to be on. Music passed with isMusic 1 therefore plays at the given volume, unscaled.
    /// </summary>
    public ScreenAudioSource PlaySoundOnScreen(Sound sound, float volume, int loop = 0, int isMusic = 0)
    {
        if (sound == null)
        {
            return null;
        }
        if(isMusic <= 0)
        {
            if (general.soundSetting <= 0)
            {
                return null;
            }
        }
        if (sound.isMusic > 0)
        {
            if (general.musicSetting <= 0)
            {
                return null;
            }
        }
        

        if (isMusic == 0)
        {
            volume = volume * general.soundSetting / 1000f;
        }
        Vector3 pos = new Vector3(0,0,0);
        GameObject screenAudioObject = Instantiate(prefScreenAudioSource, pos, Quaternion.identity);
        screenAudioObject.transform.SetParent(screenAudioSources.transform);
        ScreenAudioSource screenAudioSource = screenAudioObject.GetComponent<ScreenAudioSource>();
        screenAudioSource.PlaySound(sound, volume, loop);
        return screenAudioSource;
    }

    public ScreenAudioSource PlaySoundOnScreenRandom(List<Sound> soundList, int loop = 0, float volumeOverWrite = -1, int isMusic = 0)
    {
        // Returns null when loadSounds is negative. A volumeOverWrite of -1 means the chosen
        // Sound's own volume is used.
        if (general.loadSounds < 0) { return null; }
        if (soundList.Count <= 0) { return null; }
        int randomIndex = Mathf.FloorToInt(UnityEngine.Random.Range(0, soundList.Count));
        float volume;
        if(volumeOverWrite == -1)
        {
            volume = soundList[randomIndex].volume;
        }
        else
        {
            volume = volumeOverWrite;
        }
        return PlaySoundOnScreen(soundList[randomIndex], volume, loop, isMusic);
    }


    /// <summary>
    /// Finds objects by the tag AudioSourceGameObject, so only sources whose prefab carries that
    /// tag are removed. They are destroyed at the end of the frame.
    /// </summary>
    public void DestroyAllAudioSources()
    {
        List<GameObject> audioSourceObjects = new List<GameObject>(GameObject.FindGameObjectsWithTag("AudioSourceGameObject"));
        for (int i = 0; i < audioSourceObjects.Count; i++)
        {
            Destroy(audioSourceObjects[i]);
        }
    }

    /// <summary>
    /// Does nothing unless tgeneral.loadSounds is above 0. The number after each path is that
    /// Sound's base volume, which playback later multiplies by soundSetting / 1000.
    /// </summary>
    public void ImportSounds(General tgeneral)
    {
        if (tgeneral.loadSounds <= 0) { return; }
        circleGetSound = LoadSound("circle_get", 1);
        levelWinSound = LoadSound("level_win", 0.7f);
        levelLostSound = LoadSound("level_lost", 1);
        createSound = LoadSound("create", 1);
        moverSound = LoadSound("mover", 1);
        clickSound = LoadSound("click", 1);
        selectSound = LoadSound("select", 0.4f);
        movingHereSound = LoadSound("movehere", 0.4f);
        levelUpSound = LoadSound("level_up", 1);
        textBubbleSound = LoadSound("text_bubble", 1);
        confirmOrderSound = LoadSound("confirm_order", 0.6f);
        underAttack = LoadSound("under_attack", 1);
        techResearched = LoadSound("tech_researched", 0.3f);
        // The third argument, 1, marks the main theme as music, so PlaySoundOnScreen plays it only
        // while musicSetting is on.
        mainTheme = LoadSound("main_theme", 0.7f, 1);


        doorSlide = LoadSound("door_slide", 1);

        fleshHitFlesh = LoadListOfSound("flesh_hit_flesh/", 1);
        fleshHitMetal = LoadListOfSound("flesh_hit_metal/", 1);
        woodHitFlesh = LoadListOfSound("wood_hit_flesh/", 1);
        metalHitFlesh = LoadListOfSound("metal_hit_flesh/", 1);
        metalHitWood = LoadListOfSound("metal_hit_wood/", 1);
        metalHitMetal = LoadListOfSound("metal_hit_metal/", 1);

        arrowHitSounds = LoadListOfSound("arrow_hit/", 1);
        arrowFlySounds = LoadListOfSound("arrow_fly/", 1);

        bushHarvestSounds = LoadListOfSound("bush/", 1);
        // farmSounds and bushHarvestSounds are the same list instance, as are mineSounds and
        // chopSounds, so a change to one shows in the other.
        farmSounds = bushHarvestSounds;
        chopSounds = LoadListOfSound("chop/", 1);
        mineSounds = chopSounds;

        explosionSounds = LoadListOfSound("explosion/", 1);

        magicLaunch = LoadListOfSound("magic_launch/", 0.8f);
        magicLaunchNecro = LoadListOfSound("magic_launch_necro/", 1);
        magicLaunchWizard = LoadListOfSound("magic_launch_wizard/", 0.85f);
        magicLaunchDragon = LoadListOfSound("magic_launch_dragon/", 1);
        magicLaunchFrenzyMage = LoadListOfSound("magic_launch_frenzy_mage/", 1);
        magicLaunchFrog = LoadListOfSound("magic_launch_frog/", 1);
        magicLaunchHealer = LoadListOfSound("magic_launch_healer/", 1);
        magicLaunchDruid = LoadListOfSound("magic_launch_druid/", 1);

        magicHitFreeze = LoadListOfSound("magic_hit_freeze/", 1);

        deathFrogMan = LoadListOfSound("death_frog_man/", 1);
        deathGenericMonster = LoadListOfSound("death_generic_monster/", 1);
        deathGoblin = LoadListOfSound("death_goblin/", 1);
        deathHuman = LoadListOfSound("death_human/", 1);
        deathMermaid = LoadListOfSound("death_mermaid/", 1);
        deathSplorchLarge = LoadListOfSound("death_splorch_large/", 1);
        deathSplorchSmall = LoadListOfSound("death_splorch_small/", 1);
        deathUndead = LoadListOfSound("death_undead/", 1);


        heal = LoadListOfSound("heal/", 0.5f);

        ambientForest = LoadListOfSound("ambient_forest", 0.8f);
        ambientDesert = LoadListOfSound("ambient_desert", 1);
        ambientLake = LoadListOfSound("ambient_lake", 1);
        ambientSnow = LoadListOfSound("ambient_snow", 1);

        cash = LoadListOfSound("cash", 1);

        music = LoadListOfSound("music", 1);
        // These indexes need at least six clips in the music folder. With no clips at all,
        // LoadListOfSound returns null and indexing music throws.
        musicFirstSongOptions.Add(music[2]);
        musicFirstSongOptions.Add(music[4]);
        musicFirstSongOptions.Add(music[5]);
    }
    /// <summary>
    /// Loads every AudioClip under sound/ plus path and wraps each in a Sound with the same volume.
    /// Returns null rather than an empty list when nothing is found, so callers may receive null.
    /// </summary>
    List<Sound> LoadListOfSound(string path, float volume)
    {
        

        List<AudioClip> tSounds = new List<AudioClip>(Resources.LoadAll<AudioClip>("sound/" + path));
        if (tSounds.Count <= 0)
        {
            return null;
        }
        List<Sound> sounds = new List<Sound>();
        Sound tsound;
        foreach (AudioClip cl in tSounds)
        {
            tsound = new Sound(cl, volume);
            allSounds.Add(tsound);
            sounds.Add(tsound);
        }
        return sounds;
    }

    Sound LoadSound(string path, float volume, int isMusic = 0)
    {
        
        // Resources.Load returns null for a missing path, and the Sound constructor reads
        // audioClip.length, so each named clip must exist.
        Sound sound = new Sound(Resources.Load<AudioClip>("sound/" + path), volume, isMusic);
        allSounds.Add(sound);
        return sound;
    }

    public void ResetSounds()
    {
        for (int i = 0; i < allSounds.Count; i++)
        {
            if(allSounds[i] != null)
            {
                allSounds[i].disableUntil = -1;
            }
        }
    }

    /// <summary>
    /// Starts the looping main theme as music only when no main theme source is held.
    /// mainThemeAudioSource is never cleared here, so repeat calls do nothing while that source
    /// object exists.
    /// </summary>
    public void PlayMainThemeIfNotPlaying()
    {
        if(general != null)
        {
            if (general.musicSetting > 0 && general.loadSounds > 0)
            {
                if (mainThemeAudioSource != null)
                {
                    return;
                }
                mainThemeAudioSource = PlaySoundOnScreen(mainTheme, mainTheme.volume, 1, 1);
            }
        }
        else
        {
            Debug.LogWarning("General null");
        }
        
    }

    public void StopInGameMusic()
    {
        if (musicAudioSource != null)
        {
            musicAudioSource.audioSource.Stop();
            Destroy(musicAudioSource.gameObject);
        }
        // Delays the next track picked by Update by 2000 countdown units after a stop.
        countDownToPlayNextMusic = 2000;
        Debug.Log("Ingame music stopped");
    }

    /// <summary>
    /// Maps 0 to forest, 1 to desert, 2 to lake and 3 to snow; any other value returns null.
    /// </summary>
    public List<Sound> GetSoundListFromAmbientSoundType(int ambientSoundType)
    {
        if(ambientSoundType == 0)
        {
            return ambientForest;
        }
        else if(ambientSoundType == 1)
        {
            return ambientDesert;
        }
        else if(ambientSoundType == 2)
        {
            return ambientLake;
        }
        else if(ambientSoundType == 3)
        {
            return ambientSnow;
        }

        return null;
    }
}

/// <summary>
/// Pairs a clip with its base volume and a music flag that PlaySoundOnScreen checks against
/// musicSetting.
/// </summary>
public class Sound
{
    public AudioClip audioClip;
    public float volume;
    public int disableUntil;
    public int disableDuration;
    public int isMusic;

    public Sound(AudioClip audioClip, float volume, int isMusic = 0)
    {
        this.audioClip = audioClip;
        this.volume = volume;
        this.isMusic = isMusic;
        // Clip length in milliseconds, clamped to 1–200: a 0.15 s clip gives 150 and a 2 s clip
        // gives 200.
        disableDuration = Mathf.RoundToInt(Mathf.Clamp(audioClip.length * 1000, 1, 200));
    }
}
