// The start: does the engine's part and no more. It registers the scenes, loads the menu, presses
// the buttons a player would, drags the joystick and prints what the player would see.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static readonly Dictionary<string, string> shown = new Dictionary<string, string>();

    public static int Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("menu");
        Run(10);
        Click("btnMissions");
        Click("Level1");
        Run(10);
        CloseOverlays();

        // Walk forward along the road, over the coins, with the joystick on the left of the screen.
        Input.mousePosition = new Vector3(200, 200, 0);
        Input.SetMouseButton(0, true);
        Run(1);
        Input.mousePosition = new Vector3(200, 330, 0);
        for (int i = 0; i < 900 && !Active("WinMenu") && !Application.quitRequested; i++) Run(1);
        Input.SetMouseButton(0, false);
        Run(1);
        Click("AttackButton");
        Run(120);
        CloseOverlays();
        System.Console.WriteLine("Reward counted up to: " + Text("Money"));
        if (Active("WinMenu")) Click("btnMenu");
        Run(10);
        System.Console.WriteLine("Gold saved: " + PlayerPrefs.GetInt("GoldCurrent") + ", highest level: " + PlayerPrefs.GetInt("HigestLevel"));
        return 0;
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            Host.Frame();
            Report();
        }
    }

    static GameObject Find(string name)
    {
        foreach (var button in Object.FindObjectsOfType<Transform>())
            if (button.name == name && button.gameObject.activeInHierarchy) return button.gameObject;
        return null;
    }

    static bool Active(string name) { return Find(name) != null; }

    static void Click(string name)
    {
        var go = Find(name);
        var button = go != null ? go.GetComponent<Button>() : null;
        if (button == null || !button.interactable) { System.Console.WriteLine("(no button " + name + " to press)"); return; }
        System.Console.WriteLine("Press: " + name);
        button.onClick.Invoke();
        Report();
    }

    // What covers the game: the first-run tutorial and the ad panel.
    static void CloseOverlays()
    {
        // The ad panel lies over everything else and pauses the game until it is closed.
        if (Active("AdCanvas")) Click("CloseButton");
        for (int i = 0; i < 40 && Active("Tutorial"); i++)
        {
            var tutorial = Find("Tutorial");
            if (tutorial.transform.Find("Clicker").GetComponent<Button>().enabled)
            {
                Input.SetMouseButton(0, true); Run(1);
                Input.SetMouseButton(0, false); Run(1);
            }
            else
                foreach (var button in tutorial.GetComponentsInChildren<Button>())
                    if (button.name != "Clicker") { Click(button.name); break; }
        }
        Run(2);
    }

    static void Report()
    {
        Show("Mission", Text("MissionText"));
        Show("Gold", Text("Coins"));
        Show("Ammo", Text("Ammo"));
        Show("Timer", Text("TimerText"));
        Show("Tutorial", Text("Message"));
        Show("Ad", Text("FakeMessageText"));
        if (Control.control != null) Show("Health", Control.Health.ToString());
        int stars = 0;
        for (int i = 1; i <= 5; i++) if (Active("Star" + i)) stars++;
        Show("Wanted stars", Active("GUICanvas") ? stars.ToString() : null);
        // The win menu's animation calls AE_ShowMoney, which counts the reward up from zero.
        if (Show("Win menu", Active("WinMenu") ? "reward " + Text("Money") : null) && Active("WinMenu"))
            Find("WinMenu").GetComponent<WinScreen>().AE_ShowMoney();
        Show("Lose menu", Active("LoseMenu") || Active("LoseMenu2") ? "shown" : null);
        Show("Levels", Active("Levels") ? "shown" : null);
    }

    static string Text(string name)
    {
        var go = Find(name);
        return go != null ? go.GetComponent<Text>().text : null;
    }

    static bool Show(string what, string value)
    {
        if (shown.TryGetValue(what, out var old) && (old == value || old != null && value != null && what == "Win menu")) return false;
        shown[what] = value;
        if (value != null) System.Console.WriteLine(what + ": " + value.Replace("\n", " / "));
        return true;
    }
}
