// Test base: every test starts as a fresh launch of the game, with the engine stand-in reset, the
// game's static state back to its initial values, PlayerPrefs in a file of its own and the console
// captured.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
    readonly StringWriter console = new StringWriter();
    readonly TextWriter realConsole = Console.Out;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefsFile);
        Console.SetOut(console);
        Restart();
    }

    public void Dispose()
    {
        Host.Reset();
        Console.SetOut(realConsole);
        File.Delete(prefsFile);
    }

    /// <summary>What the game wrote to the console so far (logs, opened URLs, Android calls).</summary>
    protected string Log { get { return console.ToString(); } }

    /// <summary>Quits and launches the game again: the engine and the game's statics start over, PlayerPrefs' file stays.</summary>
    protected static void Restart()
    {
        Host.Reset();
        Time.timeScale = 1f;
        Input.SetMouseButton(0, false);
        Input.touches = new Touch[0];
        Screen.width = 1280; Screen.height = 720;
        UnityEngine.Random.InitState(1);
        foreach (var type in typeof(PlayerData).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition) continue;
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            // ConstructorInfo.Invoke does not run a type initializer a second time on .NET; a call in IL does.
            if (type.TypeInitializer != null)
            {
                var init = new System.Reflection.Emit.DynamicMethod("init", null, Type.EmptyTypes, type.Module, true);
                var il = init.GetILGenerator();
                il.Emit(System.Reflection.Emit.OpCodes.Call, type.TypeInitializer);
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
                init.Invoke(null, null);
            }
        }
        Scenes.Register();
    }

    protected static void Load(string scene) { SceneManager.LoadScene(scene); }

    protected static void Frames(int count, float dt = 1f / 60f) { Host.Frames(count, dt); }

    /// <summary>Runs frames for the given seconds of unscaled time.</summary>
    protected static void Seconds(float seconds) { Host.Frames((int)Math.Ceiling(seconds * 60f)); }

    protected static GameObject Find(string name)
    {
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.name == name) return t.gameObject;
        return null;
    }

    protected static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

    protected static string TextOf(string name) { return Get<Text>(name).text; }

    /// <summary>Presses a UI button as the player would: only a shown, interactable button answers.</summary>
    protected static void Press(string name)
    {
        var button = Get<Button>(name);
        Assert.True(button.interactable, name + " is not interactable");
        button.onClick.Invoke();
    }

    /// <summary>Loads the suburb at a mission level the way the menu does, and lets its first frames run.</summary>
    protected static void StartMission(int level, bool skipTutorial = true)
    {
        if (skipTutorial) PlayerPrefs.SetInt("Help", 1);
        PlayerData.missionLevel = level;
        Load("suburbScene");
        Frames(2);
    }

    /// <summary>Starts a mission and closes the ad that greets it, as the player does.</summary>
    protected static void Play(int level = 0, bool skipTutorial = true)
    {
        StartMission(level, skipTutorial);
        CloseAd();
        Frames(1);
    }

    protected static bool Shown(string name) { return Find(name) != null; }

    /// <summary>Closes the ad panel as the player would, when it is up.</summary>
    protected static void CloseAd()
    {
        if (Shown("AdCanvas")) Press("CloseButton");
    }

    /// <summary>The pool of cubes that a wreck breaks into.</summary>
    protected static CubeManager Cubes()
    {
        var cube = new GameObject("Cube");
        cube.SetActive(false);
        Scenes.Add<BoxCollider>(cube);
        Scenes.Add<Rigidbody>(cube).useGravity = false;
        Scenes.Add<CubeDest>(cube);
        var cubes = Scenes.Add<CubeManager>(Scenes.Root("CubeManager"));
        cubes.cubePref = new[] { cube }; cubes.liveCube = new List<GameObject>(); cubes.UnActiveCube = new List<GameObject>();
        Scenes.Activate();
        return cubes;
    }

    /// <summary>A car on its Way, or parked with its engine off when it has none: CarAI and a kinematic body on the
    /// root; below, the solid body with the tag, a front trigger that watches for other cars' backs, a bumper that
    /// stops for bots and pedestrians, and its own back.</summary>
    protected static CarAI Car(string tag, Vector3 at, GameObject way = null, float speed = 10)
    {
        var go = Scenes.Root("Car");
        go.transform.position = at;
        Scenes.Add<Rigidbody>(go).isKinematic = true;
        var body = Scenes.Child(go, "Body");
        body.tag = tag;
        Scenes.Add<BoxCollider>(body).size = new Vector3(2, 1.5f, 4);
        Scenes.Add<ItemInfo>(body).scores = 15;
        var front = Scenes.Child(go, "Front", true, 0, 0, 3.6f);
        var watch = Scenes.Add<BoxCollider>(front);
        watch.isTrigger = true; watch.size = new Vector3(1.5f, 1, 2);
        Scenes.Add<CarTrigger>(front);
        var bumper = Scenes.Child(go, "Bumper", true, 0, 0, 3);
        Scenes.Add<BoxCollider>(bumper).isTrigger = true;
        Scenes.Add<BotStop>(bumper);
        var back = Scenes.Child(go, "Back", true, 0, 0, -2.6f);
        back.tag = "CarBack";
        Scenes.Add<BoxCollider>(back).isTrigger = true;
        var car = Scenes.Add<CarAI>(go);
        car.Way = way ?? Scenes.Root("Way"); car.on = way != null; car.citySpeed = speed; car.highWaySpeed = speed * 2;
        return car;
    }

    protected static void AssertNoExceptions()
    {
        Assert.True(Host.Exceptions.Count == 0, string.Join("\n", Host.Exceptions));
    }
}
