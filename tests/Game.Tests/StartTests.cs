/*
 * Checks that the splash shows the version and then the menu, and that the save written on quit is
 * read back on the next launch only when its key matches this device. Each test starts from the
 * run the fixture made and relaunches with the same save folder and seed.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameFixture
{
    [Fact]
    public void SplashShowsTheVersionThenTheMenuAfterThreeSeconds()
    {
        // The versionName from this JSON is the text the splash shows.
        PlayerHost.Send("cvs_Splash", "Message", "{\"versionCode\":1,\"versionName\":\"1.0.0\"}");
        Assert.Contains("lb_version text=\"1.0.0\"", PlayerHost.Show("cvs_Splash"));
        PlayerHost.Wait(2.5f);
        Assert.Equal("SplashScene", Application.loadedLevelName);
        PlayerHost.Wait(1);
        Assert.Equal("MenuScene", Application.loadedLevelName);
        // 5 is the starting heart count.
        Assert.Contains("lb_amount text=\"5\"", PlayerHost.Show("cvs_Main"));
    }

    [Fact]
    public void QuitSavesTheGameAndTheNextStartReadsItBack()
    {
        Assert.Equal(1, GameDataManager.GameData.LaunchCount);
        GameDataManager.GameData.TotalHeartCount = 9;
        // Quit writes the save, so the relaunch reads LaunchCount 1 and raises it to 2, and shows
        // 9 hearts.
        PlayerHost.Quit();
        PlayerHost.Start(SaveFolder, Seed);
        Assert.Equal(2, GameDataManager.GameData.LaunchCount);
        PlayerHost.Wait(3.5f);
        Assert.Contains("lb_amount text=\"9\"", PlayerHost.Show("cvs_Main"));
    }

    [Fact]
    public void ASaveFromAnotherDeviceIsNotTaken()
    {
        // A foreign key makes the save be discarded: LaunchCount goes back to 1, the key becomes
        // this device's id and hearts show 5.
        GameDataManager.GameData.MyKey = "another-device";
        GameDataManager.GameData.TotalHeartCount = 9;
        GameDataManager.GameData.LaunchCount = 40;
        PlayerHost.Quit();
        PlayerHost.Start(SaveFolder, Seed);
        Assert.Equal(1, GameDataManager.GameData.LaunchCount);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, GameDataManager.GameData.MyKey);
        PlayerHost.Wait(3.5f);
        Assert.Contains("lb_amount text=\"5\"", PlayerHost.Show("cvs_Main"));
    }
}
