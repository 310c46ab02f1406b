// Scene names, parsed from Application.loadedLevelName. CartScene comes first so that the default
// value is not SplashScene (AudioManager starts the splash music on SplashScene).
public enum SceneCategory
{
    CartScene,
    CouponScene,
    FinishScene,
    GiftScene,
    HelpScene,
    LevelScene,
    LoadingScene,
    MenuScene,
    MissionScene,
    PauseScene,
    PlayScene,
    QuitScene,
    RatingScene,
    SaveMeScene,
    SettingScene,
    ShopScene,
    SplashScene,
    UnlockScene
}

// The five cities, cast to and from VB.CityIndex.
public enum CityCategory
{
    NewYork = 0,
    Paris = 1,
    Beijing = 2,
    India = 3,
    Egypt = 4
}

// States of the play screen's state machine.
public enum GameState
{
    Ready,
    Play,
    Restart,
    ChangeScene,
    Pause,
    SaveMe,
    Revive,
    FallHair,
    Mission,
    Finish
}

// States of the falling wall.
public enum WallState
{
    None,
    TopShake,
    TopFall,
    TogetherShake,
    TogetherOpen,
    TogetherContract,
    TogetherReady,
    CharaterDead,
    CharaterHair,
    StopFall
}

// Poses and moves of the player and NPC characters.
public enum CharacterState
{
    None,
    Up,
    Fly,
    Down,
    Stand,
    Lie,
    Roll,
    Crouch,
    Shake,
    Dead,
    Move,
    UpJump,
    DownJump,
    UpWalk,
    DownWalk
}

// Effect shown on the wall.
public enum EffectType
{
    None,
    Electric,
    Shine,
    Star
}

// Character Animator triggers, named as the triggers; None is skipped when they are reset.
public enum TriggerState
{
    None,
    IsFly,
    IsFlyUp,
    IsFlyDown,
    IsStand,
    IsLie,
    IsLieSweat,
    IsRoll,
    IsRollSweat,
    IsCrouch,
    IsCrouchSweat,
    IsShake,
    IsMove,
    IsUpJump,
    IsDownJump,
    IsUpWalk,
    IsDownWalk
}

// Doorway kinds of a wall; 1 to 4 are cast from the random door category.
public enum DoorwayCategory
{
    None = 0,
    Door60 = 1,
    Door45 = 2,
    Door40 = 3,
    Door35 = 4
}

// Result of the restart check.
public enum RestartType
{
    None = 0,
    CanRestart,
    NeedEnergy
}

// Cart pages. PlayScene uses the upper-case names: ENERGY is the hint page (a hint shortage is
// sent as ENERGY and mapped back to HINT), and none of them is 0, the "no request" value.
public enum GoodCategory
{
    Energy = 0,
    Coin = 1,
    Hint = 2,
    Magnet = 3,
    Snatch = 4,
    COIN = Coin,
    ENERGY = Hint,
    MAGNET = Magnet,
    SNATCH = Snatch
}

// Which side AdaptiveHelper calculates to fit the screen.
public enum SizeType
{
    None,
    CalcWidth,
    CalcHeight
}

// Which side CanvasHelper calculates to fit the screen.
public enum ScaleType
{
    None,
    CalcWidth,
    CalcHeight
}

// Mission goals, parsed by name from the mission XML.
public enum MissionType
{
    PassLevel,
    RollDown,
    SaveMe,
    TotalHeart,
    GetHeart,
    HighScore,
    PassCount,
    UseHint,
    UseMagnet,
    UseMagnetTotal,
    UseHintTotal,
    UseSnatchTotal,
    SaveMeTotal
}

// Mission rewards, parsed by name from the mission XML.
public enum BonusType
{
    Heart,
    Unlock,
    AddProbability,
    RefreshProportion,
    Hint,
    Magnet,
    Snatch
}

// Which offer the save-me popup shows.
public enum SaveState
{
    HeartSave,
    CoinSave
}

// Purchase step of the cart.
public enum BuyState
{
    Fall,
    BuyProps,
    BuyCoins
}

// Show animation of the rating popup.
public enum RatingState
{
    Showing,
    ShowComplete
}

// Steps of the results tally.
public enum FinishState
{
    None,
    StageShow,
    ScoreShow,
    BonusShow,
    ScoreAdd,
    BestShow,
    HighScore
}

// Which UI component a SpriteBase drives.
public enum UIType
{
    None = 0,
    Image,
    Text
}

// Folders under Resources/Textures.
public enum ResoureFolder
{
    Help,
    Level,
    Play,
    Setting
}

// Sub-folders of a texture folder.
public enum FolderType
{
    bg,
    btn,
    Effect,
    Tips
}

// Indexes of GameHelper.GetText.
public enum IndividualCategory
{
    Button_Purchase = 2,
    Gift_PurchaseSuccessfully = 7
}

// Buttons of the menus and pop-ups.
public enum MenuCategory
{
    CLOSE = 0,
    NO = 1
}

// Buttons of the results screen.
public enum FinishSceneCategory
{
    HOME = 3
}

// Buttons of the pause screen.
public enum PauseSceneCategory
{
    YES = 7
}

// Buttons and input actions of the play screen; HAND_VIOLENCE to ENERGY are the power-up buttons.
public enum PlaySceneCategory
{
    NO = 0,
    PAUSE,
    SHOP,
    LEFT,
    RIGHT,
    HAND_VIOLENCE,
    MAGNET,
    HINT,
    ENERGY,
    FALL_HORIZONTAL,
    MOVE_PCC,
    FALL_VERTICAL,
    MOVE_PCC_VERTICAL,
    CLOSE,
    PRIVACY_POLICY,
    TERMS_OF_SERVICE,
    LEADERBOARD,
    HOME
}
