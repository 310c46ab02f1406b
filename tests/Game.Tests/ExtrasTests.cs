using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Round;

/// <summary>
/// Play extras: power-ups, pick-ups, the first-play tutorial, puzzles and the city unlock,
/// driven as the player does.
/// </summary>
public class ExtrasTests : GameFixture
{
    // A private field of the wall manager: the pick-up sprites and the columns they sit in.
    static T WallField<T>(string name)
    {
        return (T)typeof(WallManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(W);
    }

    // A drag (slide mode) or swipe on the play screen: two touches dx, dy apart.
    static void Swipe(int button, float dx, float dy)
    {
        PlayerHost.Mouse(240, 400);
        PlayerHost.Send("cvs_Play", "OnClick", button);
        PlayerHost.Frames(1);
        PlayerHost.Mouse(240 + dx, 400 + dy);
        PlayerHost.Send("cvs_Play", "OnClick", button);
        PlayerHost.Release();
        PlayerHost.Frames(3);
    }

    // Plays stages, each time walking over the ground pick-up `sprite` (at column field `column`)
    // when one is shown, then into the safe door; stops once `got` holds.
    static void Collect(string sprite, string column, Func<bool> got)
    {
        for (int s = 0; s < 40 && !got(); s++)
        {
            Ready();
            int c = WallField<int>(column);
            if (WallField<SpriteBase>(sprite).Visible && c > 0)
            {
                WalkTo(c);
                PlayerHost.Frames(20);
            }
            WalkTo(W.FindTheBestDoor());
            EndStage();
        }
        Assert.True(got());
    }

    [Fact]
    public void FirstPlayTipsRunInOrderAndAreSwitchedOff()
    {
        PlayerHost.Wait(3.5f);
        PlayerHost.Send("cvs_Menu", "OnClick", 4);
        PlayerHost.Frames(2);
        Play();
        Assert.Contains("giftbox", PlayerHost.Show("go_tips"));
        Assert.Equal(TipsState.Giftbox, V.TipsManager.TipsState);
        PlayerHost.Wait(3);
        Assert.Equal(TipsState.Slide, V.TipsManager.TipsState);
        // The first drag switches to the buttons and shows their tip.
        Swipe((int)PlaySceneCategory.FALL_HORIZONTAL, 30, 0);
        Assert.Equal(TipsState.Button, V.TipsManager.TipsState);
        Assert.True(G.IsButtonMove);
        Press(RIGHT);
        Assert.Equal(TipsState.Door, V.TipsManager.TipsState);
        WalkTo(V.FirstStageDoorIndex);
        PlayerHost.Wait(2);
        Assert.Equal(TipsState.WallFall, V.TipsManager.TipsState);
        Assert.Equal(WallState.TogetherReady, V.CurrentWallState);
        // Swiping down lets the wall fall; the dodge ends the first tip.
        Swipe((int)PlaySceneCategory.FALL_VERTICAL, 0, -50);
        EndStage();
        Assert.Equal(1, V.TotalStagePerRound);
        Assert.False(G.IsFirstPlayShowTips);
        Assert.Equal(TipsState.Nice, V.TipsManager.TipsState);
        // Stage 1: the hand points at the best door.
        Ready();
        PlayerHost.Frames(2);
        Assert.False(G.IsSecondPlayShowTips);
        WalkTo(W.FindTheBestDoor());
        EndStage();
        // Stage 2: the magnet tip pauses the round until the magnet is used.
        Ready();
        PlayerHost.Frames(2);
        Assert.Equal(TipsState.Magnet, V.TipsManager.TipsState);
        Assert.Equal(GameState.Pause, V.CurrentState);
        int magnets = G.TotalMagnetCount;
        Press((int)PlaySceneCategory.MAGNET);
        Assert.Equal(GameState.Play, V.CurrentState);
        Assert.Equal(magnets - 1, G.TotalMagnetCount);
        Assert.Equal(TipsState.JustHand, V.TipsManager.TipsState);
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void HintMovesIntoTheBestDoorAndNoneLeftOpensTheCart()
    {
        ToLevelSelect();
        Play();
        Ready();
        int best = W.FindTheBestDoor();
        WalkTo(best == 1 ? 2 : 1);
        Press((int)PlaySceneCategory.HINT);
        Assert.Equal(best, Column);
        Assert.Equal(4, G.TotalHintCount);
        Assert.Contains("lb_amount text=\"4\"", PlayerHost.Show("btn_hint"));
        EndStage();
        Assert.Equal(1, V.TotalStagePerRound);
        Assert.Equal(GameState.Play, V.CurrentState);

        // With none left, each power-up opens the cart on its own page.
        G.TotalHintCount = G.TotalMagnetCount = 0;
        G.TotalCoinCount = 50;
        foreach (var (button, page) in new[] { (PlaySceneCategory.HINT, GoodCategory.Hint),
            (PlaySceneCategory.MAGNET, GoodCategory.Magnet), (PlaySceneCategory.ENERGY, GoodCategory.Coin) })
        {
            Press((int)button);
            Assert.NotNull(PlayerHost.Find("cvs_Cart"));
            Assert.Equal(page, V.CartCategory);
            PlayerHost.Key(KeyCode.Escape);
            PlayerHost.Send("cvs_Cart", "LayerChange", 2);
            PlayerHost.Frames(2);
            Assert.Null(PlayerHost.Find("cvs_Cart"));
        }
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void MagnetRunsTwentySeconds()
    {
        ToLevelSelect();
        Play();
        // Pressed while the walls close over a heart: the heart counts once, not again when
        // the walls are ready.
        for (int s = 0; s < 30; s++)
        {
            Stage(true);
            for (int f = 0; f < 200 && V.CurrentWallState != WallState.TogetherContract; f++) PlayerHost.Frames(1);
            PlayerHost.Frames(1);
            if (WallField<SpriteBase>("us_HeartsBonus").Visible) break;
        }
        Press((int)PlaySceneCategory.MAGNET);
        Assert.Equal(4, G.TotalMagnetCount);
        Assert.True(V.IsMagnetRunning);
        Assert.Contains("im_time_pgs", PlayerHost.Show("btn_magnet"));
        // A second magnet while one runs is refused.
        Press((int)PlaySceneCategory.MAGNET);
        Assert.Equal(4, G.TotalMagnetCount);
        Ready();
        PlayerHost.Frames(30);
        Assert.Equal(5 + V.DifficultyDataItem.HeartValue, G.TotalHeartCount);
        for (int s = 0; s < 10 && V.IsMagnetRunning; s++)
        {
            Ready();
            WalkTo(W.FindTheBestDoor());
            EndStage();
        }
        Assert.False(V.IsMagnetRunning);
        Assert.DoesNotContain("im_time_pgs", PlayerHost.Show("btn_magnet"));
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void AHeartPickedUpCountsDoubleHeartsAndAPuzzlePieceIsCounted()
    {
        ToLevelSelect(() => G.DoubleHearts = 2);
        Play();
        int value = V.DifficultyDataItem.HeartValue;
        Collect("us_HeartsBonus", "HeartsBonusPositionIndex", () => G.TotalHeartCount > 5);
        Assert.Equal(5 + 2 * value, G.TotalHeartCount);
        Assert.Contains("lb_amount text=\"" + (5 + 2 * value) + "\"", PlayerHost.Show("btn_hearts"));
        Collect("us_Puzzles", "PizzaPositionIndex", () => V.CurrentSavePuzzlesCount > 0);
        PlayerHost.Frames(20);
        Assert.Contains("lb_amount text=\"" + V.CurrentSavePuzzlesCount + "/9\"", PlayerHost.Show("im_puzzles"));
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void APizzaComesOnTheSecondAndThirdWallsAndNoneForTheTipAfterThirtyStages()
    {
        ToLevelSelect();
        Play();
        for (int s = 0; s < 5; s++)
        {
            Ready();
            Assert.Equal(s == 1 || s == 2, WallField<SpriteBase>("us_Puzzles").Visible);
            WalkTo(W.FindTheBestDoor());
            EndStage();
            if (s == 2) { G.IsFirstShowPuzzlesTips = true; G.TotalPassStageCount = 30; }
        }
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void TheNinthPieceUnlocksParisAndTheStripEndsOnItUnlocked()
    {
        ToLevelSelect(() => { G.LevelPuzzlesIndex[0] = 8; G.TotalHeartCount = 20; });
        Play();
        Collect("us_Puzzles", "PizzaPositionIndex", () => V.CurrentSavePuzzlesCount > 0);
        // Die and decline the revive: the ninth piece is kept, unlocks Paris and ends the round.
        Round.Die();
        PlayerHost.Send("cvs_Saveme", "OnClick", 0);
        PlayerHost.Wait(2.5f);
        Assert.True(G.UnLockLevel[1]);
        Assert.Equal(9, G.LevelPuzzlesIndex[0]);
        PlayerHost.Mouse(240, 400);
        PlayerHost.Send("cvs_Play", "OnClick", (int)PlaySceneCategory.MOVE_PCC);
        PlayerHost.Release();
        PlayerHost.Wait(3);
        Assert.NotNull(PlayerHost.Find("cvs_Finish"));
        Assert.Contains("lb_desc text=\"You have unlocked the Romantic Paris scene!\"", PlayerHost.Show("cvs_Unlock"));
        Assert.True(V.IsPopScene[SceneCategory.UnlockScene]);
        PlayerHost.Key(KeyCode.Escape);
        PlayerHost.Frames(1);
        Assert.Null(PlayerHost.Find("cvs_Unlock"));
        Assert.False(V.IsPopScene[SceneCategory.UnlockScene]);

        // The level strip shows Paris's pieces behind the popup; closing it (Back) slides to Paris,
        // shown unlocked.
        PlayerHost.Send("cvs_Finish", "OnClick", 3);
        PlayerHost.Frames(2);
        Assert.Equal("LevelScene", Application.loadedLevelName);
        Assert.Contains("puzzles_8", PlayerHost.Show("btn_paris"));
        PlayerHost.Key(KeyCode.Escape);
        PlayerHost.Wait(1);
        Assert.Equal("LevelScene", Application.loadedLevelName);
        Assert.False(V.IsPopScene[SceneCategory.UnlockScene]);
        Assert.Equal(Config.LayerPosX[1], GameObject.Find("go_level").GetComponent<RectTransform>().anchoredPosition.x);
        string paris = PlayerHost.Show("btn_paris");
        Assert.Contains("im_on", paris);
        Assert.DoesNotContain("puzzles_", paris);
        Assert.Contains("IsUnlock", paris);
        Assert.Equal(0, PlayerHost.Errors);
    }

    // Egypt, with a rival that always comes, chases the door at once and is always driven out.
    static void ToEgyptWithARival()
    {
        ToLevelSelect(() =>
        {
            G.UnLockLevel[4] = G.IsCheckUnlockLevel[4] = true;
            V.CityIndex = 4;
            var d = V.DifficultyData.DifficultyDataItem[4];
            for (int i = 0; i < 5; i++) { d.NPCAppearPby[i] = 100; d.NPCWaitTimeInDoor[i] = 0; d.NPCSmartPby[i] = 100; d.NPCDrivenOutPby[i] = 100; }
        });
        Play();
    }

    static int RivalColumn { get { return ColumnAt(V.NPCScript.Position.x); } }

    [Fact]
    public void TheRivalFliesInAndChasesTheDoorAndTheSnatchTakesIt()
    {
        ToEgyptWithARival();
        Assert.Contains("lb_amount text=\"5\"", PlayerHost.Show("btn_violence"));
        Round.Stage(true);
        // No rival on the first wall; from the next one it flies in from a side end, then lands.
        for (int f = 0; f < 60 && V.CurrentNPCState != CharacterState.Fly; f++) PlayerHost.Frames(1);
        Assert.True(V.NPCScript.Visible);
        Assert.Equal(450, V.NPCScript.Position.y);
        Assert.Contains(V.NPCScript.Position.x, new[] { 144f, 336f });
        // On a wall with one door, the (smart, red) rival runs into it.
        int door = -1;
        for (int s = 0; s < 10 && door < 0; s++)
        {
            Ready();
            int one = V.WallDoorways.Count(d => d != DoorwayCategory.None) == 1 ? V.WallDoorways.FindIndex(d => d != DoorwayCategory.None) : -1;
            for (int f = 0; f < 60 && one >= 0 && !(RivalColumn == one && V.CurrentNPCState == CharacterState.Shake); f++) PlayerHost.Frames(1);
            if (one >= 0 && RivalColumn == one) door = one;
            else { WalkTo(W.FindTheBestDoor()); EndStage(); }
        }
        Assert.True(door > 0);
        Assert.Equal(Color.red, V.NPCScript.TintColor);
        // Beside it, the snatch takes the door; the rival, pushed out, falls with the wall.
        int stage = V.TotalStagePerRound;
        WalkTo(Column < door ? door - 1 : door + 1);
        Press((int)PlaySceneCategory.HAND_VIOLENCE);
        Assert.Equal(door, Column);
        Assert.Equal(4, G.TotalSnatchCount);
        Assert.Contains("lb_amount text=\"4\"", PlayerHost.Show("btn_violence"));
        EndStage();
        Assert.Equal(stage + 1, V.TotalStagePerRound);
        Assert.False(V.NPCScript.Visible);
        // With none left, the snatch opens the cart on its page.
        G.TotalSnatchCount = 0;
        Press((int)PlaySceneCategory.HAND_VIOLENCE);
        Assert.Equal(GoodCategory.SNATCH, V.CartCategory);
        Assert.NotNull(PlayerHost.Find("cvs_Cart"));
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void EnergyBuysTapModeWithItsTankCountdownAndHurryUp()
    {
        ToLevelSelect(() => G.TotalCoinCount = 150);
        Play();
        Ready();
        PlayerHost.Log.Clear();
        Press((int)PlaySceneCategory.ENERGY);
        Assert.Equal(50, G.TotalCoinCount);
        Assert.True(G.IsTapMovePCC);
        Assert.Contains("Sound: au_addenergy", PlayerHost.Log);
        Assert.Contains("Sound: au_shine", PlayerHost.Log);
        Assert.Contains("ShineBase(Clone)", PlayerHost.Show());
        string banner = PlayerHost.Show("im_energy_bg");
        Assert.Contains("lb_tap_time text=\"01:59\"", banner);
        Assert.True(V.IsEnergyValid);
        // One running at a time: a second press costs nothing.
        Press((int)PlaySceneCategory.ENERGY);
        Assert.Equal(50, G.TotalCoinCount);
        // Ten seconds before the end the hurry-up sound plays; then tap mode ends.
        G.BeginTapTime = DateTime.Now.AddMinutes(-2).AddSeconds(9);
        PlayerHost.Frames(2);
        Assert.Contains("Sound: au_hurryup", PlayerHost.Log);
        Assert.Contains("lb_tap_time text=\"00:08\"", PlayerHost.Show("im_energy_bg"));
        G.BeginTapTime = DateTime.Now.AddMinutes(-3);
        PlayerHost.Frames(2);
        Assert.False(G.IsTapMovePCC);
        Assert.False(V.IsEnergyValid);
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void ASceneDoorStopsTheWallFadesTheCharacterAndGoesOnInAnotherCity()
    {
        ToLevelSelect(() =>
        {
            var d = V.DifficultyData.DifficultyDataItem[0];
            for (int i = 0; i < 5; i++) { d.SceneDoorAppearPby[i] = 100; d.SceneAssignPby[i] = i == 2 ? 100 : 0; }
            d.SceneAssignPby[0] = 100;      // New York's own weight never counts
        });
        Play();
        Round.Stage(true);
        // The next wall brings a scene door; the character walks (or lands) into it, a step at a
        // time until the wall stops.
        for (int f = 0; f < 200 && !WallField<SpriteBase>("us_SceneDoor").Visible; f++) PlayerHost.Frames(1);
        int stage = V.TotalStagePerRound, door = WallField<int>("SceneDoorPositionIndex");
        for (int f = 0; f < 200 && V.CurrentWallState != WallState.StopFall; f++)
            if (V.CurrentPCCState == CharacterState.Shake && Column != door) Press(Column < door ? RIGHT : LEFT); else PlayerHost.Frames(1);
        Assert.Equal(WallState.StopFall, V.CurrentWallState);
        Assert.Contains("Sound: au_getdoor", PlayerHost.Log);
        PlayerHost.Frames(2);
        Assert.True(V.PCCScript.Opacity < 1f);
        for (int f = 0; f < 60 && V.CurrentState != GameState.ChangeScene; f++) PlayerHost.Frames(1);
        Assert.Equal(GameState.ChangeScene, V.CurrentState);
        PlayerHost.Frames(2);
        Assert.Contains("im_shine", PlayerHost.Show("cvs_UI"));
        for (int f = 0; f < 200 && V.CurrentState != GameState.Play; f++) PlayerHost.Frames(1);
        Assert.Contains("sprite=Textures/Play/Beijing/bg", PlayerHost.Show());
        Assert.Contains("audio=au_Beijing (playing)", PlayerHost.Show("AudioManager"));
        Assert.Equal(1f, V.PCCScript.Opacity);
        Round.Stage(true);
        Assert.Equal(stage + 1, V.TotalStagePerRound);
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void ANewBestShowsTheStarsAndEveryTwentiethWallTheElectricBanner()
    {
        ToLevelSelect();
        Play();
        PlayerHost.Log.Clear();
        Round.Stage(true);
        // The first wall past the best (0 on a new save): the stars and the new-record banner.
        PlayerHost.Frames(2);
        string screen = PlayerHost.Show();
        Assert.Contains("LeftStar(Clone)", screen);
        Assert.Matches(@"EffectTips\(Clone\) animator\[IsDown=True\] sprite=Textures/Play/Effect/[^/]+/newrecord", screen);
        Assert.Contains("Sound: au_star", PlayerHost.Log);
        V.TotalStagePerRound = 19;
        Round.Stage(true);
        PlayerHost.Frames(6);
        screen = PlayerHost.Show();
        Assert.Matches(@"EffectTips\(Clone\) animator\[IsDown=True\] sprite=Textures/Play/Effect/[^/]+/speedup", screen);
        Assert.Contains("IsElectric", screen);
        Assert.Contains("Sound: au_electric", PlayerHost.Log);
        // The shake ends after about two seconds, with the walls back in place.
        PlayerHost.Wait(2.5f);
        Assert.Equal(EffectType.None, V.CurrentEffectType);
        Assert.Equal(0, V.WallTop.Position.x);
        Assert.Equal(0, PlayerHost.Errors);
    }

    [Fact]
    public void DecliningTheReviveOffersToKeepThePiecesForCoins()
    {
        ToLevelSelect(() => { G.LevelPuzzlesIndex[0] = 7; G.TotalCoinCount = 300; });
        Play();
        Collect("us_Puzzles", "PizzaPositionIndex", () => V.CurrentSavePuzzlesCount > 0);
        Round.Die();
        // Short of nine, declining the hearts offers the pieces for coins; paying keeps them.
        PlayerHost.Send("cvs_Saveme", "OnClick", 0);
        PlayerHost.Frames(2);
        Assert.NotNull(PlayerHost.Find("go_savecoin"));
        Assert.Equal(7, G.LevelPuzzlesIndex[0]);
        PlayerHost.Send("cvs_Saveme", "OnClick", 2);
        Assert.Equal(100, G.TotalCoinCount);
        Assert.Equal(8, G.LevelPuzzlesIndex[0]);
        Assert.False(G.UnLockLevel[1]);
        Assert.Equal(0, PlayerHost.Errors);
    }
}
