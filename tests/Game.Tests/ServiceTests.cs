/*
 * Drives the game through PlayerHost to check music, banner and full-screen ads, install and
 * activation tracking, purchases, the leaderboard and Android calls, asserting on PlayerHost's
 * log, its scene dump from Show, and the requests recorded by an in-process AdServer. Start points
 * http_proxy at that server's port, sets the current culture and relaunches the player on the same
 * save folder and seed. Calling Start again within one test therefore acts as a relaunch that
 * reads what the earlier run cached or saved. Tests that never call Start leave server null.
 * Dispose restores the proxy variable and culture and stops the server.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Music and sounds, ads (with the ad server stand-in in-process on a loopback port, reached as
/// the http_proxy), tracking, purchases, the leaderboard and the Android calls.
/// </summary>
public class ServiceTests : GameFixture
{
    /// <summary>
    /// Created by the first Start and reused by later Starts in the same test, so its Requests keep
    /// every run's requests; setting it to null makes the next Start build a new server whose
    /// Requests start empty.
    /// </summary>
    AdServer server;
    /// <summary>
    /// Read when the test instance is created, before any Start changes the culture, so Dispose can
    /// put it back.
    /// </summary>
    readonly CultureInfo originalCulture = CultureInfo.CurrentCulture;

    // A fresh start with the ad server stand-in as the proxy (or a dead port when it is stopped).
    void Start(bool withServer = true, string culture = "en-US")
    {
        // The culture decides the country and language the ad code sends: hi-IN gives c=IN&l=hi in
        // the banner request, and zh-CN switches the settings fetch to the -cn host.
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        if (server == null)
        {
            server = new AdServer(Path.Combine(AppContext.BaseDirectory, "served"));
            // The port is read back from server.Port rather than fixed here.
            server.Start(0);
        }
        // A stopped server keeps its Port with nothing listening, so the game's requests fail; a
        // later Start does not restart it, because a server already exists.
        if (!withServer) server.Stop();
        // Set before PlayerHost.Start so the new run sees it.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
        // The same SaveFolder and Seed on every call, so a second Start in one test reads the save
        // and the __AEAd cache the first run wrote.
        PlayerHost.Start(SaveFolder, Seed);
    }

    public override void Dispose()
    {
        // The proxy variable and the culture are process-wide, so both are reset here to keep them
        // out of later tests.
        Environment.SetEnvironmentVariable("http_proxy", null);
        CultureInfo.CurrentCulture = originalCulture;
        if (server != null) server.Stop();
        base.Dispose();
    }

    /// <summary>
    /// Matches a substring of any log line, unlike Assert.Contains on the log, which needs a whole
    /// line.
    /// </summary>
    static bool Logged(string text) { return PlayerHost.Log.Any(l => l.Contains(text)); }

    /// <summary>
    /// The splash switches to the menu between 2.5 and 3.5 seconds, as StartTests shows, so 3.5
    /// seconds is enough.
    /// </summary>
    void ToMenu() { PlayerHost.Wait(3.5f); Assert.Equal("MenuScene", Application.loadedLevelName); }

    [Fact]
    public void MusicFollowsTheScenesAndTheSettings()
    {
        PlayerHost.Wait(0.6f);
        Assert.Contains("audio=au_Splash (playing)", PlayerHost.Show("AudioManager"));
        ToMenu();
        PlayerHost.Wait(0.6f);
        Assert.Contains("audio=au_Menu (playing)", PlayerHost.Show("AudioManager"));
        // Menu button 3 opens the settings canvas that the next sends go to.
        PlayerHost.Send("cvs_Menu", "OnClick", 3);
        PlayerHost.Send("cvs_Setting", "OnClick", 3);
        PlayerHost.Wait(0.6f);
        // Setting button 3 pauses the menu track, and pressing it again resumes it.
        Assert.Contains("audio=au_Menu (paused)", PlayerHost.Show("AudioManager"));
        PlayerHost.Send("cvs_Setting", "OnClick", 3);
        PlayerHost.Wait(0.6f);
        Assert.Contains("audio=au_Menu (playing)", PlayerHost.Show("AudioManager"));
        // Sound off: the next click plays nothing.
        PlayerHost.Send("cvs_Setting", "OnClick", 2);
        // Cleared just before the click, so the next assertion sees only what that click produced.
        PlayerHost.Log.Clear();
        PlayerHost.Send("cvs_Setting", "OnClick", 0);
        Assert.False(Logged("Sound: "));
        Assert.False(GameDataManager.GameData.IsSoundOpen);
    }

    [Fact]
    public void ThePlayScreenPlaysTheCityTrack()
    {
        ToMenu();
        // Set before loading, so PlayScene picks this city's track and reports its scene hint to
        // Android.
        VB.Init.City = CityCategory.Beijing;
        Application.LoadLevel("PlayScene");
        PlayerHost.Wait(1);
        Assert.Contains("audio=au_Beijing (playing)", PlayerHost.Show("AudioManager"));
        Assert.Contains("Android HintScene(Beijing)", PlayerHost.Log);
    }

    [Fact]
    public void TheBannerComesFromTheAdServerAndItsClickOpensTheClickUrl()
    {
        Start();
        ToMenu();
        // Each request is recorded as its method plus an absolute URL; the settings are fetched
        // first, then the banner of size 480_80.
        Assert.Contains(server.Requests, r => r.StartsWith("GET http://settings.example:8080/AdvertiseXml/xml.action?xmlFileName=YOUR_ADHUB_APP_ID"));
        Assert.Contains(server.Requests, r => r.StartsWith("GET http://ad-api.example/AdvertiseInterface/Request?") && r.Contains("wh=480_80"));
        Assert.Contains("BannerRenderer sprite=http://ad-api.example/AdvertiseInterface/Image/ad.png", PlayerHost.Show("WeltaVexCanvas"));
        Assert.True(PlayerHost.Click("BannerRenderer"));
        Assert.Contains("OpenURL: http://ad-api.example/AdvertiseInterface/Click?wh=480_80", PlayerHost.Log);
        // The fetched settings are cached in the save folder, and later relaunches read them from
        // there.
        Assert.True(File.Exists(Path.Combine(SaveFolder, "__AEAd", "AEAdSettings")));
        Assert.Equal(0, PlayerHost.Errors);
        // A Hindi device asks with its own country and language.
        Start(culture: "hi-IN");
        ToMenu();
        Assert.Contains(server.Requests, r => r.Contains("wh=480_80") && r.Contains("&c=IN&l=hi&"));
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void SettingsComeFromTheCacheWhenTheFetchFailsThenFromTheDefaults()
    {
        Start();
        ToMenu();
        // Stopped server: the fetch fails, the cached settings' server (a=1) is asked.
        Start(withServer: false);
        PlayerHost.Wait(0.5f);
        Assert.True(Logged("WWW failed http://settings.example:8080/AdvertiseXml/xml.action"));
        Assert.True(Logged("WWW GET http://ad-api.example/AdvertiseInterface/Request?a=1&wh=480_80"));
        // No cache: the built-in defaults (a=0).
        Directory.Delete(Path.Combine(SaveFolder, "__AEAd"), true);
        Start(withServer: false);
        PlayerHost.Wait(0.5f);
        Assert.True(Logged("WWW GET http://ad-api.example/AdvertiseInterface/Request?a=0&wh=480_80"));
    }

    [Fact]
    public void ChineseFetchesFromTheCnHostAndItsAdmobBannerFallsBackToAEAd()
    {
        Start(culture: "zh-CN");
        ToMenu();
        Assert.Contains(server.Requests, r => r.StartsWith("GET http://settings-cn.example:8080/AdvertiseXml/xml.action"));
        // Next start: the cached settings pick Admob (100) for zh-CN, handed to the Android side.
        Start(culture: "zh-CN");
        // Counted before the menu loads, so the equality below proves no AEAd banner was asked for
        // while Admob was chosen.
        int before = server.Requests.Count(r => r.Contains("wh=480_80"));
        ToMenu();
        Assert.True(Logged("Android showBannerAds()"));
        Assert.Equal(before, server.Requests.Count(r => r.Contains("wh=480_80")));
        // The Android side reports the failure: its alternate AEAd is asked.
        PlayerHost.Send("ADController", "CustomRequestFailed", "no fill");
        PlayerHost.Wait(0.6f);
        Assert.Equal(before + 1, server.Requests.Count(r => r.Contains("wh=480_80")));
        Assert.Contains("BannerRenderer", PlayerHost.Show("WeltaVexCanvas"));
        // The last banner call to Android is a hide, so the Admob banner comes down while the AEAd
        // one shows.
        Assert.Contains("Android hideBannerAds()", PlayerHost.Log.Last(l => l.Contains("BannerAds")));
    }

    [Fact]
    public void InstallIsPostedOnceThenActivationOnEveryLaterStart()
    {
        // No server: the install fails and is tried again on the next start.
        Start(withServer: false);
        PlayerHost.Wait(0.5f);
        Assert.True(Logged("WWW POST http://tracking-api.example/advertiseinterface/Install"));
        // Start only builds a server when the field is null, so this makes a fresh, running server
        // with an empty request list.
        server = null;
        Start();
        PlayerHost.Wait(0.5f);
        string device = SystemInfo.deviceUniqueIdentifier;
        Assert.Contains("POST http://tracking-api.example/advertiseinterface/Install a=YOUR_ADHUB_APP_ID&o=" + device + "&p=Android&c=US&l=en-US&v=1.0.0.1&v2=1.0.0.0", server.Requests);
        Start();
        PlayerHost.Wait(0.5f);
        Start();
        PlayerHost.Wait(0.5f);
        // Traced: the second run posts Install, the third and fourth each post Active, giving 1
        // Install and 2 Active requests on this server.
        Assert.Equal(1, server.Requests.Count(r => r.Contains("/Install")));
        Assert.Equal(2, server.Requests.Count(r => r.StartsWith("POST http://tracking-api.example/advertiseinterface/Active a=YOUR_ADHUB_APP_ID&o=" + device)));
    }

    /// <summary>
    /// Counts ad requests for one size on the current server, such as 361_180 on the menu and
    /// 360_180 on quit.
    /// </summary>
    int Asked(string placement) { return server.Requests.Count(r => r.Contains("/AdvertiseInterface/Request?") && r.Contains("wh=" + placement)); }

    [Fact]
    public void FullScreenAdsOnTheStripsLastPageAndOnQuit()
    {
        Start();
        ToMenu();
        Start(); // the cached settings show full-screen ads always
        ToMenu();
        // Menu button 0 leads to a 361_180 request within 0.2 seconds.
        PlayerHost.Send("cvs_Menu", "OnClick", 0);
        PlayerHost.Wait(0.2f);
        Assert.Equal(1, Asked("361_180"));
        Assert.Contains("FullscreenRenderer sprite=http://ad-api.example/AdvertiseInterface/Image/ad.png", PlayerHost.Show("WeltaVexCanvas"));
        PlayerHost.Click("FullscreenClose");
        Assert.DoesNotContain("FullscreenRenderer", PlayerHost.Show("WeltaVexCanvas"));

        // Selects the last entry of Config.LayerPosX before quitting.
        VB.Init.CityIndex = Config.LayerPosX.Count - 1;
        PlayerHost.Send("cvs_Quit", "OnClick", 0);
        PlayerHost.Send("cvs_Menu", "OnClick", 4);
        PlayerHost.Wait(1);
        // No request after one second but one after two, so the quit ad comes between one and two
        // seconds.
        Assert.Equal(0, Asked("360_180"));
        PlayerHost.Wait(1);
        Assert.Equal(1, Asked("360_180"));
        Assert.Contains("FullscreenRenderer", PlayerHost.Show("WeltaVexCanvas"));

    }

    [Fact]
    public void TheBannerShowsOnlyOnTheScreensAndPopupsAllowed()
    {
        Start();
        ToMenu();
        PlayerHost.Wait(0.6f);
        Assert.Contains("BannerRenderer", PlayerHost.Show("WeltaVexCanvas"));
        // Button 1 opens the shop, where the banner is hidden both on the canvas and on Android.
        PlayerHost.Send("cvs_Menu", "OnClick", 1);
        PlayerHost.Wait(0.6f);
        Assert.DoesNotContain("BannerRenderer", PlayerHost.Show("WeltaVexCanvas"));
        Assert.EndsWith("Android hideBannerAds()", PlayerHost.Log.Last(l => l.Contains("BannerAds")));
        PlayerHost.Send("cvs_Shop", "OnClick", 0);
        PlayerHost.Wait(0.6f);
        Assert.Contains("BannerRenderer", PlayerHost.Show("WeltaVexCanvas"));
        Application.LoadLevel("PlayScene");
        PlayerHost.Wait(0.6f);
        Assert.DoesNotContain("BannerRenderer", PlayerHost.Show("WeltaVexCanvas"));
    }

    [Fact]
    public void LeaderboardSignsInSubmitsToTheCitysBoardAndShowsOneOrAll()
    {
        // Logged by the launch the fixture made, since this test calls no Start.
        Assert.Contains("successfully authonicated", PlayerHost.Log);
        // Unlocks city index 1 so the drag can reach it; its board is Config.BoardID[1].
        Round.ToLevelSelect(() => GameDataManager.GameData.UnLockLevel[1] = GameDataManager.GameData.IsCheckUnlockLevel[1] = true);
        Round.Drag(-20);                                // Paris
        Assert.Equal(new[] { "Android HintScene(SplashScene)", "Android HintScene(MenuScene)", "Android HintScene(LevelScene)" }, PlayerHost.Log.Where(l => l.Contains("HintScene")));
        Round.Play();
        Round.Stage(true);
        Round.Die();
        Round.Decline();
        // One dodge, plus any score bonus picked up on the way.
        int score = VB.Init.DifficultyData.DodgeScore + VB.Init.TotalScoreBonusPerRound;
        // The score goes to the board of city index 1.
        Assert.Contains("ReportScore " + score + " to " + Config.BoardID[1], PlayerHost.Log);
        PlayerHost.Send("cvs_Finish", "OnClick", 2);
        Assert.Contains("Leaderboard " + Config.BoardID[1], PlayerHost.Log);
        PlayerHost.Send("cvs_Finish", "OnClick", 3);
        PlayerHost.Frames(2);
        // Cleared so the next assertion sees only the level screen's leaderboard call.
        PlayerHost.Log.Clear();
        PlayerHost.Send("cvs_Level", "OnClick", 2);
        Assert.Contains("Leaderboards: " + Config.BoardID[1] + " " + score, PlayerHost.Log);
    }

    [Fact]
    public void BuyAsksTheAndroidSideAndGrantsNothing()
    {
        ToMenu();
        PlayerHost.Send("cvs_Menu", "OnClick", 1);
        PlayerHost.Frames(1);
        PlayerHost.Send("cvs_Shop", "OnCoins", 0);
        PlayerHost.Wait(1);
        Assert.Contains(PlayerHost.Log, l => l.StartsWith("Android purchaseProduct(" + IAPHelper.CoinsID[0] + ", "));
        // No purchase-finished message is sent, so bought coins stay 0 and hearts stay at 5.
        Assert.Equal(0, GameDataManager.GameData.BuyCoinCount);
        Assert.Equal(5, GameDataManager.GameData.TotalHeartCount);
    }

    static void Paid(string pid, string amount)
    {
        // Builds the purchase-finished JSON with product id, payload and amount.
        PlayerHost.Send("IAPHelper", "ProcessPurchaseFinished", "{\"pid\":\"" + pid + "\",\"pld\":\"x\",\"amount\":\"" + amount + "\"}");
    }

    [Fact]
    public void EachPaidProductGrantsItsGoodsAndSaves()
    {
        ToMenu();
        var data = GameDataManager.GameData;
        // Read before buying, so the assertions check the increases.
        int coins = data.TotalCoinCount, hearts = data.TotalHeartCount, hints = data.TotalHintCount, max = data.MaxEnergyCount;
        Paid(IAPHelper.CoinsID[1], "850");
        Paid(IAPHelper.HeartID[0], "8");
        Paid(IAPHelper.DoubleHeart, "1");
        Paid(IAPHelper.GiftPackage, "1");
        Paid(IAPHelper.UnlockID[3], "3");
        Paid("com.melrarel.citydodge.coins.999", "999"); // no such product
        // No Quit before the restart, so each grant must already be saved when it is processed.
        PlayerHost.Start(SaveFolder, Seed); // the save holds what was granted
        data = GameDataManager.GameData;
        Assert.Equal(coins + 850, data.TotalCoinCount);
        Assert.Equal(850, data.BuyCoinCount);
        // Hearts grow by the 8 bought plus 3 from the other products, while BuyHeartCount counts
        // only the 8.
        Assert.Equal(hearts + 8 + 3, data.TotalHeartCount);
        Assert.Equal(8, data.BuyHeartCount);
        Assert.Equal(2, data.DoubleHearts);
        Assert.Equal(hints + 3, data.TotalHintCount);
        Assert.Equal(max + 1, data.MaxEnergyCount);
        Assert.True(data.UnLockLevel[3]);
        // Only UnlockID[3] was bought, so index 2 stays locked.
        Assert.False(data.UnLockLevel[2]);
    }

    [Fact]
    public void AndroidCallsAreLoggedWithTheirArguments()
    {
        ToMenu();
        PlayerHost.Send("cvs_Menu", "OnClick", 3);
        PlayerHost.Send("cvs_Setting", "OnClick", 8);
        Assert.Contains("Android Feedback()", PlayerHost.Log);
        PlayerHost.Send("cvs_Setting", "OnClick", 9);
        PlayerHost.Send("cvs_Rating", "OnClick", 1);
        Assert.Contains("Android Review()", PlayerHost.Log);
        // Called directly, with no control clicked.
        GameHelper.Init.Vibrate();
        Assert.Contains("Android Vibrate(100)", PlayerHost.Log);
    }
}
