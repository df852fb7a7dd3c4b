/*
 * Drives the game the way a player would, through the main menu, missions and their rewards, quest
 * counting, timers, health, ammo and gold, pause, the upgrade shop, the tutorial and per-level
 * set-up. Each test starts from the fresh launch the base class makes. It then loads a scene or
 * calls Play to enter the suburb with its greeting ad closed, and acts through Press, Click,
 * Escape or by moving the PLAYER onto pickups and running frames. Assertions read shown UI texts,
 * the static state in PlayerData and Control, PlayerPrefs and the console log. Each test ends by
 * asserting that no exception was recorded during frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests : GameTest
{
    [Fact]
    public void PlayerDataSavesAndAFreshLaunchReadsItBack()
    {
        // On a first launch with an empty prefs file, loading the menu leaves the defaults (0
        // gold, level 1, 100 health, attack level 1) and has already written the gold key to
        // PlayerPrefs.
        Load("menu");
        Assert.Equal(0, PlayerData.scores);
        Assert.Equal(1, PlayerData.highestLevel);
        Assert.Equal(100, PlayerData.maxHealth);
        Assert.Equal(1, PlayerData.attak1lvl);
        Assert.True(PlayerPrefs.HasKey("GoldCurrent"));

        // The gold is set through Control.score but read back as PlayerData.scores, so SaveData
        // must take the gold from Control.score.
        Control.score = 350;
        PlayerData.highestLevel = 4;
        PlayerData.maxHealth = 120;
        PlayerData.lvlHealth = 2;
        PlayerData.attak1lvl = 3;
        PlayerData.attak2lvl = 2;
        PlayerData.instance.SaveData();

        // Restart wipes every static and the engine but keeps the prefs file, so the values
        // checked next can only come from what SaveData wrote.
        Restart();
        Load("menu");
        Assert.Equal(350, PlayerData.scores);
        Assert.Equal(4, PlayerData.highestLevel);
        Assert.Equal(120, PlayerData.maxHealth);
        Assert.Equal(2, PlayerData.lvlHealth);
        Assert.Equal(3, PlayerData.attak1lvl);
        Assert.Equal(2, PlayerData.attak2lvl);
        AssertNoExceptions();
    }

    // Helpers: what the player does and sees

    static void Click()
    {
        // One frame with the button down and one with it up, so a script polling the mouse sees
        // both the press and the release.
        Input.SetMouseButton(0, true); Frames(1);
        Input.SetMouseButton(0, false); Frames(1);
    }

    /// <summary>A click on a UI button: the event system clicks it on the release, before the scripts' Update.</summary>
    static void Click(string button)
    {
        Input.SetMouseButton(0, true); Frames(1);
        // The button's handler runs between setting the release and the next frame, so that frame
        // already sees the button's effect.
        Input.SetMouseButton(0, false); Press(button); Frames(1);
    }

    static void Escape()
    {
        // The key is held for exactly one frame, so a key-down check fires once for each call.
        Input.SetKey(KeyCode.Escape, true); Frames(1);
        Input.SetKey(KeyCode.Escape, false); Frames(1);
    }

    /// <summary>Puts the player on a pickup along the road and lets the physics see it.</summary>
    static void WalkOnto(string pickup)
    {
        // Three frames rather than one give the trigger callback and the progress text time to run
        // before the caller checks them.
        Find("PLAYER").transform.position = Find("Pickups").transform.Find(pickup).position;
        Frames(3);
    }

    /// <summary>
    /// Walks onto Coin1, Coin2 and Coin3 in order, which is every coin of mission 1 and wins it.
    /// </summary>
    static void CollectCoins() { for (int i = 1; i <= 3; i++) WalkOnto("Coin" + i); }

    /// <summary>
    /// Single throws when no Indicator has the name or when more than one does, so a duplicated bar
    /// fails the test.
    /// </summary>
    static Indicator Bar(string name) { return Object.FindObjectsOfType<Indicator>().Single(b => b.name == name); }

    /// <summary>
    /// Splitting on the part yields one more piece than there are matches: "aXbX" split on "X"
    /// gives 3 pieces, so the count is 2.
    /// </summary>
    static int Count(string text, string part) { return text.Split(part).Length - 1; }

    /// <summary>
    /// One frame after the press lets the window fill its boxes before the caller reads them.
    /// </summary>
    static void OpenWindow() { Press("WhaleMenu"); Frames(1); }

    // 1. Main menu

    [Fact]
    public void FreeLoadsTheSuburbAtMissionLevelZero()
    {
        Load("menu");
        Frames(2);
        // missionLevel is set to 3 first, so the 0 read after the press proves btnFree resets it
        // rather than leaving the launch value.
        PlayerData.missionLevel = 3;
        Press("btnFree");
        // The scene switches as soon as the button is pressed, but its texts are only filled after
        // the two frames that follow.
        Assert.Equal("suburbScene", Host.ActiveScene);
        Assert.Equal(0, PlayerData.missionLevel);
        Frames(2);
        Assert.Equal("Free roam: explore the suburb", TextOf("MissionText"));
        Assert.Equal("0", TextOf("LevelText"));
        Assert.False(Shown("MissionProgress"));
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(3)]
    [InlineData(0)] // a stored 0 still opens level 1
    public void MissionsOpensTheLevelGridUpToTheHighestLevel(int highest)
    {
        Load("menu");
        Frames(2);
        PlayerData.highestLevel = highest;
        Press("btnMissions");
        Assert.True(Shown("Levels"));
        // A stored highest of 0 is treated as 1: Math.Max(0, 1) = 1 opens level 1. With 3, levels
        // 1–2 carry the completed sprite, level 3 the opened one, and levels 4–30 have no sprite
        // and are not interactable.
        int open = System.Math.Max(highest, 1);
        for (int i = 1; i <= 30; i++)
        {
            var button = Get<Button>("Level" + i);
            Assert.Equal(i <= open, button.interactable);
            string sprite = button.GetComponent<Image>().sprite?.name;
            Assert.Equal(i == open ? "lvl_opened" : i < open ? "lvl_completed" : null, sprite);
            // Levels up to the highest must have the lock hidden, and levels above the open one
            // must show it. With highest 0 the first check covers nothing, so level 1's lock is
            // left unchecked.
            if (i <= highest) Assert.False(button.transform.Find("Lock").GetComponent<Image>().enabled);
            if (i > open) Assert.True(button.transform.Find("Lock").GetComponent<Image>().enabled);
        }

        // Pressing the open level loads the suburb with missionLevel set to that level, and the
        // level text shows it two frames later.
        Press("Level" + open);
        Assert.Equal("suburbScene", Host.ActiveScene);
        Assert.Equal(open, PlayerData.missionLevel);
        Frames(2);
        Assert.Equal(open.ToString(), TextOf("LevelText"));
        AssertNoExceptions();
    }

    [Fact]
    public void EscapeTwiceWithinTwoSecondsQuitsAfterAToast()
    {
        Load("menu");
        Frames(2);
        // With exit_ctr off, Escape takes the toast and double-press path instead of handing off
        // to the SDK exit call.
        AMenu.exit_ctr = false; // no exit screen for this account
        Escape();
        // The first press only shows a toast, counted by its line in the console log.
        Assert.Equal(1, Count(Log, "Toast.makeText.show()"));
        Seconds(2.5f);
        Escape(); // the window has passed: a first press again
        Assert.Equal(2, Count(Log, "Toast.makeText.show()"));
        Assert.False(Application.quitRequested);
        // 1.5 s is inside the two-second window opened by the previous press, so this third press
        // quits.
        Seconds(1.5f);
        Escape();
        Assert.True(Application.quitRequested);
        Assert.Contains("Application.Quit", Log);
        AssertNoExceptions();
    }

    [Fact]
    public void EscapeHandsOffToTheExitScreenWhenItIsOn()
    {
        Load("menu");
        Frames(2);
        // With exit_ctr at its launch value, each Escape calls the SDK exit: two presses give two
        // calls, with no toast and no quit request.
        Escape();
        Escape();
        Assert.Equal(2, Count(Log, "SDKManagerClazz.exit()"));
        Assert.DoesNotContain("Toast", Log);
        Assert.False(Application.quitRequested);
        AssertNoExceptions();
    }

    // 2. Missions

    [Fact]
    public void CollectingTheCoinsWinsTheMissionAndPaysTheReward()
    {
        // Mission 1 opens with its guidance arrow hidden and the counter named Coins at 0.
        Play(1);
        Assert.Equal("Collect 3 coins\nThey lie along the road", TextOf("MissionText"));
        Assert.False(Find("PLAYER").transform.Find("Arrow").gameObject.activeSelf);
        Assert.Equal("Coins", TextOf("Name"));
        Assert.Equal("0", TextOf("Count"));
        Assert.Equal("1", TextOf("LevelText"));
        // The window's statistic box mirrors the mission name and the health, and btnClose shuts
        // it before the walk begins.
        OpenWindow();
        Assert.Equal("Coins", Get<StatisticBox>("StatBox").mission.text);
        Assert.Equal("100", Get<StatisticBox>("StatBox").health.text);
        Press("btnClose");

        // The win menu must stay hidden until the third coin, while Progress counts 1, 2, 3.
        for (int i = 1; i <= 3; i++)
        {
            Assert.False(Shown("WinMenu"));
            WalkOnto("Coin" + i);
            Assert.Equal(i.ToString(), TextOf("Progress"));
        }
        Assert.True(Shown("WinMenu"));
        // The win pauses the game. The reward text shows 100 while the gold reaches 130, so the
        // rest was gathered during the mission. The gold and the next highest level (2) are both
        // saved to PlayerPrefs at once.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("100", TextOf("Money"));
        Assert.Equal("130", TextOf("Coins"));
        Assert.Equal(130, PlayerPrefs.GetInt("GoldCurrent"));
        Assert.Equal(2, PlayerPrefs.GetInt("HigestLevel"));

        // The win animation's event counts the reward up from zero, in unscaled time.
        Get<WinScreen>("WinMenu").AE_ShowMoney();
        // Thirty frames (half a second) leave a partial amount between 1 and 99. Forty more frames
        // reach the full 100, although timeScale is 0.
        Frames(30);
        int shown = int.Parse(TextOf("Money"));
        Assert.InRange(shown, 1, 99);
        Frames(40);
        Assert.Equal("100", TextOf("Money"));
        AssertNoExceptions();
    }

    [Theory]
    [InlineData("btnNext", "suburbScene", 2)]
    [InlineData("btnRestart", "suburbScene", 1)]
    [InlineData("btnMenu", "menu", 1)]
    [InlineData("LoadLast", "suburbScene", 4)]
    public void LeavingAMissionLoadsTheRightSceneAtTheRightLevel(string button, string scene, int level)
    {
        // A highest level of 4 is saved so that LoadLast has a level above 1 to return to.
        Load("menu");
        PlayerData.highestLevel = 4;
        PlayerData.instance.SaveData();
        Play(1);
        // LoadLast is called directly without a win, while the other buttons are pressed on the
        // win menu after collecting the coins.
        if (button == "LoadLast")
            MainConroller.Instance.LoadLast();
        else
        {
            CollectCoins();
            Press(button);
        }
        Assert.Equal(scene, Host.ActiveScene);
        Assert.Equal(level, PlayerData.missionLevel);
        Frames(2);
        // The new scene greets with an ad, and closing it restores timeScale 1. CloseAd does
        // nothing when no ad is up.
        CloseAd();
        Assert.Equal(1f, Time.timeScale);
        if (scene == "suburbScene") Assert.Equal(level.ToString(), TextOf("LevelText"));
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(1, 3, 3)]    // replaying an earlier one opens nothing
    [InlineData(30, 30, 30)] // there is no level after the 30th
    public void WinningUnlocksTheNextLevelUpToThirty(int level, int highest, int expected)
    {
        // Play(1) builds mission 1's coins. missionLevel and highestLevel are then overwritten, so
        // the win is booked at that level. Level 1 with highest 3 keeps 3, and level 30 with
        // highest 30 keeps 30 because there is no 31.
        Play(1);
        PlayerData.missionLevel = level;
        PlayerData.highestLevel = highest;
        CollectCoins();
        Assert.True(Shown("WinMenu"));
        Assert.Equal(expected, PlayerData.highestLevel);
        Assert.Equal(expected, PlayerPrefs.GetInt("HigestLevel"));
        AssertNoExceptions();
    }

    /// <summary>
    /// Builds a TaskController on a new root in free roam. It is wired to the scene's progress
    /// text, text manager and timer, given a single task of the requested type, item and quantity,
    /// and activated. The completion handler is attached after activation and the controller is
    /// returned for the test to feed items.
    /// </summary>
    static TaskController Quest(QuestType type, ItemType item, int quantity, System.Action completed)
    {
        Play();
        var go = Scenes.Root("Quest");
        go.AddComponent<SphereCollider>();
        var quest = go.AddComponent<TaskController>();
        quest.progressText = Get<Text>("Progress");
        quest.textManager = Get<TextManager>("TextManager");
        quest.timer = Get<Timer>("Timer");
        quest.arrow = Scenes.Child(go, "Arrow").transform;
        quest.tasks = new[] { new Task { description = "quest", questType = type, actionRequired = item, quantityActionRequired = quantity } };
        Scenes.Activate();
        quest.MissionCompleted += completed;
        return quest;
    }

    [Theory]
    [InlineData(QuestType.kill, ItemType.Coin, 3, "Coin Man Coin Dog Coin", "3")]
    [InlineData(QuestType.killMans, ItemType.No, 2, "Man Dog Woman", "2")]
    [InlineData(QuestType.killAnimals, ItemType.No, 2, "Dog Man Horse", "2")]
    [InlineData(QuestType.Destroy, ItemType.No, 3, "Fence Lamp Coin Klumba", "3")]
    [InlineData(QuestType.coinsForDestroy, ItemType.No, 10, "Bin Man Hudrant", "10")]
    [InlineData(QuestType.eatAndkill, ItemType.Man, 4, "Man Mushroom Man Mushroom Mushroom Man", "4")]
    [InlineData(QuestType.kik, ItemType.Default, 2, "kik:Man kik:Old kik:Worker", "2")]
    [InlineData(QuestType.none, ItemType.No, 0, "Coin Man Fence", null)]
    public void EachQuestTypeCountsItsItemsAndCompletesAtItsQuantity(QuestType type, ItemType item, int quantity, string items, string progress)
    {
        // The completion count must stay 0 before every item and be 1 after the last. For killMans
        // with quantity 2, "Man Dog Woman" counts Man as 1, ignores Dog, and Woman makes 2 and
        // completes. For QuestType.none nothing ever completes.
        int completed = 0;
        var quest = Quest(type, item, quantity, () => completed++);

        var list = items.Split(' ');
        for (int i = 0; i < list.Length; i++)
        {
            Assert.Equal(0, completed);
            // A "kik:" entry first reports the kicked kind through KikItem and then increments
            // Mankik, so the kik quest counts kicks of the listed kinds.
            if (list[i].StartsWith("kik:"))
            {
                quest.KikItem(System.Enum.Parse<ItemType>(list[i].Substring(4)));
                quest.IncrementItem(ItemType.Mankik);
            }
            else quest.IncrementItem(System.Enum.Parse<ItemType>(list[i]));
        }
        Assert.Equal(progress == null ? 0 : 1, completed);
        // A quest of type none leaves the progress text empty.
        Assert.Equal(progress ?? "", TextOf("Progress"));
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(QuestType.killMans, ItemType.No, 3, "Woman Man Man Man")] // a kill is reported as its type, then as Man
    [InlineData(QuestType.kill, ItemType.Man, 1, "Woman Man Man Man")]
    [InlineData(QuestType.killAnimals, ItemType.No, 1, "Dog Cat")] // one strike, two hits
    [InlineData(QuestType.Destroy, ItemType.No, 1, "Fence Lamp")]
    [InlineData(QuestType.coinsForDestroy, ItemType.No, 5, "Bin Lamp")]
    public void ItemsCountedPastTheQuantityCompleteTheMissionOnce(QuestType type, ItemType item, int quantity, string items)
    {
        // However many items arrive after the quantity is reached, the completion event must be
        // raised exactly once.
        int completed = 0;
        var quest = Quest(type, item, quantity, () => completed++);
        foreach (var name in items.Split(' ')) quest.IncrementItem(System.Enum.Parse<ItemType>(name));
        Assert.Equal(1, completed);
        AssertNoExceptions();
    }

    // 3. Timed missions

    [Fact]
    public void SurvivingUntilTheTimeRunsOutWinsTheMission()
    {
        // Mission 2 is a 20-second survival whose timer starts at 20.
        Play(2);
        Assert.Equal("Survive for 20 seconds", TextOf("MissionText"));
        Assert.Equal("20", TextOf("TimerText"));
        // After 10.5 s, 9.5 s remain and are shown as 10, so the display does not cut the fraction
        // down. At 20.5 s the timer shows 0 and the mission is won.
        Seconds(10.5f);
        Assert.Equal("10", TextOf("TimerText"));
        Assert.False(Shown("WinMenu"));
        Seconds(10f);
        Assert.Equal("0", TextOf("TimerText"));
        Assert.True(Shown("WinMenu"));
        Assert.Equal("150", TextOf("Money"));
        Assert.Equal(150, PlayerPrefs.GetInt("GoldCurrent"));
        // Running out the clock on this mission pays 150 and must not open the timed-out lose
        // menu.
        Assert.False(Shown("LoseMenu2"));
        AssertNoExceptions();
    }

    [Fact]
    public void StartingTheTimerAgainCountsDownOnceAndTimesOutOnce()
    {
        Play(2);
        // Restarting the running timer at 3 with false: 2.5 s later 0.5 s is left and shows 1, and
        // 1 s more times out into LoseMenu2.
        Get<Timer>("Timer").StartTimer(3, false);
        Seconds(2.5f);
        Assert.Equal("1", TextOf("TimerText"));
        Seconds(1f);
        Assert.True(Shown("LoseMenu2"));
        // A further 2.5 s gives any repeated timeout or the delayed ad its chance, and after the
        // ad closes the game must still be paused.
        Seconds(2.5f);
        CloseAd();
        Assert.Equal(0f, Time.timeScale); // the lost game stays paused behind its menu
        AssertNoExceptions();
    }

    [Fact]
    public void RunningOutOfTimeOnATimedCollectionLosesIt()
    {
        // Mission 3 is a 30-second collection. Only one coin is taken, and 31 s pass the limit.
        Play(3);
        Assert.Equal("30", TextOf("TimerText"));
        WalkOnto("Coin1");
        Seconds(31f);
        Assert.True(Shown("LoseMenu2"));
        Assert.False(Shown("WinMenu"));
        Assert.Equal(0f, Time.timeScale);
        // A lost mission leaves the highest level where it was.
        Assert.Equal(1, PlayerData.highestLevel);
        Control.AddHP(-200); // a lost game is not lost again
        // The health lose menu must not open on top of the timed-out one.
        Assert.False(Shown("LoseMenu"));
        AssertNoExceptions();
    }

    // 4. Health, ammo and gold

    [Theory]
    [InlineData(100, -30, 60)]
    [InlineData(120, 40, 120)] // an upgraded maximum
    [InlineData(100, -90, 0)]
    public void HealthIsClampedAndZeroLosesTheGame(int maxHealth, int change, int expected)
    {
        // Health starts at 90 before the change. 90 − 30 = 60; 90 + 40 = 130 is clamped to the
        // upgraded 120; 90 − 90 = 0 loses. The bar fills health / max, such as 60 / 100 = 0.6.
        Play();
        PlayerData.maxHealth = maxHealth;
        Control.Health = 90;
        Control.AddHP(change);
        Assert.Equal(expected, Control.Health);
        Assert.Equal(expected / (float)maxHealth, Bar("Health").fill.fillAmount, 3);
        Assert.Equal(expected == 0, Shown("LoseMenu"));
        Assert.Equal(expected == 0 ? 0f : 1f, Time.timeScale);
        AssertNoExceptions();
    }

    [Fact]
    public void TheGameIsLostOnlyOnce()
    {
        Play();
        // A heavy hit comes in two halves; the first may not end the game.
        Control.control.dalayedGameOver = 1;
        // With dalayedGameOver at 1, a -100 hit must not open the lose menu.
        Control.AddHP(-100);
        Assert.False(Shown("LoseMenu"));
        Control.control.dalayedGameOver = 0;
        // Once the flag is back at 0, a further small hit ends the game, pauses it and holds the
        // fader at Pause.
        Control.AddHP(-10);
        Assert.True(Shown("LoseMenu"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(ScreenFader.FadeState.Pause, Get<ScreenFader>("ScreenFader").fadeState);
        // Blows that still land on the lost player open nothing more.
        Control.AddHP(-10);
        // After 2.5 s the delayed ad has come, and the log holds exactly one "Ad" line, so the
        // extra blow scheduled no second ad.
        Seconds(2.5f);
        Assert.Equal(1, Log.Split('\n').Count(line => line == "Ad"));
        Assert.True(Shown("AdCanvas"));
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(4, 3, 5)]
    [InlineData(2, -5, 0)]
    public void AmmoStaysWithinZeroAndFive(int first, int second, int expected)
    {
        Play();
        // Ammo is clamped to 0..5: 4 + 3 = 7 becomes 5, and 2 − 5 = −3 becomes 0. The bazooka
        // button shows only with ammo above 0.
        Control.AddAmmo(first);
        Control.AddAmmo(second);
        Assert.Equal(expected, Control.BazookaAmmo);
        Assert.Equal(expected + "/5", TextOf("Ammo"));
        Assert.Equal(expected > 0, Shown("BazookaButton"));
        AssertNoExceptions();
    }

    // 5. Pause and resume

    [Fact]
    public void PauseStopsTheGameDimsTheScreenAndMutesThePlayer()
    {
        // Mission 2 is used so that a running timer must visibly freeze.
        Play(2);
        var player = Get<AudioSource>("PLAYER");
        var fader = Get<ScreenFader>("ScreenFader");
        Control.control.SetPause(true);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Control.Pause);
        Assert.Equal(0f, player.volume);
        // Over 2 s of unscaled time the fader reaches Pause at half alpha, while the timer, on
        // scaled time, stays at 20.
        Seconds(2f);
        Assert.Equal(ScreenFader.FadeState.Pause, fader.fadeState);
        Assert.Equal(0.5f, Get<Image>("ScreenFader").color.a, 3);
        Assert.Equal("20", TextOf("TimerText"));

        // Resuming restores time and volume. Within 1.5 s the fader is back to Out at zero alpha,
        // and the timer shows 19 (18.5 left).
        Control.control.SetPause(false);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Control.Pause);
        Assert.Equal(1f, player.volume);
        Seconds(1.5f);
        Assert.Equal(ScreenFader.FadeState.Out, fader.fadeState);
        Assert.Equal(0f, Get<Image>("ScreenFader").color.a, 3);
        Assert.Equal("19", TextOf("TimerText"));

        // MainConroller's Pause and Play switch timeScale and its own pause flag, apart from
        // Control.Pause.
        MainConroller.Instance.Pause();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(MainConroller.Instance.pause);
        MainConroller.Instance.Play();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(MainConroller.Instance.pause);
        AssertNoExceptions();
    }

    // 6. Upgrade shop

    [Fact]
    public void TheShopSellsUpgradesForTheirPrices()
    {
        Play();
        // With 500 gold, health costs 200 and attack 1 costs 300: 500 − 200 = 300, then 300 − 300
        // = 0. After each purchase the next prices are 230 and 350.
        Control.score = 500;
        OpenWindow();
        Assert.Equal("200", TextOf("HealthPrice"));
        Assert.Equal("300", TextOf("Attak1Price"));
        Assert.Equal("500", Get<UpgradeBox>("UpgradeBox").coinText.text);
        Assert.True(Get<Button>("Earn").interactable);

        Press("HealthGold");
        Assert.Equal(300, Control.score);
        Assert.Equal(110, PlayerData.maxHealth);
        Assert.Equal(110, PlayerPrefs.GetInt("MaxHealth"));
        Assert.Equal(1, PlayerPrefs.GetInt("LvlHealth"));
        Assert.Equal(300, PlayerPrefs.GetInt("GoldCurrent"));
        Assert.Equal("230", TextOf("HealthPrice"));
        // The first star of the matching row lights for upgrade level 1.
        Assert.True(Find("Stars1").transform.Find("Star0").gameObject.activeSelf);
        Assert.Equal("300", Get<UpgradeBox>("UpgradeBox").coinText.text);

        Press("Attak1Gold");
        Assert.Equal(0, Control.score);
        Assert.Equal(2, PlayerPrefs.GetInt("Attak1lvl"));
        Assert.Equal("350", TextOf("Attak1Price"));
        Assert.True(Find("Stars2").transform.Find("Star0").gameObject.activeSelf);

        Press("HealthGold"); // too little gold
        Assert.Equal(0, Control.score);
        Assert.Equal(1, PlayerData.lvlHealth);
        Assert.Equal("230", TextOf("HealthPrice"));

        // Each rewarded ad closed after Earn adds 150 to the saved gold, giving 150 and then 300.
        for (int i = 1; i <= 2; i++)
        {
            Press("Earn");
            Assert.True(Shown("AdCanvas"));
            Frames(1);
            CloseAd();
            Frames(1);
            Assert.Equal(150 * i, PlayerPrefs.GetInt("GoldCurrent"));
        }
        Assert.Equal("300", Get<UpgradeBox>("UpgradeBox").coinText.text);
        // An interstitial shown by MIBEVO_Show and closed leaves the gold at 300.
        MIBEVO_Show.Instance.ShowNow();
        CloseAd(); // an interstitial pays nothing
        Assert.Equal(300, Control.score);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData("Attak2", 1, 500, true)]  // the first levels cost a flat 500
    [InlineData("Attak2", 2, 640, true)]
    [InlineData("Attak2", 2, 639, false)]
    [InlineData("Attak3", 1, 700, true)]  // the first levels cost a flat 700
    [InlineData("Attak3", 4, 800, true)]
    public void AnUpgradeNeedsItsFullPrice(string item, int level, int gold, bool bought)
    {
        Play();
        // The level field is found by reflection as the lowercased item plus "lvl", such as
        // "attak2lvl", and the buy method as "Up" plus the item, such as UpAttak2.
        var levelOf = typeof(PlayerData).GetField(item.ToLower() + "lvl");
        levelOf.SetValue(null, level);
        Control.score = gold;
        OpenWindow();
        var shop = Get<UpgradeBox>("UpgradeBox");
        // When bought, the gold equals the price. When not, the price is one more than the gold:
        // level 2 of Attak2 shows 640 against 639. Attak3's price text is not checked.
        if (item != "Attak3") Assert.Equal((bought ? gold : gold + 1).ToString(), TextOf(item + "Price"));
        typeof(UpgradeBox).GetMethod("Up" + item).Invoke(shop, null);
        // A purchase spends exactly the gold to 0 and raises the level by 1. One coin short leaves
        // gold, level and saved gold unchanged.
        Assert.Equal(bought ? 0 : gold, Control.score);
        Assert.Equal(bought ? level + 1 : level, (int)levelOf.GetValue(null));
        Assert.Equal(bought ? 0 : gold, PlayerPrefs.GetInt("GoldCurrent"));
        AssertNoExceptions();
    }

    // 7. Tutorial

    [Fact]
    public void TheTutorialRunsThroughItsStepsOnTheFirstGameOnly()
    {
        // Without the Help pref the tutorial opens on its first message with its arrow hidden.
        Play(0, skipTutorial: false);
        Assert.True(Shown("Tutorial"));
        Assert.StartsWith("Welcome", TextOf("Message"));
        Assert.False(Find("Tutorial").transform.Find("Arrow").gameObject.activeSelf);
        for (int step = 1; step < 17; step++)
        {
            string before = TextOf("Message");
            // Steps 11 and 16 wait for a specific button. A bare click leaves the message as it
            // was, and only a click on WhaleMenu or Attak1Gold advances it.
            if (step == 11 || step == 16)
            {
                Click(); // the click lands outside the highlighted button
                Assert.Equal(before, TextOf("Message"));
                Click(step == 11 ? "WhaleMenu" : "Attak1Gold");
            }
            else Click();
            Assert.NotEqual(before, TextOf("Message"));
        }
        Assert.Equal("Good luck!", TextOf("Message"));
        // At the end WhaleMenu must sit under GUICanvas's GameMenu.
        Assert.Same(Find("GUICanvas").transform.Find("GameMenu"), Find("WhaleMenu").transform.parent);
        // The last click closes the tutorial and the window, resumes time and stores Help as 1, so
        // the next suburb load skips the tutorial.
        Click();
        Assert.False(Shown("Tutorial"));
        Assert.False(Shown("Window"));
        Assert.Equal(1f, Time.timeScale);

        Assert.Equal(1, PlayerPrefs.GetInt("Help"));
        Load("suburbScene"); // the next game
        Frames(2);
        Assert.False(Shown("Tutorial"));
        AssertNoExceptions();
    }

    // 8. Level-specific set-up

    [Theory]
    [InlineData(2, true)]
    [InlineData(1, false)]
    public void LevelSetUpActsOnItsLevelOnly(int missionLevel, bool matches)
    {
        // Every set-up component is given levelNumber 2 and built on a fresh root after Play, then
        // activated. With mission 2 all of them act, and with mission 1 none does.
        Play(missionLevel);
        var root = Scenes.Root("LevelSetUp");
        var bots = Scenes.Add<ChangeBotController>(Scenes.Child(root, "Bots"));
        bots.levelNumber = 2;
        var hide = Scenes.Add<SetInactiveOnLevel>(Scenes.Child(root, "Hide"));
        hide.levelNumber = 2;
        hide.makeMeInactive = Scenes.Child(root, "Fence");
        Scenes.Add<DestroyIfLevelDoesntMatch>(Scenes.Child(root, "Only2")).levelNumber = 2;
        var start = Scenes.Add<PlayerStartPosition>(Scenes.Child(root, "Start"));
        start.levelNumber = 2;
        start.startPosition = Scenes.Child(root, "Spot", true, 50, 1, 50).transform;
        var slow = Scenes.Add<SlowDownTrain>(Scenes.Child(root, "Slow"));
        slow.levelNumber = 2;
        slow.train = Scenes.Add<Train>(Scenes.Child(root, "Train", false));
        Scenes.Activate();
        Frames(2);

        // Matching gives 0 bots instead of 2, hides Fence, keeps Only2, moves the player to Spot
        // (50, 1, 50) instead of (0, 1, 0), and slows the train to 6 and its wagons to 0.5 instead
        // of 1 and 1.
        Assert.Equal(matches ? 0 : 2, MainConroller.Instance.botController.max_objects);
        Assert.Equal(!matches, Shown("Fence"));
        Assert.Equal(matches, Shown("Only2"));
        Assert.Equal(matches ? new Vector3(50, 1, 50) : new Vector3(0, 1, 0), Find("PLAYER").transform.position);
        Assert.Equal(matches ? 6f : 1f, slow.train.speed);
        Assert.Equal(matches ? 0.5f : 1f, slow.train.speedVagon);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void TheSecondAttackButtonShowsFromItsFirstUpgrade(int attak2lvl, bool shown)
    {
        Load("menu");
        // The level is set and saved from the menu before the mission is entered. The second
        // attack button appears from level 1 and stays hidden at 0.
        PlayerData.attak2lvl = attak2lvl;
        PlayerData.instance.SaveData();
        Play(1);
        Assert.Equal(shown, Shown("AttackButtonDown"));
        AssertNoExceptions();
    }
}
