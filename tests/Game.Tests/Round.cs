using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A round of play as the player drives it, shared by the tests that need a real round's end.
/// </summary>
static class Round
{
    internal const int LEFT = (int)PlaySceneCategory.LEFT, RIGHT = (int)PlaySceneCategory.RIGHT;

    internal static GameData G { get { return GameDataManager.GameData; } }
    internal static VB V { get { return VB.Init; } }
    internal static WallManager W { get { return PlayerHost.Find("cvs_Play").GetComponent<WallManager>(); } }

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

    // The door column a character stands in (-1 between columns).
    internal static int ColumnAt(float x) { return Config.DoorPositionX.FindIndex(d => Math.Abs(d - x) < 5); }

    internal static int Column { get { return ColumnAt(V.PCCScript.Position.x); } }

    internal static void WalkTo(int column)
    {
        for (int k = 0; k < 12 && Column != column; k++) Press(Column < column ? RIGHT : LEFT);
    }

    // Runs until the walls are ready and the character shakes: the time to pick a door.
    internal static void Ready()
    {
        for (int f = 0; f < 900 && !(V.CurrentWallState == WallState.TogetherReady && V.CurrentPCCState == CharacterState.Shake); f++)
            PlayerHost.Frames(1);
    }

    // Runs until the wall has fallen (the stage count moves on, or the round stops playing).
    internal static void EndStage()
    {
        int stage = V.TotalStagePerRound;
        for (int f = 0; f < 900 && V.TotalStagePerRound == stage && V.CurrentState == GameState.Play; f++) PlayerHost.Frames(1);
    }

    // Plays one wall: once the walls are ready, walks the character with LEFT/RIGHT into the safe
    // door (or, to die, to a column with no door; or takes a hint), then runs until it has fallen.
    internal static void Stage(bool dodge, bool hint = false)
    {
        Ready();
        if (hint) Press((int)PlaySceneCategory.HINT);
        else if (dodge) WalkTo(W.FindTheBestDoor());
        else WalkTo(Enumerable.Range(2, 7).First(c => V.WallDoorways[c - 1] == DoorwayCategory.None
            && V.WallDoorways[c] == DoorwayCategory.None && V.WallDoorways[c + 1] == DoorwayCategory.None));
        EndStage();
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
