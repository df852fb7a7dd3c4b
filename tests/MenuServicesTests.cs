// The menu's extras and services: the rate-us window, the store and social links, the cross-promo
// banner and the ads with the SDK glue behind them (the Android bridge stand-in).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using TalroDor.VSRATE;
using UnityEngine;
using UnityEngine.UI;
using VelneTix.Utilites;
using Xunit;

public class MenuServicesTests : GameTest, IDisposable
{
    /// <summary>
    /// Each test instance gets its own temporary directory for the banner's list and images,
    /// deleted again in Dispose.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory("promo-").FullName;
    /// <summary>
    /// Tests overwrite Application.bundleIdentifier, and the value seen at construction is put back
    /// in Dispose.
    /// </summary>
    readonly string bundle = Application.bundleIdentifier;

    /// <summary>
    /// Re-implementing IDisposable explicitly makes this the Dispose that xUnit calls. It restores
    /// the bundle and removes the directory, then runs the base class's cleanup.
    /// </summary>
    void IDisposable.Dispose()
    {
        Application.bundleIdentifier = bundle;
        Directory.Delete(dir, true);
        Dispose();
    }

    /// <summary>
    /// Log lines may end in a carriage return, which is trimmed so that the whole URL must match
    /// exactly.
    /// </summary>
    bool Opened(string url) { return Log.Split('\n').Any(l => l.TrimEnd('\r') == "Application.OpenURL: " + url); }

    /// <summary>
    /// Counts every opened URL, so a test can prove that nothing beyond the expected link was
    /// opened.
    /// </summary>
    int OpenedCount { get { return Log.Split('\n').Count(l => l.StartsWith("Application.OpenURL: ")); } }

    /// <summary>Walks the player over the three coins of the first mission, which wins it.</summary>
    static void WinFirstMission()
    {
        // Five frames on each coin give the pickup time to register before the next move.
        Play(1);
        for (int i = 1; i <= 3; i++)
        {
            Find("PLAYER").transform.position = Find("Pickups").transform.Find("Coin" + i).position;
            Frames(5);
        }
        Assert.True(Shown("WinMenu"));
    }

    // The rate-us window as the VSRATE package's prefab wires it, put into the menu.
    static RateUsManager BuildRateUs()
    {
        var root = Scenes.Root("RateUs");
        var manager = Scenes.Add<RateUsManager>(root);
        manager.email = "support@example.com";
        var window = Scenes.Child(root, "RateUsWindow", false);
        manager.rateUsWindow = window;
        Scenes.Add<GraphicIgnoreRaycast>(Scenes.Child(window, "Shade"));
        var starsGO = Scenes.Child(window, "Stars");
        var stars = Scenes.Add<StarsManager>(starsGO);
        stars.stars = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // The loop variable is copied first: a lambda capturing i directly would see its final
            // value, 5, for every star.
            int n = i;
            var star = Scenes.UIButton(starsGO, "RateStar" + (i + 1));
            star.onClick.AddListener(() => stars.OnClicked(n));
            stars.stars[i] = star.gameObject;
        }
        var rate = Scenes.UIButton(window, "btnRate");
        // Each button's handler comes from its own script component, added to the button's object.
        rate.onClick.AddListener(Scenes.Add<ButtonRateUs>(rate.gameObject).OnClikedRateUs);
        var mail = Scenes.UIButton(window, "btnEmail");
        mail.onClick.AddListener(Scenes.Add<ButtonSendEmail>(mail.gameObject).OnClikedSendEmail);
        var close = Scenes.UIButton(window, "btnClose");
        close.onClick.AddListener(Scenes.Add<ButtonClose>(close.gameObject).OnClickedClose);
        // The toggle lives on a separate root outside the window, so it stays pressable while the
        // window is hidden.
        var toggle = Scenes.UIButton(Scenes.Root("RateToggle"), "btnShowRating");
        var shower = Scenes.Add<ButtonShowRatingWindows>(toggle.gameObject);
        shower.text = Scenes.Label(toggle.gameObject, "Label");
        toggle.onClick.AddListener(shower.OnClicked);
        Scenes.Activate();
        return manager;
    }

    /// <summary>
    /// A star's image alpha is 0 when unlit and 1 when lit.
    /// </summary>
    static float Alpha(int star) { return Get<Image>("RateStar" + star).color.a; }

    [Fact]
    public void RateUsToggleShowsAndHidesTheWindowAndItsLabelFollows()
    {
        Load("menu");
        BuildRateUs();
        Frames(1);
        Assert.False(Shown("RateUsWindow"));
        Assert.Equal("Show Rating Windows", TextOf("Label"));

        Press("btnShowRating");
        Frames(1);
        Assert.True(Shown("RateUsWindow"));
        Assert.Equal("Hide Rating Windows", TextOf("Label"));
        // The shade lets the UI raycast through to what lies beneath it.
        Assert.False(Find("Shade").GetComponent<ICanvasRaycastFilter>().IsRaycastLocationValid(new Vector2(5, 6), null));
        // The raycast filter writes the screen point it was asked about to the console.
        Assert.Contains("screenPoint = ", Log);

        Press("btnShowRating");
        Frames(1);
        Assert.False(Shown("RateUsWindow"));
        Assert.Equal("Show Rating Windows", TextOf("Label"));
        AssertNoExceptions();
    }

    [Fact]
    public void AStarClickLightsTheStarsUpToItAndReportsTheRating()
    {
        Load("menu");
        BuildRateUs();
        Frames(1);
        Press("btnShowRating");
        Frames(1);
        Assert.All(Enumerable.Range(1, 5), s => Assert.Equal(0f, Alpha(s)));

        // Nobody listens yet: the click still lights the stars.
        Press("RateStar2");
        Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f }, Enumerable.Range(1, 5).Select(Alpha));

        // The rating event passes the zero-based star index: the fifth star reports 4 and the
        // first reports 0. Restart's static reset clears the subscription for the next test.
        int reported = -1;
        StarsManager.onNewratingEvent += n => reported = n;
        Press("RateStar5");
        Assert.Equal(4, reported);
        Assert.All(Enumerable.Range(1, 5), s => Assert.Equal(1f, Alpha(s)));
        Press("RateStar1");
        Assert.Equal(0, reported);
        Assert.Equal(new[] { 1f, 0f, 0f, 0f, 0f }, Enumerable.Range(1, 5).Select(Alpha));
        AssertNoExceptions();
    }

    [Theory]
    [InlineData("btnRate", "market://details?id=com.zalteza.wolfsim")]
    [InlineData("btnEmail", "mailto:support@example.com")]
    [InlineData("btnClose", null)]
    public void EachRateWindowButtonDoesItsJobAndHidesTheWindow(string button, string url)
    {
        // The bundle identifier decides the store link, and the manager's email decides the mail
        // link.
        Application.bundleIdentifier = "com.zalteza.wolfsim";
        Load("menu");
        BuildRateUs();
        Frames(1);
        Press("btnShowRating");
        Frames(1);

        Press(button);
        Frames(1);
        Assert.False(Shown("RateUsWindow"));
        Assert.Equal("Show Rating Windows", TextOf("Label"));
        if (url != null) Assert.True(Opened(url), Log);
        // Closing opens no URL, while Rate and Email each open exactly one.
        Assert.Equal(url == null ? 0 : 1, OpenedCount);
        AssertNoExceptions();
    }

    [Fact]
    public void MenuRateAndFreeGamesOpenTheStore()
    {
        // off_ctr must be true for the menu to show the free-games button.
        AMenu.off_ctr = true;
        Application.bundleIdentifier = "com.sellatia.catsim";
        Load("menu");
        Frames(1);

        Press("btnRateUs");
        // Pressing Rate Us logs a "GameURL" line before opening the store page for the bundle.
        Assert.Contains("GameURL", Log);
        Assert.True(Opened("market://details?id=com.sellatia.catsim"), Log);
        Press("btnFreeGames");
        Assert.True(Opened("market://search?q=pub:Contoso+Apps"), Log);
        Assert.Equal(2, OpenedCount);
        AssertNoExceptions();
    }

    [Fact]
    public void InGameRateAndFreeGamesOpenTheStore()
    {
        AMenu.off_ctr = true;
        Application.bundleIdentifier = "com.evrotro.dogsim";
        WinFirstMission();

        Press("btnRateUs");
        Assert.True(Opened("market://details?id=com.evrotro.dogsim"), Log);
        Press("btnPause");
        Press("btnFreeGames");
        Assert.True(Opened("market://search?q=pub:Northwind+Studio"), Log);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData("com.zalteza.foxsim", "Fabrikam+Labs")]
    [InlineData("com.example.animalgame", "")]
    public void FreeGamesSearchesThePublisherNamedByTheBundlesCompany(string bundle, string company)
    {
        // The publisher searched for is chosen from the bundle's company segment. A bundle with an
        // unknown company searches for an empty publisher name.
        AMenu.off_ctr = true;
        Application.bundleIdentifier = bundle;
        Load("menu");
        Frames(1);
        Press("btnFreeGames");
        Assert.True(Opened("market://search?q=pub:" + company), Log);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheConfigurationFlagShowsOrHidesTheStoreAndSocialButtons(bool offCtr)
    {
        // The menu's free-games and social buttons follow off_ctr, while the menu's Rate Us is
        // always shown. The win menu's Rate Us follows the flag.
        AMenu.off_ctr = offCtr;
        Load("menu");
        Frames(1);
        Assert.Equal(offCtr, Shown("btnFreeGames"));
        Assert.Equal(offCtr, Shown("SocialButtonsCanvas"));
        Assert.True(Shown("btnRateUs"));
        WinFirstMission();
        Assert.Equal(offCtr, Shown("btnRateUs"));
        AssertNoExceptions();
    }

    static GMSocialButtons BuildSocial(string title, string description)
    {
        // The social script goes on the menu's existing Buttons object, with its three buttons
        // created fresh beneath it.
        var buttons = Find("Buttons");
        var social = Scenes.Add<GMSocialButtons>(buttons);
        social.title = title;
        social.description = description;
        social.privacyButton = Scenes.UIButton(buttons, "btnPrivacy");
        social.facebookButton = Scenes.UIButton(buttons, "btnFacebook");
        social.vkButton = Scenes.UIButton(buttons, "btnVK");
        return social;
    }

    [Fact]
    public void SocialButtonsOpenThePrivacyPageAndTheShareLinks()
    {
        AMenu.off_ctr = true;
        Application.bundleIdentifier = "com.wildanimals.zebra";
        Load("menu");
        BuildSocial("Zebra", "Run");
        Frames(1);

        Press("btnPrivacy");
        // The privacy page follows the bundle, and both share links embed the bundle's store page
        // plus the title and description.
        Assert.True(Opened("http://studio-alpha.example/privacy/"), Log);
        Press("btnFacebook");
        Assert.True(Opened("http://m.facebook.com/sharer.php?u=https://play.google.com/store/apps/details?id=com.wildanimals.zebra"), Log);
        Press("btnVK");
        Assert.True(Opened("http://vkontakte.ru/share.php?url=https://play.google.com/store/apps/details?id=com.wildanimals.zebra&title=Zebra&description=Run"), Log);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData("com.gamemaverick.tiger", "", "", "http://studio-main.example/privacy/", "")]
    [InlineData("com.example.animalgame", "", "Roar", "", "&description=Roar")]
    [InlineData("com.renvezo.ox", "", "", "http://studio-gamma.example/privacy/", "")]
    public void SocialLinksFollowTheBundleAndTheOptionalTexts(string bundle, string title, string description, string privacy, string vkTail)
    {
        AMenu.off_ctr = true;
        Application.bundleIdentifier = bundle;
        Load("menu");
        BuildSocial(title, description);
        Frames(1);
        // A bundle with no known account logs an error and gets an empty privacy URL. The share
        // link only gains a parameter for a non-empty text: an empty title with the description
        // "Roar" adds just the description part.
        Assert.Equal(privacy == "", Log.Contains("Error: VelneTix.Utilites.GMSocialButtons: Unknown account"));

        Press("btnPrivacy");
        Assert.True(Opened(privacy), Log);
        Press("btnVK");
        Assert.True(Opened("http://vkontakte.ru/share.php?url=https://play.google.com/store/apps/details?id=" + bundle + vkTail), Log);
        AssertNoExceptions();
    }

    // A blank PNG of the given size.
    static void WritePng(string path, int width, int height)
    {
        // Writes an int as four big-endian bytes, the order PNG uses for lengths, sizes and
        // checksums.
        byte[] BE(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        var zipped = new MemoryStream();
        // The image data is height rows of one filter byte plus four bytes per pixel, all zero,
        // compressed with zlib.
        using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true)) z.Write(new byte[height * (1 + width * 4)]);
        var png = new MemoryStream();
        png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
        void Chunk(string type, byte[] data)
        {
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint c = 0xFFFFFFFF;
            // A bitwise CRC over the chunk type and data, inverted at the end, is written after
            // each chunk's data.
            foreach (byte b in body) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
            png.Write(BE(data.Length)); png.Write(body); png.Write(BE((int)~c));
        }
        Chunk("IHDR", BE(width).Concat(BE(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
        Chunk("IDAT", zipped.ToArray());
        Chunk("IEND", new byte[0]);
        File.WriteAllBytes(path, png.ToArray());
    }

    // The banner as the cross-promo prefab holds it: a hidden canvas with the clickable image.
    CrossPromoBanner BuildBanner(bool showOnStart = true)
    {
        var root = Scenes.Root("PromoCanvas");
        // The canvas starts disabled, and the banner enables it only once an image has loaded.
        Scenes.Add<Canvas>(root).enabled = false;
        var button = Scenes.UIButton(root, "PromoBanner");
        var banner = Scenes.Add<CrossPromoBanner>(button.gameObject);
        banner.showOnStart = showOnStart;
        banner.removeThisApp = true;
        banner.uiBannerImg = button.GetComponent<Image>();
        // WriteList names its file company_Default.txt, which this template must produce for the
        // list to be found.
        banner.bannerServerURL = "file://" + dir + "/{0}_{1}.txt";
        button.onClick.AddListener(banner.BtnBanner);
        Scenes.Activate();
        return banner;
    }

    void WriteList(string company, params string[] games)
    {
        WritePng(Path.Combine(dir, "own.png"), 16, 16);
        WritePng(Path.Combine(dir, "bear.png"), 320, 100);
        // Each line is a file URL to an image followed by its entry fields. The tests separate
        // them with both ';' and ','.
        File.WriteAllLines(Path.Combine(dir, company + "_Default.txt"), games.Select(g => "file://" + dir + "/" + g));
    }

    [Fact]
    public void CrossPromoBannerShowsAnotherGameAndOpensItsStorePage()
    {
        AMenu.off_ctr = true;
        Application.bundleIdentifier = "com.Zalteza.WolfSim";
        // The list holds this app's own entry in lower case and one other game. With removeThisApp
        // set and a mixed-case bundle, only the other game may be chosen.
        WriteList("Zalteza", "own.png;com.zalteza.wolfsim", "bear.png,com.zalteza.bearsim,1234");
        Load("menu");
        BuildBanner();
        // At 0.1 s the banner is still hidden, and by 0.3 s it shows. The 320×100 sprite proves
        // the other game's image was picked over the 16×16 one.
        Seconds(0.1f);
        Assert.False(Get<Canvas>("PromoCanvas").enabled);
        Seconds(0.2f);

        Assert.True(Get<Canvas>("PromoCanvas").enabled);
        var sprite = Get<Image>("PromoBanner").sprite;
        Assert.Equal(320, sprite.texture.width);
        Assert.Equal(100, sprite.texture.height);
        // Pressing the banner logs an OPEN line, opens that game's store page and hides the canvas
        // again.
        Press("PromoBanner");
        Assert.Contains("OPEN market://details?id=com.zalteza.bearsim", Log);
        Assert.True(Opened("market://details?id=com.zalteza.bearsim"), Log);
        Assert.False(Get<Canvas>("PromoCanvas").enabled);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(false, true, "Zalteza")]  // the configuration hides cross-promotion
    [InlineData(true, false, "Zalteza")]  // not shown on start, and nobody calls Show
    [InlineData(true, true, "Nobody")]    // the server has no list for this company
    public void CrossPromoBannerStaysHidden(bool offCtr, bool showOnStart, string listedCompany)
    {
        AMenu.off_ctr = offCtr;
        Application.bundleIdentifier = "com.Zalteza.WolfSim";
        WriteList(listedCompany, "bear.png;com.zalteza.bearsim");
        Load("menu");
        BuildBanner(showOnStart);
        Seconds(1);
        Assert.False(Get<Canvas>("PromoCanvas").enabled);
        Assert.Null(Get<Image>("PromoBanner").sprite);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(true, 1f)]      // shown on start: waits its delay
    [InlineData(false, 0.15f)]  // shown later: its delay is dropped for the default wait
    public void CrossPromoBannerWaitsBeforeFetching(bool showOnStart, float wait)
    {
        AMenu.off_ctr = true;
        Application.bundleIdentifier = "com.Zalteza.WolfSim";
        WriteList("Zalteza", "bear.png;com.zalteza.bearsim");
        Load("menu");
        var banner = BuildBanner(showOnStart);
        // The delay is set before the first frame runs, so the banner's start sees 1 s.
        banner.delay = 1;
        Frames(1);
        if (!showOnStart) banner.Show();
        // Just before the wait the canvas is hidden, and 0.1 s past it the canvas shows.
        Seconds(wait - 0.1f);
        Assert.False(Get<Canvas>("PromoCanvas").enabled);
        Seconds(0.2f);
        Assert.True(Get<Canvas>("PromoCanvas").enabled);
        AssertNoExceptions();
    }

    [Fact]
    public void TheInitCreatesTheSdkGlueAndBuyingNeverReportsAPayment()
    {
        Load("menu");
        Frames(1);
        // After the menu loads, the AMenu instance exists, ads_ctr is on and both device calls
        // appear in the log.
        Assert.NotNull(AMenu.mInstance);
        Assert.True(AMenu.ads_ctr); // the device's decode check answers 0
        Assert.Contains("AndroidJava: com.lanvaVia.decode.getNumber()", Log);
        Assert.Contains("AndroidJava: com.ads.ADApplication.SDKManagerClazz.patchOrder()", Log);

        StartMission(1);
        // The same AMenu instance carries over into the suburb scene.
        Assert.Same(AMenu.mInstance, Find("AMenu").GetComponent<AMenu>());
        int gold = Control.score;
        // The purchase call reaches the SDK with the product, but the gold is unchanged ten frames
        // later.
        AMenu.mInstance.showDialogBuyGem("com.iap.money400");
        Frames(10);
        Assert.Contains("AndroidJava: com.ads.ADApplication.SDKManagerClazz.pay(\"com.iap.money400\", 12, \"2500钻石\")", Log);
        Assert.DoesNotContain("获得", Log);
        Assert.Equal(gold, Control.score);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void InterstitialsReachTheAdSdkOnlyWhenTheConfigurationAllows(bool offCtr)
    {
        AMenu.off_ctr = offCtr;
        Load("menu");
        Frames(1);
        // With off_ctr false, neither the interstitial nor the banner call reaches the SDK. With
        // it true, both arguments pass through unchanged.
        AMenu.mInstance.showInterstitial(1, 2);
        AMenu.mInstance.showBanner(3, 4);
        Assert.Equal(offCtr, Log.Contains("AndroidJava: com.ads.ADApplication.AdMangerClazz.showIAd(1, 2)"));
        Assert.Equal(offCtr, Log.Contains("AndroidJava: com.ads.ADApplication.AdMangerClazz.initBanner(3, 4)"));
        AssertNoExceptions();
    }

    [Fact]
    public void TheGameStartsPausedUnderTheAdUntilThePlayerClosesIt()
    {
        // Without CloseAd the greeting ad stays up. Time and audio are frozen, and Time.time does
        // not move over 30 frames.
        StartMission(1);
        Assert.True(Shown("AdCanvas"));
        Assert.Equal("Advertisement", TextOf("FakeMessageText"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, AudioListener.volume);
        var timeBefore = Time.time;
        Frames(30);
        Assert.Equal(timeBefore, Time.time);

        Press("CloseButton");
        Assert.False(Shown("AdCanvas"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, AudioListener.volume);
        AssertNoExceptions();
    }

    [Fact]
    public void TheTrapShowsAnAdWhenThePlayerWalksIn()
    {
        // The trap trigger sits at (30, 0, 30). Five frames without the player show no ad, and
        // moving the player in brings one up and pauses the game.
        Play(1);
        var trap = Scenes.Root("Trap");
        trap.transform.position = new Vector3(30, 0, 30);
        Scenes.Add<BoxCollider>(trap).isTrigger = true;
        Scenes.Add<lovushka>(trap);
        Scenes.Activate();
        Frames(5);
        Assert.False(Shown("AdCanvas"));

        Find("PLAYER").transform.position = new Vector3(30, 1, 30);
        Frames(2);
        Assert.True(Shown("AdCanvas"));
        Assert.Equal(0f, Time.timeScale);
        Press("CloseButton");
        Assert.Equal(1f, Time.timeScale);
        AssertNoExceptions();
    }

    [Fact]
    public void TheAdTimerShowsAnAdEachTimeItRunsOut()
    {
        // The scene is loaded by hand so that the ad timer is set to 3 s before its first frames
        // run.
        PlayerPrefs.SetInt("Help", 1);
        PlayerData.missionLevel = 1;
        Load("suburbScene");
        var ads = Get<MIBEVO_Show>("MIBEVO_Show");
        ads.show_on_timer = true;
        ads.timer = 3;
        Frames(2);
        Press("CloseButton");

        // The countdown runs in game time only: a paused game holds it.
        MainConroller.Instance.Pause();
        Seconds(5);
        MainConroller.Instance.Play();
        Assert.False(Shown("AdCanvas"));
        // After the pause, 2.5 s show no ad and 3.5 s do. After closing it, the same 2.5 s and 3.5
        // s repeat, so the countdown restarts each time.
        Seconds(2.5f);
        Assert.False(Shown("AdCanvas"));
        Seconds(1);
        Assert.True(Shown("AdCanvas"));
        Press("CloseButton");
        Seconds(2.5f);
        Assert.False(Shown("AdCanvas"));
        Seconds(1);
        Assert.True(Shown("AdCanvas"));
        AssertNoExceptions();
    }

    [Fact]
    public void AWinShowsTheAdTwoSecondsLaterAndClosingItKeepsTheWinMenusPause()
    {
        // The win pauses the game at once, and its ad arrives between 1.5 s and 2.1 s of unscaled
        // time.
        WinFirstMission();
        Assert.Equal(0f, Time.timeScale);
        Seconds(1.5f);
        Assert.False(Shown("AdCanvas"));
        Seconds(0.6f);
        Assert.True(Shown("AdCanvas"));

        // Closing that ad restores the audio but leaves the win menu's pause in place.
        Press("CloseButton");
        Assert.True(Shown("WinMenu"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1f, AudioListener.volume);
        AssertNoExceptions();
    }

    [Fact]
    public void RestartingFromThePausedWinMenuShowsTheAdAndThenPlaysOn()
    {
        WinFirstMission();
        // Waiting 2.1 s lets the win's ad appear so it can be closed before btnRestart is pressed.
        Seconds(2.1f);
        Press("CloseButton");

        Press("btnRestart");
        // Restarting brings up a new ad at once, which keeps the game paused across frames.
        // Closing it resumes play and Time.time moves again.
        Assert.True(Shown("AdCanvas"));
        Frames(2);
        Assert.True(Shown("AdCanvas"));
        Assert.Equal(0f, Time.timeScale);
        Press("CloseButton");
        Assert.False(Shown("AdCanvas"));
        Assert.Equal(1f, Time.timeScale);
        var start = Time.time;
        Frames(10);
        Assert.True(Time.time > start);
        AssertNoExceptions();
    }
}
