// The player's and the world's jobs in the suburb: movement, pickups and popups, attacks, vehicles,
// buildings, the bazooka, dizziness and quest triggers, and the ambient scripts. Each test plays
// as the player would: input set before frames, buttons pressed, objects moved into triggers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the running game frame by frame to check what the player and the world do: movement,
/// pickups, attacks, vehicle hits, breakable buildings, the bazooka, quest triggers and ambient
/// scripts. A test starts the game with Play and builds any extra objects with the Scenes helpers
/// and the builders below. It calls Scenes.Activate before running frames, then advances time with
/// Run, Wait or Frames. Results are read back through the Player, Gold, HealthBar and Aggro
/// shortcuts and through found objects. Nearly every test ends with AssertNoExceptions, so errors
/// logged during its frames fail it as well.
/// </summary>
public class PlayerWorldTests : GameTest
{
    /// <summary>Runs frames of one physics step each, so every frame has its trigger messages.</summary>
    static void Run(float seconds) { Frames((int)Math.Round(seconds / 0.02f), 0.02f); }

    /// <summary>Long waits in half-second frames.</summary>
    static void Wait(float seconds) { Frames((int)Math.Round(seconds * 2f), 0.5f); }

    /// <summary>
    /// The player is looked up by name on every read. After the train replaces the player object,
    /// these shortcuts reach the new one.
    /// </summary>
    static GameObject Player { get { return Find("PLAYER"); } }
    static ObjectPhysics Physics { get { return Player.GetComponent<ObjectPhysics>(); } }
    /// <summary>
    /// Gold is read from the on-screen Coins text, so the tests check what the player sees.
    /// int.Parse throws if that text is not a plain integer.
    /// </summary>
    static int Gold { get { return int.Parse(TextOf("Coins")); } }
    static float HealthBar { get { return Get<Indicator>("Health").Value; } }
    static float Aggro { get { return CopController.Instance.aggroLvl; } }

    /// <summary>
    /// This teleports rather than walks: the player is set at ground height 1 and five physics
    /// frames run. That lets enter and exit trigger messages arrive for the new spot.
    /// </summary>
    static void Walk(float x, float z)
    {
        Player.transform.position = new Vector3(x, 1, z);
        Run(0.1f);
    }

    /// <summary>
    /// Returns a bare named object that is handed to components as a prefab. It is inactive unless
    /// active is true, as for the target blast, whose clone the target test then finds by its
    /// "(Clone)" name.
    /// </summary>
    static GameObject Asset(string name, bool active = false)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Builds an attackable NPC at a given point. Its kinematic body without gravity and its agent
    /// speed of zero keep physics and navigation from moving it. Its health bar has fill and back
    /// sprites, and its current node lies 100 units further along z. Health defaults to 100; the
    /// attack tests work out damage from that value.
    /// </summary>
    static ManAI Bot(Vector3 at, int health = 100)
    {
        var go = Scenes.Root("Bot");
        go.tag = "Bot";
        go.transform.position = at;
        Scenes.Add<CapsuleCollider>(go);
        var body = Scenes.Add<Rigidbody>(go);
        body.isKinematic = true;
        body.useGravity = false;
        Scenes.Add<NavMeshAgent>(go).speed = 0;
        Scenes.Add<ItemInfo>(go).scores = 10;
        var bar = Scenes.Child(go, "Bar");
        var indicator = Scenes.Add<HealthIndicator>(bar);
        indicator.sr_fill = Scenes.Add<SpriteRenderer>(Scenes.Child(bar, "Fill"));
        indicator.sr_back = Scenes.Add<SpriteRenderer>(Scenes.Child(bar, "Back"));
        var bot = Scenes.Add<ManAI>(go);
        bot.anim = Scenes.Add<Animator>(go);
        bot.indicator = indicator;
        bot.health = health;
        bot.agroDistanse = 0;
        bot.curNode = Scenes.Root("Node");
        bot.curNode.transform.position = at + new Vector3(0, 0, 100);
        return bot;
    }

    /// <summary>
    /// The tag chooses the kind of car; the tests pass CarCop or CarMil. The box gives it a
    /// car-sized footprint, and the inactive Boom object is its explosion prefab.
    /// </summary>
    static CopCarAi CopCar(string tag, Vector3 at)
    {
        var go = Scenes.Root("CopCar");
        go.tag = tag;
        go.transform.position = at;
        Scenes.Add<BoxCollider>(go).size = new Vector3(2, 1.5f, 4);
        Scenes.Add<Rigidbody>(go).isKinematic = true;
        Scenes.Add<NavMeshAgent>(go).speed = 0;
        var cop = Scenes.Add<CopCarAi>(go);
        cop.agroDistanse = 0;
        cop.explosionPrefab = Asset("Boom");
        return cop;
    }

    /// <summary>
    /// The product x·y·z matches the number of live cubes the tests expect: 2·1·2 gives 4 and 1·1·2
    /// gives 2. The building scores 15 on ItemInfo and has a 10 s regeneration time.
    /// </summary>
    static GameObject Building(Vector3 at, int x, int y, int z)
    {
        var go = Scenes.Root("House");
        go.tag = "Destroyable";
        go.transform.position = at;
        Scenes.Add<BoxCollider>(go).size = new Vector3(4, 4, 4);
        Scenes.Add<MeshRenderer>(go);
        Scenes.Add<ItemInfo>(go).scores = 15;
        Scenes.Add<ItemRegeneration>(go).timeForRegeneration = 10;
        // GetUninitializedObject creates the grid without running any constructor, so only the
        // three fields set next hold values.
        var grid = (CubeManager.Bulidxyz)RuntimeHelpers.GetUninitializedObject(typeof(CubeManager.Bulidxyz));
        grid.x = x; grid.y = y; grid.z = z;
        Scenes.Add<DestroyableBuild>(go).buildXYZ = grid;
        return go;
    }

    /// <summary>
    /// A scoring box tagged IsDynamic with no Rigidbody. The regeneration test expects it to have
    /// no body again after being restored, while the rocket test expects the far crate to have one
    /// after the blast.
    /// </summary>
    static GameObject Crate(Vector3 at, int scores)
    {
        var go = Scenes.Root("Crate");
        go.tag = "IsDynamic";
        go.transform.position = at;
        Scenes.Add<BoxCollider>(go);
        Scenes.Add<ItemInfo>(go).scores = scores;
        return go;
    }

    // Picks up the two rockets by the road, then stands far from the pedestrians, facing +z.
    static void ArmBazooka()
    {
        // The rocket pickup at (-6, 8) brings ammo to 2/5, as the pickup test shows. The player
        // then stands at z 60, 6 to 45 units short of the targets the bazooka tests place ahead on
        // z.
        Walk(-6, 8);
        Walk(0, 60);
    }

    // 1. Movement

    [Fact]
    public void ADragOnTheLeftWalksAndTurnsThePlayerAndTheCameraAndMarkerFollow()
    {
        Play();
        var player = Player.transform;
        // The press point is set first, and one frame runs with the button down. The drag then
        // moves 45 px right and 90 px up.
        Input.mousePosition = new Vector3(200, 200, 0);
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.mousePosition = new Vector3(245, 290, 0);
        Seconds(1);
        // Within one second the player must pass z 3 and face 20 to 90 degrees, which is to the
        // right of +z.
        Assert.True(player.position.z > 3, "walked " + player.position);
        Assert.InRange(player.eulerAngles.y, 20f, 90f);
        Assert.True(Vector3.Distance(player.position, Find("Main Camera").transform.position) < 0.01f);
        var marker = Find("Marker").transform.position;
        // The marker must sit exactly above the player at height 100.
        Assert.Equal(new Vector3(player.position.x, 100, player.position.z), marker);

        Input.SetMouseButton(0, false);
        // Two frames after release let the stop take hold. From then on the position must not
        // change at all for half a second.
        Frames(2);
        var stop = player.position;
        Seconds(0.5f);
        Assert.Equal(stop, player.position);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(KeyCode.W, 1, 0)]
    [InlineData(KeyCode.S, -1, 0)]
    [InlineData(KeyCode.A, 0, -1)]
    [InlineData(KeyCode.D, 0, 1)]
    public void AKeyWalksOrTurnsThePlayer(KeyCode key, int ahead, int turn)
    {
        Play();
        var player = Player.transform;
        Input.SetKey(key, true);
        // The key is released in finally so that a failing run does not leave it held.
        try { Seconds(0.5f); } finally { Input.SetKey(key, false); }
        // For S, ahead is -1, so z must end below -2.
        if (ahead != 0) Assert.True(player.position.z * ahead > 2, "at " + player.position);
        else Assert.True(Mathf.DeltaAngle(0, player.eulerAngles.y) * turn > 20, "yaw " + player.eulerAngles.y);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(1f, true)]
    [InlineData(10f, false)]
    public void TheJumpButtonLiftsThePlayerOnlyFromTheGround(float height, bool rises)
    {
        Play();
        var player = Player.transform;
        // Height 1 is the ground level the other tests return to; height 10 puts the goat in the
        // air.
        player.position = new Vector3(0, height, 0);
        Press("JumpButton");
        float top = height;
        // The highest point is tracked over 30 frames. A jump counts only if it gains more than
        // 0.3.
        for (int i = 0; i < 30; i++) { Frames(1); top = Mathf.Max(top, player.position.y); }
        Assert.Equal(rises, top > height + 0.3f);
        Seconds(3);
        // Three seconds later both cases must rest at y 1 to three decimals, so a goat in the air
        // falls back down.
        Assert.Equal(1f, player.position.y, 3);
        AssertNoExceptions();
    }

    [Fact]
    public void ButtonPickNamesTheColliderUnderTheMouseAndFiresOnRelease()
    {
        // This test builds its own camera and button without Play. The camera sits 10 units back
        // on z and looks at the collider at the origin.
        var cam = Scenes.Add<Camera>(Scenes.Root("GUICam"));
        cam.transform.position = new Vector3(0, 0, -10);
        Scenes.Add<BoxCollider>(Scenes.Root("PlayButton"));
        Scenes.Activate();
        Input.mousePosition = new Vector3(640, 360, 0);
        Input.SetMouseButton(0, true);
        Frames(1);
        // While the button is held, butt stays 0 but button already names the collider under the
        // mouse.
        UI.ButtonPick(cam, 0);
        Assert.Equal("PlayButton", UI.button);
        Assert.Equal(0, UI.butt);
        Input.SetMouseButton(0, false);
        Frames(1);
        // The first pick after release reports 1. The next frame resets it to 0 and clears the
        // name, so a release fires only once.
        UI.ButtonPick(cam, 0);
        Assert.Equal(1, UI.butt);
        Frames(1);
        UI.ButtonPick(cam, 0);
        Assert.Equal(0, UI.butt);
        Assert.Null(UI.button);
    }

    // 2. Pickups and popups

    [Fact]
    public void PickupsGiveGoldHealthAndAmmoWithTheirPopupsAndCountForTheMission()
    {
        Play(1);
        // Removing 50 health puts the bar at 0.5, so the health pickup's +25 shows as 0.75.
        Control.AddHP(-50);
        int gold = Gold;
        Walk(0, 8);
        Assert.Equal(gold + 10, Gold);
        Assert.False(Find("Pickups").transform.Find("Coin1").gameObject.activeSelf);
        Assert.Contains(Object.FindObjectsOfType<InGamePopup>(), p => p.text.text == "+10");
        Walk(6, 8);
        Assert.Equal(0.75f, HealthBar);
        Assert.Contains(Object.FindObjectsOfType<InGamePopup>(), p => p.text.text == "+25 生命");
        Walk(-6, 8);
        // The rocket pickup sets ammo to 2 of 5 and brings up the bazooka button.
        Assert.Equal("2/5", TextOf("Ammo"));
        Assert.NotNull(Find("BazookaButton"));
        Walk(0, 14);
        // The win menu is still absent after z 14 and appears after z 20, so the last collection
        // completes the mission.
        Assert.Null(Find("WinMenu"));
        Walk(0, 20);
        Assert.NotNull(Find("WinMenu"));
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(true, true)]
    [InlineData(true, false)]
    [InlineData(false, false)]
    public void ATakenPickupHidesWhereSetAndComesBackAfter240Seconds(bool hide, bool regenerate)
    {
        Play();
        // hide and regenerate are the flags under test. The player reaches the pickup with Walk(0,
        // -10).
        var pickup = Scenes.Pickup(Scenes.Root("Bonus"), "Bonus", 10, 0, 0, hide, regenerate, 0, 0, -10);
        Scenes.Activate();
        int gold = Gold;
        Walk(0, -10);
        // This assert also checks that the pickup paid only once, though the player touched it
        // with two colliders.
        Assert.Equal(gold + 10, Gold); // once, though the player has two colliders
        Assert.Equal(!hide, pickup.activeSelf);
        // Moving to z -30 keeps the player out of the trigger while time passes. At about 239 s
        // the pickup is still in its taken state.
        Walk(0, -30);
        Wait(239);
        Assert.Equal(!hide, pickup.activeSelf);
        Wait(2);
        // By about 241 s a hidden pickup is back only if regenerate is set.
        Assert.Equal(!hide || regenerate, pickup.activeSelf);
        Walk(0, -10);
        // When both flags are false, the pickup stays visible, yet the second walk adds no gold.
        Assert.Equal(gold + (regenerate ? 20 : 10), Gold);
        AssertNoExceptions();
    }

    [Fact]
    public void AFuelAutomatExplodesAndScoresOnceUntilItComesBack()
    {
        Play();
        var automat = Scenes.Root("FuelAutomat");
        automat.transform.position = new Vector3(10, 1, 0);
        Scenes.Add<BoxCollider>(automat).isTrigger = true;
        var blast = Scenes.Add<ParticleSystem>(Scenes.Child(automat, "Blast", false));
        // The one-second duration is what the later Run(1f) waits out before the automat must be
        // inactive and the blast stopped.
        blast.duration = 1f;
        var explosion = Scenes.Add<Explosion>(automat);
        // Fields are set by name through Scenes.Set. Score 30 is what the first contact adds.
        Scenes.Set(explosion, "score", 30);
        Scenes.Set(explosion, "regenerate", true);
        Scenes.Set(explosion, "setInactiveAfterUse", true);
        explosion.explosions = new[] { blast };
        explosion.fireParticles = Asset("Fire");
        explosion.soundOnHit = "hit";
        Scenes.Activate();
        int gold = Gold;
        Walk(10, 0);
        Assert.Equal(gold + 30, Gold);
        Assert.True(blast.isPlaying);
        // Stepping out and back in while the automat has already exploded must add nothing.
        Walk(0, -10);
        Walk(10, 0);
        Assert.Equal(gold + 30, Gold);
        Walk(0, -10);
        Run(1f);
        Assert.False(automat.activeSelf);
        Assert.False(blast.isPlaying);
        // After the 240 s wait the automat is active again, and a new contact pays another 30.
        Wait(240);
        Assert.True(automat.activeSelf);
        Walk(10, 0);
        Assert.Equal(gold + 60, Gold);
        AssertNoExceptions();
    }

    [Fact]
    public void APopupRisesFadesAndGoesBackToItsPool()
    {
        Play();
        Walk(0, 8);
        // Single requires exactly one "+10" popup to exist.
        var popup = Object.FindObjectsOfType<InGamePopup>().Single(p => p.text.text == "+10");
        float y = popup.transform.position.y;
        // At 0.4 s the popup has risen and is still fully opaque. At 1.4 s its alpha is between
        // 0.3 and 0.7.
        Run(0.4f);
        Assert.True(popup.transform.position.y > y);
        Assert.Equal(1f, popup.text.color.a);
        Run(1f);
        Assert.InRange(popup.text.color.a, 0.3f, 0.7f);
        Run(0.6f);
        // By 2.0 s it is inactive and has been parented back under MonoPull/Popup.
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(Find("MonoPull").transform.Find("Popup"), popup.transform.parent);
        AssertNoExceptions();
    }

    // 3. Attacks

    [Fact]
    public void AStrikeKnocksDownThePedestrianInReachForGoldAndPoliceAggro()
    {
        Play();
        var man = Find("Man1");
        // Man1 is moved two units ahead, into strike reach.
        man.transform.position = new Vector3(0, 1, 2);
        Run(0.1f);
        int gold = Gold;
        float aggro = Aggro;
        Press("AttackButton");
        // A single strike must raise gold by 27 and aggro by 11, checked as these sums.
        Assert.Equal(gold + 20 + 7, Gold);
        Assert.Equal(aggro + 10 + 1, Aggro);
        Assert.True(man.GetComponent<PeopleAI>().health <= 0);
        Run(3);
        // The knocked-down man is deactivated within 3 s.
        Assert.False(man.activeSelf);

        var walker = Scenes.Root("Walker"); // a PeopleAISimple walker has no PeopleAI
        walker.tag = "Men";
        walker.transform.position = new Vector3(0.26f, 0, 0);
        Scenes.Add<BoxCollider>(walker); // its top lies between the player's feet and his centre
        Scenes.Add<ItemInfo>(walker).scores = 5;
        Scenes.Activate();
        Run(1);
        Press("AttackButton");
        // Gold rises by the walker's own ItemInfo score of 5, so a target without PeopleAI still
        // scores.
        Assert.Equal(gold + 27 + 5, Gold);
        Assert.Equal(1f, Player.transform.position.y, 3); // he stands on the ground, not on the walker beside him
        AssertNoExceptions();
    }

    [Theory]
    [InlineData("strike", 4, 100, 68, 0)]
    [InlineData("strike", 1, 20, -3, 7)]
    [InlineData("stomp", 4, 100, 50, 0)]
    [InlineData("throw", 2, 100, 46, 0)]
    [InlineData("bite", 2, 100, 46, 10)]
    public void AnAttackDamagesABotByItsUpgradeLevelAndAKillScores(string attack, int level, int health, int left, int gold)
    {
        Play();
        var bot = Bot(new Vector3(0, 1, 2), health);
        Scenes.Activate();
        Run(0.1f);
        // All three upgrade levels are set together, so each attack reads the same level.
        PlayerData.attak1lvl = PlayerData.attak2lvl = PlayerData.attak3lvl = level;
        // Removing 60 health leaves the bar at 0.4. The bite row ends at 0.9, so only biting heals
        // here.
        Control.AddHP(-60);
        int before = Gold;
        // Damage in the rows is 100 minus left. A strike takes 32 at level 4, and 23 at level 1,
        // so a 20-health bot ends at -3 and its kill pays 7. A stomp at level 4 takes 50. A throw
        // or bite at level 2 takes 54, and the bite row pays 10.
        switch (attack)
        {
            case "strike": Press("AttackButton"); break;
            case "stomp": Physics.HitDown(); break;
            // A throw is a grab, a 1.1 s wait, then the attack button, as in the grab test.
            case "throw": Physics.HitEnemyZah(); Run(1.1f); Press("AttackButton"); break;
            case "bite": Physics.EatEnemy(); break;
        }
        // The 0.7 s run lets delayed effects such as swallowing land before the checks.
        Run(0.7f);
        Assert.Equal(left, bot.healthCurrent);
        Assert.Equal(before + gold, Gold);
        Assert.Equal(attack == "bite" ? 0.9f : 0.4f, HealthBar, 3);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(0.5f, 77)]
    [InlineData(1.1f, 54)]
    public void ASecondAttackWithinASecondIsRefused(float wait, int left)
    {
        Play();
        var bot = Bot(new Vector3(0, 1, 2));
        Scenes.Activate();
        Run(0.1f);
        // The first strike comes from Presser during Update.
        Player.AddComponent<Presser>();
        // This advances one 0.02 s frame.
        Run(0.02f);
        Frames(1, 0.01f); // a frame without a physics step
        // The second press follows after the wait. At 0.5 s it is refused, and the bot keeps 77
        // after one 23-point strike. At 1.1 s both strikes land and leave 54.
        Run(wait);
        Press("AttackButton");
        Assert.Equal(left, bot.healthCurrent);
        AssertNoExceptions();
    }

    // Presses the attack button in Update, where the engine's event system handles a press.
    class Presser : MonoBehaviour { void Update() { Press("AttackButton"); Destroy(this); } }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AboveLevelTenAStrikeThrowsTheGoatAwayFromItsTargetAndAStompInTheAirLetsItFall(bool stomp)
    {
        Play();
        Find("Man1").transform.position = new Vector3(0, 1, 2);
        Run(0.1f);
        // Level 11 puts the strike above the threshold named in the test.
        PlayerData.attak1lvl = 11;
        if (stomp) Player.transform.position = new Vector3(0, 5, 0); // above where the knocked goat's reach sphere rests it
        Press("JumpButton");
        Run(0.3f);
        var at = Player.transform.position;
        // A strike must carry the player more than 1 unit back along z, away from Man1 at z 2. A
        // stomp must drop it more than half a unit within 0.4 s.
        if (stomp) Physics.HitDown(); else Press("AttackButton");
        Run(0.4f);
        var now = Player.transform.position;
        Assert.True(stomp ? now.y < at.y - 0.5f : now.z < at.z - 1f, "from " + at + " to " + now);
        AssertNoExceptions();
    }

    [Fact]
    public void AStompAboveLevelTenPushesAFallenWalkerAwayFromTheGoat()
    {
        Play();
        // The player moves to x 100, away from the pedestrians, so only the new walker is near.
        Walk(100, 0);
        var body = Scenes.Root("Walker");
        body.tag = "Men";
        body.transform.position = new Vector3(100, 0, 2);
        Scenes.Add<BoxCollider>(body);
        Scenes.Add<Rigidbody>(body); // a knocked-down walker's body is dynamic
        Scenes.Activate();
        Run(0.1f);
        PlayerData.attak1lvl = 11;
        Physics.HitDown();
        Run(0.2f);
        // After 0.2 s the walker's x must still be within 0.1 of 100 while its z passes 2.2, so it
        // was pushed straight ahead, away from the goat.
        Assert.InRange(body.transform.position.x, 99.9f, 100.1f);
        Assert.True(body.transform.position.z > 2.2f, "at " + body.transform.position);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AStrikePicksTheFirstNpcInReachElseTheFirstCar(bool withBot)
    {
        Play();
        var cubes = Cubes();
        // The bot stands 2 units to one side, in reach.
        var bot = withBot ? Bot(new Vector3(-2, 1, 0)) : null;
        var car = Car("Car", new Vector3(-30, 1, 0));
        Scenes.Activate();
        Run(0.1f);
        // The car is built far off and moved 3 units to the other side only after activation, so
        // it enters reach while the scene runs.
        car.transform.position = new Vector3(3, 1, 0);
        Run(0.1f);
        Press("AttackButton");
        Run(0.1f);
        // With the bot present, the bot takes the 23-point strike and the car stays active with no
        // cubes. Without the bot, the car is deactivated and four cubes appear.
        Assert.Equal(withBot, car.gameObject.activeSelf);
        Assert.Equal(withBot ? 0 : 4, cubes.liveCube.Count);
        if (withBot) Assert.Equal(77, bot.healthCurrent);
        AssertNoExceptions();
    }

    [Fact]
    public void AGrabLiftsAPersonAndTheNextPressThrowsIt()
    {
        Play();
        var man = Find("Man1");
        man.transform.position = new Vector3(0, 1, 2);
        Run(0.1f);
        // The grab parents Man1 to the Heand object.
        Physics.HitEnemyZah();
        Assert.Equal(Find("Heand").transform, man.transform.parent);
        Run(1.1f);
        // After 1.1 s the next attack press throws him: he is unparented, moves faster than 10
        // along z, and is deactivated within a second.
        Press("AttackButton");
        Assert.NotEqual(Find("Heand").transform, man.transform.parent);
        Assert.True(man.GetComponent<Rigidbody>().velocity.z > 10);
        Run(1f);
        Assert.False(man.activeSelf);
        AssertNoExceptions();
    }

    [Fact]
    public void EatingSwallowsAPersonAndHeals()
    {
        Play();
        Control.AddHP(-60);
        var man = Find("Man1");
        man.transform.position = new Vector3(0, 1, 2);
        Run(0.1f);
        int gold = Gold;
        // While being swallowed, Man1 hangs under the mouth object. After 0.7 s he is gone, the
        // bar goes from 0.4 to 0.85, and gold rises by 7.
        Physics.EatEnemy();
        Assert.Equal(Find("mouth").transform, man.transform.parent);
        Run(0.7f);
        Assert.False(man.activeSelf);
        Assert.Equal(0.85f, HealthBar, 3);
        Assert.Equal(gold + 7, Gold);
        AssertNoExceptions();
    }

    [Fact]
    public void TheSummonSendsHelpersThatDamageWhatTheyTouchAndGoBackToThePool()
    {
        Play();
        var bot = Bot(new Vector3(0, 1, 3.5f));
        Scenes.Activate();
        Run(0.1f);
        var physics = Physics;
        // The expected helper count is read before the summon: four plus the second upgrade level.
        int helpers = 4 + PlayerData.attak2lvl;
        physics.MarshOfTheMurlocks();
        Run(1.5f);
        Assert.Equal(helpers, Object.FindObjectsOfType<Murl>().Length);
        // After 1.5 s all helpers exist, and the bot has lost health in steps of 10.
        Assert.True(bot.healthCurrent < 100 && bot.healthCurrent % 10 == 0, "bot health " + bot.healthCurrent);
        Run(2.5f);
        Assert.Empty(Object.FindObjectsOfType<Murl>());
        // By 4 s no helper is active and the pool holds every one.
        Assert.Equal(helpers, physics.poolmurl.Count);
        physics.MarshOfTheMurlocks();
        Run(4f);
        // A second summon leaves the pool count unchanged afterwards, so helpers are reused rather
        // than added.
        Assert.Equal(helpers, physics.poolmurl.Count);
        AssertNoExceptions();
    }

    [Fact]
    public void AHelperStruckByAPoliceCarFallsToTheGround()
    {
        Play();
        var cop = CopCar("CarCop", new Vector3(-30, 1, 0));
        Scenes.Activate();
        Run(0.1f);
        Physics.MarshOfTheMurlocks();
        // Single expects exactly one helper to exist right after the call.
        var helper = Object.FindObjectsOfType<Murl>().Single().transform;
        helper.position = new Vector3(20, 1, 20);
        // The police car is placed 2 units further along z from the helper, touching it. Within
        // 0.5 s the helper must be below y 0.5.
        cop.transform.position = new Vector3(20, 1, 22);
        Run(0.5f);
        Assert.True(helper.position.y < 0.5f, "at " + helper.position);
        AssertNoExceptions();
    }

    // 4. Vehicles hitting the player

    [Theory]
    [InlineData("CarAttack", 0.8f, true, 0)]
    [InlineData("CarCop", 0.65f, true, 0)]
    [InlineData("CarMil", 0.5f, true, 0)]
    [InlineData("Car", 1f, false, 15)]
    public void ACarHittingThePlayerKnocksItDownOrIsSetOnFire(string tag, float health, bool knocked, int gold)
    {
        Play();
        Cubes();
        // Car and CarAttack use the Car builder; police and military tags use CopCar.
        var car = tag == "CarAttack" || tag == "Car" ? Car(tag, new Vector3(-30, 1, 0)).gameObject : CopCar(tag, new Vector3(-30, 1, 0)).gameObject;
        Scenes.Activate();
        Run(0.1f);
        int before = Gold;
        // The car is moved 3 units ahead of the player only after activation.
        car.transform.position = new Vector3(0, 1, 3);
        Run(0.1f);
        var character = Player.GetComponent<Char_TP>();
        // The rows expect the bar to drop to 0.8, 0.65 or 0.5 for attack, police and military
        // cars, with Char_TP disabled while the player is knocked down. A plain Car does no harm,
        // pays 15 and is set on fire instead.
        Assert.Equal(health, HealthBar, 3);
        Assert.Equal(knocked, !character.enabled);
        Assert.Equal(before + gold, Gold);
        if (tag == "Car") Assert.True(car.GetComponent<CarAI>().onfire);
        Run(1f);
        Assert.Equal(knocked ? 3f : 1f, Player.transform.position.y, 2); // a knocked goat rests on its reach sphere
        // Five seconds after the hit, control is back, the body is kinematic again and time runs
        // at normal speed.
        Run(4f);
        Assert.True(character.enabled);
        Assert.True(Player.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(1f, Time.timeScale);
        Run(1f);
        var at = Player.transform.position;
        Input.SetKey(KeyCode.W, true);
        // Holding W for half a second must move the player more than 2 units without changing its
        // height.
        try { Run(0.5f); } finally { Input.SetKey(KeyCode.W, false); }
        Assert.Equal(1f, at.y, 2); // back on its feet on the ground
        Assert.True(Vector3.Distance(Player.transform.position, at) > 2 && Player.transform.position.y == at.y, "from " + at + " to " + Player.transform.position);
        AssertNoExceptions();
    }

    [Fact]
    public void ATrainSwapsThePlayerForARagdollThatRespawnsIt()
    {
        Play();
        var train = Scenes.Root("Train");
        train.transform.position = new Vector3(-30, 1, 0);
        Scenes.Add<BoxCollider>(train).size = new Vector3(3, 3, 10);
        Scenes.Add<AudioSource>(train);
        Scenes.Add<CarHit>(train);
        Scenes.Activate();
        Run(0.1f);
        var player = Player;
        // Player and train are put at the same spot so that CarHit fires. The train is then moved
        // away so it cannot hit again.
        player.transform.position = new Vector3(10, 1, 10);
        train.transform.position = new Vector3(10, 1, 10);
        Run(0.1f);
        train.transform.position = new Vector3(-30, 1, 0);
        // Unity's null comparison is true for a destroyed object: the original player is gone, and
        // the object now named PLAYER carries Restart.
        Assert.True(player == null);
        Assert.NotNull(Player.GetComponent<Restart>());
        // After 2.2 s a respawned player with Char_TP and no Restart stands at (0, 1, 0). One more
        // 0.1 s brings the camera to it.
        Run(2.2f);
        var respawned = Player;
        Assert.NotNull(respawned.GetComponent<Char_TP>());
        Assert.Null(respawned.GetComponent<Restart>());
        Assert.Equal(new Vector3(0, 1, 0), respawned.transform.position);
        Run(0.1f);
        Assert.Equal(respawned.transform.position, Find("Main Camera").transform.position);
        AssertNoExceptions();
    }

    // 5. Destroyable buildings

    [Fact]
    public void AStrikeBreaksABuildingIntoCubesThatFlyAndGoBackToThePool()
    {
        Play();
        var cubes = Cubes();
        // The house stands 4 units ahead and breaks into 2·1·2 cubes.
        var house = Building(new Vector3(0, 1, 4), 2, 1, 2);
        Scenes.Activate();
        Run(0.1f);
        int gold = Gold;
        Press("AttackButton");
        // The strike hides the renderer and collider rather than destroying the house, and pays
        // its score of 15.
        Assert.False(house.GetComponent<MeshRenderer>().enabled);
        Assert.False(house.GetComponent<BoxCollider>().enabled);
        Assert.Equal(gold + 15, Gold);
        Assert.Equal(4, cubes.liveCube.Count);
        var first = cubes.liveCube[0].transform;
        // The first cube starts at the house centre offset by (1, 1, 1). It has moved by 0.5 s,
        // and by 1.1 s no cube is live and all four are inactive in the pool.
        Assert.Equal(new Vector3(1, 2, 5), first.position);
        Run(0.5f);
        Assert.NotEqual(new Vector3(1, 2, 5), first.position);
        Run(0.6f);
        Assert.Empty(cubes.liveCube);
        Assert.Equal(4, cubes.UnActiveCube.Count(c => !c.activeSelf));

        var shed = Building(new Vector3(0, 1, -4), 1, 1, 2);
        Scenes.Activate();
        Run(0.1f);
        Press("AttackButton");
        Assert.False(shed.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(2, cubes.liveCube.Count);
        // The pool still has four children after the shed's two cubes, so those cubes came from
        // existing ones.
        Assert.Equal(4, cubes.transform.childCount);
        AssertNoExceptions();
    }

    [Fact]
    public void MovedItemsAndBrokenBuildingsAreRestoredOnlyWhileThePlayerIsFar()
    {
        Play();
        Cubes();
        var house = Building(new Vector3(0, 1, 4), 1, 1, 1);
        // The crate lies 10 units to the side with a 10 s regeneration time.
        var crate = Crate(new Vector3(10, 0.5f, 0), 3);
        Scenes.Add<ItemRegeneration>(crate).timeForRegeneration = 10;
        Scenes.Activate();
        Run(0.1f);
        int gold = Gold;
        Press("AttackButton");
        // The strike breaks the house, and walking to x 7 knocks the crate, for 15 + 3 gold.
        Walk(7, 0);
        Assert.Equal(gold + 15 + 3, Gold);
        Walk(0, 0);
        Assert.NotEqual(new Vector3(10, 0.5f, 0), crate.transform.position);
        Run(10f);
        // The player is back at the origin, 10 units from the crate and 4 from the house. After 10
        // s the crate is restored with no body and block cleared, while the house stays broken.
        Assert.Equal(new Vector3(10, 0.5f, 0), crate.transform.position);
        Assert.Null(crate.GetComponent<Rigidbody>());
        Assert.False(crate.GetComponent<ItemInfo>().block);
        Assert.False(house.GetComponent<MeshRenderer>().enabled);
        // From z -10 the house is 14 units away, and after 10 s it is whole again.
        Walk(0, -10);
        Run(10f);
        Assert.True(house.GetComponent<MeshRenderer>().enabled);
        Assert.True(house.GetComponent<BoxCollider>().enabled);
        Assert.False(house.GetComponent<ItemInfo>().block);
        AssertNoExceptions();
    }

    // 6. Bazooka

    [Fact]
    public void ABazookaShotSpendsAmmoLaunchesARocketAndBlocksForASecond()
    {
        Play();
        ArmBazooka();
        // The first shot drops ammo from 2 to 1 and leaves exactly one rocket.
        Press("BazookaButton");
        Assert.Equal("1/5", TextOf("Ammo"));
        var rocket = Object.FindObjectsOfType<ProjectileLogic>().Single();
        float z = rocket.transform.position.z;
        Run(0.5f);
        Assert.True(rocket.transform.position.z > z + 4, "rocket at " + rocket.transform.position);
        // A press 0.5 s later is refused.
        Press("BazookaButton");
        Assert.Equal("1/5", TextOf("Ammo"));
        Run(0.6f);
        // A press at about 1.1 s fires, empties the ammo and removes the button.
        Press("BazookaButton");
        Assert.Equal("0/5", TextOf("Ammo"));
        Assert.Null(Find("BazookaButton"));
        AssertNoExceptions();
    }

    [Fact]
    public void TheRocketExplodesOnItsFirstContactAndScoresWhatLiesInTheBlast()
    {
        Play();
        ArmBazooka();
        // Both crates lie 45 units ahead, one beside the rocket's line and one 29.5 units further
        // out on x.
        var crate = Crate(new Vector3(0.5f, 1.5f, 105), 12);
        var far = Crate(new Vector3(30, 1.5f, 105), 8);
        Scenes.Activate();
        Run(0.1f);
        int gold = Gold;
        Press("BazookaButton");
        Run(4f);
        // No gold at 4 s; by 4.5 s both crates have paid, 12 + 8, so the blast reached the far
        // crate.
        Assert.Equal(gold, Gold);
        Run(0.5f);
        Assert.Equal(gold + 12 + 8, Gold);
        // The rocket object still exists right after the blast and is gone a second later. The far
        // crate is pushed along +x, away from the blast.
        Assert.Single(Object.FindObjectsOfType<ProjectileLogic>());
        Run(1f);
        Assert.Empty(Object.FindObjectsOfType<ProjectileLogic>());
        Assert.NotEqual(new Vector3(0.5f, 1.5f, 105), crate.transform.position);
        Assert.True(far.GetComponent<Rigidbody>().velocity.x > 0);
        AssertNoExceptions();
    }

    [Fact]
    public void ARocketCountsEachKillOnceThoughASlowFrameRunsSeveralPhysicsSteps()
    {
        Play();
        ArmBazooka();
        // Man1 and the bot stand 10 units ahead, 2 units apart on x.
        Find("Man1").transform.position = new Vector3(0.5f, 1, 70);
        Bot(new Vector3(-1.5f, 1, 70));
        Scenes.Activate();
        int kills = 0;
        // Only BazookaKill increments are counted.
        MainConroller.Instance.taskController.ItemIncremented += item => kills += item == ItemType.BazookaKill ? 1 : 0;
        Run(0.1f);
        int gold = Gold;
        Press("BazookaButton");
        // Each 0.1 s frame spans five 0.02 s steps. The rocket must still report one BazookaKill
        // and pay 120 + 7 + 7.
        Frames(15, 0.1f);
        Assert.Equal(1, kills);
        Assert.Equal(gold + 120 + 7 + 7, Gold);
        AssertNoExceptions();
    }

    [Fact]
    public void ATargetHitByARocketExplodes()
    {
        Play();
        ArmBazooka();
        var target = Scenes.Root("Target");
        // The target stands 6 units ahead on the rocket's line.
        target.transform.position = new Vector3(0.5f, 1.5f, 66);
        Scenes.Add<BoxCollider>(target);
        Scenes.Add<TargetBehavior>(target).explosionPrefab = Asset("TargetBlast", true);
        Scenes.Activate();
        Run(0.1f);
        Press("BazookaButton");
        Run(1f);
        // Within 1 s the target is destroyed, the rocket is gone, and the blast clone appears at
        // the target's position.
        Assert.True(target == null);
        Assert.Empty(Object.FindObjectsOfType<ProjectileLogic>());
        Assert.Equal(new Vector3(0.5f, 1.5f, 66), Find("TargetBlast(Clone)").transform.position);
        AssertNoExceptions();
    }

    // 7. Dizziness, pee and quest triggers

    [Fact]
    public void TheMushroomMakesThePlayerDizzyForTwoMinutesAndComesBackAfterFour()
    {
        Play();
        var cam = Find("Main Camera");
        // Blur and random movement start disabled, so enabling them is the visible sign of
        // dizziness.
        var blur = Scenes.Add<MotionBlur>(cam);
        blur.enabled = false;
        Scenes.Add<RandomMovement>(Player).enabled = false;
        var dizzy = Scenes.Add<PlayerDizzyEffect>(Scenes.Root("Dizzy"));
        dizzy.mainCamera = cam;
        dizzy.player = Player;
        var mushroom = Scenes.Root("Mushroom");
        mushroom.transform.position = new Vector3(-10, 0, 0);
        Scenes.Add<SphereCollider>(mushroom).isTrigger = true;
        Scenes.Add<ActivateDizzy>(mushroom).dizzy = dizzy;
        Scenes.Activate();
        Run(0.1f);

        // Each pass eats the mushroom. The second pass breaks right after its first checks, so the
        // dizziness is still running when the loop ends.
        for (int eaten = 0; eaten < 2; eaten++)
        {
            Walk(-10, 0);
            Assert.True(blur.enabled);
            Assert.False(mushroom.activeSelf);
            float yaw = Player.transform.eulerAngles.y;
            Run(3f);
            Assert.NotEqual(yaw, Player.transform.eulerAngles.y);
            Walk(-30, 0);
            if (eaten == 1) break;
            // Counting from the eating, blur is still on at about 118 s and off at about 121 s.
            // The mushroom reappears at about 241 s.
            Wait(115);
            Assert.True(blur.enabled);
            Wait(3);
            Assert.False(blur.enabled);
            Assert.False(mushroom.activeSelf);
            Wait(120);
            Assert.True(mushroom.activeSelf);
        }
        // Taking the health pickup at (6, 8) during the second dizziness ends it at once.
        Walk(6, 8);
        Assert.False(blur.enabled);
        Assert.False(Player.GetComponent<RandomMovement>().enabled);
        AssertNoExceptions();
    }

    [Fact]
    public void ThePeeZoneShowsItsButtonAndPeeingCompletesTheMission()
    {
        Play();
        var zone = Scenes.Root("PeeZone");
        zone.transform.position = new Vector3(-10, 0, 0);
        Scenes.Add<SphereCollider>(zone).isTrigger = true;
        var pee = Scenes.Add<Pee>(zone);
        pee.peeParticles = Scenes.Child(zone, "Stream", false);
        // The button starts inactive under "buttons", and its click calls PlayerPee.
        var button = Scenes.UIButton(Find("buttons"), "PeeButton", false);
        button.onClick.AddListener(pee.PlayerPee);
        pee.peeButton = button.gameObject;
        Scenes.Activate();
        Run(0.1f);
        Assert.Null(Find("PeeButton"));
        // The button shows inside the zone and hides again outside it.
        Walk(-10, 0);
        Assert.NotNull(Find("PeeButton"));
        Walk(0, -10);
        Assert.Null(Find("PeeButton"));
        Walk(-10, 0);
        Press("PeeButton");
        Assert.True(pee.peeParticles.activeSelf);
        // The stream runs for between 2.4 and 2.6 s; when it stops the win menu appears.
        Run(2.4f);
        Assert.Null(Find("WinMenu"));
        Run(0.2f);
        Assert.False(pee.peeParticles.activeSelf);
        Assert.NotNull(Find("WinMenu"));
        AssertNoExceptions();
    }

    [Fact]
    public void AQuestItemEnteringItsZoneCompletesTheMission()
    {
        Play();
        var zone = Scenes.Root("QuestZone");
        zone.transform.position = new Vector3(-10, 0, 0);
        var trigger = Scenes.Add<SphereCollider>(zone);
        trigger.isTrigger = true;
        trigger.radius = 2;
        Scenes.Add<CheckQuestItem>(zone).tagName = "Quest";
        // The parcel starts 20 units from the zone, outside its 2-unit radius. tagName "Quest"
        // makes it the item the zone waits for.
        var parcel = Crate(new Vector3(-10, 0.5f, 20), 0);
        parcel.tag = "Quest";
        Scenes.Activate();
        // The player entering the zone completes nothing; moving the parcel into it does.
        Walk(-10, 0);
        Assert.Null(Find("WinMenu"));
        Walk(0, -10);
        parcel.transform.position = new Vector3(-10, 0.5f, 0);
        Run(0.1f);
        Assert.NotNull(Find("WinMenu"));
        AssertNoExceptions();
    }

    // 8. Ambient behaviour

    [Fact]
    public void HideShowsOnlyThePedestriansNearThePlayer()
    {
        Play();
        Scenes.Add<Hide>(Scenes.Root("Hide"));
        Scenes.Activate();
        Run(0.1f);
        var man = Find("Man1");
        // After 0.1 s Man1 is hidden, so Find returns null. The object is then taken from the
        // static Hide.men list instead.
        Assert.Null(man);
        man = Hide.men.Single(m => m.name == "Man1");
        // Walking onto Man1's spot shows him, and going back to the origin hides him.
        Walk(man.transform.position.x, man.transform.position.z);
        Assert.True(man.activeSelf);
        Walk(0, 0);
        Assert.False(man.activeSelf);
        AssertNoExceptions();
    }

    [Fact]
    public void TheTrafficLightTurnsGreenAfterSevenSecondsThenSwitchesEveryTen()
    {
        Play();
        var go = Scenes.Root("TrafficLight");
        var light = Scenes.Add<Light>(go);
        Scenes.Add<TrafficLight>(go);
        Scenes.Activate();
        Assert.Equal(Color.red, light.color);
        // The light is still red at 6.9 s, green at 7.1 s and red again at 17.1 s.
        Run(6.9f);
        Assert.Equal(Color.red, light.color);
        Run(0.2f);
        Assert.Equal(Color.green, light.color);
        Run(10f);
        Assert.Equal(Color.red, light.color);
        AssertNoExceptions();
    }

    [Fact]
    public void TheFpsOverlayShowsTheFrameRateAndItsButtonsSetTheClipPlane()
    {
        Play();
        var cam = Get<Camera>("Main Camera");
        var fps = Scenes.Add<FPS>(cam.gameObject);
        // Forty frames of 1/25 s make the readout "25.00 FPS".
        Frames(40, 1f / 25f);
        Assert.Equal("25.00 FPS", fps.format);
        // Clicks at x 1240 with y 320 and y 245 set the far clip plane to 100 and 500. Each click
        // presses on one frame and releases on the next.
        foreach (var (y, far) in new[] { (320f, 100f), (245f, 500f) })
        {
            Input.mousePosition = new Vector3(1240, y, 0);
            Input.SetMouseButton(0, true);
            Frames(1);
            Input.SetMouseButton(0, false);
            Frames(1);
            Assert.Equal(far, cam.farClipPlane);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void ImageEffectsSetTheirMaterialOnTheCamera()
    {
        Play();
        var cam = Find("Main Camera");
        var twirl = Scenes.Add<TwirlEffect>(cam);
        twirl.shader = Shader.Find("Twirl");
        twirl.angle = 90;
        var blur = Scenes.Add<MotionBlur>(cam);
        blur.shader = Shader.Find("MotionBlur");
        Frames(1);
        // The material is a non-public property of ImageEffectBase, so it is read through
        // reflection.
        var material = typeof(ImageEffectBase).GetProperty("material", BindingFlags.Instance | BindingFlags.NonPublic);
        var twirled = (Material)material.GetValue(twirl);
        Assert.Equal("Twirl", twirled.shader.name);
        // The 90-degree angle is stored in radians as π/2. The centre-and-radius vector has to be
        // (0.5, 0.5, 0.3, 0.3).
        Assert.Equal(Mathf.PI / 2, twirled.GetFloat("_Angle"), 4);
        Assert.Equal(new Vector4(0.5f, 0.5f, 0.3f, 0.3f), twirled.GetVector("_CenterRadius"));
        // The motion blur material's _AccumOrig has to be 0.2.
        Assert.Equal(0.2f, ((Material)material.GetValue(blur)).GetFloat("_AccumOrig"), 4);
        AssertNoExceptions();
    }

    [Fact]
    public void AudioMPlaysAClipByName()
    {
        Play();
        var source = AudioM.a.source;
        Walk(0, 8);
        // The coin pickup plays "coin" and a strike plays "attack".
        Assert.Equal("coin", source.lastPlayed.name);
        Press("AttackButton");
        Assert.Equal("attack", source.lastPlayed.name);
        // An unknown clip name leaves lastPlayed null.
        AudioM.PlaySound("no such clip");
        Assert.Null(source.lastPlayed);
        AssertNoExceptions();
    }
}
