// The NPC jobs: police and the wanted level, the ambient spawner, crazy bots, pedestrians, traffic
// and the train, in the example's suburb with the extra objects the game's scene holds built here
// with their inspector fields set.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Exercises the game's NPC systems in a played scene and asserts what they do: police escalation
/// and pursuit quotas, the coin spawner, crazy bots, pedestrians and waypoint bots, traffic cars,
/// driven cars and the train. The helpers at the top build disabled prefab templates or fresh scene
/// roots and fill in their fields. Each test starts with Play or Load, adds its objects, and calls
/// Scenes.Activate once every field is set. It then advances simulated time with Seconds or Frames
/// and reads back the components' public lists, fields and the log. The player, the controllers'
/// singletons and the task controller's ItemIncremented event are shared with the running game.
/// </summary>
public class NpcTests : GameTest
{
    /// <summary>
    /// Read afresh on every use, so it gives the player of whichever scene Play or Load has set up.
    /// </summary>
    static GameObject Player { get { return MainConroller.Instance.player; } }

    // Runs whole seconds until the condition holds or the limit passes.
    static bool RunUntil(System.Func<bool> done, int limit)
    {
        // Checks the condition before each step, so at most limit one-second steps run. For
        // example, a limit of 30 allows up to 30 seconds and stops early once the condition holds.
        for (int s = 0; s < limit && !done(); s++) Seconds(1);
        // Checks once more so the result reflects the state after the last step, even when the
        // loop ended at the limit.
        return done();
    }

    /// <summary>
    /// Distance on the ground plane only. For example, (0,5,0) and (3,0,4) give 5, not the 3D
    /// distance. The parameters are struct copies, so zeroing y leaves the caller's vectors alone.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) { a.y = 0; b.y = 0; return Vector3.Distance(a, b); }

    static GameObject Prefab(string name, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        // Deactivated before any component is added, so the template's own behaviours do not start
        // in the scene.
        go.SetActive(false);
        // The hash code is part of the key, so two templates with the same name, such as every
        // Boom, register under different keys.
        Host.RegisterPrefab("npc/" + name + "/" + go.GetHashCode(), go); // an asset: its instances come out active
        return go;
    }

    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    static HealthIndicator Bar(GameObject owner)
    {
        // A health bar child at coordinates 0, 2, 0 of its owner, holding separate fill and back
        // sprite renderers.
        var go = Scenes.Child(owner, "HealthBar", true, 0, 2, 0);
        var bar = Add<HealthIndicator>(go);
        bar.sr_fill = Add<SpriteRenderer>(Scenes.Child(go, "Fill")); bar.sr_back = Add<SpriteRenderer>(Scenes.Child(go, "Back"));
        bar.anim_time = 0.3f;
        return bar;
    }

    // A body the navigation moves: kinematic, with a capsule, an agent and an animator.
    static GameObject Body(GameObject go, float speed)
    {
        Add<CapsuleCollider>(go);
        var body = Add<Rigidbody>(go);
        // Kinematic and without gravity, so only the NavMeshAgent moves the body, at the given
        // speed.
        body.isKinematic = true; body.useGravity = false;
        Add<NavMeshAgent>(go).speed = speed;
        return go;
    }

    /// <summary>
    /// Each call makes a separate particle template. The cop car test looks for its "Boom(Clone)"
    /// instance after the wreck.
    /// </summary>
    static GameObject Boom() { var go = Prefab("Boom"); Add<ParticleSystem>(go); return go; }

    // A police officer (id 0), soldier (2) or godzila (4): a ManAI bot tagged Bot.
    static GameObject Cop(int id, int damage, string typeName = "police")
    {
        // Tagged Bot and moving at 3.5. The damage argument is what the player loses per hit: the
        // first police test passes 15 and expects health 85.
        var go = Body(Prefab("Cop" + id, "Bot"), 3.5f);
        var ai = Add<ManAI>(go);
        ai.anim = Add<Animator>(go); ai.indicator = Bar(go); ai.itsCop = true; ai.id = id; ai.health = 60; ai.damage = damage;
        ai.typeName = typeName; ai.agroDistanse = 200; ai.itemType = ItemType.Man; ai.explosionPrefab = Boom();
        return go;
    }

    // A police car (id 1) or military car (3): a CopCarAi with a solid box tagged CarCop.
    static GameObject CopCar(int id, bool solid = true)
    {
        // Only id 1 gets the CarCop tag; every other id is tagged CarMil.
        var go = Prefab("CopCar" + id, id == 1 ? "CarCop" : "CarMil");
        // With solid false the car has no collider at all. The quota, falling-aggro and eaten-car
        // tests build their cars this way.
        if (solid) Add<BoxCollider>(go).size = new Vector3(2, 1.5f, 4);
        var body = Add<Rigidbody>(go);
        body.isKinematic = true;
        Add<NavMeshAgent>(go).speed = 12;
        var ai = Add<CopCarAi>(go);
        ai.id = id; ai.scoreForKill = 30; ai.explosionPrefab = Boom();
        return go;
    }

    /// <summary>
    /// A star counts as lit whenever Find returns an object named Star followed by its number.
    /// </summary>
    static bool Lit(int star) { return Find("Star" + star) != null; }

    static GameObject CrazyBot(GameObject go)
    {
        Body(go, 3f);
        var bot = Add<CrazyBot>(go);
        bot.anim = Add<Animator>(go); bot.indicator = Bar(go); bot.health = 40;
        // The arena test expects the first loss of player health to fall between 5 and 9 with
        // these bounds.
        bot.minDamage = 5; bot.maxDamage = 10;
        bot.attakTime = 1; bot.waitTime = 1; bot.runToTargetTime = 20;
        // Mask 1 is the Default layer alone. The spawner test moves the ground to layer 8 to take
        // it out of this mask.
        bot.max_spawn_radius = 20; bot.min_spawn_radius = 5; bot.layer_mask = 1;
        // The flee test expects a badly hurt bot to run at 6, which is maxSpeed.
        bot.minSpeed = 2; bot.maxSpeed = 6;
        bot.itemType = ItemType.Zombi;
        return go;
    }

    // The crazy bots' spawner with its prefab and the bots already pooled in the scene.
    static CrazyBotsController Crazy(int number, int pooled = 0, float min = 5, float max = 20)
    {
        var root = Scenes.Root("CrazyBots");
        var bots = Add<CrazyBotsController>(root);
        bots.prefabs = new[] { CrazyBot(Prefab("CrazyBot", "CrazyBot")) }; bots.aLiveBots = new List<GameObject>();
        bots.poolBots = new List<GameObject>();
        // Pooled bots are inactive children of the spawner's root, already listed in poolBots. The
        // pool test expects the spawner to hand them out last-added first, before cloning the
        // prefab.
        for (int i = 0; i < pooled; i++)
        {
            var bot = Scenes.Child(root, "Pooled" + i, false);
            bot.tag = "CrazyBot";
            bots.poolBots.Add(CrazyBot(bot));
        }
        // The defaults 5 and 20 are the ring that the arena test checks every bot against.
        bots.min_spawn_radius = min; bots.max_spawn_radius = max;
        bots.layer_mask = 1; bots.numberBots = number; bots.respavnCd = 1;
        // Activated only after every field above is set, so the controller starts with its lists
        // and prefab in place.
        Scenes.Activate();
        return bots;
    }

    /// <summary>
    /// The crazy bot test stands the player here, and the bots' ring is measured around this point.
    /// </summary>
    static readonly Vector3 Arena = new Vector3(-13.1f, 0, -101.6f);

    /// <summary>
    /// Counts only active children of "Coin". Taken or pooled coins are inactive and left out,
    /// while the object's childCount still includes them.
    /// </summary>
    static GameObject[] Coins { get { return Find("Coin").transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeSelf).ToArray(); } }

    // A waypoint tagged Node with a box for the rays and four neighbour slots to fill.
    static GameObject Node(GameObject parent, string name, Vector3 at, bool traffic)
    {
        var go = Scenes.Child(parent, name);
        go.transform.position = at;
        go.tag = "Node";
        // The box lets neighbouring nodes' rays hit this node. The empty four-slot array is what
        // those rays fill, in the order the raycast test checks.
        Add<BoxCollider>(go);
        Add<MeshRenderer>(go);
        if (traffic) Add<WaypointNew>(go).possibleNodes = new GameObject[4];
        else Add<Waypoint>(go).possibleNodes = new GameObject[4];
        return go;
    }

    // A square of four nodes, side 8, around a centre at node height, each linked by hand to both neighbours.
    static GameObject[] Square(string name, Vector3 c)
    {
        var root = Scenes.Root(name);
        // Corners at plus and minus 4 from the centre, giving a square of side 8; each node is
        // raised 0.5.
        var at = new[] { new Vector3(-4, 0, -4), new Vector3(4, 0, -4), new Vector3(4, 0, 4), new Vector3(-4, 0, 4) };
        var nodes = at.Select((v, i) => Node(root, name + i, c + v + new Vector3(0, 0.5f, 0), false)).ToArray();
        for (int i = 0; i < 4; i++)
        {
            var node = nodes[i].GetComponent<Waypoint>();
            // Links i to i+1 and to i+3, which is i-1 modulo 4. For example, node 0 links to 1 and
            // 3, and node 2 links to 3 and 1. The manual flag marks these links as hand-set.
            node.manual = true; node.possibleNodes = new[] { nodes[(i + 1) % 4], nodes[(i + 3) % 4] };
        }
        return nodes;
    }

    // A walker on a straight path of three points under the optimiser that moves it.
    static PeopleAISimple Walker()
    {
        var root = Scenes.Root("Walkers");
        Add<OptimizerSimple>(root).player = Player.transform;
        var path = Scenes.Child(root, "Path");
        // Three path points at x -20 and z 10, 20 and 30. The walker starts on the first one, and
        // the pacing test expects it to turn at z 10 and 30.
        for (int i = 0; i < 3; i++) Scenes.Child(path, "P" + i, true, -20, 0, 10 + 10 * i);
        var walker = Scenes.Child(root, "Walker", true, -20, 0, 10);
        Add<Animator>(walker);
        Add<AudioSource>(walker);
        Add<Rigidbody>(walker).isKinematic = true;
        var simple = Add<PeopleAISimple>(walker);
        // randPath is set to 0 on the walker.
        simple.path = path.transform; simple.randPath = 0;
        return simple;
    }

    static List<ItemType> CountItems()
    {
        var counted = new List<ItemType>();
        // From here on, every item type the task controller raises is appended in order. The list
        // is never unsubscribed during the test.
        MainConroller.Instance.taskController.ItemIncremented += counted.Add;
        return counted;
    }

    // The player steps up to the target and strikes once.
    static void Strike(GameObject target)
    {
        var at = target.transform.position;
        // Stands 1.5 units along +x from the target at height 1, then waits two frames before
        // pressing attack.
        Player.transform.position = new Vector3(at.x + 1.5f, 1, at.z);
        Frames(2);
        Press("AttackButton");
    }

    // A one-way road of traffic nodes, each linked by hand to the next.
    static GameObject Road(string name, params Vector3[] at)
    {
        var road = Scenes.Root(name);
        var nodes = at.Select((v, i) => Node(road, name + i, v, true)).ToArray();
        for (int i = 0; i < nodes.Length; i++)
        {
            var node = nodes[i].GetComponent<WaypointNew>();
            // Each node links only to the next, and the last wraps to the first. Four nodes
            // therefore loop 0, 1, 2, 3, 0; the dead-end test replaces the last node's links.
            node.manual = true; node.possibleNodes = new[] { nodes[(i + 1) % nodes.Length] };
        }
        return road;
    }

    /// <summary>
    /// The sibling index matches the order the points were passed to Road, because Node adds the
    /// children in that order.
    /// </summary>
    static GameObject NodeOf(GameObject road, int i) { return road.transform.GetChild(i).gameObject; }

    // Drives for some seconds and gives the longest halt and where the car ended up.
    static (float halt, Vector3 end) Drive(GameObject car, float seconds)
    {
        float halt = 0, run = 0;
        var last = car.transform.position;
        // Takes seconds × 10 samples, one every 0.1 s.
        for (int i = 0; i < seconds * 10; i++)
        {
            Seconds(0.1f);
            // The stationary run grows by 0.1 for each sample that moved less than 0.01 and resets
            // on any movement. For example, 17 still samples in a row give a halt of 1.7.
            run = Vector3.Distance(last, car.transform.position) < 0.01f ? run + 0.1f : 0;
            halt = Mathf.Max(halt, run);
            last = car.transform.position;
        }
        return (halt, last);
    }

    // 1. Police

    [Fact]
    public void AMissionsWantedLevelLightsItsStarAndSendsCopsThatBeatThePlayer()
    {
        Play(4); // "Reach the park" starts at one star
        // The kick sound that the test expects to be playing once a cop has hit the player.
        Add<AudioSource>(Scenes.Root("soundKick")).clip = new AudioClip { name = "kick" };
        Scenes.Activate();
        var police = CopController.Instance;
        // Set after Play, on the controller instance the scene already holds.
        police.prefabs = new[] { Cop(0, 15) };

        Seconds(1.5f);
        var blinks = new HashSet<bool>();
        // Samples star 1 every five frames, 60 times. A blinking star produces both true and
        // false, so the set ends with two entries.
        for (int i = 0; i < 60; i++) { Frames(5); blinks.Add(Lit(1)); }
        Assert.Equal(2, blinks.Count);
        // After two more seconds star 1 stays on, and star 2 stays off at this level.
        Seconds(2);
        Assert.True(Lit(1));
        Assert.False(Lit(2));

        // Waits up to 600 frames for the first cop.
        for (int f = 0; f < 600 && police.cops.Count == 0; f++) Frames(1);
        var cop = police.cops[0];
        Assert.Equal(0f, cop.transform.position.y, 3);
        float d = Flat(cop.transform.position, Player.transform.position);
        // The cop stands on the ground inside the controller's spawn ring and is parented to the
        // controller.
        Assert.InRange(d, police.min_spawn_radius, police.max_spawn_radius);
        Assert.Same(police.transform, cop.transform.parent);

        Assert.True(RunUntil(() => Control.Health < 100, 30));
        Assert.True(Flat(cop.transform.position, Player.transform.position) < 4);
        Assert.True(Get<AudioSource>("soundKick").isPlaying);
        // One hit of 15 damage: 100 - 15 = 85.
        Assert.Equal(85, Control.Health);
        AssertNoExceptions();
    }

    [Fact]
    public void ACopCarChasesThePlayerRamsHimAndExplodesIntoCubes()
    {
        Play();
        var cubes = Cubes();
        cubes.desto = 3f; // the wreck's cubes are still out when counted
        var police = CopController.Instance;
        // The cop has damage 0, so any health the player loses comes from the car. forStars.y is
        // expected to light two stars but not three.
        police.prefabs = new[] { Cop(0, 0, ""), CopCar(1) }; police.aggroLvl = police.forStars.y;

        Assert.True(RunUntil(() => police.copsCar.Count > 0, 15));
        Assert.True(Lit(1) && Lit(2) && !Lit(3));
        var car = police.copsCar[0];
        float start = Flat(car.transform.position, Player.transform.position);
        Assert.InRange(start, police.min_spawn_radius, police.max_spawn_radius);

        Assert.True(RunUntil(() => Control.Health < 100, 20));
        // The ram takes 35: 100 - 35 = 65. The car is still in the list right after the hit.
        Assert.Equal(65, Control.Health);
        Assert.Contains(car, police.copsCar);
        // Within 4.5 s the car has left the list and is inactive. Its four cubes are still live
        // because desto was raised to 3.
        Seconds(4.5f);
        Assert.DoesNotContain(car, police.copsCar);
        Assert.False(car.activeSelf);
        Assert.Equal(4, cubes.liveCube.Count);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "Boom(Clone)");
        AssertNoExceptions();
    }

    /// <summary>
    /// Each row gives the aggro level, the stars expected lit, then the expected numbers of police,
    /// police cars, soldiers, army cars and godzilas. For example, 60 lights three stars with 10,
    /// 3, 5, 0 and 0. The rows for 9 and 10 put the first threshold between them.
    /// </summary>
    [Theory]
    [InlineData(9, 0, 0, 0, 0, 0, 0)]
    [InlineData(10, 1, 5, 0, 0, 0, 0)]
    [InlineData(30, 2, 7, 2, 0, 0, 0)]
    [InlineData(60, 3, 10, 3, 5, 0, 0)]
    [InlineData(100, 4, 12, 5, 10, 4, 0)]
    [InlineData(150, 5, 12, 5, 10, 10, 2)]
    public void AggroAboveEachThresholdLightsItsStarsAndSetsThePursuitQuotas(int aggro, int stars, int cops, int cars, int soldiers, int armyCars, int godzilas)
    {
        Play();
        var police = CopController.Instance;
        // The array index equals each prefab's id, from 0 to 4.
        police.prefabs = new[] { Cop(0, 0, ""), CopCar(1, false), Cop(2, 0, ""), CopCar(3, false), Cop(4, 0, "") };
        police.aggroLvl = aggro;
        Frames(90 * 30, 1f / 30); // the bots look around every 120 frames
        for (int i = 1; i <= 5; i++) Assert.Equal(i <= stars, Lit(i));
        Assert.Equal(new[] { cops, cars, soldiers, armyCars, godzilas },
            new[] { police.cops.Count, police.copsCar.Count, police.military.Count, police.militaryCar.Count, police.godzilas.Count });
        // Every pursuer is a direct child of the controller, so the child count equals the quota
        // sum. For example, the 150 row gives 12 + 5 + 10 + 10 + 2 = 39.
        Assert.Equal(cops + cars + soldiers + armyCars + godzilas, police.transform.childCount);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void FallingAggroPutsOutTheLostStarsAndStopsTheirPursuers(int stars)
    {
        Play();
        var police = CopController.Instance;
        police.prefabs = new[] { Cop(0, 0, ""), CopCar(1, false), Cop(2, 0, "") };
        // forStars.z lights star 3. After eight seconds one police car and one soldier are out.
        police.aggroLvl = police.forStars.z;
        Seconds(8);
        Assert.True(Lit(3) && police.copsCar.Count == 1 && police.military.Count == 1);
        // Drops aggro to 0, or to the one-star threshold forStars.x, depending on the row.
        police.aggroLvl = stars * police.forStars.x;
        Seconds(15);
        for (int i = 1; i <= 3; i++) Assert.Equal(i <= stars, Lit(i));
        // The car and the soldier already out stay in their lists.
        Assert.Equal(new[] { 1, 1 }, new[] { police.copsCar.Count, police.military.Count });
        AssertNoExceptions();
    }

    [Fact]
    public void AnEatenCopCarLeavesThePursuitList()
    {
        Play();
        Cubes();
        var police = CopController.Instance;
        police.prefabs = new[] { Cop(0, 0, ""), CopCar(1, false) }; police.aggroLvl = police.forStars.y;
        Assert.True(RunUntil(() => police.copsCar.Count > 0, 15));
        var car = police.copsCar[0];
        // Called directly with no frames in between, so the car has to leave the list within the
        // call itself.
        car.GetComponent<CopCarAi>().Eats();
        Assert.DoesNotContain(car, police.copsCar);
        AssertNoExceptions();
    }

    // 2. Ambient spawner

    [Fact]
    public void TheSpawnerPutsCoinsAroundThePlayerTakesBackFarOnesAndRespawnsTakenOnes()
    {
        Play();
        // After six seconds two coins are out, each on the ground and inside the spawner's ring
        // around the player.
        Seconds(6);
        var bots = BotController.Instance;
        Assert.Equal(2, Coins.Length);
        foreach (var coin in Coins)
        {
            Assert.Equal(0f, coin.transform.position.y, 3);
            Assert.InRange(Flat(coin.transform.position, Player.transform.position), bots.min_spawn_radius, bots.max_spawn_radius);
        }

        var taken = Coins[0];
        // Standing one unit above a coin collects it within two frames, adding at least 5 to the
        // score.
        Player.transform.position = taken.transform.position + Vector3.up;
        Frames(2);
        Assert.True(Control.score >= 5);
        Assert.False(taken.activeSelf);
        Assert.True(RunUntil(() => Coins.Length == 2, 6));
        Assert.Equal(3, Find("Coin").transform.childCount); // the taken coin came back, none was cloned

        // Moving 500 units away should take back the far coins, leaving one coin inside the ring
        // around the new spot.
        var there = new Vector3(500, 1, 0);
        Player.transform.position = there;
        Assert.True(RunUntil(() => Coins.Length == 1, 6));
        Assert.InRange(Flat(Coins[0].transform.position, there), bots.min_spawn_radius, bots.max_spawn_radius);
        AssertNoExceptions();
    }

    // 3. Crazy bots

    [Fact]
    public void CrazyBotsSpawnInTheirArenaFightThePlayerAndDieOfHisBlows()
    {
        Play();
        Random.InitState(6); // the draws this test was written with
        Player.transform.position = Arena + Vector3.up;
        // The same subscription that CountItems makes.
        var counted = new List<ItemType>();
        MainConroller.Instance.taskController.ItemIncremented += counted.Add;
        var bots = Crazy(3, 1); // with fewer than three alive, the bots pick no target
        Seconds(4);
        Assert.Equal(3, bots.aLiveBots.Count);
        // The pooled bot is handed out before any clone.
        Assert.Equal("Pooled0", bots.aLiveBots[0].name);
        foreach (var bot in bots.aLiveBots)
        {
            Assert.Equal(0f, bot.transform.position.y, 3);
            Assert.InRange(Flat(bot.transform.position, Arena), 5, 20);
        }

        // Allows up to 300 seconds for a bot to reach the player and hit.
        Assert.True(RunUntil(() => Control.Health < 100, 300));
        Assert.InRange(100 - Control.Health, 5, 9);
        // The fighter is the first live bot within 3 units of the player.
        var fighter = bots.aLiveBots.First(b => Flat(b.transform.position, Player.transform.position) < 3);
        // At most six strikes, 1.1 s apart, stopping once the fighter is inactive.
        for (int i = 0; i < 6 && fighter.activeSelf; i++) { Seconds(1.1f); Press("AttackButton"); }
        Assert.False(fighter.activeSelf);
        Assert.Equal(new[] { fighter }, bots.poolBots); // out of the live list, which the bots pick targets from
        Assert.True(RunUntil(() => fighter.activeSelf, 5)); // the arena refills with it
        // The respawned bot comes back with full health: currentHealth equals health.
        Assert.Equal(fighter.GetComponent<CrazyBot>().health, fighter.GetComponent<CrazyBot>().currentHealth);
        Assert.Equal(3, bots.aLiveBots.Count);
        Assert.Contains(ItemType.Zombi, counted);
        AssertNoExceptions();
    }

    /// <summary>
    /// Health is 40. Damage 40 brings it to zero, and the bot dies. Damage 30 leaves 10, and the
    /// bot survives and flees.
    /// </summary>
    [Theory]
    [InlineData(40, false, false)]
    [InlineData(30, true, true)]
    public void ABotHitByAnotherBotDiesAtZeroAndFleesWhenBadlyHurt(int damage, bool alive, bool flees)
    {
        Play();
        var bots = Crazy(2);
        Seconds(3);
        GameObject victim = bots.aLiveBots[0], attacker = bots.aLiveBots[1];
        var agent = victim.GetComponent<NavMeshAgent>();
        // GetDamage's result is expected to equal whether the victim survives.
        Assert.Equal(alive, victim.GetComponent<CrazyBot>().GetDamage(damage, attacker));
        Assert.Equal(alive, victim.activeSelf);
        Assert.Equal(alive, bots.aLiveBots.Contains(victim));
        // Fleeing means running at maxSpeed 6, moving, and heading at least 5 units away.
        if (flees) Assert.True(agent.speed == 6f && !agent.isStopped && Flat(agent.destination, victim.transform.position) >= 5);
        AssertNoExceptions();
    }

    [Fact]
    public void ABotKnockedByACopCarFallsBackToTheGround()
    {
        Play();
        var bots = Crazy(1);
        Seconds(2);
        var bot = bots.aLiveBots[0];
        // A trigger box tagged CarCop, placed one unit along +z from the bot.
        var car = Scenes.Root("CopCar");
        car.tag = "CarCop";
        car.transform.position = bot.transform.position + Vector3.forward;
        Add<BoxCollider>(car).isTrigger = true;
        Add<CopCarAi>(car).agroDistanse = 0; // parked
        Scenes.Activate();
        Seconds(3);
        // The bot ends up more than 5 units from the car, with its centre at height 1.
        Assert.True(Flat(bot.transform.position, car.transform.position) > 5); // knocked away
        Assert.Equal(1f, bot.transform.position.y, 2); // its capsule (height 2) rests on the ground
        AssertNoExceptions();
    }

    // The spawners' rules

    [Theory]
    [InlineData("cops", false)]
    [InlineData("cops", true)]
    [InlineData("coins", false)]
    [InlineData("coins", true)]
    [InlineData("crazy", false)]
    [InlineData("crazy", true)]
    public void ASpawnerGivesUpAfter100SamplesWithoutGroundInItsRing(string spawner, bool ground)
    {
        Play();
        Random.InitState(6);
        // The layer change takes the ground out of the spawners' mask 1.
        if (!ground) Find("Ground").layer = 8; // still under the player's feet, but not in the spawners' mask
        // Without ground the ring is 10 to 25. With ground, min and max are both 25.
        float r = ground ? 25 : 10; // with ground, an empty ring
        var police = CopController.Instance;
        var coins = BotController.Instance;
        // The coin spawner is switched off unless it is the spawner under test.
        coins.gameObject.SetActive(spawner == "coins"); // the one spawner that samples
        CrazyBotsController crazy = null;
        if (spawner == "cops") { police.prefabs = new[] { Cop(0, 0, "") }; police.aggroLvl = 10; police.min_spawn_radius = r; police.max_spawn_radius = 25; }
        if (spawner == "coins") { coins.min_spawn_radius = r; coins.max_spawn_radius = 25; }
        if (spawner == "crazy") crazy = Crazy(2, 0, r, 25);
        Seconds(12);
        // Expects a log line equal to "Err" once the spawner has given up.
        Assert.Contains("Err", Log.Split('\n'));
        if (spawner == "cops") Assert.Empty(police.cops);
        if (spawner == "coins") Assert.Single(Coins); // the one laid as the scene loaded
        if (crazy != null) Assert.Empty(crazy.aLiveBots);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData("coins")]
    [InlineData("crazy")]
    [InlineData("cubes")]
    public void PoolsHandOutTheirFreeObjectsBeforeCloningNewOnes(string pool)
    {
        Play();
        if (pool == "coins")
        {
            BotController.Instance.max_objects = 4;
            Seconds(16);
            // Two coins from the scene come first, then two clones of Template.
            Assert.Equal(new[] { "Coin1", "Coin2", "Template(Clone)", "Template(Clone)" }, Coins.Select(c => c.name));
        }
        if (pool == "crazy")
        {
            var bots = Crazy(3, 2);
            Seconds(4);
            // The pooled bots come out last-added first: Pooled1, then Pooled0. Only then is the
            // prefab cloned.
            Assert.Equal(new[] { "Pooled1", "Pooled0", "CrazyBot(Clone)" }, bots.aLiveBots.Select(b => b.name).ToArray());
            Assert.Empty(bots.poolBots);
        }
        if (pool == "cubes")
        {
            var cubes = Cubes();
            cubes.CreateCubeInom(Player.transform, 1, 2, 2, Vector3.zero);
            Assert.Equal(4, cubes.liveCube.Count);
            // After 3.5 s all four cubes have moved to UnActiveCube.
            Seconds(3.5f);
            Assert.Equal(4, cubes.UnActiveCube.Count);
            var first = cubes.UnActiveCube.ToArray();
            cubes.CreateCubeInom(Player.transform, 1, 3, 2, Vector3.zero);
            // The second call takes every free cube before cloning the rest.
            Assert.True(cubes.UnActiveCube.Count == 0 && cubes.liveCube.Count == 6 && first.All(cubes.liveCube.Contains));
            Assert.Equal(6, cubes.transform.childCount); // four reused, two cloned
        }
        AssertNoExceptions();
    }

    // 4. Pedestrians

    [Fact]
    public void PedestriansWalkSleepFarAwayFallWhenKnockedDownAndComeBackLater()
    {
        Play();
        var counted = CountItems();
        GameObject man = Find("Man1"), other = Find("Man2");
        var start = man.transform.position;
        Seconds(4);
        // The pedestrian walks more than 4 units in four seconds.
        Assert.True(Flat(man.transform.position, start) > 4);

        // 200 units away, both pedestrians are inactive within 40 frames, and both are active
        // again 40 frames after the player returns.
        Player.transform.position = new Vector3(200, 1, 0);
        Frames(40);
        Assert.False(man.activeSelf || other.activeSelf);
        Player.transform.position = new Vector3(0, 1, 0);
        Frames(40);
        Assert.True(man.activeSelf && other.activeSelf);

        // Health 50 survives one strike. The man stays active and his agent speed becomes 3.3.
        other.GetComponent<PeopleAI>().health = 50;
        Strike(other);
        Frames(3);
        Assert.Equal(3.3f, other.GetComponent<NavMeshAgent>().speed);
        Assert.True(other.activeSelf);
        Seconds(1.5f); // the player gets his breath back
        Assert.Equal(1, counted.Count(t => t == ItemType.Mankik)); // one kick, one count

        // Two rounds check that the knock-down and return repeat.
        for (int round = 0; round < 2; round++)
        {
            Strike(man);
            counted.Clear();
            Frames(40);
            Assert.Equal(2, counted.Count(t => t == ItemType.Man)); // the fall counts its item and a man
            Frames(80);
            Assert.False(man.activeSelf);
            Player.transform.position = new Vector3(300, 1, 0);
            Frames(20 * 2, 1f / 20); // a trip out of the optimiser's reach does not bring the body back early
            // Standing 55 units from the body.
            Player.transform.position = new Vector3(man.transform.position.x + 55, 1, man.transform.position.z);
            // Inactive after 2 + 228 = 230 seconds of simulated time, and active again by 245.
            Frames(20 * 228, 1f / 20);
            Assert.False(man.activeSelf);
            Frames(20 * 15, 1f / 20);
            Assert.True(man.activeSelf);
            // Comes back with health 3.
            Assert.Equal(3, man.GetComponent<PeopleAI>().health);
            var back = man.transform.position;
            Assert.True(RunUntil(() => Vector3.Distance(man.transform.position, back) > 2, 20)); // walking again
        }
        AssertNoExceptions();
    }

    [Fact]
    public void APedestrianActiveAtLoadTakesItsPathFromStart()
    {
        Play();
        var path = Scenes.Root("Path");
        // Path points at (40,0,0), (40,0,10) and (40,0,20). The man stands one unit from P0.
        for (int i = 0; i < 3; i++) Scenes.Child(path, "P" + i, true, 40, 0, 10 * i);
        var man = Body(Scenes.Root("Man"), 2);
        man.transform.position = new Vector3(40, 0, 1);
        Add<Animator>(man);
        Add<PeopleAI>(man).path = path.transform; // points are left to Start
        Scenes.Activate();
        Frames(2);
        // Two frames after activation the agent already heads for P0.
        Assert.Equal(new Vector3(40, 0, 0), man.GetComponent<NavMeshAgent>().destination);
        AssertNoExceptions();
    }

    [Fact]
    public void BotsWanderTheirWaypointsChaseAndBiteThePlayerAndDieWithTheirItems()
    {
        Play();
        var counted = CountItems();
        var nodes = Square("Kennel", new Vector3(-40, 0, 40));
        var dog = Body(Scenes.Root("Dog"), 3.5f);
        dog.tag = "Bot";
        dog.transform.position = nodes[0].transform.position;
        var ai = Add<ManAI>(dog);
        // Starts on node 0 heading for node 1 of the kennel square.
        ai.anim = Add<Animator>(dog); ai.indicator = Bar(dog); ai.curNode = nodes[1];
        ai.health = 40; ai.damage = 10; ai.typeName = "dog"; ai.itemType = ItemType.Dog;
        Add<ItemInfo>(dog).itemType = ItemType.Dog;
        Scenes.Activate();

        var visited = new HashSet<GameObject>();
        // Over 40 seconds the dog passes through at least three nodes without hurting the player.
        for (int i = 0; i < 40; i++) { Seconds(1); visited.Add(ai.curNode); }
        Assert.True(visited.Count >= 3);
        Assert.Equal(100, Control.Health);

        Player.transform.position = dog.transform.position + new Vector3(8, 1, 0);
        Assert.True(RunUntil(() => Control.Health < 100, 10));
        // One bite of damage 10 takes health to 90.
        Assert.Equal(90, Control.Health);
        var agent = dog.GetComponent<NavMeshAgent>();
        // Waits up to 5 s, in 0.05 s steps, for the agent to stop.
        for (int f = 0; f < 100 && !agent.isStopped; f++) Seconds(0.05f); // its next bite stops it
        ai.Shvashen(); // grabbed meanwhile: the bite's end leaves the agent off and stopped
        Seconds(1);
        Assert.True(agent.isStopped);
        ai.Eats(); // bitten and let go
        // Only a single EatAnimal is counted.
        Assert.Equal(new[] { ItemType.EatAnimal }, counted);
        counted.Clear();

        // Two strikes, 1.1 s apart, take the dog's 40 health.
        for (int i = 0; i < 2; i++) { Strike(dog); Seconds(1.1f); }
        // The death counts Dog then Man, and disables the agent. The dog is inactive three seconds
        // later.
        Assert.Equal(new[] { ItemType.Dog, ItemType.Man }, counted);
        Assert.False(agent.enabled);
        Seconds(3);
        Assert.False(dog.activeSelf);
        AssertNoExceptions();
    }

    [Fact]
    public void TouchingATownsmanGivesTenGoldAndSwapsHimForARagdollThatBringsHimBack()
    {
        Play();
        Add<Hide>(Scenes.Root("Hide"));
        // Loaded from Resources, with no HealthIndicator or other fields set here.
        var man = (GameObject)Object.Instantiate(Resources.Load("Man", typeof(GameObject)));
        man.name = "Man";
        man.transform.position = new Vector3(8, 0, 8);
        Scenes.Activate();
        Frames(2);
        Assert.True(man.activeSelf);

        Player.transform.position = new Vector3(8, 1, 8);
        Frames(2);
        Assert.Equal(10, Control.score);
        // Unity's == null holds for a destroyed object, so this checks that the townsman was
        // destroyed.
        Assert.True(man == null);
        var ragdoll = Find("Man1(Clone)");
        // The ragdoll appears where the townsman stood, with a WhiteBlood clone as its child.
        Assert.True(Vector3.Distance(new Vector3(8, 0, 8), ragdoll.transform.position) < 0.01f);
        Assert.NotNull(ragdoll.transform.Find("WhiteBlood(Clone)"));

        // Once the player steps away, the ragdoll is gone within 2.5 s, and a Man is back on the
        // same spot.
        Player.transform.position = new Vector3(0, 1, 0);
        Seconds(2.5f);
        Assert.Null(Find("Man1(Clone)"));
        Assert.True(Vector3.Distance(new Vector3(8, 0, 8), Find("Man").transform.position) < 0.01f);
        // 40 units away, the Man disappears within two frames.
        Player.transform.position = new Vector3(40, 1, 0);
        Frames(2);
        Assert.Null(Find("Man"));
        AssertNoExceptions();
    }

    [Fact]
    public void WalkersPaceTheirPathBackAndForthAndGoFromNodeToNode()
    {
        Play();
        var simple = Walker();
        var walker = simple.gameObject;
        simple.speed = 5;

        var nodes = Square("Plaza", new Vector3(20, 0, 40));
        var stroller = Scenes.Root("Stroller");
        stroller.transform.position = nodes[2].transform.position + new Vector3(1, 0, 1);
        Add<Animator>(stroller);
        var ai = Add<AI>(stroller);
        // Starts one unit off node 2 of the plaza with dontBackTrack set.
        ai.speed = 1; ai.dontBackTrack = true;
        Scenes.Activate();

        var ends = new List<float>();
        var visited = new HashSet<GameObject>();
        // 1800 frames.
        for (int i = 0; i < 30 * 60; i++)
        {
            Frames(1);
            visited.Add(ai.curNode);
            float z = walker.transform.position.z;
            // Records z only when the walker is exactly at an end of its path and it differs from
            // the last end recorded. Turning back and forth therefore gives 10, 30, 10, 30 and so
            // on.
            if ((z == 10 || z == 30) && (ends.Count == 0 || ends.Last() != z)) ends.Add(z);
        }
        Assert.Equal(new float[] { 10, 30, 10, 30, 10, 30, 10, 30 }, ends.Take(8));
        Assert.True(visited.Count >= 3);
        AssertNoExceptions();
    }

    [Fact]
    public void AKnockedDownWalkerComesBackUprightOnItsPath()
    {
        Play();
        var simple = Walker();
        var walker = simple.gameObject;
        simple.regenerationTime = 5;
        Scenes.Activate();
        Seconds(3);
        // The player is moved 80 units away before the push.
        Player.transform.position = new Vector3(80, 1, 0);
        simple.Push(3);
        Seconds(3);
        Assert.False(walker.activeSelf);
        // regenerationTime 5 brings the walker back within five seconds.
        Seconds(5);
        Assert.True(walker.activeSelf);
        // Checks at 0, 1 and 2 seconds after the return that the walker stays at x -20 and stands
        // upright.
        for (int i = 0; i < 3; i++, Seconds(1))
        {
            Assert.Equal(-20f, walker.transform.position.x, 3);
            Assert.Equal(1f, walker.transform.up.y, 3); // upright
        }
        AssertNoExceptions();
    }

    [Fact]
    public void AWalkerBoundForTheExitWaitsForTheTrainAndOneWithNoNodeNearStands()
    {
        Play();
        var nodes = Square("Station", new Vector3(60, 0, 40));
        // The exit node has no links at all.
        nodes[0].GetComponent<Waypoint>().possibleNodes = new GameObject[0]; // the exit leads on nowhere
        var walker = Scenes.Root("Passenger");
        // The passenger starts three units west of the exit. The stray stands 16 units from the
        // nearest station node.
        var start = nodes[0].transform.position + new Vector3(-3, 0, 0);
        walker.transform.position = start;
        Add<Animator>(walker);
        var ai = Add<AI>(walker);
        ai.speed = 1; ai.exitObj = nodes[0]; ai.trTrain4 = Scenes.Root("Train4").transform;
        ai.trTrain4.position = new Vector3(200, 0, 40);
        var stray = Scenes.Root("Stray");
        stray.transform.position = new Vector3(60, 0, 60);
        Add<Animator>(stray);
        Add<AI>(stray);
        Scenes.Activate();

        Seconds(3);
        // While the train is 200 units away, the passenger does not move.
        Assert.Equal(start, walker.transform.position);
        // With the train five units ahead, the passenger reaches the exit within three seconds.
        ai.trTrain4.position = start + new Vector3(0, 0, 5);
        Seconds(3);
        Assert.True(Vector3.Distance(nodes[0].transform.position, walker.transform.position) < 1);
        // The stray never moves and logs "curNode==NULL".
        Assert.Equal(new Vector3(60, 0, 60), stray.transform.position);
        Assert.Contains("curNode==NULL", Log);
        AssertNoExceptions();
    }
    // 5. Traffic

    [Fact]
    public void CarsDriveTheirWayNodeToNodeAndSleepFarFromThePlayer()
    {
        Play();
        var c = new Vector3(0, 0.5f, -40);
        var road = Road("Ring", c + new Vector3(-20, 0, -20), c + new Vector3(20, 0, -20), c + new Vector3(20, 0, 20), c + new Vector3(-20, 0, 20));
        var traffic = Scenes.Root("Traffic");
        // Three cars start on nodes 0, 2 and 3 of a 40-unit square ring. Car comes from the test
        // base.
        var cars = new[] { Car("Car", c + new Vector3(-20, 0, -20), road), Car("Car", c + new Vector3(20, 0, 20), road), Car("Car", c + new Vector3(-20, 0, 20), road) };
        foreach (var car in cars) car.transform.SetParent(traffic.transform);
        Add<CarOptimizer>(traffic).player = Player.transform;
        Scenes.Activate();

        var visited = new List<GameObject>();
        for (int i = 0; i < 600 && visited.Count < 5; i++)
        {
            Seconds(0.1f);
            // Records each new node that car 0 heads for; its sibling indices should run 1, 2, 3,
            // 0, 1.
            if (visited.LastOrDefault() != cars[0].curNode) visited.Add(cars[0].curNode);
        }
        Assert.Equal(new[] { 1, 2, 3, 0, 1 }, visited.Take(5).Select(n => n.transform.GetSiblingIndex()));

        // 200 units away, every car sleeps within 1.2 s.
        Player.transform.position = new Vector3(0, 1, 200);
        Seconds(1.2f);
        Assert.All(cars, car => Assert.False(car.gameObject.activeSelf));
        Player.transform.position = new Vector3(0, 1, 0);
        Assert.True(RunUntil(() => cars.Any(car => car.gameObject.activeSelf), 2));
        var awake = new List<int>();
        for (int i = 0; i < 3; i++) { awake.Add(cars.Count(car => car.gameObject.activeSelf)); Seconds(1); }
        // After the player returns, the cars wake one per second: 1, then 2, then 3 active.
        Assert.Equal(new[] { 1, 2, 3 }, awake);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData("red light")]
    [InlineData("action node")]
    [InlineData("car ahead")]
    [InlineData("Men")]
    public void ACarHaltsAndThenGoesOn(string cause)
    {
        Play();
        // Six nodes at x 100, 25 units apart from z 0 to 125. Node 2, at z 50, is the stop.
        var road = Road("Avenue", Enumerable.Range(0, 6).Select(i => new Vector3(100, 0.5f, 25 * i)).ToArray());
        var car = Car("Car", new Vector3(100, 0.5f, 0), road);
        var stop = NodeOf(road, 2).GetComponent<WaypointNew>();
        CarAI ahead = null;
        if (cause == "red light")
        {
            stop.trafficNode = true;
            var light = Scenes.Root("TrafficLight");
            Add<Light>(light);
            Add<TrafficLight>(light);
            stop.trafficLight = light;
        }
        if (cause == "action node") { stop.actionNode = true; car.doesActions = true; }
        // The car ahead starts at z 60 heading for node 3. It is switched off right after
        // activation and back on after the first drive.
        if (cause == "car ahead") { ahead = Car("Car", new Vector3(100, 0.5f, 60), road); ahead.curNode = NodeOf(road, 3); }
        if (cause == "Men")
        {
            var walker = Scenes.Root("Walker");
            walker.tag = cause;
            // A capsule tagged Men stands in the lane at z 40.
            walker.transform.position = new Vector3(100, 0.5f, 40);
            Add<CapsuleCollider>(walker);
        }
        Scenes.Activate();
        if (ahead != null) ahead.isOn = false;

        // The car must stand still for at least 1.5 s within eight seconds.
        var (halt, _) = Drive(car.gameObject, 8);
        Assert.True(halt >= 1.5f, cause + ": halted " + halt + " s");
        if (ahead != null) ahead.isOn = true;
        var (_, end) = Drive(car.gameObject, 8);
        // In the next eight seconds it must pass z 65: beyond the stop at 50 and the car ahead at
        // 60.
        Assert.True(end.z > 65, cause + ": got to " + end.z);
        AssertNoExceptions();
    }

    [Fact]
    public void ACarAtADeadEndLeavesTheRoad()
    {
        Play();
        var road = Road("Lane", new Vector3(100, 0.5f, 0), new Vector3(100, 0.5f, 25));
        // The second node, at z 25, leads nowhere.
        NodeOf(road, 1).GetComponent<WaypointNew>().possibleNodes = new GameObject[0];
        var car = Car("Car", new Vector3(100, 0.5f, 0), road);
        Scenes.Activate();
        Seconds(5);
        // Within five seconds the car passes z 20 and turns inactive.
        Assert.False(car.gameObject.activeSelf);
        Assert.True(car.transform.position.z > 20);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DrivenCarsFollowTheirNumberedPointsRoundAndRound(bool backwards)
    {
        Play();
        // CarDriver1 follows points named "1point" followed by a number; CarDriver follows points
        // named "point" followed by a number.
        string prefix = backwards ? "1point" : "point";
        var corners = new[] { new Vector3(-30, 0, 30), new Vector3(30, 0, 30), new Vector3(30, 0, 90), new Vector3(-30, 0, 90) };
        for (int i = 0; i < 4; i++)
        {
            var point = Scenes.Root(prefix + i);
            point.transform.position = corners[i];
            var zone = Add<SphereCollider>(point);
            // Each corner gets a trigger sphere of radius 1.5.
            zone.isTrigger = true; zone.radius = 1.5f;
        }
        var car = Scenes.Root("Bus");
        // The bus starts halfway between corners 0 and 1.
        car.transform.position = new Vector3(0, 0, 30);
        Add<BoxCollider>(car);
        var model = Scenes.Root("BusModel");
        MonoBehaviour driver = backwards ? Add<CarDriver1>(car) : Add<CarDriver>(car);
        // Scenes.Set fills each driver field by name. start is 1 driving forwards and 0 driving
        // backwards.
        foreach (var (field, value) in new (string, object)[] { ("car1", car), ("car2", model), ("speedMove", 0.2f), ("speedRotation", 0.2f), ("start", backwards ? 0 : 1) })
            Scenes.Set(driver, field, value);
        Scenes.Activate();

        var reached = new List<int>();
        for (int i = 0; i < 60 * 30; i++)
        {
            Frames(1);
            // Being within 2.5 units on the ground plane of a corner counts as being at it.
            int at = System.Array.FindIndex(corners, p => Flat(p, car.transform.position) < 2.5f); // at its trigger
            if (at >= 0 && reached.LastOrDefault(-1) != at) reached.Add(at);
        }
        // Forwards the bus visits 1, 2, 3, 0, 1; backwards it visits 0, 3, 2, 1, 0.
        Assert.Equal(backwards ? new[] { 0, 3, 2, 1, 0 } : new[] { 1, 2, 3, 0, 1 }, reached.Take(5));
        // The model keeps exactly the car's position.
        Assert.Equal(car.transform.position, model.transform.position);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WaypointsLinkTheirNodeTaggedNeighboursByRaycast(bool traffic)
    {
        Play();
        var root = Scenes.Root("Crossing");
        var c = new Vector3(0, 0.5f, -150);
        var centre = Node(root, "C", c, traffic);
        var north = Node(root, "N", c + new Vector3(0, 0, 8), traffic);
        var south = Node(root, "S", c + new Vector3(0, 0, -8), traffic);
        Node(root, "E", c + new Vector3(8, 0, 0), traffic);
        var west = Node(root, "W", c + new Vector3(-8, 0, 0), traffic);
        // Far lies straight behind N, 20 units north of the centre.
        Node(root, "Far", c + new Vector3(0, 0, 20), traffic);
        // The kiosk's box sits halfway between C and E, so a ray from C eastwards hits it before
        // E.
        Add<BoxCollider>(Scenes.Child(root, "Kiosk", true, c.x + 4, c.y, c.z));
        Scenes.Activate();
        var links = traffic ? centre.GetComponent<WaypointNew>().possibleNodes : centre.GetComponent<Waypoint>().possibleNodes;
        // Slots run north, south, east, west. East is null because the kiosk blocks it, and Far is
        // not linked.
        Assert.Equal(new[] { north, south, null, west }, links);
        AssertNoExceptions();
    }

    // 6. Train

    [Fact]
    public void TheTrainRunsItsPathWithWagonsTrailingSnapsBackAndHootsAtMostEvery15Seconds()
    {
        // The Help flag is set before loading the scene, and its dialog is closed after two
        // frames.
        PlayerPrefs.SetInt("Help", 1);
        Load("suburbScene");
        var audio = Get<AudioM>("AudioM");
        var horn = new AudioClip { name = "train_horn" };
        // Appends the horn clip to AudioM's list so the train can play it.
        audio.clips = audio.clips.Concat(new[] { horn }).ToArray();
        Frames(2);
        Press("CloseButton");

        var rails = Scenes.Root("Rails");
        Add<GizmoPoint>(rails);
        // Four points at x -30, from z -20 to 25 in steps of 15.
        var points = Enumerable.Range(0, 4).Select(i => new Vector3(-30, 0, -20 + 15 * i)).ToArray();
        for (int i = 0; i < 4; i++) Add<GizmoPoint>(Scenes.Child(rails, "G" + i, true, points[i].x, points[i].y, points[i].z));
        var engine = Scenes.Root("Engine");
        // The engine starts at z -30, with the wagons behind it at -38 and -46.
        engine.transform.position = new Vector3(-30, 0, -30);
        var wagons = new[] { Scenes.Root("Wagon1"), Scenes.Root("Wagon2") };
        for (int i = 0; i < 2; i++) wagons[i].transform.position = new Vector3(-30, 0, -38 - 8 * i);
        var train = Add<Train>(engine);
        train.path = rails.transform; train.childs = wagons.Select(w => w.transform).ToArray();
        train.speed = 10; train.speedVagon = 3; train.smoothRot = 5; train.childRotSmoth = 90;
        Scenes.Activate();

        var reached = new List<int>();
        int horns = 0;
        bool snapped = false;
        for (int f = 0; f < 60 * 20; f++)
        {
            Frames(1);
            // The engine counts as at a point when it is within 0.01 of it.
            int at = System.Array.FindIndex(points, p => Vector3.Distance(p, engine.transform.position) < 0.01f);
            if (at >= 0 && reached.LastOrDefault(-1) != at) reached.Add(at);
            float z0 = engine.transform.position.z, z1 = wagons[0].transform.position.z, z2 = wagons[1].transform.position.z;
            // When the engine is back at z -30, the wagons must be back at exactly -38 and -46.
            // From frame 31 on, they must otherwise trail behind it.
            if (z0 == -30 && f > 0) { snapped = true; Assert.Equal(new[] { -38f, -46f }, new[] { z1, z2 }); }
            else if (f > 30) Assert.True(z2 < z1 && z1 < z0); // the wagons trail the engine
            // Each horn play is counted. Playing "coin" straight after means the next frames do
            // not see the same play again.
            if (audio.source.lastPlayed == horn) { horns++; AudioM.PlaySound("coin"); }
        }
        Assert.Equal(new[] { 0, 1, 2, 3, 0 }, reached.Take(5));
        Assert.True(snapped);
        // Over 1200 frames the horn sounds exactly twice.
        Assert.Equal(2, horns);

        // 300 units away, no horn plays in twenty seconds.
        Player.transform.position = new Vector3(300, 1, 0);
        Seconds(20);
        Assert.NotSame(horn, audio.source.lastPlayed);
        AssertNoExceptions();
    }
}
