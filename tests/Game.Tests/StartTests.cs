using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameFixture
{
    [Fact]
    public void SplashShowsTheVersionThenTheMenuAfterThreeSeconds()
    {
        PlayerHost.Send("cvs_Splash", "Message", "{\"versionCode\":1,\"versionName\":\"1.0.0\"}");
        Assert.Contains("lb_version text=\"1.0.0\"", PlayerHost.Show("cvs_Splash"));
        PlayerHost.Wait(2.5f);
        Assert.Equal("SplashScene", Application.loadedLevelName);
        PlayerHost.Wait(1);
        Assert.Equal("MenuScene", Application.loadedLevelName);
        Assert.Contains("lb_amount text=\"5\"", PlayerHost.Show("cvs_Main"));
    }
}
