using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Round;

/// <summary>
/// A round of play: level select, the wall cycle and the character, score, death, save-me,
/// finish and pause, driven from the menu as the player does.
/// </summary>
public class PlayTests : GameFixture
{
    [Fact]
    public void LevelSelectPlaySpendsOneEnergyAndLoadsTheRound()
    {
        ToLevelSelect(() => G.LevelPuzzlesIndex[0] = 4);
        string level = PlayerHost.Show("cvs_UI");
        Assert.Contains("lb_value text=\"10/10\"", level);
        // Paris is locked with four of its nine pieces lit.
        string paris = PlayerHost.Show("btn_paris");
        Assert.Contains("puzzles_3", paris);
        Assert.DoesNotContain("puzzles_4", paris);

        Play();
        Assert.Equal(9, G.TotalEnergyCount);
        Assert.Contains("lb_score text=\"0\"", PlayerHost.Show("go_banner"));
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void LevelStripDragsLockedCityNoEnergyAndBack()
    {
        ToLevelSelect();
        var strip = GameObject.Find("go_level").GetComponent<RectTransform>();
        // A drag to the left snaps to Paris; play there asks to buy it (answered unpaid).
        Drag(-20);
        Assert.Equal(Config.LayerPosX[1], strip.anchoredPosition.x);
        PlayerHost.Send("cvs_Level", "OnClick", 4);
        Assert.Contains(PlayerHost.Log, l => l.Contains("purchaseProduct(" + IAPHelper.UnlockID[1]));
        Assert.Equal("LevelScene", Application.loadedLevelName);
        // Past the last city the free drag stops at its limit.
        for (int i = 0; i < 4; i++) Drag(-20);
        Assert.Equal(Config.LayerPosX[5], strip.anchoredPosition.x);
        for (int i = 0; i < 10; i++)
        {
            PlayerHost.Mouse(i == 0 ? 300 : 250, 400);
            PlayerHost.Send("cvs_Level", "OnClick", 3);
            PlayerHost.Frames(1);
        }
        Assert.True(strip.anchoredPosition.x > -1995, "strip at " + strip.anchoredPosition.x);
        PlayerHost.Release();
        PlayerHost.Wait(1);
        for (int i = 0; i < 5; i++) Drag(20);
        Assert.Equal(Config.LayerPosX[0], strip.anchoredPosition.x);

        // Back during the shine cancels it and refunds the energy.
        PlayerHost.Send("cvs_Level", "OnClick", 4);
        PlayerHost.Frames(3);
        Assert.Equal(9, G.TotalEnergyCount);
        PlayerHost.Send("cvs_Level", "OnClick", 5);
        PlayerHost.Wait(4);
        Assert.Equal(10, G.TotalEnergyCount);
        Assert.Equal("LevelScene", Application.loadedLevelName);

        // With no energy, play opens the cart on the energy page.
        G.TotalEnergyCount = 0;
        PlayerHost.Send("cvs_Level", "OnClick", 4);
        PlayerHost.Frames(2);
        Assert.NotNull(PlayerHost.Find("cvs_Cart"));
        Assert.Equal(GoodCategory.Energy, V.CartCategory);
        Assert.Equal("LevelScene", Application.loadedLevelName);
        Assert.Equal(0, G.TotalEnergyCount);

        PlayerHost.Send("cvs_Level", "OnClick", 5);
        PlayerHost.Frames(2);
        Assert.Equal("MenuScene", Application.loadedLevelName);
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void EnergyRefillsOnePointPerTwoMinutesAndMovesTheStartByThePointsGranted()
    {
        ToLevelSelect(() =>
        {
            G.TotalEnergyCount = 5;
            G.IsGrowingEnergy = true;
            G.BeginGrowingEnergyTime = DateTime.Now.AddMinutes(-6.5);
        });
        PlayerHost.Frames(5);
        // 6.5 minutes away gives 3 points, and the next one is 1.5 minutes away.
        string box = PlayerHost.Show("im_energy_box");
        Assert.Contains("lb_value text=\"8/10\"", box);
        Assert.Matches("lb_time text=\"01:(29|30)\"", box);
        Assert.Equal(8, G.TotalEnergyCount);
    }

    [Fact]
    public void ButtonsDragAndTapMoveTheCharacter()
    {
        ToLevelSelect();
        Play();
        int start = Column;
        Press(RIGHT);
        Assert.Equal(start + 1, Column);
        Press(LEFT);
        Press(LEFT);
        Assert.Equal(start - 1, Column);

        // Slide mode: a drag to the right moves one column.
        G.IsButtonMove = false;
        PlayerHost.Mouse(200, 300);
        PlayerHost.Send("cvs_Play", "OnClick", (int)PlaySceneCategory.FALL_HORIZONTAL);
        PlayerHost.Frames(1);
        PlayerHost.Mouse(230, 300);
        PlayerHost.Send("cvs_Play", "OnClick", (int)PlaySceneCategory.FALL_HORIZONTAL);
        PlayerHost.Release();
        PlayerHost.Frames(5);
        Assert.Equal(start, Column);

        // Tap mode (bought with the energy button): the character goes to the tapped column.
        Press((int)PlaySceneCategory.ENERGY);
        PlayerHost.Mouse(Config.DoorPositionX[2], 300);
        PlayerHost.Send("cvs_Play", "OnClick", (int)PlaySceneCategory.MOVE_PCC);
        PlayerHost.Send("cvs_Play", "OnClick", (int)PlaySceneCategory.MOVE_PCC_VERTICAL);
        PlayerHost.Release();
        PlayerHost.Frames(5);
        Assert.Equal(2, Column);
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void ADodgeAddsDodgeScore()
    {
        ToLevelSelect();
        Play();
        Stage(true);
        Stage(true);
        Assert.Equal(2, V.TotalStagePerRound);
        Assert.Contains("lb_score text=\"" + 2 * V.DifficultyData.DodgeScore + "\"", PlayerHost.Show("go_banner"));
        Assert.Equal(GameState.Play, V.CurrentState);
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void StandingOutsideADoorOpensSaveMe()
    {
        ToLevelSelect();
        Play();
        Die();
        string saveme = PlayerHost.Show("cvs_Saveme");
        Assert.Contains("lb_cost text=\"1\"", saveme);
        Assert.Contains("lb_amount text=\"5\"", saveme);
        Assert.Equal(0, V.TotalStagePerRound);
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void SaveMeCostsOneTwoThenFourHearts()
    {
        ToLevelSelect(() => G.TotalHeartCount = 20);
        Play();
        int hearts = 20;
        foreach (int cost in new[] { 1, 2, 4, 4 })
        {
            Die();
            Assert.Contains("lb_cost text=\"" + cost + "\"", PlayerHost.Show("cvs_Saveme"));
            PlayerHost.Send("cvs_Saveme", "OnClick", 1);
            PlayerHost.Wait(1.5f);
            hearts -= cost;
            Assert.Equal(hearts, G.TotalHeartCount);
            Assert.Equal(GameState.Play, V.CurrentState);
            Assert.Null(PlayerHost.Find("cvs_Saveme"));
        }
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void FinishKeepsTheBestScorePerCityAndRestartSpendsEnergy()
    {
        ToLevelSelect();
        Play();
        Stage(true);
        Die();
        Decline();
        string finish = PlayerHost.Show("cvs_Finish");
        Assert.Contains("lb_stage text=\"1\"", finish);
        Assert.Contains("lb_score text=\"10\"", finish);
        Assert.Contains("lb_best text=\"10\"", finish);
        Assert.Contains(PlayerHost.Log, l => l.Contains("successfully reported"));

        // Restart spends one energy and replays; a lower score keeps the best.
        PlayerHost.Send("cvs_Finish", "OnClick", 1);
        PlayerHost.Wait(4);
        Assert.Equal(8, G.TotalEnergyCount);
        Assert.Equal(GameState.Play, V.CurrentState);
        Assert.Null(PlayerHost.Find("cvs_Finish"));
        Assert.Equal(Vector3.one, PlayerHost.Find("cvs_BG").transform.Find("im_bg").localScale);
        Die();
        Decline();
        Assert.Contains("lb_best text=\"10\"", PlayerHost.Show("cvs_Finish"));
        // The finish panel refills energy too: 6.5 minutes away gives 3 points, once.
        G.TotalEnergyCount = 5;
        G.IsGrowingEnergy = true;
        G.BeginGrowingEnergyTime = DateTime.Now.AddMinutes(-6.5);
        PlayerHost.Frames(5);
        Assert.Equal(8, G.TotalEnergyCount);
        PlayerHost.Send("cvs_Finish", "OnClick", 3);
        PlayerHost.Frames(2);
        Assert.Equal("LevelScene", Application.loadedLevelName);
        Assert.Equal(0, PlayerHost.Errors);

        // The best score is saved: a new start of the program reads it back.
        PlayerHost.Start(SaveFolder, Seed);
        Assert.Equal(new[] { 10, 0, 0, 0, 0 }, GameDataManager.GameData.TheHighestScore);
    }

    [Fact]
    public void PauseFreezesResumesAndChangesTheSettings()
    {
        ToLevelSelect();
        Play();
        Press((int)PlaySceneCategory.PAUSE);
        Assert.Contains("btn_sound sprite=Textures/Pause/btn/btn_sound_on", PlayerHost.Show("cvs_Pause"));
        Vector3 wall = V.WallTop.Position;
        WallState state = V.CurrentWallState;
        PlayerHost.Wait(3);
        Assert.Equal(wall, V.WallTop.Position);
        Assert.Equal(state, V.CurrentWallState);

        foreach (int button in new[] { 2, 3, 5 }) PlayerHost.Send("cvs_Pause", "OnClick", button);
        Assert.False(G.IsSoundOpen);
        Assert.False(G.IsMusicOpen);
        Assert.False(G.IsButtonMove);
        string pause = PlayerHost.Show("cvs_Pause");
        Assert.Contains("btn_sound sprite=Textures/Pause/btn/btn_sound_off", pause);
        Assert.Contains("btn_music sprite=Textures/Pause/btn/btn_music_off", pause);
        Assert.Contains("btn_slide sprite=Textures/Pause/btn/btn_slile_on", pause);
        PlayerHost.Send("cvs_Pause", "OnClick", 4);
        Assert.True(G.IsButtonMove);

        // Restart spends energy; resume during the shine cancels it and refunds.
        PlayerHost.Send("cvs_Pause", "OnClick", 6);
        PlayerHost.Frames(3);
        Assert.Equal(8, G.TotalEnergyCount);
        PlayerHost.Send("cvs_Pause", "OnClick", 7);
        PlayerHost.Frames(3);
        Assert.Equal(9, G.TotalEnergyCount);
        Assert.NotNull(PlayerHost.Find("cvs_Pause"));

        PlayerHost.Send("cvs_Pause", "OnClick", 7);
        Assert.Null(PlayerHost.Find("cvs_Pause"));
        for (int f = 0; f < 120 && V.CurrentWallState == state; f++) PlayerHost.Frames(1);
        Assert.NotEqual(state, V.CurrentWallState);

        // The Back key pauses while playing and resumes from the pause panel.
        PlayerHost.Key(KeyCode.Escape);
        Assert.NotNull(PlayerHost.Find("cvs_Pause"));
        PlayerHost.Key(KeyCode.Escape);
        Assert.Null(PlayerHost.Find("cvs_Pause"));
        Assert.Equal(GameState.Play, V.CurrentState);

        PlayerHost.Key(KeyCode.Escape);
        PlayerHost.Send("cvs_Pause", "OnClick", 0);
        PlayerHost.Frames(2);
        Assert.Equal("LevelScene", Application.loadedLevelName);
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void PropsAreWeighedWithTheSnatchOnlyWhereThereIsARival()
    {
        ToLevelSelect(() =>
        {
            G.UnLockLevel[4] = G.IsCheckUnlockLevel[4] = true;
            for (int i = 0; i < 5; i++)
            {
                V.DifficultyData.DifficultyDataItem[0].PropsAppearPby[i] = 100;
                V.DifficultyData.DifficultyDataItem[4].PropsAppearPby[i] = 0;
                V.DifficultyData.DifficultyDataItem[4].SkyPropsAppearPby[i] = 100;
            }
        });
        // New York has no rival: its ground props are a hint or a magnet.
        Play();
        Stage(true);
        for (int f = 0; f < 300 && V.CurrentWallState != WallState.TogetherReady; f++) PlayerHost.Frames(1);
        Assert.Matches("im_props sprite=PropsBonusImages_[01]", PlayerHost.Show("go_Props"));

        // Egypt has the rival: its sky props weigh all three kinds.
        Press((int)PlaySceneCategory.PAUSE);
        PlayerHost.Send("cvs_Pause", "OnClick", 0);
        PlayerHost.Frames(2);
        for (int i = 0; i < 4; i++) Drag(-20);
        Play();
        Stage(true);
        for (int f = 0; f < 300 && V.CurrentWallState != WallState.TogetherReady; f++) PlayerHost.Frames(1);
        // The sky prop may already have reached the character and left go_Props.
        Assert.Matches("im_props sprite=PropsBonusImages_[012]", PlayerHost.Show());
        Assert.Equal(0, PlayerHost.Errors);
    }
}
