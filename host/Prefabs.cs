// Stand-in for the Unity player (not part of the game): the prefabs the scripts' inspector fields held,
// each with the children and components its script looks up. They are
// assets (Engine.CreatePrefab): never found, never updated; Instantiate makes the working copies.
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using static SceneKit;

public class GamePrefabs
{
    public GameObject thing, circle, arrow, deadThing, deadArrow, splashEffect, orb, prop, sleepingZ;
    public GameObject particlesSparkles, particlesDust, particlesBlood, particlesFireWorks, particlesResurrect;
    public GameObject burningParticles, frozenParticles, dragonFlameParticles, poisonSplashParticles;
    public GameObject thingButton, inGameActionButton, flyingLabel, textBubble, circleBadge, eventBadge, statsRow;
    public GameObject raceButton, gameModeButton, monsterButton, difficultyButton, aiDifficultyButton, mapSizeButton;
    public GameObject loadThisGame, saveToThisFile, loadThisLocalization, unlockedItem;
    public GameObject treasurePiece, worldAudioSource, screenAudioSource, playerNet;

    public static GamePrefabs Build()
    {
        GamePrefabs p = new GamePrefabs();
        p.BuildWorldPrefabs();
        p.BuildUIPrefabs();
        return p;
    }

    static GameObject Prefab(string name, string tag = null)
    {
        GameObject go = Engine.CreatePrefab(name);
        if (tag != null) go.tag = tag;
        return go;
    }

    // A particle effect that follows its owner and is dropped where the owner dies (DroppableParticles).
    static GameObject Droppable(string name)
    {
        GameObject go = Prefab(name);
        Add<DroppableParticles>(go);
        return go;
    }

    static GameObject Particles(string name)
    {
        GameObject go = Prefab(name, "ParticleObject");
        Add<ParticlesInWorld>(go);
        Add<SpriteRenderer>(go);
        return go;
    }

    void BuildWorldPrefabs()
    {
        particlesSparkles = Particles("ParticlesSparkles");
        particlesDust = Particles("ParticlesDust");
        particlesBlood = Particles("ParticlesBlood");
        particlesFireWorks = Particles("ParticlesFireWorks");
        particlesResurrect = Particles("ParticlesResurrect");

        // Burning: BurningParticles reads its flame's inspector frames in Awake, before the flame's own Awake.
        burningParticles = Droppable("BurningParticles");
        Add<BurningParticles>(burningParticles);
        SpriteRenderer flame = SpriteObj("FlameSprite", burningParticles.transform);
        ManualAnimation flameAnimation = Add<ManualAnimation>(flame.gameObject);
        flameAnimation.spriteRenderer = flame;
        flameAnimation.sprites = new System.Collections.Generic.List<Sprite>();
        for (int i = 0; i < 4; i++) flameAnimation.sprites.Add(BlankSprite("flame_" + i));
        frozenParticles = Droppable("FrozenParticles");
        dragonFlameParticles = Droppable("DragonFlameParticles");
        poisonSplashParticles = Droppable("PoisonSplashParticles");

        sleepingZ = Prefab("SleepingZ");
        Add<SpriteRenderer>(sleepingZ);
        Add<SleepingZ>(sleepingZ);

        arrow = Prefab("Arrow", "Arrow");
        Add<AudioSource>(arrow);
        SpriteObj("Visual", arrow.transform);
        Arrow a = Add<Arrow>(arrow);
        a.dragonFlameParticlesPrefab = dragonFlameParticles;
        a.poisonSplashParticlesPrefab = poisonSplashParticles;

        BuildThing();
        BuildCircle();

        deadThing = Prefab("DeadThing", "DeadThing");
        Add<SpriteRenderer>(deadThing);
        Add<DeadThing>(deadThing);
        deadArrow = Prefab("DeadArrow");
        Add<SpriteRenderer>(deadArrow);
        Add<DeadArrow>(deadArrow);

        splashEffect = Prefab("SplashEffect");
        Add<ManualAnimation>(SpriteObj("ExplosionTop", splashEffect.transform).gameObject);
        SpriteObj("ExplosionCircle", splashEffect.transform);
        Add<SplashEffect>(splashEffect);

        orb = Prefab("Orb");
        SpriteObj("VisualGroup", orb.transform);
        Add<Orb>(orb);

        prop = Prefab("Prop");
        Add<SpriteRenderer>(prop);
        Add<Animator>(prop);
        Add<Prop>(prop);

        worldAudioSource = Prefab("WorldAudioSource", "AudioSourceGameObject");
        Add<AudioSource>(worldAudioSource);
        Add<WorldAudioSource>(worldAudioSource);
        screenAudioSource = Prefab("ScreenAudioSource", "AudioSourceGameObject");
        Add<AudioSource>(screenAudioSource);
        Add<ScreenAudioSource>(screenAudioSource);

        // The UNet player object (PlayerNet + NetworkIdentity) that a NetworkManager spawns for each connection.
        playerNet = Prefab("PlayerNet");
        Add<NetworkIdentity>(playerNet);
        Add<PlayerNet>(playerNet);
    }

    void BuildThing()
    {
        thing = Prefab("Thing", "Thing");
        Add<AudioSource>(thing);
        Add<CircleCollider2D>(thing);
        // One wall collider per side of a circle (WallPoint.circleAreaToSplit: 0 right, 1 top, 2 left, 3 bottom).
        for (int side = 0; side < 4; side++)
        {
            float hw = side % 2 == 0 ? 0.3f : 2f, hh = side % 2 == 0 ? 1.5f : 0.3f;
            Add<PolygonCollider2D>(thing).points = new[]
            {
                new Vector2(-hw, -hh), new Vector2(hw, -hh), new Vector2(hw, hh), new Vector2(-hw, hh),
            };
        }
        Transform visualGroup = WorldObj("VisualGroup", thing.transform).transform;
        Add<Animator>(SpriteObj("Visual", visualGroup).gameObject);
        foreach (string name in new[] { "Shadow", "OwnerSprite", "BossFakeText", "VisualFreeze", "Selection", "CarringResource" })
            SpriteObj(name, visualGroup);
        SpriteObj("HealthBarFront", WorldObj("HealthBarGroup", visualGroup).transform);
        Transform xp = WorldObj("XpBarGroup", visualGroup).transform;
        SpriteObj("XpBarFront", xp);
        SpriteObj("XpBarBack", xp);
        string[][] walls =
        {
            new[] { "RightSide", "RightSideBottom", "RightSideGate", "RightSideTop" },
            new[] { "Top", "TopLeft", "TopGate", "TopRight" },
            new[] { "LeftSide", "LeftSideBottom", "LeftSideGate", "LeftSideTop" },
            new[] { "Bottom", "BottomLeft", "BottomGate", "BottomRight" },
        };
        foreach (string[] side in walls)
        {
            Transform group = WorldObj(side[0], visualGroup).transform;
            for (int i = 1; i < side.Length; i++) SpriteObj(side[i], group);
        }
        Thing t = Add<Thing>(thing);
        t.prefArrow = arrow;
        t.prefSleepingZ = sleepingZ;
        t.burningParticlesPrefab = burningParticles;
        t.frozenParticlesPrefab = frozenParticles;
        t.flashMaterial = new Material { name = "flash" };
        t.flashHealMaterial = new Material { name = "flash_heal" };
        t.selectionCircleGround = BlankSprite("selection_circle_ground");
        t.selectionCircleWater = BlankSprite("selection_circle_water");
    }

    void BuildCircle()
    {
        circle = Prefab("Circle", "Circle");
        Transform c = circle.transform;
        foreach (string name in new[] { "VisualCircle", "VisualBase", "CircleDetail", "VisualConnectionUp" })
            SpriteObj(name, c, "CircleElement");
        foreach (string name in new[] { "VisualConnectionRight", "VisualConnectionLeft", "VisualConnectionDown" })
            SpriteObj(name + "Base", SpriteObj(name, c, "CircleElement").transform, "CircleElement");
        SpriteObj("NotDiscoveredMark", c);
        GameObject flagGroup = WorldObj("FlagGroup", c);
        // FlagFlag (a click on the flag) takes the circle from its grandparent: it sits on FlagPole.
        SpriteRenderer pole = SpriteObj("FlagPole", flagGroup.transform);
        Add<CircleCollider2D>(pole.gameObject);
        Add<FlagFlag>(pole.gameObject);
        Add<ManualAnimation>(SpriteObj("FlagFlag", pole.transform).gameObject);
        SpriteObj("FlagShadow", flagGroup.transform);
        Add<Flag>(flagGroup);
        Transform clouds = WorldObj("CloudsGroup", c).transform;
        for (int i = 0; i < 4; i++) SpriteObj("Cloud" + i, clouds);
        // CreateProps runs while PropsGroup holds at most one child: the anchor below.
        WorldObj("PropsAnchor", WorldObj("PropsGroup", c).transform);
        WorldObj("BadgeLocation", c, 0, 3);
        Add<Circle>(circle);
    }

    // A menu-list button prefab: Image, Button, MainMenuButtons; children Image, LockedOverLay, Text, Text (1).
    static GameObject ListButton(string name, string tag, float w, float h, bool image,
        System.Func<MainMenuButtons, UnityEngine.Events.UnityAction> handler)
    {
        GameObject go = Prefab(name, tag);
        RectTransform rt = go.AddComponent<RectTransform>();
        rt.sizeDelta = new Vector2(w, h);
        Add<Image>(go);
        Button button = Add<Button>(go);
        if (image) Add<Image>(UILocal("Image", go.transform, 0, 0, w - 16, h - 16));
        LabelLocal("Text (1)", go.transform, 1, -1, w, h, "");
        LabelLocal("Text", go.transform, 0, 0, w, h, "");
        Add<Image>(UILocal("LockedOverLay", go.transform, 0, 0, w, h)).gameObject.SetActive(false);
        MainMenuButtons mmb = Add<MainMenuButtons>(go);
        button.onClick.AddListener(mmb.CustomMouseDown);
        button.onClick.AddListener(handler(mmb));
        return go;
    }

    void BuildUIPrefabs()
    {
        raceButton = ListButton("RaceButton", "RaceOption", 80, 80, true, b => b.SelectRaceOption);
        gameModeButton = ListButton("GameModeButton", "GameModeOption", 300, 200, true, b => b.SelectGameModeOption);
        monsterButton = ListButton("MonsterButton", "MonsterOption", 120, 120, true, b => b.SelectMonsterOption);
        difficultyButton = ListButton("DifficultyButton", "DifficultyOption", 200, 60, false, b => b.SetDifficultyToNr);
        aiDifficultyButton = ListButton("AiDifficultyButton", "AiDifficultyOption", 200, 60, false, b => b.SetAiDifficultyToNr);
        mapSizeButton = ListButton("MapSizeButton", "MapSizeOption", 120, 60, false, b => b.SetSizeToNr);
        loadThisGame = ListButton("LoadThisGameButton", null, 760, 40, false, b => b.LoadGame);
        saveToThisFile = ListButton("SaveToThisFileButton", null, 760, 40, false, b => b.SaveGameTry);
        loadThisLocalization = ListButton("LoadThisLocalizationButton", null, 560, 40, false, b => b.LoadThisLocalization);

        // A row of the unlocked-items list: picture, text, and for map sizes a text icon.
        unlockedItem = Prefab("UnlockedItem");
        unlockedItem.AddComponent<RectTransform>().sizeDelta = new Vector2(960, 180);
        Add<Image>(UILocal("Image", unlockedItem.transform, -400, 0, 140, 140));
        LabelLocal("Text (1)", unlockedItem.transform, 101, -1, 740, 170, "");
        LabelLocal("Text", unlockedItem.transform, 100, 0, 740, 170, "");
        Transform icon = UILocal("TextIconGroup", unlockedItem.transform, -400, 0, 140, 140).transform;
        LabelLocal("Text (1)", icon, 1, -1, 140, 140, "");
        LabelLocal("Text", icon, 0, 0, 140, 140, "");
        Add<MainMenuButtons>(unlockedItem);

        // Build / recruit button (ThingButton) and action button (InGameActionButton) of the in-game bar.
        thingButton = Prefab("ThingButton", "ThingButton");
        thingButton.AddComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
        Add<Image>(thingButton);
        Button tb = Add<Button>(thingButton);
        ThingButton thingButtonScript = Add<ThingButton>(thingButton);
        thingButtonScript.imageObject = Add<Image>(UILocal("Image", thingButton.transform, 0, 0, 72, 72)).gameObject;
        tb.onClick.AddListener(thingButtonScript.Click);

        inGameActionButton = Prefab("InGameActionButton", "InGameActionButton");
        inGameActionButton.AddComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
        Add<Image>(inGameActionButton);
        Button ab = Add<Button>(inGameActionButton);
        InGameActionButton action = Add<InGameActionButton>(inGameActionButton);
        action.imageObject = Add<Image>(UILocal("Image", inGameActionButton.transform, 0, 0, 72, 72)).gameObject;
        LabelLocal("TextShadow", inGameActionButton.transform, 1, -31, 80, 20, "");
        LabelLocal("Text", inGameActionButton.transform, 0, -30, 80, 20, "");
        ab.onClick.AddListener(action.Click);

        // Under-attack badge at the screen's left edge; its button moves the camera to the event.
        eventBadge = Prefab("EventBadge");
        eventBadge.AddComponent<RectTransform>().sizeDelta = new Vector2(34, 34);
        EventBadge badge = Add<EventBadge>(eventBadge);
        GameObject visual = UILocal("Visual", eventBadge.transform, 0, 0, 34, 34);
        GameObject badgeButton = UILocal("Button", visual.transform, 0, 0, 34, 34);
        Add<Image>(badgeButton);
        Add<Button>(badgeButton).onClick.AddListener(badge.Click);
        LabelLocal("Text", badgeButton.transform, 0, 0, 34, 34, "");

        circleBadge = Prefab("CircleBadge", "CircleBadge");
        circleBadge.AddComponent<RectTransform>().sizeDelta = new Vector2(1, 0.5f);
        LabelLocal("Text", circleBadge.transform, 0, 0, 1, 0.5f, "");
        Add<CircleBadge>(circleBadge);

        textBubble = Prefab("TextBubble");
        textBubble.AddComponent<RectTransform>().sizeDelta = new Vector2(3, 1);
        LabelLocal("TextShadow1", textBubble.transform, 0.02f, -0.02f, 3, 1, "");
        LabelLocal("TextShadow2", textBubble.transform, -0.02f, -0.02f, 3, 1, "");
        LabelLocal("Text", textBubble.transform, 0, 0, 3, 1, "");
        Add<TextBubble>(textBubble);

        flyingLabel = Prefab("FlyingLabel");
        flyingLabel.AddComponent<RectTransform>().sizeDelta = new Vector2(2, 0.5f);
        LabelLocal("TextShadow", flyingLabel.transform, 0.02f, -0.02f, 2, 0.5f, "");
        LabelLocal("Text", flyingLabel.transform, 0, 0, 2, 0.5f, "");
        Add<FlyingLabel>(flyingLabel);

        // A line of a selected thing's stats (the columns it goes into have a VerticalLayoutGroup).
        statsRow = Prefab("StatsRow");
        statsRow.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 20);
        Add<Image>(UILocal("Image", statsRow.transform, -140, 0, 18, 18));
        LabelLocal("Text", statsRow.transform, 10, 0, 270, 20, "");
        Add<StatsRow>(statsRow);

        treasurePiece = Prefab("TreasurePiece");
        treasurePiece.AddComponent<RectTransform>().sizeDelta = new Vector2(60, 60);
        Add<Image>(treasurePiece);
        Add<Rigidbody2D>(treasurePiece);
        Add<CapsuleCollider2D>(treasurePiece).size = new Vector2(60, 60);
        Add<Animator>(treasurePiece);
        Add<TreasurePiece>(treasurePiece);
    }
}
