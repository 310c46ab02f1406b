/*
 * Shared constants and layout values for a 480x800 design resolution. ScreenWidthS and
 * ScreenHeightS hold the actual size and can be reassigned; the aspect properties recompute from
 * them on every read, while readonly fields built from them keep the values they had at type
 * initialization. The remaining members are tuning numbers for walls, doors, grids, bonuses,
 * prices, popup timing and per-mode arrays.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Config
{
    public const string App_ID = "YOUR_APP_ID";

    public const int ScreenWidth = 480;
    /// <summary>
    /// Starts at the design width; CurrentAspect, WidthAspect and SizeFactor read it on each
    /// access, so assigning the real width changes them at once.
    /// </summary>
    public static int ScreenWidthS = Config.ScreenWidth;
    public static float ScreenWidthR = Config.ScreenWidth;

    public const int ScreenHeight = 800;
    public static int ScreenHeightS = Config.ScreenHeight;
    public static float ScreenHeightR = Config.ScreenWidth;

    /// <summary>
    /// Equals 480/800, so at the design size CurrentAspect is 0.6 and both SizeFactor and
    /// ScaleFactor come out as 1.
    /// </summary>
    public const float NormalAspect = 0.6f;

    public static float CurrentAspect
    {
        get { return ((float)Config.ScreenWidthS) / Config.ScreenHeightS; }
    }
    public static float SizeFactor
    {
        // Example at 720x1280: aspect 0.5625, (0.5625 - 0.6) * 1.6 + 1 = 0.94.
        get { return (Config.CurrentAspect - Config.NormalAspect) * 1.6f + 1; }
    }
    public static float WidthAspect
    {
        // Design size over actual size: a 960-wide screen gives 480 / 960 = 0.5.
        get { return (float)Config.ScreenWidth / Config.ScreenWidthS; }
    }
    public static float HeightAspect
    {
        get { return (float)Config.ScreenHeight / Config.ScreenHeightS; }
    }
    public static float ScaleFactor
    {
        // Same 720x1280 example: (0.5625 - 0.6) / 0.607 + 1 ≈ 0.938, close to SizeFactor's 0.94.
        get { return (Config.CurrentAspect - Config.NormalAspect) / (0.607f) + 1; }
    }
    /// <summary>
    /// Built from the design constants, so it stays (240, 400) whatever the actual screen size.
    /// </summary>
    public static readonly Vector2 ScreenCenter = new Vector2(Config.ScreenWidth / 2f, Config.ScreenHeight / 2f);
    public static SizeType SizeType = SizeType.None;
    public static ScaleType ScaleType = ScaleType.None;
    public static bool IsCalcSize = false;
    public static bool IsCalcScale = false;

    public const int RandomMultiple = 100;
    public const int ModeCount = 5;
    public const int MagnetTotalTime = 20;

    public const int CenterLandIndex = 5;
    public const int LeftLandIndex = 3;
    public const int RightLandIndex = 7;

    public const int OffsetWallHeight = 33;

    public const int ShadowCount = 6;
    public const int MaxFallStoneCount = 10;
    public const int MinFallStoneCount = 5;
    public const int MaxDustCount = 8;
    public const int MinDustCount = 3;

    public static readonly Rect SildeRegion = new Rect(30, 190, 410, 100);

    public const int DividingLine = 580;

    public static readonly Rect MovePCCRegion = new Rect(0, 550, 480, 340);

    public static readonly Vector2 FlyCenterEndPosition = new Vector2(240, 450);
    public static readonly Vector2 FlyLeftEndPosition = new Vector2(144, 450);
    public static readonly Vector2 FlyRightEndPosition = new Vector2(336, 450);

    /// <summary>
    /// Eleven x positions, multiples of GridWidth 48 from 0 to ScreenWidth 480.
    /// </summary>
    public static readonly List<int> DoorPositionX = new List<int> { 0, 48, 96, 144, 192, 240, 288, 336, 384, 432, 480 };
    public static List<float> TouchPositionX = new List<float>();

    public static float TouchWidth = 24;

    /// <summary>
    /// Color takes 0 to 1 components, so the 0 to 255 values are divided by 255.
    /// </summary>
    public static readonly Color GreenYellow = new Color(173f / 255f, 1, 47f / 255f, 1);
    /// <summary>
    /// Color takes components from 0 to 1, so the 0 to 255 values are divided by 255.
    /// </summary>
    public static readonly Color InnerWallBorderColor = new Color(1, 254f / 255f, 220f / 255f);
    public static readonly Color OuterWallBorderColor = new Color(67f / 255f, 67f / 255f, 67f / 255f);

    /// <summary>
    /// Maps each doorway category to a number; None maps to 0.
    /// </summary>
    public static readonly Dictionary<DoorwayCategory, int> DoorDictionary = new Dictionary<DoorwayCategory, int>
    {
        {DoorwayCategory.None, 0}, {DoorwayCategory.Door60, 60}, {DoorwayCategory.Door45, 45}, {DoorwayCategory.Door40, 40}, {DoorwayCategory.Door35, 35}
    };

    /// <summary>
    /// Equals ScreenHeight, 800.
    /// </summary>
    public const int TopWallOriginalHeight = Config.ScreenHeight;
    public const int TopWallReadyHeight = 300;
    public const int TopWallStopHeight = 5;

    public const int BottomWallOriginalHeight = -500;
    public const int BottomWallStopHeight = -5;

    public const int WallHeight = Config.ScreenHeight;
    public const int WallWidth = Config.ScreenWidth;

    public const int GridCount = 11;
    public const int GridWidth = 48;
    /// <summary>
    /// Integer division: 48 / 2 = 24.
    /// </summary>
    public const int HalfWidth = Config.GridWidth / 2;
    public const int InnerBorderWidth = 4;
    public const int OuterBorderWidth = 1;
    public const int DeltaChangeCount = 16;

    public const int ScoreBonusOffsetY = 24;
    public const int HeartBonusOffsetY = 23;
    public const int PropsBonusOffsetY = 24;
    public const int PuzzlesBonusOffsetY = 23;

    /// <summary>
    /// These readonly fields read ScreenWidthS once at type initialization; at the default 480 they
    /// are (360, 50), (240, 50) and (120, 50), and later changes to ScreenWidthS do not move them.
    /// </summary>
    public static readonly Vector2 HintBonusMoveEndPosition = new Vector2(ScreenWidthS / 2f + 120, 50);
    public static readonly Vector2 MagnetBonusMoveEndPosition = new Vector2(ScreenWidthS / 2f, 50);
    public static readonly Vector2 SnatchBonusMoveEndPosition = new Vector2(ScreenWidthS / 2f - 120, 50);
    public static Vector2 HeartsBonusMoveEndPosition
    {
        // A property, so it is recomputed on each read; at the default size it gives (355, 750).
        get { return new Vector2(ScreenWidthS - 90 - 35, ScreenHeightS - 50); }
    }
    /// <summary>
    /// Readonly like the bonus positions above: fixed at (390, 690) for the default size.
    /// </summary>
    public static readonly Vector2 PizzaMoveEndPosition = new Vector2(ScreenWidthS - 90, ScreenHeightS - 110);

    /// <summary>
    /// Six positions, each about 370 further left than the one before.
    /// </summary>
    public static readonly List<int> LayerPosX = new List<int> { 0, -366, -736, -1106, -1476, -1845 };
    public const int LayerRightEndPosX = -1995;
    public const int LayerLeftEndPosX = 150;
    public const int SceneDoorOffsetY = 34;
    public const int PizzaEffectCount = 3;
    public const int ShowRatingScreen = 5;
    public const int MinRdmHeight = 10;
    public const int MaxRdmHeight = 20;
    public const int CostHeartCountPerRound = 1;
    public const int CostCoinCountPerRound = 200;
    public const int HintPriceByCoinCost = 50;
    public const int MagnetPriceByCoinCost = 30;
    public const int SnatchPriceByCoinCost = 30;
    public const int EnergyBodyPriceByCoinCost = 30;
    public const int EnergyTankPriceByCoinCost = 100;
    public const int EnergyGrowingTime = 2;
    public const int MinPupupAdGiftTime = 1;
    public const int MaxPupupAdGiftTime = 3;
    public const int PopupAdGiftPby = 30;
    public const int PopupAdGiftPbyFroce = 30;
    public const int MinPupupCouponTime = 3;
    public const int MaxPupupCouponTime = 8;
    public const int PopupCouponPby = 30;
    public const int PopupCouponPbyFroce = 30;
    public const int LevelPuzzlesCount = 9;
    public const int FullEnergyPassStageCount = 30;
    public const int FirstPlayEnergyIndex = 15;
    public const int FirstPuzzlesShowNeedTotalStage = 30;
    /// <summary>
    /// Five entries, the same count as ModeCount.
    /// </summary>
    public static readonly string[] BoardID = new string[] { "YOUR_LEADERBOARD_ID_1", "YOUR_LEADERBOARD_ID_2", "YOUR_LEADERBOARD_ID_3", "YOUR_LEADERBOARD_ID_4", "YOUR_LEADERBOARD_ID_5" };
    public const int RatingBonusHearts = 3;
    public const int RatingBonusCoins = 300;
    public const int GiftPackagePhysicalValue = 1;
    public const int GiftPackageHearts = 3;
    public const int GiftPackageHints = 3;
    public const int GiftPackageMagnets = 3;
    public const int GiftPackageSnatch = 3;
    public const int CouponTime = 30;
    public const int BonusCoinStageIndex = 30;
    public const int MaxLimitEnergyCount = 10;
    public const float ContinuousMoveTime = 0.5f;
    public const int DiffcultyDeltaForShowEffect = 20;
    public const int ShowStarShareLevelMin = 50;
    public const int ShowStarShareLevelDelta = 10;
    public const int ShowShineShareLevelMin = 3;
    /// <summary>
    /// Nine positions, matching LevelPuzzlesCount, laid out as three rows of three.
    /// </summary>
    public static readonly Vector2[] LevelPuzzlesPos
        = new Vector2[] { new Vector2(21, 19), new Vector2(104, 19), new Vector2(187, 19),
                          new Vector2(21, 75), new Vector2(104, 75), new Vector2(187, 75),
                          new Vector2(21, 158), new Vector2(104, 158), new Vector2(187, 158) };
    /// <summary>
    /// Nine origins, one for each entry of LevelPuzzlesPos.
    /// </summary>
    public static readonly Vector2[] PuzzlesOrigin =
        new Vector2[] { new Vector2(55, 45), new Vector2(55, 45), new Vector2(45, 45),
                        new Vector2(55, 68), new Vector2(55, 68), new Vector2(45, 68),
                        new Vector2(55, 70), new Vector2(55, 70), new Vector2(45, 70) };
    public const string SHARE_URL = "http://share.example/69";

    /// <summary>
    /// These three per-mode arrays have five entries each, matching ModeCount.
    /// </summary>
    public static readonly int[] WallAppearUpdateCount = new int[] { 16, 14, 12, 12, 12 };
    public static readonly int[] WallDisappearUpdateCount = new int[] { 14, 12, 10, 10, 10 };
    public static readonly int[] TogetherWallShakeTotalCount = new int[] { 4, 4, 3, 3, 3 };
    
    public const int DOODLE_HALF_HANG_TIME = 600;
    public const int DOODLE_JUMP_HEIGHT = 60;
}
