// The engine's part of the game: the scenes and prefabs that Unity would load from its assets,
// built from the project's own scripts with their inspector fields set as the scenes would set
// them. Objects are built inactive and switched on at the end, as a loaded scene is.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds the scene builders and prefab templates that Host serves. Each builder creates its root
/// objects inactive through Root, wires components and fields by hand, then calls Activate so that
/// every root's scripts wake together.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Roots created since the last Activate, in creation order, each paired with whether Activate
    /// should switch it on. Shared by every builder and emptied by Activate.
    /// </summary>
    static readonly List<(GameObject go, bool active)> roots = new List<(GameObject, bool)>();

    public static void Register()
    {
        // Scenes go in as builder methods that run later, on each load. Prefabs below are built at
        // once, so Register must run before any scene loads; Suburb fetches "Projectile" through
        // Resources.Load.
        Host.RegisterScene("menu", Menu);
        Host.RegisterScene("suburbScene", Suburb);
        Host.RegisterPrefab("WhiteBlood", Prefab("WhiteBlood"));
        // The ragdoll prefabs follow the rule that a body's ragdoll carries its name plus "1":
        // PLAYER and PLAYER1, Man and Man1.
        Host.RegisterPrefab("PLAYER1", Ragdoll<Restart>("PLAYER1"));
        Host.RegisterPrefab("Man1", Ragdoll<Respavn>("Man1"));
        Host.RegisterPrefab("Man", Townsman("Man"));
        Host.RegisterPrefab("PLAYER", PlayerBody(Prefab("PLAYER")).gameObject);
        Host.RegisterPrefab("Projectile", Projectile());
    }

    // Building blocks
    public static GameObject Root(string name, bool active = true)
    {
        // Deactivated right after creation, so components added later get no Awake or OnEnable
        // until Activate runs.
        var go = new GameObject(name);
        go.SetActive(false);
        // A root passed active false is still recorded but is left off by Activate.
        roots.Add((go, active));
        return go;
    }

    public static GameObject Child(GameObject parent, string name, bool active = true, float x = 0, float y = 0, float z = 0)
    {
        // Every child carries a RectTransform, so the casts to RectTransform in Suburb hold for
        // any object made here.
        var go = new GameObject(name, typeof(RectTransform));
        // worldPositionStays false keeps the local position set next as given, not shifted by the
        // parent's transform.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        // Only the child's own flag is cleared, so it stays hidden even after its root is switched
        // on. WinMenu, Levels and Tutorial start hidden this way.
        if (!active) go.SetActive(false);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    public static Text Label(GameObject parent, string name, bool active = true) { return Add<Text>(Child(parent, name, active)); }

    public static Button UIButton(GameObject parent, string name, bool active = true, float x = 0, float y = 0)
    {
        var go = Child(parent, name, active, x, y);
        Add<Image>(go);
        // Image goes on first, then Button on the same object, which is the object Program finds
        // by name and presses.
        return Add<Button>(go);
    }

    /// <summary>Sets a private [SerializeField] field, as the inspector does.</summary>
    public static void Set(object target, string field, object value)
    {
        // Walks from the runtime type up through its base classes. DeclaredOnly makes each step
        // look only at fields that type declares, which is how private fields of a base class are
        // reached.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            // The most derived declaration wins. A value of the wrong type makes SetValue throw
            // rather than convert.
            if (f != null) { f.SetValue(target, value); return; }
        }
        // Reached only when no class in the chain declares the field, so a renamed field stops the
        // scene build here.
        throw new System.MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Switches on the objects built since the last call, in order: Awake and OnEnable run as a scene loads.</summary>
    public static void Activate()
    {
        // Works on a copy and clears first, so roots created while activation runs are kept for
        // the next call rather than changing the list being walked.
        var list = roots.ToArray();
        roots.Clear();
        // Roots switch on in creation order, so in the suburb GUICanvas wakes before Control and
        // TaskController.
        foreach (var (go, active) in list) if (active) go.SetActive(true);
    }

    /// <summary>
    /// A named clip with no sample data. Sound keys such as "hit", "coin", "attack" and "jump" set
    /// elsewhere in this file match names given here.
    /// </summary>
    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>An asset that Resources.Load hands out: inactive, so it never runs, and kept across scene loads.</summary>
    static GameObject Prefab(string name)
    {
        // Never added to roots, so Activate leaves it off. DontDestroyOnLoad keeps it when a new
        // scene replaces the current one.
        var go = new GameObject(name);
        go.SetActive(false);
        Object.DontDestroyOnLoad(go);
        return go;
    }

    /// <summary>A ragdoll: its clone puts the original back after about 100 fixed steps.</summary>
    static GameObject Ragdoll<T>(string name) where T : MonoBehaviour
    {
        var go = Prefab(name);
        Add<Rigidbody>(go);
        Add<T>(go);
        return go;
    }

    /// <summary>A townsman: touched by the player, CharHit swaps it for its ragdoll (name + "1"), whose Respavn loads this back.</summary>
    static GameObject Townsman(string name)
    {
        // The "Men" tag is shared with the scene's pedestrians.
        var go = Prefab(name);
        go.tag = "Men";
        Add<CapsuleCollider>(go);
        Add<CharHit>(go);
        return go;
    }

    /// <summary>
    /// Both scenes call this first, so each load builds its own event system, player data, ad panel
    /// and audio objects.
    /// </summary>
    static void Common()
    {
        Add<EventSystem>(Root("EventSystem"));
        Add<PlayerData>(Root("PlayerData"));
        var ads = Root("MIBEVO_Show");
        // AdCanvas, FakeMessageText and CloseButton are the names Program looks up to read and
        // close the ad panel.
        var canvas = Child(ads, "AdCanvas");
        Label(canvas, "FakeMessageText");
        UIButton(canvas, "CloseButton");
        Add<MIBEVO_Show>(ads);
        var audio = Root("AudioM");
        var sounds = Add<AudioM>(audio);
        // Two audio sources: one on the root and one on the child named Source.
        sounds.sour = Add<AudioSource>(audio);
        sounds.source = Add<AudioSource>(Child(audio, "Source"));
        sounds.m = Clip("m");
        sounds.g = Clip("g");
        sounds.clips = new[] { Clip("event"), Clip("game_over"), Clip("coin"), Clip("hit"), Clip("attack"), Clip("jump") };
    }

    /// <summary>
    /// The MainCamera tag is what Camera.main searches for.
    /// </summary>
    static Camera MainCamera(GameObject target)
    {
        var go = Root("Main Camera");
        go.tag = "MainCamera";
        var cam = Add<Camera>(go);
        // The menu passes null and gets a still camera. In the suburb the camera is given the
        // player as target.
        if (target != null) Add<MainCam>(go).target = target;
        return cam;
    }

    // The main menu: mode buttons, the level grid and the store links.
    static void Menu()
    {
        Common();
        MainCamera(null);
        Add<MIBEVO_Init>(Root("MIBEVO_Init"));
        Add<URLButton>(Root("URLButton"));
        var canvas = Root("MenuCanvas");
        var menu = Add<MenuController>(canvas);
        menu.lvl_opened = new Sprite { name = "lvl_opened" };
        menu.lvl_completed = new Sprite { name = "lvl_completed" };
        // Levels and Loading start hidden. Program reports "Levels: shown" only once the level
        // grid is switched on.
        menu.levelsContainer = Child(canvas, "Levels", false);
        menu.loadingScreen = Child(canvas, "Loading", false);
        menu.lvl_buttons = new Button[30];
        menu.levelLockImages = new Image[30];
        menu.lvlText = new GameObject[30];
        for (int i = 0; i < 30; i++)
        {
            var button = UIButton(menu.levelsContainer, "Level" + (i + 1));
            // All thirty buttons start locked, and Program's Click refuses a button that is not
            // interactable. So "Level1" can be pressed only after menu code has unlocked it.
            button.interactable = false;
            menu.lvl_buttons[i] = button;
            // Copied per pass because the lambda captures a variable. Capturing i itself would
            // leave every button calling LoadLevel(31) once the loop ends.
            int level = i + 1;
            button.onClick.AddListener(() => menu.LoadLevel(level));
            menu.levelLockImages[i] = Add<Image>(Child(button.gameObject, "Lock"));
            menu.lvlText[i] = Label(button.gameObject, "Text", false).gameObject;
        }
        // Both mode buttons set their regime first and then choose the same suburbScene.
        UIButton(canvas, "btnFree").onClick.AddListener(() => { menu.SetGameRegimeFree(); menu.OnSceneChonsen("suburbScene"); });
        UIButton(canvas, "btnMissions").onClick.AddListener(() => { menu.SetGameRegimeMissions(); menu.OnSceneChonsen("suburbScene"); });
        UIButton(canvas, "btnFreeGames").onClick.AddListener(menu.LoadFreeGamesURL);
        UIButton(canvas, "btnRateUs").onClick.AddListener(menu.RateUsURL);
        Child(Root("SocialButtonsCanvas"), "Buttons");
        Activate();
    }

    // The suburb: the player, the mission, the spawners and the game UI.
    static void Suburb()
    {
        Common();
        var ground = Root("Ground");
        // A 2000 by 1 by 2000 box centred at y -0.5 puts the ground's top face at y 0.
        ground.transform.position = new Vector3(0, -0.5f, 0);
        Add<BoxCollider>(ground).size = new Vector3(2000, 1, 2000);

        // The player
        var player = Root("PLAYER");
        player.transform.position = new Vector3(0, 1, 0);
        var character = PlayerBody(player);
        // Read after PlayerBody, which adds the Rigidbody.
        var rigidbody = player.GetComponent<Rigidbody>();
        // One inactive explosion template is shared by ObjectPhysics, PlayerCollider, the helper
        // and both pedestrians.
        var explosion = Explosion();
        var physics = Add<ObjectPhysics>(player);
        physics.npcCollderList = new List<GameObject>();
        physics.carCollderList = new List<GameObject>();
        physics.toDel = new List<GameObject>();
        physics.poolmurl = new List<GameObject>();
        physics.murPrefab = Helper(explosion);
        physics.explosionPrefab = explosion;
        physics.deathA = Clip("death");
        // Heand and mouth sit 1 unit up and 1.5 and 1 units ahead of the player's centre.
        physics.Heand = Child(player, "Heand", true, 0, 1, 1.5f);
        physics.mouth = Child(player, "mouth", true, 0, 1, 1f);
        var hits = Add<PlayerCollider>(player);
        hits.explosionPrefab = explosion;
        hits.playerTransform = player.transform;
        hits.PlayerRB = rigidbody;
        hits.objphys = physics;
        Add<iAmYourMarck>(Child(player, "Marker", true, 0, 100, 0));
        MainCamera(player);

        var joystick = Add<JoystickTest>(Root("Joystick"));
        joystick.areaJ = new Texture2D(64, 64);
        joystick.stickJ = new Texture2D(32, 32);

        // Police
        var cops = Add<CopController>(Root("CopController"));
        cops.copsCar = new List<GameObject>(); cops.cops = new List<GameObject>(); cops.militaryCar = new List<GameObject>();
        cops.military = new List<GameObject>(); cops.godzilas = new List<GameObject>();
        cops.forStars = new Vector4(10, 30, 60, 100);
        cops.forStars5 = 150;
        cops.prefabs = new GameObject[0];
        cops.max_spawn_radius = 60; cops.min_spawn_radius = 30;
        // A layer mask of 1 selects only layer 0, the layer the ground is created on.
        cops.layer_mask = 1;

        // Pools and the ambient spawner
        var pullGO = Root("MonoPull");
        var pull = Add<MonoPull>(pullGO);
        var popups = Child(pullGO, "Popup");
        // Four hidden popups, the first named Template.
        for (int i = 0; i < 4; i++) Popup(popups, i == 0 ? "Template" : "Popup" + i);
        var coins = Child(pullGO, "Coin");
        // Pickup creates objects active, so pooled coins are hidden afterwards. They score 5 and
        // neither hide nor regenerate themselves.
        for (int i = 0; i < 3; i++) Pickup(coins, i == 0 ? "Template" : "Coin" + i, 5, 0, 0, false, false).SetActive(false);
        var bots = Add<BotController>(Root("BotController"));
        bots.keys = new[] { "Coin" };
        bots.max_spawn_radius = 40; bots.min_spawn_radius = 15;
        // Given as a square, 80 by 80, which is 6400.
        bots.destroy_radius_sqr = 80 * 80;
        bots.max_objects = 2;
        bots.respawn_cd = 5;
        bots.layer_mask = 1;

        // The game UI
        var gui = Root("GUICanvas");
        var winGO = Child(gui, "Dialogs");
        // WinMenu starts hidden. Its Money label and btnMenu are what Program reads and presses
        // after a win.
        var winMenu = Child(winGO, "WinMenu", false);
        var win = Add<WinScreen>(winMenu);
        win.money = Label(winMenu, "Money");
        win.anim = Add<Animator>(winMenu);
        var restart = UIButton(winMenu, "btnRestart");
        var next = UIButton(winMenu, "btnNext");
        var toMenu = UIButton(winMenu, "btnMenu");
        var rateUs = UIButton(winMenu, "btnRateUs");
        var pauseMenu = Child(gui, "PauseMenu", false);
        var freeGames = UIButton(pauseMenu, "btnFreeGames");
        var resume = UIButton(pauseMenu, "btnResume");
        var pauseRestart = UIButton(pauseMenu, "btnRestart");
        var pauseToMenu = UIButton(pauseMenu, "btnMenu");
        // The Window panel starts hidden. WhaleMenu opens it and btnClose shuts it.
        var window = Child(gui, "Window", false);
        Child(window, "Upper Buttons");
        Child(window, "MapBox");
        var shopGO = Child(window, "UpgradeBox");
        // Empty objects under fixed names, built only so that these paths exist in the hierarchy.
        Child(Child(Child(shopGO, "Upper"), "Revard"), "GoldIcon (1)");
        Label(Child(Child(shopGO, "LeftPanel"), "UpgradeItem (1)"), "Name");
        var shop = Add<UpgradeBox>(shopGO);
        shop.Earn = UIButton(shopGO, "Earn");
        shop.healthGoldButton = UIButton(shopGO, "HealthGold").gameObject;
        shop.Attak1GoldButton = UIButton(shopGO, "Attak1Gold").gameObject;
        shop.Attak2GoldButton = UIButton(shopGO, "Attak2Gold").gameObject;
        shop.healthGold = Label(shopGO, "HealthPrice");
        shop.Attak1 = Label(shopGO, "Attak1Price");
        shop.Attak2 = Label(shopGO, "Attak2Price");
        shop.coinText = Label(shopGO, "Coins");
        shop.star1 = StarRow(shopGO, "Stars1");
        shop.star2 = StarRow(shopGO, "Stars2");
        shop.star3 = StarRow(shopGO, "Stars3");
        shop.attackbutton2 = Child(shopGO, "AttackButton2", false);
        shop.Earn.onClick.AddListener(shop.EarnButton);
        shop.healthGoldButton.GetComponent<Button>().onClick.AddListener(shop.UpHealth);
        shop.Attak1GoldButton.GetComponent<Button>().onClick.AddListener(shop.UpAttak1);
        shop.Attak2GoldButton.GetComponent<Button>().onClick.AddListener(shop.UpAttak2);
        var statGO = Child(window, "StatBox");
        var stats = Add<StatisticBox>(statGO);
        stats.level = Label(statGO, "Level"); stats.health = Label(statGO, "Health"); stats.energy = Label(statGO, "Energy");
        stats.hunger = Label(statGO, "Hunger"); stats.mission = Label(statGO, "Mission");
        stats.b2 = Add<Image>(Child(statGO, "B2"));
        var closeWindow = UIButton(window, "btnClose");
        var gameMenu = Child(gui, "GameMenu");
        var buttons = Child(gameMenu, "buttons");
        // Placed at x 1100 and 1200, well right of x 200, where Program holds the joystick drag.
        var attack = UIButton(buttons, "AttackButton", true, 1100, 150);
        var attackDown = UIButton(buttons, "AttackButtonDown", true, 1100, 300);
        var jump = UIButton(buttons, "JumpButton", true, 1200, 150);
        var whale = UIButton(gameMenu, "WhaleMenu");
        var pause = UIButton(gameMenu, "btnPause");
        var bazookaButton = UIButton(buttons, "BazookaButton");
        // The AttackButton component sits on the container, and its but2 is the down-attack
        // button.
        var attackButtons = Add<AttackButton>(buttons);
        attackButtons.but2 = attackDown.gameObject;
        var lose = Child(gui, "LoseMenu", false);
        var loseRestart = UIButton(lose, "btnRestart");
        var lose2 = Child(gui, "LoseMenu2", false);
        var lose2Restart = UIButton(lose2, "btnRestart");
        var progress = Label(gui, "Progress");
        var missionText = Label(gui, "MissionText");
        var textManager = Add<TextManager>(Child(gui, "TextManager"));
        // textMessage is private, so it goes through Set. The same MissionText label is what
        // Program reports as "Mission".
        Set(textManager, "textMessage", missionText);
        var timer = Add<Timer>(Child(gui, "Timer"));
        // The timer's label hangs off the canvas, not the Timer object.
        timer.timerText = Label(gui, "TimerText");
        var missionPanel = Child(gui, "MissionProgress");
        var missionProg = Add<MissionProgText>(missionPanel);
        missionProg.text1 = Label(missionPanel, "Count");
        missionProg.mission = Label(missionPanel, "Name");
        Add<DebugTextlvl>(Child(gui, "DebugLevel")).text = Label(gui, "LevelText");
        var stars = new GameObject[5];
        // Star1 to Star5 start hidden. Program counts how many are active to report wanted stars.
        for (int i = 0; i < 5; i++) stars[i] = Child(gui, "Star" + (i + 1), false);
        cops.star = stars;
        var faderGO = Child(gui, "ScreenFader");
        var faderImage = Add<Image>(faderGO);
        // Black with alpha 0, so the fader starts fully see-through.
        faderImage.color = new Color(0, 0, 0, 0);
        var fader = Add<ScreenFader>(faderGO);
        var tutorialGO = Child(gui, "Tutorial", false);
        var tutorial = Add<TutorialController>(tutorialGO);
        tutorial.message = Label(tutorialGO, "Message");
        tutorial.arrow = (RectTransform)Child(tutorialGO, "Arrow").transform;
        tutorial.popup = (RectTransform)Child(tutorialGO, "Popup").transform;
        tutorial.clicker = UIButton(tutorialGO, "Clicker");
        tutorial.whale_menu = (RectTransform)whale.transform;
        tutorial.upgrages = (RectTransform)shop.Attak1GoldButton.transform;
        tutorial.window = (RectTransform)window.transform;
        tutorial.arrow_values = new Vector3[17];
        // Seventeen values stepping by ten. For example, i 3 gives (30, -30, 90).
        for (int i = 0; i < 17; i++) tutorial.arrow_values[i] = new Vector3(i * 10, -i * 10, 90);
        tutorial.popup_positions = new[] { new Vector2(0, 100), new Vector2(0, -100) };
        tutorial.icons = new GameObject[0];

        // Control: the scene-wide game state
        var controlGO = Root("Control");
        var control = Add<Control>(controlGO);
        control.screenFader = fader;
        control.coinsText = Label(gui, "Coins");
        control.bazookaButton = bazookaButton.gameObject;
        control.bazooka = Child(player, "Bazooka", true, 0.5f, 0.5f, 0);
        // Rotated 90 degrees about x relative to the player.
        control.bazooka.transform.localRotation = Quaternion.Euler(90, 0, 0);
        var shooter = Add<Shooter>(control.bazooka);
        shooter.gunMuzzle = Child(control.bazooka, "Muzzle", true, 0, 1.5f, 0);
        // Served from the prefab Register built, so Register must have run before this scene
        // builds.
        shooter.projectile = Resources.Load<GameObject>("Projectile");
        shooter.soundOnShot = "shot";
        bazookaButton.onClick.AddListener(shooter.Shot);
        control.ammoText = Label(gui, "Ammo");
        control.tutorial = tutorialGO;
        control.LoseMenu = lose;
        control.LoseMenu2 = lose2;
        control.LevelUp = Child(gui, "LevelUp", false);
        control.char_TP = character;
        control.soundOnHit = "hit";
        control.soundOnAttack = "attack";
        control.soundOnJump = "jump";
        control.Butt = Clip("Butt");
        control.Toot = Clip("Toot");
        // The three indicators are private fields, so they are set by reflection.
        Set(control, "healthIndicator", Bar(gui, "Health"));
        Set(control, "satietyIndicator", Bar(gui, "Satiety"));
        Set(control, "energyIndicator", Bar(gui, "Energy"));
        // Attack goes to ObjectPhysics.HitEnemy and jump to Control.PlayerJump.
        attack.onClick.AddListener(physics.HitEnemy);
        jump.onClick.AddListener(control.PlayerJump);

        // The missions
        var tasksGO = Root("TaskController");
        var zone = Add<SphereCollider>(tasksGO);
        // A trigger sphere on the mission object itself.
        zone.isTrigger = true;
        var tasks = Add<TaskController>(tasksGO);
        tasks.progressText = progress;
        tasks.win_screen = win;
        tasks.lose_screen = lose;
        tasks.textManager = textManager;
        tasks.timer = timer;
        // An arrow child 3 units above the player.
        tasks.arrow = Child(player, "Arrow", true, 0, 3, 0).transform;
        var target = Root("MissionZone");
        // The park target, 40 units ahead. The "Walk" mission counts it reached within radius 5.
        target.transform.position = new Vector3(0, 0, 40);
        var kinds = new[]
        {
            new Task { description = "Free roam: explore the suburb", special_name = "Free roam", questType = QuestType.none, actionRequired = ItemType.No },
            new Task { description = "Collect 3 coins\\nThey lie along the road", special_name = "Coins", questType = QuestType.kill, actionRequired = ItemType.Coin, quantityActionRequired = 3, reward = 100 },
            new Task { description = "Survive for 20 seconds", special_name = "Survivor", questType = QuestType.surviveTime, time = 20, reward = 150 },
            new Task { description = "Collect 3 coins in 30 seconds", special_name = "Hurry", questType = QuestType.kill, actionRequired = ItemType.Coin, quantityActionRequired = 3, time = 30, reward = 200 },
            new Task { description = "Reach the park", special_name = "Walk", questType = QuestType.none, actionRequired = ItemType.No, radius = 5, position = target.transform, reward = 50, copAggroLvL = 1 },
        };
        // Free roam, then the four mission kinds in turn for levels 1 to 30, as many as the level grid holds.
        tasks.tasks = new Task[31];
        // The array index is the level number. Index 0 is free roam, and level n uses kind (n - 1)
        // % 4 + 1. Level 1 gives 1, coins; level 5 gives 1 again; level 30 gives 29 % 4 + 1 = 2,
        // survive 20 seconds.
        for (int i = 0; i < 31; i++) tasks.tasks[i] = kinds[i == 0 ? 0 : (i - 1) % 4 + 1];

        var main = Add<MainConroller>(Root("MainConroller"));
        main.taskController = tasks;
        main.botController = bots;
        main.player = player;
        main.pull = pull;
        main.winMenu = win;
        // Restart, next and menu on the win screen all go to MainConroller.
        restart.onClick.AddListener(main.Restart);
        next.onClick.AddListener(main.NextLevel);
        toMenu.onClick.AddListener(main.Menu);
        Add<URLButton>(Root("URLButton"));
        rateUs.onClick.AddListener(main.OpenGameURL);
        freeGames.onClick.AddListener(main.OpenFreeGamesURL);
        loseRestart.onClick.AddListener(main.Restart);
        lose2Restart.onClick.AddListener(main.Restart);
        // Pause and resume show or hide the pause menu and go through Control.SetPause.
        pause.onClick.AddListener(() => { pauseMenu.SetActive(true); control.SetPause(true); });
        resume.onClick.AddListener(() => { pauseMenu.SetActive(false); control.SetPause(false); });
        pauseRestart.onClick.AddListener(main.Restart);
        pauseToMenu.onClick.AddListener(main.Menu);
        // The whale menu pauses through MainConroller instead.
        whale.onClick.AddListener(() => { window.SetActive(true); main.Pause(); });
        closeWindow.onClick.AddListener(() => { window.SetActive(false); main.Play(); });

        // Pickups along the road and a few pedestrians
        var pickups = Root("Pickups");
        // Coins sit at z 8, 14 and 20 on the road ahead, worth 10 each. They hide after use and
        // regenerate.
        for (int i = 0; i < 3; i++) Pickup(pickups, "Coin" + (i + 1), 10, 0, 0, true, true, 0, 0, 8 + 6 * i);
        // The health pack and the ammo box flank the first coin at x 6 and x -6.
        Pickup(pickups, "HealthPack", 0, 25, 0, true, true, 6, 0, 8);
        Pickup(pickups, "Ammo", 0, 0, 2, true, true, -6, 0, 8);
        var people = Root("People");
        Add<Optimiser>(people).player = player.transform;
        // Pedestrians start at (20, 0, -20) and (30, 0, -20).
        for (int i = 0; i < 2; i++) Pedestrian(people, "Man" + (i + 1), new Vector3(20 + 10 * i, 0, -20), explosion);
        Activate();
    }

    /// <summary>The player's body: what Char_TP moves. The scene's player and the respawn prefab share it.</summary>
    static Char_TP PlayerBody(GameObject player)
    {
        // The scene's player and the PLAYER prefab both go through this, so both get identical
        // components and settings.
        player.tag = "Player";
        var controller = Add<CharacterController>(player);
        controller.center = Vector3.zero;
        var rigidbody = Add<Rigidbody>(player);
        // Kinematic with no gravity, so physics never pushes or drops the body. It moves only
        // through its transform and CharacterController.
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;
        // A trigger sphere of radius 3 around the player.
        var reach = Add<SphereCollider>(player);
        reach.isTrigger = true;
        reach.radius = 3f;
        Add<AudioSource>(player);
        var character = Add<Char_TP>(player);
        character.gravityForce = 0.5f;
        character.speedMove = 8f;
        character.speedRotation = 120f;
        character.jumpTime = 1f;
        character.jumpSpeed = 6f;
        character.stepsVolume = 1f;
        character.walk = Clip("walk");
        character.betonWalk = Clip("betonWalk");
        character.plAnimator = Add<Animator>(player);
        return character;
    }

    /// <summary>The bazooka's rocket: a trigger that explodes on its first contact and a solid body that targets feel.</summary>
    static GameObject Projectile()
    {
        var go = Prefab("Projectile");
        go.tag = "Projectile";
        var body = Add<Rigidbody>(go);
        body.useGravity = false;
        // The trigger capsule and the solid sphere share radius 0.25. The trigger reports contacts
        // without stopping the rocket.
        var blast = Add<CapsuleCollider>(go);
        blast.isTrigger = true;
        blast.radius = 0.25f;
        blast.height = 0.5f;
        Add<SphereCollider>(go).radius = 0.25f;
        // The explosion made here is itself a prefab, so it stays inactive and survives scene
        // loads.
        var boom = Prefab("ProjectileExplosion");
        Add<ParticleSystem>(boom);
        Add<ProjectileLogic>(go).explosionPrefab = boom;
        return go;
    }

    /// <summary>The summoned helper that ObjectPhysics clones and pools.</summary>
    static GameObject Helper(GameObject explosion)
    {
        // Unlike Prefab, this template is neither kept across loads nor added to roots. It stays
        // inactive and goes with its scene.
        var go = new GameObject("Murl");
        go.SetActive(false);
        var body = Add<Rigidbody>(go);
        body.isKinematic = true;
        var trigger = Add<SphereCollider>(go);
        trigger.isTrigger = true;
        trigger.radius = 1f;
        Add<Murl>(go).explosionPrefab = explosion;
        return go;
    }

    static GameObject Explosion()
    {
        // An inactive particle template that is cloned, never switched on itself.
        var go = new GameObject("Explosion");
        go.SetActive(false);
        Add<ParticleSystem>(go);
        return go;
    }

    static Indicator Bar(GameObject parent, string name)
    {
        var go = Child(parent, name);
        var bar = Add<Indicator>(go);
        // The fill image sits on a child named Fill under the bar.
        bar.fill = Add<Image>(Child(go, "Fill"));
        return bar;
    }

    static Stars StarRow(GameObject parent, string name)
    {
        var go = Child(parent, name);
        var row = Add<Stars>(go);
        row.stars = new GameObject[5];
        // The shop's stars are named Star0 to Star4, one lower than the canvas stars.
        for (int i = 0; i < 5; i++) row.stars[i] = Child(go, "Star" + i, false);
        return row;
    }

    static void Popup(GameObject pool, string name)
    {
        var go = Child(pool, name, false);
        var popup = Add<InGamePopup>(go);
        var text = Child(go, "Text");
        popup.text = Add<TextMesh>(text);
        Add<MeshRenderer>(text);
        // Each popup gets a lifetime of 2 and a speed of 1.
        popup.TTL = 2f;
        popup.speed = 1f;
    }

    public static GameObject Pickup(GameObject parent, string name, int score, int hp, int ammo, bool hide, bool regenerate, float x = 0, float y = 0, float z = 0)
    {
        var go = Child(parent, name, true, x, y, z);
        var trigger = Add<SphereCollider>(go);
        trigger.isTrigger = true;
        trigger.radius = 1f;
        var pickup = Add<AddScores>(go);
        // All five pickup settings are private, so they go through Set. A misspelled name throws
        // at build time.
        Set(pickup, "score", score);
        Set(pickup, "hp", hp);
        Set(pickup, "ammo", ammo);
        Set(pickup, "setInactiveAfterUse", hide);
        Set(pickup, "regenerate", regenerate);
        pickup.soundOnHit = "coin";
        return go;
    }

    static void Pedestrian(GameObject parent, string name, Vector3 at, GameObject explosion)
    {
        var path = Child(parent, name + "Path");
        // Three waypoints: at, at + (8, 0, 8) and at + (16, 0, 0). Setting position here overrides
        // the local position Child gave.
        for (int i = 0; i < 3; i++) Child(path, "Point" + i).transform.position = at + new Vector3(i * 8, 0, i % 2 * 8);
        var go = Child(parent, name);
        go.tag = "Men";
        // The pedestrian starts on its first waypoint.
        go.transform.position = at;
        Add<CapsuleCollider>(go);
        var body = Add<Rigidbody>(go);
        body.isKinematic = true;
        body.useGravity = false;
        Add<Animator>(go);
        Add<AudioSource>(go);
        var agent = Add<NavMeshAgent>(go);
        agent.speed = 2f;
        var info = Add<ItemInfo>(go);
        info.scores = 7;
        info.itemType = ItemType.Man;
        var ai = Add<PeopleAI>(go);
        ai.path = path.transform;
        ai.agent = agent;
        ai.points = new Vector3[path.transform.childCount];
        // Waypoints are copied as world positions, so later moves of the path object do not change
        // the route.
        for (int i = 0; i < ai.points.Length; i++) ai.points[i] = path.transform.GetChild(i).position;
        ai.manItemType = ItemType.Man;
        ai.explosionPrefab = explosion;
        ai.soundOnHit = "hit";
    }
}
