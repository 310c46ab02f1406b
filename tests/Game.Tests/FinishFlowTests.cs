using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Round;

/// <summary>
/// The round's end as a real round reaches it: the mission check, the finish panel's coins past
/// stage 30, the gift popup and the full-screen ad.
/// </summary>
public class FinishFlowTests : GameFixture
{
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
