using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A round of play as the player drives it, shared by the tests that need a real round's end.
/// </summary>
static class Round
{
    const int LEFT = (int)PlaySceneCategory.LEFT, RIGHT = (int)PlaySceneCategory.RIGHT;

    static GameData G { get { return GameDataManager.GameData; } }
    static VB V { get { return VB.Init; } }

    // From the splash to the level select, on a save whose first-play tips are done, in button
    // mode, with every mission met (so a round ends on the finish panel) and the gift popup seen.
    internal static void ToLevelSelect(Action save = null)
    {
        PlayerHost.Wait(3.5f);
        G.IsFirstPlayShowTips = G.IsSecondPlayShowTips = G.IsThirdPlayShowTips = false;
        G.IsFourthPlayShowTips = G.IsFifthPlayShowTips = G.IsSixthPlayShowTips = false;
        G.IsFirstShowPuzzlesTips = G.IsFirstShowSnatchTips = G.IsFirstShowLevelPuzzlesTips = false;
        G.IsButtonMove = true;
        G.IsPopupAdGift = true;
        for (int i = 0; i < G.UnLockMission.Length; i++) G.UnLockMission[i] = true;
        if (save != null) save();
        PlayerHost.Send("cvs_Menu", "OnClick", 4);
        PlayerHost.Frames(2);
    }

    internal static void Play()
    {
        PlayerHost.Send("cvs_Level", "OnClick", 4);
        PlayerHost.Wait(4);
        Assert.Equal("PlayScene", Application.loadedLevelName);
    }

    internal static void Press(int button)
    {
        PlayerHost.Send("cvs_Play", "OnClick", button);
        PlayerHost.Release();
        PlayerHost.Frames(5);
    }

    static int Column { get { return Config.DoorPositionX.FindIndex(x => Math.Abs(x - V.PCCScript.Position.x) < 5); } }

    // Plays one wall: once the walls are ready, walks the character with LEFT/RIGHT into the safe
    // door (or, to die, to a column with no door; or takes a hint), then runs until it has fallen.
    internal static void Stage(bool dodge, bool hint = false)
    {
        var walls = PlayerHost.Find("cvs_Play").GetComponent<WallManager>();
        int stage = V.TotalStagePerRound;
        bool placed = false;
        for (int f = 0; f < 900 && V.TotalStagePerRound == stage && V.CurrentState == GameState.Play; f++)
        {
            if (!placed && V.CurrentWallState == WallState.TogetherReady && V.CurrentPCCState == CharacterState.Shake)
            {
                if (hint) Press((int)PlaySceneCategory.HINT);
                else
                {
                    int target = walls.FindTheBestDoor();
                    if (!dodge)
                        target = Enumerable.Range(2, 7).First(c => V.WallDoorways[c - 1] == DoorwayCategory.None
                            && V.WallDoorways[c] == DoorwayCategory.None && V.WallDoorways[c + 1] == DoorwayCategory.None);
                    while (Column != target) Press(Column < target ? RIGHT : LEFT);
                }
                placed = true;
            }
            PlayerHost.Frames(1);
        }
    }

    internal static void Die()
    {
        Stage(false);
        PlayerHost.Wait(1.5f);
        Assert.Equal(GameState.SaveMe, V.CurrentState);
    }

    // Declines the save-me offer, then taps once the bars have slid away: the mission check.
    internal static void Decline()
    {
        PlayerHost.Send("cvs_Saveme", "OnClick", 0);
        PlayerHost.Wait(2.5f);
        PlayerHost.Mouse(240, 400);
        PlayerHost.Send("cvs_Play", "OnClick", (int)PlaySceneCategory.MOVE_PCC);
        PlayerHost.Release();
        PlayerHost.Wait(1.5f);
    }

    // Drags the level strip by dx a frame for three frames, then lets go: the next city.
    internal static void Drag(int dx)
    {
        for (int x = 300; x != 300 + 3 * dx; x += dx)
        {
            PlayerHost.Mouse(x, 400);
            PlayerHost.Send("cvs_Level", "OnClick", 3);
            PlayerHost.Frames(1);
        }
        PlayerHost.Release();
        PlayerHost.Wait(1);
    }

    // Restart from the finish panel (energy topped up first): the shine flies, a new round starts.
    internal static void Restart()
    {
        G.TotalEnergyCount = G.MaxEnergyCount;
        PlayerHost.Send("cvs_Finish", "OnClick", 1);
        PlayerHost.Wait(4);
        Assert.Equal(GameState.Play, V.CurrentState);
    }
}

/// <summary>
/// The round's end as a real round reaches it: the mission check, the finish panel's coins past
/// stage 30, the gift popup and the full-screen ad.
/// </summary>
public class FinishFlowTests : GameFixture
{
    static GameData G { get { return GameDataManager.GameData; } }
    static VB V { get { return VB.Init; } }

    static bool Open(string name) { return PlayerHost.Find(name) != null; }

    [Fact]
    public void AMissionMetInTheRoundOpensMissionsAndClosingThemGoesOnToFinish()
    {
        // Only "Need a Clue" (use 1 hint) is left: a hint in the round meets it.
        Round.ToLevelSelect(() => G.UnLockMission[2] = false);
        Round.Play();
        Round.Stage(true, hint: true);
        Assert.Equal(4, G.TotalHintCount);
        Round.Die();
        Round.Decline();
        Assert.Equal(GameState.Mission, V.CurrentState);
        Assert.True(Open("cvs_Mission"));
        Assert.False(Open("cvs_Finish"));
        PlayerHost.Send("cvs_Mission", "OnClick", 0);
        PlayerHost.Send("cvs_Mission", "DestoryMe");    // the closing clip's event
        PlayerHost.Frames(2);
        Assert.False(Open("cvs_Mission"));
        Assert.True(G.UnLockMission[2]);
        Assert.Equal(GameState.Finish, V.CurrentState);
        Assert.Contains("lb_stage text=\"1\"", PlayerHost.Show("cvs_Finish"));
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void EachStagePastThirtyGivesACoinAndSaves()
    {
        Round.ToLevelSelect();
        int coins = G.TotalCoinCount;
        Round.Play();
        Round.Die();
        V.TotalStagePerRound = 34;                      // as if 34 walls were passed
        Round.Decline();
        string finish = PlayerHost.Show("cvs_Finish");
        Assert.Contains("lb_coin text=\"4\"", finish);
        Assert.Equal(coins + 4, G.TotalCoinCount);
        Assert.Equal(34, G.TheHighestLevel[0]);

        // Thirty stages or fewer give none.
        Round.Restart();
        Round.Die();
        V.TotalStagePerRound = 30;
        Round.Decline();
        Assert.DoesNotContain("im_coin", PlayerHost.Show("cvs_Finish"));
        Assert.Equal(coins + 4, G.TotalCoinCount);
        Assert.Equal(0, PlayerHost.Errors);
        PlayerHost.Start(SaveFolder, Seed);
        Assert.Equal(coins + 4, GameDataManager.GameData.TotalCoinCount);
    }

    static int GiftsLoaded { get { return PlayerHost.Log.Count(l => l == "Scene loaded: GiftScene (additive)"); } }

    [Fact]
    public void AFinishOpensTheGiftAboutThreeTimesInTenOncePerSaveAndItBuysThePackage()
    {
        Round.ToLevelSelect(() => G.IsPopupAdGift = false);
        Round.Play();
        // Rounds until the gift shows (none in 25 would happen once in 7000 runs).
        for (int r = 0; r < 25 && !Open("cvs_Gift"); r++)
        {
            if (r > 0) { Assert.False(G.IsPopupAdGift); Round.Restart(); }
            Round.Die();
            Round.Decline();
            Assert.True(Open("cvs_Finish"));
        }
        Assert.True(Open("cvs_Gift"));
        Assert.True(G.IsPopupAdGift);

        // Buy asks for the package, answered unpaid; a paid one shows the alert and closes.
        int hearts = G.TotalHeartCount;
        PlayerHost.Send("cvs_Gift", "OnClick", 1);
        Assert.Contains(PlayerHost.Log, l => l.StartsWith("Android purchaseProduct(" + IAPHelper.GiftPackage + ", "));
        PlayerHost.Wait(1);
        Assert.Equal(hearts, G.TotalHeartCount);
        PlayerHost.Send("IAPHelper", "ProcessPurchaseFinished", "{\"pid\":\"" + IAPHelper.GiftPackage + "\",\"amount\":\"1\"}");
        PlayerHost.Frames(1);
        Assert.Equal(hearts + 3, G.TotalHeartCount);
        Assert.Contains("lb_title text=\"Congratulations!\"", PlayerHost.Show("cvs_Gift"));
        PlayerHost.Wait(6.1f);
        Assert.False(Open("cvs_Gift"));
        // The tally, held while the gift was open, goes on to the best score.
        PlayerHost.Wait(1);
        Assert.Contains("lb_best text=", PlayerHost.Show("cvs_Finish"));

        // Once per save: the next finish has none.
        int loaded = GiftsLoaded;
        Round.Restart();
        Round.Die();
        Round.Decline();
        Assert.True(Open("cvs_Finish"));
        Assert.Equal(loaded, GiftsLoaded);

        // On a save that has not shown it, about 30 finishes in 100 open it.
        for (int i = 0; i < 200; i++)
        {
            G.IsPopupAdGift = false;
            PlayerHost.Send("cvs_Finish", "SetProperty");
        }
        PlayerHost.Frames(2);
        Assert.InRange(GiftsLoaded - loaded, 35, 85);
        // Close (0) hides it and takes it away.
        int open = PlayerHost.Show().Split('\n').Count(l => l == "cvs_Gift");
        PlayerHost.Send("cvs_Gift", "OnClick", 0);
        Assert.Contains("IsHide=True", PlayerHost.Show("cvs_Gift"));
        PlayerHost.Wait(0.6f);
        Assert.Equal(open - 1, PlayerHost.Show().Split('\n').Count(l => l == "cvs_Gift"));
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void AFinishedRoundRequestsAndShowsTheFullScreenAd()
    {
        var server = new AdServer(Path.Combine(AppContext.BaseDirectory, "served"));
        server.Start(0);
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
        try
        {
            PlayerHost.Wait(3.5f);
            PlayerHost.Start(SaveFolder, Seed);               // the cached settings show full-screen ads always
            Round.ToLevelSelect();
            Round.Play();
            Round.Die();
            Func<int> asked = () => server.Requests.Count(r => r.Contains("/AdvertiseInterface/Request?") && r.Contains("wh=360_180"));
            Assert.Equal(0, asked());
            Round.Decline();
            Assert.True(Open("cvs_Finish"));
            Assert.Equal(1, asked());
            Assert.Contains("FullscreenRenderer sprite=http://ad-api.example/AdvertiseInterface/Image/ad.png", PlayerHost.Show("WeltaVexCanvas"));
            Assert.Equal(0, PlayerHost.Errors);
        }
        finally
        {
            Environment.SetEnvironmentVariable("http_proxy", null);
            server.Stop();
        }
    }
}
