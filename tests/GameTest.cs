// Test base: every test starts as a fresh launch of the game, with the engine stand-in reset, the
// game's static state back to its initial values, PlayerPrefs in a file of its own and the console
// captured.
using System;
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

    protected static bool Shown(string name) { return Find(name) != null; }

    /// <summary>Closes the ad panel as the player would, when it is up.</summary>
    protected static void CloseAd()
    {
        if (Shown("AdCanvas")) Press("CloseButton");
    }

    protected static void AssertNoExceptions()
    {
        Assert.True(Host.Exceptions.Count == 0, string.Join("\n", Host.Exceptions));
    }
}
