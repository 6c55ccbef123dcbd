// The host's part: the scenes in build order and the prefabs, built as the editor would have saved them
// (fields set; the engine stand-in wakes them). Art is blank placeholders.
using System;
using UnityEngine;
using WellFired;

public static class Scenes
{
    public const string Gameplay = "Level1";

    /// <summary>A fresh world with every scene and prefab registered.</summary>
    public static void Setup()
    {
        Engine.Reset();
        Layers();
        Engine.executionOrder[typeof(MeshSpawner)] = -100; // bones, hit boxes and senders exist before other scripts wake
        Engine.RegisterPrefab("Game", GamePrefab);
        Engine.RegisterPrefab("Player", Player.Prefab);
        Engine.RegisterPrefab("MeleeEnemy", Enemies.Melee);
        Engine.RegisterPrefab("RangedEnemy", Enemies.Ranged);
        Engine.RegisterPrefab("AmbushEnemy", Enemies.Ambush);
        MovementScenes.Register();
        Engine.RegisterScene("Show", Presentation.Show);
        Engine.RegisterScene("Fights", CombatScenes.Fights);
        Engine.RegisterScene("FrontEnd", FrontEnd);
        Engine.RegisterScene("Start", () => Menu<StartLevel>("Start").UiPrefab = Ui("Start UI"));
        Engine.RegisterScene("ControlScreen", () => Menu<ControlScreenLevel>("Controls").uiPrefab = Ui("Controls UI"));
        Engine.RegisterScene("SellScreen", SellScreen);
        Engine.RegisterScene("Loading", () => Menu<LoadingScreenLevel>("Loading"));
        Engine.RegisterScene(Gameplay, () => Level1());
        Engine.RegisterScene("KeepThePizzaHot", KeepThePizzaHot);
        Engine.RegisterScene("CollectTheSalvage", CollectTheSalvage);
    }

    /// <summary>
    /// The project's layer collision matrix: regions and level triggers meet only the bodies they are
    /// for, attacks only their targets and the level.
    /// </summary>
    static void Layers()
    {
        int[] layers = { 0, Build.Player, Build.PlayerAttack, Build.Enemy, Build.EnemyAttack, Build.ByEnemies, Build.ByPlayer, Build.Level };
        var meet = new[] { (0, 0), (0, Build.Player), (0, Build.Enemy), (0, Build.Level), (Build.Player, Build.EnemyAttack),
            (Build.Player, Build.ByPlayer), (Build.Player, Build.Level), (Build.PlayerAttack, Build.Enemy), (Build.PlayerAttack, Build.Level),
            (Build.Enemy, Build.ByEnemies), (Build.Enemy, Build.Level), (Build.EnemyAttack, Build.Level) };
        foreach (int a in layers)
            foreach (int b in layers)
                Physics.IgnoreLayerCollision(a, b, Array.IndexOf(meet, (a, b)) < 0 && Array.IndexOf(meet, (b, a)) < 0);
    }

    /// <summary>The Game prefab Level.Awake spawns from Resources: UI root, joystick menu input, fader.</summary>
    static GameObject GamePrefab()
    {
        var game = Build.Add<Game>("Game");
        var root = Build.Add<UIRoot>("UI Root");
        Build.Add<Camera>("UI Camera", root.transform);
        Build.Add<UIPanel>("Panel", root.transform);
        game.uiRootPrefab = root;
        game.joystickMenuInputPrefab = Build.Add<JoystickMenuInput>("Joystick Menu Input");
        game.fader = Build.Add<Fader>("Fader");
        Build.Add<UISprite>("Fade", game.fader.transform);
        game.fader.widget = game.fader.GetComponentInChildren<UISprite>();
        game.playerLayer = 1 << Build.Player;
        game.playerAttackHitboxLayer = 1 << Build.PlayerAttack;
        game.enemyLayer = 1 << Build.Enemy;
        game.enemyAttackHitboxLayer = 1 << Build.EnemyAttack;
        game.triggeredByEnemiesLayer = 1 << Build.ByEnemies;
        game.triggeredByPlayerLayer = 1 << Build.ByPlayer;
        game.LevelCollisionLayer = 1 << Build.Level;
        game.playCutscenes = CutsceneStatus.play;
        return game.gameObject;
    }

    /// <summary>A scene's level object with its music, and a main camera.</summary>
    public static T Menu<T>(string music) where T : Level
    {
        var cam = Build.Add<Camera>("Main Camera", null, new Vector3(0, 1.5f, -10));
        cam.tag = "MainCamera";
        var level = Build.Add<T>("Level");
        level.mainCamera = cam;
        level.levelMusic = Build.Music(music + " Music");
        return level;
    }

    /// <summary>A prefab made inside a scene build, holding one label.</summary>
    static GameObject Ui(string text)
    {
        GameObject ui = null;
        Engine.BuildPrefab(() => { ui = Build.Go(text.Replace(" ", "")); Build.Label("Text", ui.transform, text); });
        return ui;
    }

    static void FrontEnd()
    {
        var level = Menu<FrontEndLevel>("Front End");
        Engine.BuildPrefab(() =>
        {
            var menu = Build.Go("Menu", null, Vector3.zero, typeof(UIPanel));
            var list = Build.Go("LevelList", menu.transform, Vector3.zero, typeof(UIPopupList), typeof(LoadLevelList));
            list.GetComponent<UIPopupList>().value = Gameplay;
            Build.Go("IntroButton", menu.transform, Vector3.zero, typeof(NotifyCutsceneStartedOnClick));
            level.frontEndUIPrefab = menu.transform;
            level.testModeFrontEndUIPrefab = Build.Go("TestMenu", null, Vector3.zero, typeof(UIPanel)).transform;
            Build.Go("LevelList", level.testModeFrontEndUIPrefab, Vector3.zero, typeof(UIPopupList), typeof(LoadLevelList))
                .GetComponent<UIPopupList>().value = Gameplay;
        });
        Build.Label("Title", null, "Title").gameObject.AddComponent<DeactivateOnStartedCutscene>();
        var intro = Build.Go("Intro", null, Vector3.zero, typeof(PlayCutsceneOnStartedCutscene));
        var seq = Build.Add<USSequencer>("IntroCutscene", intro.transform);
        seq.Duration = 2f;
        seq.AddEvent(2f, level, "LevelEnded");
    }

    static void SellScreen()
    {
        var level = Menu<SellScreenLevel>("Sell");
        level.SellScreenTextures = new[] { new Texture2D(512, 512) { name = "Sell 1" }, new Texture2D(512, 512) { name = "Sell 2" } };
        Engine.BuildPrefab(() => level.sellScreenTemplatePrefab = Build.Add<MeshRenderer>("SellImage").transform);
        level.sellScreenTemplatePrefab.renderer.sharedMaterial = new Material(Shader.Find("Unlit"));
        level.transitionTime = 1f;
        level.maxTimeOnOneImage = 2f;
        level.levelToLoad = Application.loadedLevel + 1;
    }

    /// <summary>
    /// The gameplay level: ground, the player, a camera, the HUD prefabs, the opening, end and fail
    /// cutscenes, arrow triggers, the end-of-level trigger and the delivery point. Smaller scenes use
    /// the same builder and add what their jobs need.
    /// </summary>
    public static T Level1<T>(float length = 60f) where T : GamePlayLevel
    {
        var cam = Build.Add<Camera>("Main Camera", null, new Vector3(0, 1.5f, -10));
        cam.tag = "MainCamera";
        cam.gameObject.AddComponent<GameCamera>();
        // Right on the axis runs toward -x (the camera looks down -z), so the level runs that way.
        Build.Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(2 * length + 20, 1, 4));
        Presentation.Bloom(cam);
        var player = (GameObject)UnityEngine.Object.Instantiate(Engine.Prefab("Player"), Vector3.zero, Quaternion.Euler(0, 90, 0));
        player.name = "Player";

        var level = Build.Add<T>("Level");
        level.mainCamera = cam;
        level.levelMusic = Build.Music("Level Music");
        level.levelRatingMusic = Build.Music("Rating Music");
        level.timeLimit = 60f;
        level.APlusTime = 30f;
        level.uiPrefabs = new GameObject[0];
        level.openingCutscene = Cutscene("OpeningCutscene", 1.5f, level);
        level.endCutscene = Cutscene("EndCutscene", 1f, level, false);
        level.failCutscene = Cutscene("FailCutscene", 1f, level, false);
        level.deliveryTransform = Build.Go("Delivery", null, new Vector3(5 - length, 0, 0)).transform;
        level.deliveryCamera = Build.Add<Camera>("DeliveryCamera", null, new Vector3(5 - length, 2, 6));
        level.deliveryCamera.enabled = false;
        Build.Add<EndOfLevel>("EndOfLevel", null, new Vector3(15 - length, 1, 0)).triggerSize = new Vector3(1, 4, 4);
        var arrow = Build.Add<FlashingArrowTrigger>("ArrowStart", null, new Vector3(-2, 1, 0));
        arrow.triggerSize = new Vector3(2, 2, 2);
        Build.Add<FlashingArrowTrigger>("ArrowUp", null, new Vector3(-10, 1, 0)).arrowDirection = 0f;
        Engine.BuildPrefab(() =>
        {
            level.timerPrefab = Build.Add<Timer>("Timer");
            Build.Label("Time", level.timerPrefab.transform);
            level.SelfEsteemHudPrefab = Build.Add<SelfEsteemHuD>("SelfEsteemHud");
            level.SelfEsteemHudPrefab.gameObject.AddComponent<UIPanel>();
            level.SelfEsteemHudPrefab.meter = Build.Add<UISprite>("Meter", level.SelfEsteemHudPrefab.transform);
            level.SelfEsteemHudPrefab.changeLabel = Build.Label("Change", level.SelfEsteemHudPrefab.transform);
            level.flashingGO = Build.Add<FlashingGO>("GO");
            Build.Label("Text", level.flashingGO.transform, "GO!");
            level.levelRatingUIPrefab = Build.Add<LevelRatingUI>("Rating");
            level.levelRatingUIPrefab.ratingLabel = Build.Label("Grade", level.levelRatingUIPrefab.transform);
            level.levelRatingUIPrefab.failLabel = Build.Label("Fail", level.levelRatingUIPrefab.transform);
        });
        // The arrow's starting trigger lives in the scene, so its template is a scene object.
        level.flashingArrow = Build.Add<FlashingArrow>("Arrow");
        level.flashingArrow.startingTrigger = arrow;
        Build.Add<UISprite>("ArrowSprite", level.flashingArrow.transform);
        return level;
    }

    static void Level1() { Level1<GamePlayLevel>(); }

    /// <summary>
    /// A cutscene that tells the level it started and, unless a scene load follows it (end and fail
    /// cutscenes), that it ended.
    /// </summary>
    public static USSequencer Cutscene(string name, float duration, GamePlayLevel level, bool exits = true)
    {
        var seq = Build.Add<USSequencer>(name);
        seq.Duration = duration;
        seq.AddEvent(0f, level, "NotifyEnterCutscene");
        if (exits) seq.AddEvent(duration, level, "NotifyExitCutscene");
        return seq;
    }

    static void KeepThePizzaHot()
    {
        var level = Level1<KeepThePizzaHotChallengeLevel>(40f);
        Engine.BuildPrefab(() =>
        {
            level.keepThePizzaHotMechanicPrefab = Build.Add<KeepThePizzaHotMechanic>("PizzaMechanic");
            level.keepThePizzaHotMechanicPrefab.perSecondTemperatureLoss = 10f;
            var hud = Build.Add<KeepThePizzaHotHud>("PizzaHud");
            hud.bar = Build.Add<UISprite>("Bar", hud.transform);
            hud.label = Build.Label("Temperature", hud.transform);
            level.keepThePizzaHotMechanicPrefab.keepThePizzaHotHudPrefab = hud;
        });
        var heater = Build.Add<BoxCollider>("Heater", null, new Vector3(-6, 1, 0));
        heater.size = new Vector3(3, 3, 3);
        heater.isTrigger = true;
        heater.gameObject.AddComponent<KeepThePizzaHotHeaterProp>();
    }

    static void CollectTheSalvage()
    {
        var level = Level1<CollectTheSalvageChallengeLevel>(40f);
        level.salvagePickupsRequired = 3;
        level.openingCutscene = null;
    }
}
