using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 6: the menu and its popups. Closing animations end in animation events that the test
/// sends, as Unity's clips would.
/// </summary>
public class MenuTests : GameFixture
{
    // Splash moves to the menu after 3 s.
    static void ToMenu()
    {
        PlayerHost.Wait(3.2f);
        Assert.Equal("MenuScene", Application.loadedLevelName);
    }

    static bool Open(string name) { return PlayerHost.Find(name) != null; }

    static string Screen(string name) { return PlayerHost.Show(name); }

    static void Menu(int button) { PlayerHost.Send("cvs_Menu", "OnClick", button); PlayerHost.Frames(2); }

    static bool Logged(string line) { return PlayerHost.Log.Any(l => l.Contains(line)); }

    static GameData Data { get { return GameDataManager.GameData; } }

    [Fact]
    public void MenuShowsTheHeartsAndEachButtonOpensItsScreen()
    {
        ToMenu();
        Data.TotalHeartCount = 12;
        PlayerHost.Frames(1);
        Assert.Contains("lb_amount text=\"12\"", Screen("cvs_Main"));
        Menu(0);
        Assert.Contains("btn_feature sprite=Textures/Quit/ad_feature", Screen("cvs_Quit"));
        Menu(3);
        Assert.Contains("btn_sound sprite=Textures/Setting/btn/btn_sound_on", Screen("cvs_Setting"));
        Menu(1);
        Assert.True(Open("cvs_Shop"));
        Menu(2);
        Assert.True(Open("cvs_Mission"));
        Menu(4);
        Assert.Equal("LevelScene", Application.loadedLevelName);
        Assert.Equal(0, PlayerHost.Errors);
    }
}
