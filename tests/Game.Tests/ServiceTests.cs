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
    AdServer server;
    readonly CultureInfo culture = CultureInfo.CurrentCulture;

    // A fresh start with the ad server stand-in as the proxy (or a dead port when it is stopped).
    void Start(bool withServer = true, string culture = "en-US")
    {
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        if (server == null)
        {
            server = new AdServer(Path.Combine(AppContext.BaseDirectory, "served"));
            server.Start(0);
        }
        if (!withServer) server.Stop();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
        PlayerHost.Start(SaveFolder);
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("http_proxy", null);
        CultureInfo.CurrentCulture = culture;
        if (server != null) server.Stop();
        base.Dispose();
    }

    static bool Logged(string text) { return PlayerHost.Log.Any(l => l.Contains(text)); }

    void ToMenu() { PlayerHost.Wait(3.5f); Assert.Equal("MenuScene", Application.loadedLevelName); }

    [Fact]
    public void MusicFollowsTheScenesAndTheSettings()
    {
        PlayerHost.Wait(0.6f);
        Assert.Contains("audio=au_Splash (playing)", PlayerHost.Show("AudioManager"));
        ToMenu();
        PlayerHost.Wait(0.6f);
        Assert.Contains("audio=au_Menu (playing)", PlayerHost.Show("AudioManager"));
        PlayerHost.Send("cvs_Menu", "OnClick", 3);
        PlayerHost.Send("cvs_Setting", "OnClick", 3);
        PlayerHost.Wait(0.6f);
        Assert.Contains("audio=au_Menu (paused)", PlayerHost.Show("AudioManager"));
        PlayerHost.Send("cvs_Setting", "OnClick", 3);
        PlayerHost.Wait(0.6f);
        Assert.Contains("audio=au_Menu (playing)", PlayerHost.Show("AudioManager"));
        // Sound off: the next click plays nothing.
        PlayerHost.Send("cvs_Setting", "OnClick", 2);
        PlayerHost.Log.Clear();
        PlayerHost.Send("cvs_Setting", "OnClick", 0);
        Assert.False(Logged("Sound: "));
        Assert.False(GameDataManager.GameData.IsSoundOpen);
    }

    [Fact]
    public void ThePlayScreenPlaysTheCityTrack()
    {
        ToMenu();
        VB.Init.City = CityCategory.Beijing;
        Application.LoadLevel("PlayScene");
        PlayerHost.Wait(1);
        Assert.Contains("audio=au_Beijing (playing)", PlayerHost.Show("AudioManager"));
    }

    [Fact]
    public void TheBannerComesFromTheAdServerAndItsClickOpensTheClickUrl()
    {
        Start();
        ToMenu();
        Assert.Contains(server.Requests, r => r.StartsWith("GET http://settings.example:8080/AdvertiseXml/xml.action?xmlFileName=YOUR_ADHUB_APP_ID"));
        Assert.Contains(server.Requests, r => r.StartsWith("GET http://ad-api.example/AdvertiseInterface/Request?") && r.Contains("wh=480_80"));
        Assert.Contains("BannerRenderer sprite=http://ad-api.example/AdvertiseInterface/Image/ad.png", PlayerHost.Show("WeltaVexCanvas"));
        Assert.True(PlayerHost.Click("BannerRenderer"));
        Assert.Contains("OpenURL: http://ad-api.example/AdvertiseInterface/Click?wh=480_80", PlayerHost.Log);
        Assert.True(File.Exists(Path.Combine(SaveFolder, "__AEAd", "AEAdSettings")));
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
        int before = server.Requests.Count(r => r.Contains("wh=480_80"));
        ToMenu();
        Assert.True(Logged("Android showBannerAds()"));
        Assert.Equal(before, server.Requests.Count(r => r.Contains("wh=480_80")));
        // The Android side reports the failure: its alternate AEAd is asked.
        PlayerHost.Send("ADController", "CustomRequestFailed", "no fill");
        PlayerHost.Wait(0.6f);
        Assert.Equal(before + 1, server.Requests.Count(r => r.Contains("wh=480_80")));
        Assert.Contains("BannerRenderer", PlayerHost.Show("WeltaVexCanvas"));
        Assert.Contains("Android hideBannerAds()", PlayerHost.Log.Last(l => l.Contains("BannerAds")));
    }

    [Fact]
    public void InstallIsPostedOnceThenActivationOnEveryLaterStart()
    {
        // No server: the install fails and is tried again on the next start.
        Start(withServer: false);
        PlayerHost.Wait(0.5f);
        Assert.True(Logged("WWW POST http://tracking-api.example/advertiseinterface/Install"));
        server = null;
        Start();
        PlayerHost.Wait(0.5f);
        string device = SystemInfo.deviceUniqueIdentifier;
        Assert.Contains("POST http://tracking-api.example/advertiseinterface/Install a=YOUR_ADHUB_APP_ID&o=" + device + "&p=Android&c=US&l=en-US&v=1.0.0.1&v2=1.0.0.0", server.Requests);
        Start();
        PlayerHost.Wait(0.5f);
        Start();
        PlayerHost.Wait(0.5f);
        Assert.Equal(1, server.Requests.Count(r => r.Contains("/Install")));
        Assert.Equal(2, server.Requests.Count(r => r.StartsWith("POST http://tracking-api.example/advertiseinterface/Active a=YOUR_ADHUB_APP_ID&o=" + device)));
    }
}
