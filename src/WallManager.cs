/*
 * Runs the play field's two closing walls and everything that rides on them. A per-frame state
 * machine moves the walls through shake, fall, joint shake, open, contract and ready phases, and
 * each contraction rebuilds the doorway layout and the hearts, props, score pieces, pizza pieces
 * and scene door. Start caches scene objects, registers the top and bottom wall data on the shared
 * VB.Init object and builds the first layout. Nothing in this class calls MyUpdate, so another
 * script must run it each frame; ChangeState builds the movement objects each phase needs. Wall
 * heights, doorway kinds and the wall state reach other scripts through VB.Init, and persistent
 * counters are written to GameDataManager.GameData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 墙壁管理器
/// </summary>
public class WallManager : MonoBehaviour
{
    /// <summary>
    /// 分数图集
    /// </summary>
    public Sprite[] ScoreBonusImages;
    /// <summary>
    /// 拍子图集
    /// </summary>
    public Sprite[] PropsBonusImages;
    /// <summary>
    /// 披萨图集
    /// </summary>
    public Sprite[] PuzzlesImages { get; set; }
    /// <summary>
    /// Prefabs that ProduceSkyScoreBonus clones for each sky score piece: one for the moving icon
    /// and one for its "+value" label. Both clones are parented under go_Props and destroyed when
    /// their pop effect ends or when the walls open.
    /// </summary>
    public SpriteBase im_score_bonus;
    public SpriteBase lb_score_bonus;
    /// <summary>
    /// Prefab that ChangeEffect clones thirty times for the shine effect; the clones go under
    /// go_effect, so Restart removes them.
    /// </summary>
    public ShineBase ShineBase;
    /// <summary>
    /// Rubble particle prefabs. ChangeBgWall swaps the material on these prefab references to match
    /// the city, so later clones use it. FallStone is cloned when the top wall starts to shake, and
    /// LeftStone and RightStone on alternate ticks of the electric effect.
    /// </summary>
    public StoneBase FallStone;
    public StoneBase LeftStone;
    public StoneBase RightStone;

    /// <summary>
    /// EffectTips is cloned by the electric and star effects. The star prefabs are cloned five at a
    /// time by ChangeEffect, and EnergyStar clones go under the energy banner, where Restart clears
    /// them.
    /// </summary>
    public EffectTipsBase EffectTips;
    public EffectStarBase LeftStar;
    public EffectStarBase RightStar;
    public EffectStarBase EnergyStar;

    /// <summary>
    /// Clips played through AudioManager. au_hurryup is started as a coroutine with a count of
    /// three when ten seconds of tap time remain; the others are played as one-shots.
    /// </summary>
    public AudioClip au_wallshake;
    public AudioClip au_getheart;
    public AudioClip au_getscore;
    public AudioClip au_getpizza;
    public AudioClip au_getdoor;
    public AudioClip au_hurryup;
    public AudioClip au_addenergy;
    public AudioClip au_electric;
    public AudioClip au_shine;
    public AudioClip au_star;


    /// <summary>
    /// Canvas roots found by name in Start. Every later lookup in Start searches under them, so the
    /// scene must contain objects with these exact names and child paths.
    /// </summary>
    private Transform cvs_BG;
    private Transform cvs_Main;
    private Transform cvs_UI;
    /// <summary>
    /// go_Props sits under the bottom wall, so bonus sprites parented there move with it. A
    /// collected item is reparented to go_front while it flies to the banner, then put back under
    /// go_Props.
    /// </summary>
    private Transform go_WallTop;
    private Transform go_WallBottom;
    private Transform go_Props;
    private Transform go_back;
    private Transform go_front;
    /// <summary>
    /// Effect layers whose children Restart destroys. go_effect also carries the Animator that the
    /// electric effect triggers.
    /// </summary>
    private Transform go_effect;
    private Transform go_effect_energy;
    /// <summary>
    /// 上墙高度列表
    /// </summary>
    private List<int> TopHeight;
    /// <summary>
    /// 下墙高度列表
    /// </summary>
    private List<int> BottomHeight;
    /// <summary>
    /// 上墙门长度比
    /// </summary>
    private List<float> TopAspect;
    /// <summary>
    /// 下墙门长度比
    /// </summary>
    private List<float> BottomAspect;
    /// <summary>
    /// 门类型列表
    /// </summary>
    private List<DoorwayCategory> Doorways;
    /// <summary>
    /// 红心图片
    /// </summary>
    private SpriteBase us_HeartsBonus;
    /// <summary>
    /// 得分图片
    /// </summary>
    private SpriteBase us_ScoreBonus;
    /// <summary>
    /// 道具图片
    /// </summary>
    private SpriteBase us_PropsBonus;
    /// <summary>
    /// 披萨图片
    /// </summary>
    private SpriteBase us_Puzzles;
    /// <summary>
    /// 场景门图片
    /// </summary>
    private SpriteBase us_SceneDoor;
    /// <summary>
    /// 得分文字
    /// </summary>
    private SpriteBase lb_ScoreBonusValue;
    /// <summary>
    /// 披萨提示
    /// </summary>
    private SpriteBase lb_Puzzles_Tips;
    /// <summary>
    /// 披萨文字
    /// </summary>
    private SpriteBase lb_Puzzles_Txt;
    /// <summary>
    /// 网格线
    /// </summary>
    private SpriteBase lb_GridLine;
    /// <summary>
    /// 网格按压线
    /// </summary>
    private SpriteBase lb_GridLinePress;
    /// <summary>
    /// 能量提示
    /// </summary>
    private SpriteBase lb_Energy_Tips;
    /// <summary>
    /// 能量消息
    /// </summary>
    private SpriteBase lb_Energy_Msg;
    /// <summary>
    /// 剩余时间
    /// </summary>
    private SpriteBase lb_LastTapTime;
    /// <summary>
    /// 电量遮罩
    /// </summary>
    private SpriteBase lb_Energy_Mask;
    /// <summary>
    /// 电量隔板
    /// </summary>
    private SpriteBase lb_Energy_Pgs;
    /// <summary>
    /// 墙壁左侧上部
    /// </summary>
    private SpriteBase WallLeftTop;
    /// <summary>
    /// 墙壁左侧下部
    /// </summary>
    private SpriteBase WallLeftBottom;
    /// <summary>
    /// 墙壁右侧上部
    /// </summary>
    private SpriteBase WallRightTop;
    /// <summary>
    /// 墙壁右侧下部
    /// </summary>
    private SpriteBase WallRightBottom;
    /// <summary>
    /// 背景
    /// </summary>
    private SpriteBase im_Bg;
    /// <summary>
    /// 主角头发的脚本
    /// </summary>
    private CharacterHair lb_Hair;
    /// <summary>
    /// 角色控制器脚本
    /// </summary>
    private CharacterManager Character;
    /// <summary>
    /// 难度数据项
    /// </summary>
    private DifficultyDataItem DifficultyDataItem;
    /// <summary>
    /// 上墙抖动移动
    /// </summary>
    private UniformlyLinearMove TopWallShake;
    /// <summary>
    /// 一起抖动移动
    /// </summary>
    private UniformlyLinearMove TogetherWallShake;
    /// <summary>
    /// 上墙合并加速移动
    /// </summary>
    private UniformlyAcceleratedLinearMove TopWallToMerger;
    /// <summary>
    /// 上墙准备匀速加速移动
    /// </summary>
    private UniformlyAcceleratedLinearMove TopWallToReady;
    /// <summary>
    /// 上墙消失加速移动
    /// </summary>
    private UniformlyAcceleratedLinearMove TopWallToDisappear;
    /// <summary>
    /// 下墙消失加速移动
    /// </summary>
    private UniformlyAcceleratedLinearMove BottomWallToDisappear;
    /// <summary>
    /// 下墙准备匀速减速移动
    /// </summary>
    private UniformlyAcceleratedLinearMove BottomWallToReady;
    /// <summary>
    /// 手从上加速移动到下加速移动（一直移动）
    /// </summary>
    private UniformlyAcceleratedLinearMove HandAccelerateMove;
    /// <summary>
    /// 按压线渐变透明
    /// </summary>
    private UniformlyChangeFloat UniformlyPressLineOpacityFloat;
    /// <summary>
    /// 网格线渐变透明
    /// </summary>
    private UniformlyChangeFloat UniformlyGridLineOpacityFloat;
    /// <summary>
    /// 改变状态延时
    /// </summary>
    private float DelayTimeChangeState;
    /// <summary>
    /// 播放音效否
    /// </summary>
    private bool IsPlaySound;
    /// <summary>
    /// 生产门否
    /// </summary>
    private bool IsProduceDoor;
    /// <summary>
    /// 第一次改变背景的透明度
    /// </summary>
    private bool IsFirstChangeBgOpacity;
    /// <summary>
    /// 第一次改变能量罐
    /// </summary>
    private bool IsFirstChangeEnergyTank;
    /// <summary>
    /// 红心的索引
    /// </summary>
    private int HeartsBonusPositionIndex;
    /// <summary>
    /// 道具的索引
    /// </summary>
    private int PropsBonusPositionIndex;
    /// <summary>
    /// 得分的索引
    /// </summary>
    private int ScoreBonusPositionIndex;
    /// <summary>
    /// 披萨的索引
    /// </summary>
    private int PizzaPositionIndex;
    /// <summary>
    /// 场景门的索引
    /// </summary>
    private int SceneDoorPositionIndex;
    /// <summary>
    /// 能拿到红心否
    /// </summary>
    private bool IsGetHeartsBonus;
    /// <summary>
    /// 能拿到道具否
    /// </summary>
    private bool IsGetPropsBonus;
    /// <summary>
    /// 能拿到分数否
    /// </summary>
    private bool IsGetScoreBonus;
    /// <summary>
    /// 能拿到披萨否
    /// </summary>
    private bool IsGetPizza;
    /// <summary>
    /// 能拿到场景门否
    /// </summary>
    private bool IsGetSceneDoor;
    /// <summary>
    /// 场景门停留阶段（地图上）
    /// </summary>
    private int SceneDoorStayStage;
    /// <summary>
    /// 当前场景门停留阶段（游戏中）
    /// </summary>
    private int CurrentSceneDoorStayStage;
    /// <summary>
    /// 是否播放红心增加效果
    /// </summary>
    private bool IsStartHeartBonusEffect;
    /// <summary>
    /// 是否播放道具增加效果
    /// </summary>
    private bool IsStartPropsBonusEffect;
    /// <summary>
    /// 是否播放分数增加效果
    /// </summary>
    private bool IsStartScoreBonusEffect;
    /// <summary>
    /// 是否播放披萨增加效果
    /// </summary>
    private bool IsStartPizzaEffect;
    /// <summary>
    /// 是否播放场景门触发效果
    /// </summary>
    private bool IsStartSceneDoorEffect;
    /// <summary>
    /// 分数的值
    /// </summary>
    private int ScoreBonusValue;
    /// <summary>
    /// 红心改变位置浮动值
    /// </summary>
    private Vector2 DeltaHeartMove;
    /// <summary>
    /// 红心改变透明度浮动值
    /// </summary>
    private float DeltaHeartOpacity;
    /// <summary>
    /// 道具改变位置浮动值
    /// </summary>
    private Vector2 DeltaPropsMove;
    /// <summary>
    /// 道具改变透明度浮动值
    /// </summary>
    private float DeltaPropsOpacity;
    /// <summary>
    /// 分数改变位置浮动值
    /// </summary>
    private Vector2 DeltaPizzaMove;
    /// <summary>
    /// 分数改变透明度浮动值
    /// </summary>
    private float DeltaPizzaOpacity;
    /// <summary>
    /// 道具的值，0，提示棒；1，吸力貔貅；2，犀牛
    /// </summary>
    private int PropsBonusValue;
    /// <summary>
    /// 天上的分数图片
    /// </summary>
    private List<SpriteBase> uss_SkyScoreBonus;
    /// <summary>
    /// 天上的分数的值
    /// </summary>
    private List<int> ins_SkyScoreBonusValue;
    /// <summary>
    /// 天上的分数的索引
    /// </summary>
    private List<int> ins_SkyScoreBonusPositionIndex;
    /// <summary>
    /// 天上的分数的移动速度
    /// </summary>
    private List<int> ins_SkyScoreBonusMoveSpeed;
    /// <summary>
    /// 天上的分数的文本
    /// </summary>
    private List<SpriteBase> lbs_SkyScoreBonus;
    /// <summary>
    /// 能拿到天上分数否
    /// </summary>
    private List<bool> bls_IsGetSkyScoreBonus;
    /// <summary>
    /// 是否播放天上分数增加效果
    /// </summary>
    private List<bool> bls_IsStartSkyScoreBonusEffect;
    /// <summary>
    /// 有天上红心否
    /// </summary>
    private bool IsSkyHeartsBonus;
    /// <summary>
    /// 有天上道具否
    /// </summary>
    private bool IsSkyPropsBonus;
    /// <summary>
    /// 有天上披萨否
    /// </summary>
    private bool IsSkyPizza;
    /// <summary>
    /// 是否使用吸铁石
    /// </summary>
    private bool IsUseMagnet;
    /// <summary>
    /// 红心有效否
    /// </summary>
    private bool IsHeartBonusValid;
    /// <summary>
    /// 道具有效否
    /// </summary>
    private bool IsPropsBonusValid;
    /// <summary>
    /// 分数有效否
    /// </summary>
    private bool IsScoreBonusValid;
    /// <summary>
    /// 披萨有效否
    /// </summary>
    private bool IsPizzaValid;
    /// <summary>
    /// 天上分数有效否
    /// </summary>
    private List<bool> IsSkyScoreBonusValid;
    /// <summary>
    /// 提示是否有效
    /// </summary>
    private bool IsHintValid;
    /// <summary>
    /// 每个阶段首先提示
    /// </summary>
    private bool IsFirstHintPerStage;
    /// <summary>
    /// 手提示
    /// </summary>
    private SpriteBase lb_Hint;
    /// <summary>
    /// 电量提示上下移动
    /// </summary>
    private UniformlyAcceleratedLinearMove EnergyTipsMove;
    /// <summary>
    /// 电量多少
    /// </summary>
    private float FillAmount;
    /// <summary>
    /// 最后电量多少
    /// </summary>
    private float LastFillAmount;
    /// <summary>
    /// 电量遮罩位置
    /// </summary>
    private Vector2 EnergyMaskPos;
    /// <summary>
    /// 电量增加否
    /// </summary>
    private bool IsIncrease;
    /// <summary>
    /// 电量更新否
    /// </summary>
    private bool IsEnergyRun;
    /// <summary>
    /// 震动时间计时
    /// </summary>
    private TimeHelper electricTime;
    /// <summary>
    /// 是否震动靠左
    /// </summary>
    private bool isElectricLeft;
    /// <summary>
    /// 震动次数
    /// </summary>
    private int electricCount;
    /// <summary>
    /// 动画控制器
    /// </summary>
    private Animator am_effect;

    /// <summary>
    /// Order matters here. The wall data lists must be on VB.Init and the four side wall sprites
    /// must be found before ChangeBgWall skins them. ProduceDoorways must fill the height lists
    /// before ProduceWall reads them. ProduceHair runs last because the Restart, FallHair and
    /// CharaterHair paths use lb_Hair.
    /// </summary>
    void Start()
    {
        // -1 marks a bonus kind that has no column this stage. The contract pass of MyUpdate and
        // UseMagnetGetSkyScore test for it before indexing BottomHeight with it.
        HeartsBonusPositionIndex = -1;
        PropsBonusPositionIndex = -1;
        ScoreBonusPositionIndex = -1;
        PizzaPositionIndex = -1;

        // Collected hearts, props and pizza lose this much opacity per frame, so the fade lasts
        // Config.DeltaChangeCount frames. This is the same count their flight to the banner is
        // split into; with a count of 20 each frame removes 0.05.
        DeltaHeartOpacity = 1f / Config.DeltaChangeCount;
        DeltaPropsOpacity = 1f / Config.DeltaChangeCount;
        DeltaPizzaOpacity = 1f / Config.DeltaChangeCount;

        // ProduceDoorways hands these list objects to VB.Init by reference, so every later Clear
        // and refill is also seen through VB.Init.
        TopHeight = new List<int>();
        BottomHeight = new List<int>();
        TopAspect = new List<float>();
        BottomAspect = new List<float>();
        Doorways = new List<DoorwayCategory>();

        // Read once here; ResetProperty replaces it when the difficulty or city changes.
        DifficultyDataItem = VB.Init.DifficultyDataItem;
        Character = GetComponent<CharacterManager>();

        cvs_BG = GameObject.Find("cvs_BG").transform;
        cvs_Main = GameObject.Find("cvs_Main").transform;
        cvs_UI = GameObject.Find("cvs_UI").transform;

        go_WallTop = cvs_Main.Find("go_WallTop");
        go_WallBottom = cvs_Main.Find("go_WallBottom");

        // Both walls are published on VB.Init, which every movement step in MyUpdate reads and
        // writes. They start at their configured original heights, the same heights the disappear
        // paths return them to.
        VB.Init.WallTop = new WallDataList(go_WallTop.gameObject);
        VB.Init.WallBottom = new WallDataList(go_WallBottom.gameObject);

        VB.Init.WallTop.Position = new Vector3(0f, Config.TopWallOriginalHeight);
        VB.Init.WallBottom.Position = new Vector3(0f, Config.BottomWallOriginalHeight);

        // Flagging the background's AdaptiveHelper here matters later: Restart restores its
        // LocalScale to undo the zoom that the FallHair branch applies.
        im_Bg = cvs_BG.Find("im_bg").GetComponent<SpriteBase>();
        im_Bg.GetComponent<AdaptiveHelper>().IsSetScale = true;

        go_back = cvs_Main.Find("go_back");
        go_front = cvs_Main.Find("go_front");
        go_Props = go_WallBottom.Find("go_Props");
        go_effect = cvs_Main.Find("go_effect");

        // Animator that the electric effect drives with the IsElectric and IsDefault triggers;
        // Restart resets both triggers.
        am_effect = go_effect.GetComponent<Animator>();

        WallLeftTop = go_WallTop.Find("im_wall_left").GetComponent<SpriteBase>();
        WallRightTop = go_WallTop.Find("im_wall_right").GetComponent<SpriteBase>();
        WallLeftBottom = go_WallBottom.Find("im_wall_left").GetComponent<SpriteBase>();
        WallRightBottom = go_WallBottom.Find("im_wall_right").GetComponent<SpriteBase>();

        // Needs the four side wall sprites and VB.Init.WallTop/WallBottom to be assigned already,
        // which is why it is called at this point and not earlier.
        ChangeBgWall(VB.Init.City);

        // Marks the tapped column. Play hides it whenever no tap is active, while Pause lets its
        // fade run.
        lb_GridLinePress = go_back.Find("im_grid_press").GetComponent<SpriteBase>();
        lb_GridLinePress.Visible = false;

        // Starts hidden and fully transparent. SetTapLine shows it, and ChangeTapLineOpacity fades
        // it in during the tap-to-move period.
        lb_GridLine = go_back.Find("im_grid_line").GetComponent<SpriteBase>();
        lb_GridLine.Opacity = 0f;
        lb_GridLine.Visible = false;

        // All ground bonus sprites start hidden; the Produce methods show them when the walls
        // contract.
        us_SceneDoor = go_Props.Find("im_door").GetComponent<SpriteBase>();
        us_SceneDoor.Visible = false;

        us_HeartsBonus = go_Props.Find("im_hearts").GetComponent<SpriteBase>();
        us_HeartsBonus.Visible = false;

        us_ScoreBonus = go_Props.Find("im_score").GetComponent<SpriteBase>();
        us_ScoreBonus.Visible = false;

        us_PropsBonus = go_Props.Find("im_props").GetComponent<SpriteBase>();
        us_PropsBonus.Visible = false;

        lb_ScoreBonusValue = go_front.Find("lb_score").GetComponent<SpriteBase>();
        lb_ScoreBonusValue.Visible = false;

        lb_Hint = go_front.Find("im_hint").GetComponent<SpriteBase>();
        lb_Hint.Visible = false;

        // The pizza sprite and its banner icon show the next puzzle piece of the city that follows
        // this one.
        us_Puzzles = go_Props.Find("im_puzzle").GetComponent<SpriteBase>();

        lb_Puzzles_Tips = cvs_UI.Find("go_banner/im_puzzles").GetComponent<SpriteBase>();
        lb_Puzzles_Txt = lb_Puzzles_Tips.transform.Find("lb_amount").GetComponent<SpriteBase>();

        // Pieces are offered only when a following city exists, it is still locked, and pieces
        // remain. nowIndex is the saved count plus the pieces picked up this session: 3 saved and
        // 1 picked up gives index 4, shown as "4/N". One sprite per piece is loaded by index from
        // the next city's folder.
        if (VB.Init.CityIndex < (GameDataManager.GameData.UnLockLevel.Length - 1))
        {
            int nowIndex = GameDataManager.GameData.LevelPuzzlesIndex[VB.Init.CityIndex] + VB.Init.CurrentSavePuzzlesCount;
            if (!GameDataManager.GameData.UnLockLevel[VB.Init.CityIndex + 1] && nowIndex < Config.LevelPuzzlesCount)
            {
                PuzzlesImages = new Sprite[Config.LevelPuzzlesCount];
                for (int i = 0; i < PuzzlesImages.Length; i++)
                {
                    PuzzlesImages[i] = Resources.Load<Sprite>(string.Format("Textures/Level/{0}/puzzles_{1}", VB.Init.NextCity, i));
                }
                us_Puzzles.Texture = PuzzlesImages[nowIndex];
                us_Puzzles.Visible = false;
                lb_Puzzles_Tips.Texture = PuzzlesImages[nowIndex];
                lb_Puzzles_Txt.Text.text = string.Format("{0}/{1}", nowIndex, Config.LevelPuzzlesCount);
            }
            else
            {
                // No pieces are on offer, so the pizza and its banner icon and counter are hidden.
                us_Puzzles.Visible = false;
                lb_Puzzles_Tips.Visible = false;
                lb_Puzzles_Txt.Visible = false;
            }
        }
        else
        {
            us_Puzzles.Visible = false;
            lb_Puzzles_Tips.Visible = false;
            lb_Puzzles_Txt.Visible = false;
        }

        // Bobbing path for the energy tip. The first segment moves it 15 units down over 20
        // updates at constant speed, and the second brings it back over 20 accelerating updates.
        // MyUpdate drives it each frame while the tip is visible and not faded out.
        lb_Energy_Tips = cvs_UI.Find("go_banner/im_energy_bg/im_energy_tips").GetComponent<SpriteBase>();

        EnergyTipsMove = new UniformlyAcceleratedLinearMove()
        {
            UpdateCount = new List<int>() { 20, 20 },
            Vector3s = new List<Vector3>() { lb_Energy_Tips.Position, lb_Energy_Tips.Position - new Vector2(0f, 15f), lb_Energy_Tips.Position },
            IsAccelerated = new List<bool>() { false, true },
        };

        // The language flag picks which of two message images under the energy banner is used.
        if (VB.Init.IfZh_CN)
        {
            lb_Energy_Msg = cvs_UI.Find("go_banner/im_energy_bg/im_energy_msg_cn").GetComponent<SpriteBase>();
        }
        else
        {
            lb_Energy_Msg = cvs_UI.Find("go_banner/im_energy_bg/im_energy_msg_en").GetComponent<SpriteBase>();
        }
        lb_Energy_Msg.Visible = true;

        // The initial text only uses the mm:ss layout; MyUpdate overwrites it with the remaining
        // tap time once a tap period runs.
        lb_LastTapTime = cvs_UI.Find("go_banner/im_energy_bg/lb_tap_time").GetComponent<SpriteBase>();
        lb_LastTapTime.Text.text = DateTime.Now.ToString("mm:ss");
        lb_LastTapTime.Visible = false;

        // EnergyMaskPos keeps the mask's start position. The fill animation shifts the mask left
        // of it by up to 200 units.
        lb_Energy_Mask = cvs_UI.Find("go_banner/im_energy_mask").GetComponent<SpriteBase>();
        lb_Energy_Pgs = cvs_UI.Find("go_banner/im_energy_mask/im_energy_pgs").GetComponent<SpriteBase>();
        EnergyMaskPos = lb_Energy_Mask.Position;

        go_effect_energy = cvs_UI.Find("go_banner/im_energy_bg/go_effect_energy");

        // During the fifth tutorial play the tank animates up to GetEnergyIndex out of
        // FullEnergyPassStageCount, so 2 of 5 gives 0.4, and the tips are hidden. Otherwise it
        // animates to full when a tap-to-move period is active and to empty when not.
        if (GameDataManager.GameData.IsFifthPlayShowTips)
        {
            SetEnergyTankProgress(true, false, Config.FullEnergyPassStageCount, GameDataManager.GameData.GetEnergyIndex);
            lb_Energy_Tips.Visible = false;
            lb_Energy_Msg.Visible = false;
        }
        else
        {
            if (GameDataManager.GameData.IsTapMovePCC == true)
            {
                SetEnergyTankProgress(true, true, 0, 0);
            }
            else
            {
                SetEnergyTankProgress(false, false, 0, 0);
            }
        }

        // Grid line fade of 11 steps up to 0.8 opacity. SetTapLine restarts it and
        // ChangeTapLineOpacity advances it each frame.
        UniformlyGridLineOpacityFloat = new UniformlyChangeFloat()
        {
            ChangeCount = 11,
            maxFloat = 0.8f
        };

        // Tick interval of the electric effect. Each time Run reports that 0.15 s have passed,
        // MyUpdate performs one step, so 15 steps plus the closing step take about 2.4 s.
        electricTime = new TimeHelper(0.15f);

        // The first layout must exist before the first ChangeState reads the heights and before
        // any bonus is placed on BottomHeight.
        ProduceDoorways();
        ProduceWall();

        ProduceHair();
    }

    /// <summary>
    /// 每帧
    /// </summary>
    public void MyUpdate()
    {
        // The outer switch follows the game state and, in Play, the wall state. The bonus, magnet,
        // energy, tap line and electric updates after this switch run in both Play and Pause.
        switch (VB.Init.CurrentState)
        {
            case GameState.Ready:
                break;

            case GameState.Play:

                // Wall cycle in Play: TopShake, TopFall, TogetherShake, TogetherOpen,
                // TogetherContract, TogetherReady and back to TopShake. Each branch advances its
                // movement object and calls ChangeState when it is done, and ChangeState builds
                // the next phase's path.
                switch (VB.Init.CurrentWallState)
                {
                    case WallState.TopShake:
                        if (!TopWallShake.IsMoveFinish)
                        {
                            // LinearMove receives the frame time. The accelerated moves below
                            // receive none, and their paths are sized in update counts.
                            VB.Init.WallTop.Position = TopWallShake.LinearMove(VB.Init.WallTop.Position, Time.deltaTime);
                        }
                        else
                        {
                            // Shake finished; the top wall starts falling.
                            ChangeState(WallState.TopFall);
                        }
                        break;

                    case WallState.TopFall:
                        // ChangeState clears IsPlaySound, so this flag becomes true at most once
                        // per fall, when the top wall passes y = -20.
                        if (VB.Init.WallTop.Position.y < -20f && !IsPlaySound)
                        {
                            IsPlaySound = true;
                        }
                        if (!TopWallToMerger.IsMoveFinish)
                        {
                            VB.Init.WallTop.Position = TopWallToMerger.AcceleratedMove(VB.Init.WallTop.Position);
                        }
                        else
                        {
                            // Fall finished; the walls are closed and start shaking together.
                            ChangeState(WallState.TogetherShake);
                        }
                        break;

                    case WallState.TogetherShake:
                        // While the walls shake together, the bottom wall is held 10 units below
                        // the top one. The player character and any visible NPC are shifted by the
                        // same per-frame delta, so they keep their place against the walls.
                        if (!TogetherWallShake.IsMoveFinish)
                        {
                            VB.Init.WallTop.Position = TogetherWallShake.LinearMove(VB.Init.WallTop.Position, Time.deltaTime);
                            VB.Init.WallBottom.Position = VB.Init.WallTop.Position - new Vector3(0f, 10f);
                            VB.Init.PCCScript.Position = VB.Init.PCCScript.Position + GameHelper.Init.ToVector2(TogetherWallShake.DeltaPosition);
                            if (VB.Init.NPCScript.Visible == true)
                            {
                                VB.Init.NPCScript.Position = VB.Init.NPCScript.Position + GameHelper.Init.ToVector2(TogetherWallShake.DeltaPosition);
                            }
                        }
                        else
                        {
                            ChangeState(WallState.TogetherOpen);
                        }
                        break;

                    case WallState.TogetherOpen:
                        // Each wall moves away on its own curve, and the state changes only once
                        // both have finished.
                        if (!TopWallToDisappear.IsMoveFinish)
                        {
                            VB.Init.WallTop.Position = TopWallToDisappear.AcceleratedMove(VB.Init.WallTop.Position);
                        }
                        if (!BottomWallToDisappear.IsMoveFinish)
                        {
                            VB.Init.WallBottom.Position = BottomWallToDisappear.AcceleratedMove(VB.Init.WallBottom.Position);
                            // Once the bottom wall drops below y = -15, VB.Init.IsChangePCCState
                            // is raised for other scripts. It is lowered again as the open phase
                            // ends.
                            if (VB.Init.WallBottom.Position.y < -15f)
                            {
                                VB.Init.IsChangePCCState = true;
                            }
                        }
                        if (TopWallToDisappear.IsMoveFinish && BottomWallToDisappear.IsMoveFinish)
                        {
                            ChangeState(WallState.TogetherContract);
                            VB.Init.IsChangePCCState = false;
                        }
                        break;

                    case WallState.TogetherContract:
                        if (!TopWallToReady.IsMoveFinish)
                        {
                            VB.Init.WallTop.Position = TopWallToReady.AcceleratedMove(VB.Init.WallTop.Position);
                        }
                        if (!BottomWallToReady.IsMoveFinish)
                        {
                            VB.Init.WallBottom.Position = BottomWallToReady.AcceleratedMove(VB.Init.WallBottom.Position);
                        }
                        // While the walls close, each visible bonus is re-placed every frame at
                        // its column: x = GridWidth * index, y = BottomHeight[index] plus that
                        // kind's offset. This also carries out column changes made by later
                        // Produce calls, such as ProduceScore moving the heart after ProduceHearts
                        // had placed it.
                        if (HeartsBonusPositionIndex != -1 && us_HeartsBonus.Visible == true)
                        {
                            us_HeartsBonus.Position = new Vector3(Config.GridWidth * HeartsBonusPositionIndex, BottomHeight[HeartsBonusPositionIndex] + Config.HeartBonusOffsetY);
                        }
                        if (PropsBonusPositionIndex != -1 && us_PropsBonus.Visible == true)
                        {
                            us_PropsBonus.Position = new Vector3(Config.GridWidth * PropsBonusPositionIndex, BottomHeight[PropsBonusPositionIndex] + Config.PropsBonusOffsetY);
                        }
                        if (ScoreBonusPositionIndex != -1 && us_ScoreBonus.Visible == true)
                        {
                            us_ScoreBonus.Position = new Vector3(Config.GridWidth * ScoreBonusPositionIndex, BottomHeight[ScoreBonusPositionIndex] + Config.ScoreBonusOffsetY);
                        }
                        if (PizzaPositionIndex != -1 && us_Puzzles.Visible == true)
                        {
                            us_Puzzles.Position = new Vector3(Config.GridWidth * PizzaPositionIndex, BottomHeight[PizzaPositionIndex] + Config.PuzzlesBonusOffsetY);
                        }
                        if (SceneDoorPositionIndex != -1 && us_SceneDoor.Visible == true)
                        {
                            us_SceneDoor.Position = new Vector3(Config.GridWidth * SceneDoorPositionIndex, BottomHeight[SceneDoorPositionIndex] + Config.SceneDoorOffsetY);
                        }

                        if (TopWallToReady.IsMoveFinish && BottomWallToReady.IsMoveFinish)
                        {
                            // Both walls are in place; entering TogetherReady zeroes the wait
                            // timer.
                            ChangeState(WallState.TogetherReady);
                        }
                        break;

                    case WallState.TogetherReady:
                        // While IsntFallDownWall is set, the timer is parked at -1, so the walls
                        // stay open. Once the flag clears, the wait starts one second later than
                        // usual.
                        if (!GameDataManager.GameData.IsntFallDownWall)
                        {
                            DelayTimeChangeState += Time.deltaTime;

                            float MaxDelayTime = 0;
                            float MinDelayTime = 0;
                            // The wait before the next shake shortens with the stage: delay =
                            // clamp(Max - Delta * stage, Min, Max). With Max 3, Min 1 and Delta
                            // 0.2, stage 5 waits 2 s and every stage from 10 waits 1 s. IsBump
                            // selects the bump tables instead.
                            float DeltaDelayTime = DifficultyDataItem.DeltaTimeForDelayWallShake[VB.Init.CurrentLevel] * VB.Init.CurrentStage;

                            if (VB.Init.IsBump)
                            {
                                MaxDelayTime = DifficultyDataItem.BumpMaxTimeForDelayWallShake[VB.Init.CurrentLevel];
                                MinDelayTime = DifficultyDataItem.BumpMinTimeForDelayWallShake[VB.Init.CurrentLevel];
                            }
                            else
                            {
                                MaxDelayTime = DifficultyDataItem.MaxTimeForDelayWallShake[VB.Init.CurrentLevel];
                                MinDelayTime = DifficultyDataItem.MinTimeForDelayWallShake[VB.Init.CurrentLevel];
                            }

                            float LastDelayTime = MaxDelayTime - DeltaDelayTime;

                            if (DelayTimeChangeState > Mathf.Clamp(LastDelayTime, MinDelayTime, MaxDelayTime))
                            {
                                ChangeState(WallState.TopShake);
                            }
                        }
                        else
                        {
                            DelayTimeChangeState = -1f;
                        }
                        break;

                    case WallState.CharaterDead:
                        // Death hands over to SaveMe only after the heart, score, props and pizza
                        // pop effects and the heart value effect have finished, so their results
                        // are applied first.
                        if (!VB.Init.IsStartHeartValueEffect && !IsStartHeartBonusEffect && !IsStartScoreBonusEffect && !IsStartPropsBonusEffect && !IsStartPizzaEffect)
                        {
                            PlayScene.ChangeStateTo(GameState.SaveMe);
                        }
                        break;
                }
                // A press line fade left running from Pause is cut short once play resumes: the
                // line is set to full opacity and hidden.
                if (UniformlyPressLineOpacityFloat != null)
                {
                    UniformlyPressLineOpacityFloat = null;
                    lb_GridLinePress.Opacity = 1f;
                    lb_GridLinePress.Visible = false;
                }
                break;

            case GameState.Pause:
                // In Pause the press line started by SetTapMovePCC fades step by step. It is then
                // reset to full opacity and hidden.
                if (UniformlyPressLineOpacityFloat != null)
                {
                    if (!UniformlyPressLineOpacityFloat.IsFinish)
                    {
                        //按压线渐变过程
                        lb_GridLinePress.Opacity = UniformlyPressLineOpacityFloat.ChangeFloat(lb_GridLinePress.Opacity);
                    }
                    else
                    {
                        UniformlyPressLineOpacityFloat = null;
                        lb_GridLinePress.Opacity = 1f;
                        lb_GridLinePress.Visible = false;
                    }
                }
                break;

            case GameState.SaveMe:
                break;

            case GameState.Revive:
                break;

            case GameState.Restart:
                // Restart fades the hair out and the banner items back in at 0.1 per frame, about
                // ten frames from 0 to 1. The puzzle items are faded only while they are visible.
                if (lb_Hair.Opacity > 0f)
                {
                    lb_Hair.Opacity -= 0.1f;
                }
                else
                {
                    lb_Hair.Visible = false;
                }
                if (lb_Energy_Msg.Opacity < 1f)
                {
                    lb_Energy_Msg.Opacity += 0.1f;
                }
                if (lb_LastTapTime.Opacity < 1f)
                {
                    lb_LastTapTime.Opacity += 0.1f;
                }
                if (lb_Energy_Tips.Opacity < 1f)
                {
                    lb_Energy_Tips.Opacity += 0.1f;
                }
                if (lb_Energy_Pgs.Opacity < 1f)
                {
                    lb_Energy_Pgs.Opacity += 0.1f;
                }
                if (lb_Puzzles_Tips.Visible == true && lb_Puzzles_Tips.Opacity < 1f)
                {
                    lb_Puzzles_Tips.Opacity += 0.1f;
                }
                if (lb_Puzzles_Txt.Visible == true && lb_Puzzles_Txt.Opacity < 1f)
                {
                    lb_Puzzles_Txt.Opacity += 0.1f;
                }
                break;

            case GameState.FallHair:
                // FallHair plays the death sequence. CharaterDead switches to CharaterHair, which
                // hides the character and shows the hair; the next frame switches to TogetherOpen,
                // and from then on the walls move apart. Every other wall state is left frozen
                // here.
                switch (VB.Init.CurrentWallState)
                {
                    case WallState.TopShake:
                        break;

                    case WallState.TopFall:
                        break;

                    case WallState.TogetherShake:
                        break;

                    case WallState.TogetherOpen:
                        if (!TopWallToDisappear.IsMoveFinish)
                        {
                            VB.Init.WallTop.Position = TopWallToDisappear.AcceleratedMove(VB.Init.WallTop.Position);
                        }
                        if (!BottomWallToDisappear.IsMoveFinish)
                        {
                            VB.Init.WallBottom.Position = BottomWallToDisappear.AcceleratedMove(VB.Init.WallBottom.Position);
                        }
                        break;

                    case WallState.TogetherContract:
                        break;

                    case WallState.TogetherReady:
                        break;

                    case WallState.CharaterDead:
                        ChangeState(WallState.CharaterHair);
                        break;

                    case WallState.CharaterHair:
                        ChangeState(WallState.TogetherOpen);
                        break;

                    case WallState.StopFall:
                        break;
                }
                // The reverse of Restart: the grid lines are hidden, the hair fades in and the
                // banner items fade out by 0.1 per frame.
                lb_GridLine.Visible = false;
                lb_GridLinePress.Visible = false;

                if (lb_Hair.Opacity < 1f)
                {
                    lb_Hair.Opacity += 0.1f;
                }
                if (lb_Energy_Msg.Opacity > 0f)
                {
                    lb_Energy_Msg.Opacity -= 0.1f;
                }
                if (lb_LastTapTime.Opacity > 0f)
                {
                    lb_LastTapTime.Opacity -= 0.1f;
                }
                if (lb_Energy_Tips.Opacity > 0f)
                {
                    lb_Energy_Tips.Opacity -= 0.1f;
                }
                if (lb_Energy_Pgs.Opacity > 0f)
                {
                    lb_Energy_Pgs.Opacity -= 0.1f;
                }
                if (lb_Puzzles_Tips.Visible == true && lb_Puzzles_Tips.Opacity > 0f)
                {
                    lb_Puzzles_Tips.Opacity -= 0.1f;
                }
                if (lb_Puzzles_Txt.Visible == true && lb_Puzzles_Txt.Opacity > 0f)
                {
                    lb_Puzzles_Txt.Opacity -= 0.1f;
                }
                // The background zooms in by 0.001 per frame until its scale reaches 1.15, then
                // the game moves to Mission. From a scale of 1 that takes 150 frames; Restart puts
                // the scale back.
                if (im_Bg.transform.localScale.x < 1.15f)
                {
                    im_Bg.transform.localScale += new Vector3(0.001f, 0.001f, 0.001f);
                }
                else
                {
                    PlayScene.ChangeStateTo(GameState.Mission);
                }

                // Stops the hurry-up sound coroutine on every frame of this state once one has
                // been started.
                if (VB.Init.HurryupCut != null)
                {
                    StopCoroutine(VB.Init.HurryupCut);
                }
                break;

            case GameState.Finish:
                lb_Hair.Visible = false;
                break;
        }

        // Runs in Play and Pause alike, so during a pause items keep moving and touches are still
        // detected.
        if (VB.Init.CurrentState == GameState.Play || VB.Init.CurrentState == GameState.Pause)
        {
            if (us_HeartsBonus.Visible == true)
            {
                // A sky heart falls at SkyHeartMoveSpeed units per second until it is touched, or
                // until the magnet credits it and takes over its movement.
                if (IsSkyHeartsBonus == true && IsHeartBonusValid == false && IsGetHeartsBonus == true)
                {
                    us_HeartsBonus.Position -= new Vector2(0f, DifficultyDataItem.SkyHeartMoveSpeed[VB.Init.CurrentLevel] * Time.deltaTime);
                }
                if (IsGetHeartsBonus == true)
                {
                    // Touching the character or any of its shadows collects the heart. It moves
                    // under go_front and gets a per-frame step toward the banner: step = (position
                    // - end) / DeltaChangeCount, subtracted each frame. From (300,400) to
                    // (100,900) in 20 frames the step is (10,-25), so the heart arrives as its
                    // opacity reaches 0.
                    if (us_HeartsBonus.DetectCollision(VB.Init.PCCScript) ||
                        us_HeartsBonus.DetectCollision(VB.Init.PCCScript.Shadow))
                    {
                        AudioManager.Init.PlayOneShot(au_getheart);
                        us_HeartsBonus.transform.SetParent(go_front);
                        DeltaHeartMove = (us_HeartsBonus.Position - Config.HeartsBonusMoveEndPosition) / Config.DeltaChangeCount;
                        IsStartHeartBonusEffect = true;
                        IsGetHeartsBonus = false;
                    }
                }
                if (IsStartHeartBonusEffect == true)
                {
                    us_HeartsBonus.Position -= DeltaHeartMove;
                    us_HeartsBonus.Opacity -= DeltaHeartOpacity;
                    if (us_HeartsBonus.Opacity <= 0f)
                    {
                        // If the magnet already credited this heart, IsHeartBonusValid is true and
                        // the totals are not added again; the value effect and label refresh run
                        // either way. TotalHeartCount is multiplied by DoubleHearts, but the
                        // per-round total is not.
                        if (IsHeartBonusValid == false)
                        {
                            VB.Init.TotalHeartPerRound += DifficultyDataItem.HeartValue;
                            GameDataManager.GameData.TotalHeartCount += DifficultyDataItem.HeartValue * GameDataManager.GameData.DoubleHearts;
                        }
                        VB.Init.IsStartHeartValueEffect = true;
                        VB.Init.HeartEffectValue = DifficultyDataItem.HeartValue * GameDataManager.GameData.DoubleHearts;
                        // SendMessage calls ResetHeartLabel on the components of this same
                        // GameObject.
                        SendMessage("ResetHeartLabel");
                        // Put back under go_Props so a later stage can place it on the bottom wall
                        // again.
                        us_HeartsBonus.transform.SetParent(go_Props);
                        us_HeartsBonus.Visible = false;
                        IsHeartBonusValid = false;
                        IsStartHeartBonusEffect = false;
                    }
                }
            }
            if (us_PropsBonus.Visible == true)
            {
                // Sky props add SkyPropsMoveSpeed per second to y, whereas sky hearts subtract
                // their speed.
                if (IsSkyPropsBonus == true && IsPropsBonusValid == false && IsGetPropsBonus == true)
                {
                    us_PropsBonus.Position += new Vector2(0f, DifficultyDataItem.SkyPropsMoveSpeed[VB.Init.CurrentLevel] * Time.deltaTime);
                }
                if (IsGetPropsBonus == true)
                {
                    if (us_PropsBonus.DetectCollision(VB.Init.PCCScript) ||
                        us_PropsBonus.DetectCollision(VB.Init.PCCScript.Shadow))
                    {
                        AudioManager.Init.PlayOneShot(au_getheart);
                        us_PropsBonus.transform.SetParent(go_front);
                        // The flight target depends on the prop kind: kind 0 flies to the hint
                        // counter position, kind 1 to the magnet counter, and any other value to
                        // the snatch counter.
                        if (PropsBonusValue == 0)
                        {
                            DeltaPropsMove = (us_PropsBonus.Position - Config.HintBonusMoveEndPosition) / Config.DeltaChangeCount;
                        }
                        else if (PropsBonusValue == 1)
                        {
                            DeltaPropsMove = (us_PropsBonus.Position - Config.MagnetBonusMoveEndPosition) / Config.DeltaChangeCount;
                        }
                        else
                        {
                            DeltaPropsMove = (us_PropsBonus.Position - Config.SnatchBonusMoveEndPosition) / Config.DeltaChangeCount;
                        }
                        IsStartPropsBonusEffect = true;
                        IsGetPropsBonus = false;
                    }
                }
                if (IsStartPropsBonusEffect == true)
                {
                    us_PropsBonus.Position -= DeltaPropsMove;
                    us_PropsBonus.Opacity -= DeltaPropsOpacity;
                    if (us_PropsBonus.Opacity <= 0f)
                    {
                        // Same credit rule as hearts: skipped when the magnet already counted the
                        // prop. PropsBonusValue is passed to ResetPropsLabel before it is set back
                        // to -1.
                        if (IsPropsBonusValid == false)
                        {
                            if (PropsBonusValue == 0)
                            {
                                GameDataManager.GameData.TotalHintCount++;
                            }
                            else if (PropsBonusValue == 1)
                            {
                                GameDataManager.GameData.TotalMagnetCount++;
                            }
                            else
                            {
                                GameDataManager.GameData.TotalSnatchCount++;
                            }
                        }
                        SendMessage("ResetPropsLabel", PropsBonusValue);
                        us_PropsBonus.transform.SetParent(go_Props);
                        us_PropsBonus.Visible = false;
                        PropsBonusValue = -1;
                        IsPropsBonusValid = false;
                        IsStartPropsBonusEffect = false;
                    }
                }
            }
            if (us_ScoreBonus.Visible == true)
            {
                if (IsGetScoreBonus == true)
                {
                    // Score pieces are credited on touch, not at the end of the effect, unless the
                    // magnet already credited them. The "+value" label appears at the piece's
                    // position.
                    if (us_ScoreBonus.DetectCollision(VB.Init.PCCScript) ||
                        us_ScoreBonus.DetectCollision(VB.Init.PCCScript.Shadow))
                    {
                        AudioManager.Init.PlayOneShot(au_getscore);
                        if (IsScoreBonusValid == false)
                        {
                            VB.Init.TotalScoreBonusPerRound += ScoreBonusValue;
                        }
                        lb_ScoreBonusValue.Visible = true;
                        lb_ScoreBonusValue.Opacity = 1f;
                        lb_ScoreBonusValue.Text.text = "+" + ScoreBonusValue.ToString();
                        lb_ScoreBonusValue.Position = us_ScoreBonus.Position;
                        IsStartScoreBonusEffect = true;
                        IsGetScoreBonus = false;
                    }
                }
                if (IsStartScoreBonusEffect == true)
                {
                    // Pop effect: each frame the piece shrinks, fades and rises 5 units, and the
                    // label fades and rises 8. Both take about ten frames at 0.1 per frame, and
                    // the effect ends once both are at or below 0.
                    if (us_ScoreBonus.Opacity > 0f)
                    {
                        us_ScoreBonus.Scale -= 0.1f;
                        us_ScoreBonus.Opacity -= 0.1f;
                        us_ScoreBonus.Position = us_ScoreBonus.Position + new Vector2(0f, 5f);
                    }
                    if (lb_ScoreBonusValue.Opacity > 0f)
                    {
                        lb_ScoreBonusValue.Opacity -= 0.1f;
                        lb_ScoreBonusValue.Position = lb_ScoreBonusValue.Position + new Vector2(0f, 8f);
                    }
                    if (us_ScoreBonus.Opacity <= 0f && lb_ScoreBonusValue.Opacity <= 0f)
                    {
                        lb_ScoreBonusValue.Visible = false;
                        us_ScoreBonus.Visible = false;
                        IsScoreBonusValid = false;
                        IsStartScoreBonusEffect = false;
                    }
                }
            }
            if (us_Puzzles.Visible == true)
            {
                // While the wall is held or the first puzzle tips are shown, the pizza never
                // counts as magnet-credited. So the magnet does not pull it, and a sky pizza keeps
                // moving on its own.
                if (GameDataManager.GameData.IsntFallDownWall == true || GameDataManager.GameData.IsFirstShowPuzzlesTips == true)
                {
                    IsPizzaValid = false;
                }
                if (IsSkyPizza == true && IsPizzaValid == false && IsGetPizza == true)
                {
                    // A sky pizza moves up in y by SkyPizzaMoveSpeed per second, like sky props.
                    us_Puzzles.Position += new Vector2(0f, DifficultyDataItem.SkyPizzaMoveSpeed[VB.Init.CurrentLevel] * Time.deltaTime);
                }
                if (IsGetPizza == true)
                {
                    // On touch the piece flies to the banner like a heart, and the round is marked
                    // as having a piece. In the first city, with no piece saved this session yet,
                    // the pickup also releases the held wall.
                    if (us_Puzzles.DetectCollision(VB.Init.PCCScript) ||
                        us_Puzzles.DetectCollision(VB.Init.PCCScript.Shadow))
                    {
                        AudioManager.Init.PlayOneShot(au_getpizza);
                        us_Puzzles.transform.SetParent(go_front);
                        DeltaPizzaMove = (us_Puzzles.Position - Config.PizzaMoveEndPosition) / Config.DeltaChangeCount;
                        GameDataManager.GameData.IsGetPuzzzlesInRound = true;
                        IsStartPizzaEffect = true;
                        IsGetPizza = false;

                        if (VB.Init.CityIndex == 0 && VB.Init.CurrentSavePuzzlesCount == 0)
                        {
                            GameDataManager.GameData.IsntFallDownWall = false;
                        }
                    }
                }
                if (IsStartPizzaEffect == true)
                {
                    us_Puzzles.Position -= DeltaPizzaMove;
                    us_Puzzles.Opacity -= DeltaPizzaOpacity;
                    if (us_Puzzles.Opacity <= 0f)
                    {
                        // The piece counts only when its flight ends. The session count rises, and
                        // the banner text shows the new index out of LevelPuzzlesCount: 2 saved
                        // plus this one gives "3/N". The banner picture moves on to the next piece
                        // while one remains.
                        VB.Init.CurrentSavePuzzlesCount++;
                        int nowIndex = GameDataManager.GameData.LevelPuzzlesIndex[VB.Init.CityIndex] + VB.Init.CurrentSavePuzzlesCount;
                        lb_Puzzles_Txt.Text.text = string.Format("{0}/{1}", nowIndex, Config.LevelPuzzlesCount);
                        if (nowIndex < Config.LevelPuzzlesCount)
                        {
                            lb_Puzzles_Tips.Texture = PuzzlesImages[nowIndex];
                        }
                        us_Puzzles.transform.SetParent(go_Props);
                        us_Puzzles.Visible = false;
                        IsPizzaValid = false;
                        IsStartPizzaEffect = false;
                    }
                }
            }
            if (us_SceneDoor.Visible == true)
            {
                if (IsGetSceneDoor == true)
                {
                    // The scene door reacts to the character itself, not its shadows. Touching it
                    // draws how many stages must pass before another door may appear (integer
                    // Random.Range excludes the maximum), resets the counter and stops the wall
                    // cycle.
                    if (us_SceneDoor.DetectCollision(VB.Init.PCCScript))
                    {
                        IsStartSceneDoorEffect = true;
                        AudioManager.Init.PlayOneShot(au_getdoor);
                        SceneDoorStayStage = UnityEngine.Random.Range(DifficultyDataItem.MinStayStage[VB.Init.CurrentLevel],
                            DifficultyDataItem.MaxStayStage[VB.Init.CurrentLevel]);
                        CurrentSceneDoorStayStage = 0;
                        ChangeState(WallState.StopFall);
                        IsGetSceneDoor = false;
                    }
                }
                if (IsStartSceneDoorEffect == true)
                {
                    // The character fades by 0.05 per frame, twenty frames from full, and then the
                    // game changes scene.
                    VB.Init.PCCScript.Opacity -= 0.05f;
                    if (VB.Init.PCCScript.Opacity <= 0f)
                    {
                        PlayScene.ChangeStateTo(GameState.ChangeScene);
                        IsStartSceneDoorEffect = false;
                    }
                }
            }
            // A destroyed sky score piece keeps its slot, set to null. This keeps the parallel
            // value, speed and flag lists aligned by index.
            if (DifficultyDataItem.HaveSkyBonus == true && ExtensionHelper.Init.IsNotEmpty(uss_SkyScoreBonus))
            {
                for (int i = 0; i < uss_SkyScoreBonus.Count; i++)
                {
                    if (uss_SkyScoreBonus[i] != null && uss_SkyScoreBonus[i].Visible == true)
                    {
                        if (IsSkyScoreBonusValid[i] == false && bls_IsGetSkyScoreBonus[i] == true)
                        {
                            // Each sky piece moves by its own speed per second until it is touched
                            // or credited by the magnet.
                            uss_SkyScoreBonus[i].Position += new Vector2(0f, ins_SkyScoreBonusMoveSpeed[i] * Time.deltaTime);
                        }
                        if (bls_IsGetSkyScoreBonus[i] == true)
                        {
                            if (uss_SkyScoreBonus[i].DetectCollision(VB.Init.PCCScript) ||
                                uss_SkyScoreBonus[i].DetectCollision(VB.Init.PCCScript.Shadow))
                            {
                                AudioManager.Init.PlayOneShot(au_getscore);
                                if (IsSkyScoreBonusValid[i] == false)
                                {
                                    // Same rule as the ground piece: a piece the magnet credited
                                    // adds nothing here.
                                    VB.Init.TotalScoreBonusPerRound += ins_SkyScoreBonusValue[i];
                                }
                                lbs_SkyScoreBonus[i].Visible = true;
                                lbs_SkyScoreBonus[i].Position = uss_SkyScoreBonus[i].Position;
                                lbs_SkyScoreBonus[i].Text.text = "+" + ins_SkyScoreBonusValue[i].ToString();
                                bls_IsStartSkyScoreBonusEffect[i] = true;
                                bls_IsGetSkyScoreBonus[i] = false;
                            }
                        }
                        if (bls_IsStartSkyScoreBonusEffect[i] == true)
                        {
                            if (uss_SkyScoreBonus[i].Opacity > 0f)
                            {
                                uss_SkyScoreBonus[i].Scale -= 0.1f;
                                uss_SkyScoreBonus[i].Opacity -= 0.1f;
                                uss_SkyScoreBonus[i].Position += new Vector2(0f, 5f);
                            }
                            if (lbs_SkyScoreBonus[i].Opacity > 0f)
                            {
                                lbs_SkyScoreBonus[i].Opacity -= 0.1f;
                                lbs_SkyScoreBonus[i].Position += new Vector2(0f, 8f);
                            }
                            if (uss_SkyScoreBonus[i].Opacity <= 0f && lbs_SkyScoreBonus[i].Opacity <= 0f)
                            {
                                // Both objects are destroyed once the piece and its label have
                                // faded to zero or below.
                                Destroy(uss_SkyScoreBonus[i].gameObject);
                                Destroy(lbs_SkyScoreBonus[i].gameObject);
                                uss_SkyScoreBonus[i] = null;
                                lbs_SkyScoreBonus[i] = null;
                                IsSkyScoreBonusValid[i] = false;
                                bls_IsStartSkyScoreBonusEffect[i] = false;
                            }
                        }
                    }
                }
            }
            // Once the magnet stops running, the credited flags of all ground items and sky pieces
            // are cleared, so items fall back to normal touch handling. IsUseMagnet is cleared as
            // well, so a later magnet can credit again.
            if (!VB.Init.IsMagnetRunning)
            {
                IsUseMagnet = false;
                IsHeartBonusValid = false;
                IsPropsBonusValid = false;
                IsScoreBonusValid = false;
                IsPizzaValid = false;
                if (ExtensionHelper.Init.IsNotEmpty(IsSkyScoreBonusValid))
                {
                    for (int i = 0; i < IsSkyScoreBonusValid.Count; i++)
                    {
                        IsSkyScoreBonusValid[i] = false;
                    }
                }
            }
            // Magnet pull: each frame a credited item moves by its remaining gap divided by
            // UseMagnetUpdateCount, so it slows as it nears. It snaps onto the character once that
            // step is under 20 on both axes. With a count of 10, a gap of (300,-100) moves by
            // (30,-10), then (27,-9), and snaps once the x gap falls under 200.
            if (IsUseMagnet == true)
            {
                if (us_HeartsBonus.Visible == true && IsHeartBonusValid == true && IsGetHeartsBonus == true)
                {
                    Vector2 step = (us_HeartsBonus.Position - VB.Init.PCCScript.Position) / DifficultyDataItem.UseMagnetUpdateCount[VB.Init.CurrentLevel];
                    if (step.x < 20f && step.y < 20f && step.x > -20f && step.y > -20f)
                    {
                        us_HeartsBonus.Position = VB.Init.PCCScript.Position;
                    }
                    else
                    {
                        us_HeartsBonus.Position -= step;
                    }
                }
                if (us_PropsBonus.Visible == true && IsPropsBonusValid == true && IsGetPropsBonus == true)
                {
                    Vector2 step = (us_PropsBonus.Position - VB.Init.PCCScript.Position) / DifficultyDataItem.UseMagnetUpdateCount[VB.Init.CurrentLevel];
                    if (step.x < 20f && step.y < 20f && step.x > -20f && step.y > -20f)
                    {
                        us_PropsBonus.Position = VB.Init.PCCScript.Position;
                    }
                    else
                    {
                        us_PropsBonus.Position -= step;
                    }
                }
                if (us_Puzzles.Visible == true && IsPizzaValid == true && IsGetPizza == true)
                {
                    Vector2 step = (us_Puzzles.Position - VB.Init.PCCScript.Position) / DifficultyDataItem.UseMagnetUpdateCount[VB.Init.CurrentLevel];
                    if (step.x < 20f && step.y < 20f && step.x > -20f && step.y > -20f)
                    {
                        us_Puzzles.Position = VB.Init.PCCScript.Position;
                    }
                    else
                    {
                        us_Puzzles.Position -= step;
                    }
                }
                if (us_ScoreBonus.Visible == true && IsScoreBonusValid == true && IsGetScoreBonus == true)
                {
                    Vector2 step = (us_ScoreBonus.Position - VB.Init.PCCScript.Position) / DifficultyDataItem.UseMagnetUpdateCount[VB.Init.CurrentLevel];
                    if (step.x < 20f && step.y < 20f && step.x > -20f && step.y > -20f)
                    {
                        us_ScoreBonus.Position = VB.Init.PCCScript.Position;
                    }
                    else
                    {
                        us_ScoreBonus.Position -= step;
                    }

                }
                // Sky score pieces are pulled the same way, skipping null slots.
                if (ExtensionHelper.Init.IsNotEmpty(uss_SkyScoreBonus))
                {
                    for (int i = 0; i < uss_SkyScoreBonus.Count; i++)
                    {
                        if (uss_SkyScoreBonus[i] != null && uss_SkyScoreBonus[i].Visible == true && IsSkyScoreBonusValid[i] == true && bls_IsGetSkyScoreBonus[i] == true)
                        {
                            Vector2 step = (uss_SkyScoreBonus[i].Position - VB.Init.PCCScript.Position) / DifficultyDataItem.UseMagnetUpdateCount[VB.Init.CurrentLevel];
                            if (step.x < 20f && step.y < 20f && step.x > -20f && step.y > -20f)
                            {
                                uss_SkyScoreBonus[i].Position = VB.Init.PCCScript.Position;
                            }
                            else
                            {
                                uss_SkyScoreBonus[i].Position -= step;
                            }
                        }
                    }
                }
            }
            // The hint hand bobs over the chosen door while it is visible.
            if (lb_Hint.Visible == true && HandAccelerateMove != null)
            {
                lb_Hint.Position = HandAccelerateMove.AlwaysAcceleratedMove(lb_Hint.Position);
            }

            // Tap-to-move period, counted from BeginTapTime, which SetTapMovePCC sets. It lasts
            // FirstPizzaStayMinutes the first time and PizzaStayMinutes after that.
            int MinutesLimit = GameDataManager.GameData.IsFirstEnergyStayMinutes ? VB.Init.DifficultyData.FirstPizzaStayMinutes : VB.Init.DifficultyData.PizzaStayMinutes;
            if ((DateTime.Now - GameDataManager.GameData.BeginTapTime).TotalMinutes <= MinutesLimit)
            {
                GameDataManager.GameData.IsTapMovePCC = true;
                lb_LastTapTime.Visible = true;
                lb_Energy_Tips.Visible = false;
                lb_Energy_Msg.Visible = false;
                // Called every frame of the period without an opacity change, so it only keeps the
                // grid line visible.
                SetTapLine(true, false, false);

                // Remaining time is shown from the TimeSpan's minute and second parts; 2 min 5.7 s
                // shows "02:05".
                TimeSpan LeftTime = GameDataManager.GameData.BeginTapTime.AddMinutes(MinutesLimit) - DateTime.Now;

                lb_LastTapTime.Text.text = string.Format("{0:00}:{1:00}", LeftTime.Minutes, LeftTime.Seconds);
                // At ten seconds left, once per period, the hurry-up clip starts with a count of
                // three and the grid line switches to its continuous fade.
                if (LeftTime.Minutes == 0 && LeftTime.Seconds <= 10 && !IsFirstChangeBgOpacity)
                {
                    IsFirstChangeBgOpacity = true;
                    VB.Init.HurryupCut = StartCoroutine(AudioManager.Init.PlayShot(au_hurryup, 3));
                    
                    SetTapLine(true, true, true);
                }
                // In the last second the tank is drained once and energy stops counting as valid;
                // before that it counts as valid.
                if (LeftTime.Minutes == 0 && LeftTime.Seconds <= 1)
                {
                    if (!IsFirstChangeEnergyTank)
                    {
                        IsFirstChangeEnergyTank = true;
                        SetEnergyTankProgress(false, true, 0, 0);
                    }
                    VB.Init.IsEnergyValid = false;
                }
                else
                {
                    VB.Init.IsEnergyValid = true;
                }
            }
            else if (GameDataManager.GameData.GetEnergyIndex == 0)
            {
                // Period over and no energy collected since: tap mode ends, the tank empties at
                // once and the grid line hides. This branch repeats every frame until
                // GetEnergyIndex rises again.
                GameDataManager.GameData.IsTapMovePCC = false;
                VB.Init.IsEnergyValid = false;
                QuickSetEnergyTack();
                SetTapLine(false, false, false);

                // After the first period, the start time is moved back by PizzaStayMinutes, so
                // switching to the normal limit does not reopen the period. With a first limit of
                // 3 and a normal limit of 5, ending at 3.1 minutes elapsed becomes 8.1, still past
                // 5.
                if (GameDataManager.GameData.IsFirstEnergyStayMinutes)
                {
                    GameDataManager.GameData.BeginTapTime = GameDataManager.GameData.BeginTapTime.AddMinutes(-VB.Init.DifficultyData.PizzaStayMinutes);
                    GameDataManager.GameData.IsFirstEnergyStayMinutes = false;
                }
                lb_LastTapTime.Visible = false;
                lb_Energy_Tips.Visible = true;
                lb_Energy_Msg.Visible = true;
                // Re-arms the one-time warning and drain for the next period.
                IsFirstChangeBgOpacity = false;
                IsFirstChangeEnergyTank = false;
            }

            // A tap shows the press line over the tapped column; DoorPositionX gives each column's
            // x. Without a tap the line is hidden in Play, while in Pause the fade decides.
            if (VB.Init.IsTap == true)
            {
                lb_GridLinePress.Visible = true;
                lb_GridLinePress.Position = new Vector2(Config.DoorPositionX[VB.Init.TapIndex], lb_GridLinePress.Position.y);
            }
            else
            {
                if (VB.Init.CurrentState == GameState.Play)
                {
                    lb_GridLinePress.Visible = false;
                }
            }
            ChangeTapLineOpacity();

            // Animates the energy bar toward FillAmount in steps of one fifth of the change, then
            // clamps it to the target; 0.4 to 0.6 moves 0.04 per frame. The bar is 200 units wide:
            // at fill 0.6 the progress mark sits 80 units right and the mask is shifted 80 left of
            // its start.
            if (IsEnergyRun == true)
            {
                if (IsIncrease == true)
                {
                    if (lb_Energy_Mask.Image.fillAmount < FillAmount)
                    {
                        lb_Energy_Mask.Image.fillAmount += (FillAmount - LastFillAmount) / 5f;     //电量进度条增加
                    }
                    else
                    {
                        lb_Energy_Mask.Image.fillAmount = FillAmount;
                        IsEnergyRun = false;
                    }
                }
                else
                {
                    if (lb_Energy_Mask.Image.fillAmount > FillAmount)
                    {
                        lb_Energy_Mask.Image.fillAmount -= (LastFillAmount - FillAmount) / 5f;     //电量进度条减少
                    }
                    else
                    {
                        lb_Energy_Mask.Image.fillAmount = FillAmount;
                        IsEnergyRun = false;
                    }
                }
                float PosDeltaX = 200f - 200f * lb_Energy_Mask.Image.fillAmount;
                lb_Energy_Pgs.Position = new Vector2(PosDeltaX, 0f);
                lb_Energy_Mask.Position = new Vector2(EnergyMaskPos.x - PosDeltaX, EnergyMaskPos.y);
            }
            // The energy tip bobs only while it is visible and not faded out.
            if (lb_Energy_Tips.Visible == true && lb_Energy_Tips.Opacity > 0f)
            {
                lb_Energy_Tips.Position = EnergyTipsMove.AlwaysAcceleratedMove(lb_Energy_Tips.Position);
            }



            // Electric effect, one step per electricTime interval. The first step spawns the tip,
            // plays the sound, triggers the animation, shows the four side wall pieces and shifts
            // both walls 3 left. Each later step flips side and moves 6, so the walls swing
            // between -3 and +3 and drop a stone on that side. After 15 steps the next one
            // restores the default animation, hides the side pieces, recentres the walls at x = 0
            // and clears the effect.
            if (VB.Init.CurrentEffectType == EffectType.Electric)
            {
                if (electricTime.Run(Time.deltaTime))
                {
                    if (electricCount < 15)
                    {
                        if (electricCount == 0)
                        {
                            EffectTipsBase effectTips = Instantiate(EffectTips);
                            effectTips.transform.SetParent(go_effect);
                            AudioManager.Init.PlayOneShot(au_electric);
                            am_effect.SetTrigger("IsElectric");
                            if (!WallLeftTop.Visible)
                            {
                                WallLeftTop.Visible = true;
                            }
                            if (!WallLeftBottom.Visible)
                            {
                                WallLeftBottom.Visible = true;
                            }
                            if (!WallRightTop.Visible)
                            {
                                WallRightTop.Visible = true;
                            }
                            if (!WallRightBottom.Visible)
                            {
                                WallRightBottom.Visible = true;
                            }
                            isElectricLeft = true;
                            VB.Init.WallTop.Position -= new Vector3(3f, 0f);
                            VB.Init.WallBottom.Position -= new Vector3(3f, 0f);
                        }
                        else
                        {
                            isElectricLeft = !isElectricLeft;
                            if (isElectricLeft)
                            {
                                VB.Init.WallTop.Position -= new Vector3(6f, 0f);
                                VB.Init.WallBottom.Position -= new Vector3(6f, 0f);
                                StoneBase stone = Instantiate(LeftStone);
                                stone.transform.SetParent(go_effect);
                            }
                            else
                            {
                                VB.Init.WallTop.Position += new Vector3(6f, 0f);
                                VB.Init.WallBottom.Position += new Vector3(6f, 0f);
                                StoneBase stone = Instantiate(RightStone);
                                stone.transform.SetParent(go_effect);
                            }
                        }
                        electricCount++;
                    }
                    else
                    {
                        am_effect.SetTrigger("IsDefault");
                        if (WallLeftTop.Visible)
                        {
                            WallLeftTop.Visible = false;
                        }
                        if (WallLeftBottom.Visible)
                        {
                            WallLeftBottom.Visible = false;
                        }
                        if (WallRightTop.Visible)
                        {
                            WallRightTop.Visible = false;
                        }
                        if (WallRightBottom.Visible)
                        {
                            WallRightBottom.Visible = false;
                        }
                        VB.Init.WallTop.Position = new Vector2(0f, VB.Init.WallTop.Position.y);
                        VB.Init.WallBottom.Position = new Vector2(0f, VB.Init.WallBottom.Position.y);
                        electricCount = 0;
                        VB.Init.CurrentEffectType = EffectType.None;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 改变状态
    /// </summary>
    /// <param name="state">状态</param>
    public void ChangeState(WallState state)
    {
        // A repeated call with the current state does nothing, so each phase is set up only once.
        // Every real change zeroes the ready timer and the fall sound flag.
        if (VB.Init.CurrentWallState == state)
        {
            return;
        }
        VB.Init.CurrentWallState = state;
        DelayTimeChangeState = 0f;
        IsPlaySound = false;
        switch (VB.Init.CurrentWallState)
        {
            // Start of a cycle: the shake path is built or kept, rubble is spawned under the
            // background (where Restart clears it), and the shake sound plays.
            case WallState.TopShake:
                ProduceTopWallShake();
                TopWallShake.Reset();
                StoneBase stone = Instantiate(FallStone);
                stone.transform.SetParent(im_Bg.transform);
                AudioManager.Init.PlayOneShot(au_wallshake);
                break;

            case WallState.TopFall:
                ProduceTopWallToMerger();
                TopWallToMerger.Reset();
                break;

            // The walls have closed: the held-wall flag is cleared and the hint is withdrawn.
            // Outside tap mode each closing adds one energy unit. With FullEnergyPassStageCount 5,
            // the fifth closing animates the tank to full and starts tap mode, which resets the
            // count to 0.
            case WallState.TogetherShake:
                ProduceTogetherWallShake();
                TogetherWallShake.Reset();
                GameDataManager.GameData.IsntFallDownWall = false;
                lb_Hint.Visible = false;
                IsHintValid = false;
                if (!GameDataManager.GameData.IsTapMovePCC)
                {
                    GameDataManager.GameData.GetEnergyIndex++;
                    if (GameDataManager.GameData.GetEnergyIndex <= Config.FullEnergyPassStageCount)
                    {
                        SetEnergyTankProgress(true, false, Config.FullEnergyPassStageCount, GameDataManager.GameData.GetEnergyIndex);
                    }
                    if (GameDataManager.GameData.GetEnergyIndex >= Config.FullEnergyPassStageCount)
                    {
                        SetTapMovePCC(false, false);
                    }
                }
                break;

            // Opening ends the stage's pickups. Items not mid-collection are hidden, the door and
            // every column index and collect flag are cleared, and the sky score objects are
            // destroyed. Items already flying to the banner keep going, because MyUpdate still
            // runs their effect.
            case WallState.TogetherOpen:
                ProduceTopWallToDisappear();
                ProduceBottomWallToDisappear();
                TopWallToDisappear.Reset();
                BottomWallToDisappear.Reset();
                if (IsStartHeartBonusEffect == false)
                {
                    us_HeartsBonus.Visible = false;
                }
                if (IsStartPropsBonusEffect == false)
                {
                    us_PropsBonus.Visible = false;
                }
                if (IsStartScoreBonusEffect == false)
                {
                    us_ScoreBonus.Visible = false;
                }
                if (IsStartPizzaEffect == false)
                {
                    us_Puzzles.Visible = false;
                }
                // The scene door is hidden even mid-fade, and its fade is cancelled.
                us_SceneDoor.Visible = false;
                IsStartSceneDoorEffect = false;
                HeartsBonusPositionIndex = -1;
                PropsBonusPositionIndex = -1;
                ScoreBonusPositionIndex = -1;
                PizzaPositionIndex = -1;
                SceneDoorPositionIndex = -1;
                IsGetHeartsBonus = false;
                IsGetPropsBonus = false;
                IsGetScoreBonus = false;
                IsGetPizza = false;
                IsGetSceneDoor = false;
                IsSkyHeartsBonus = false;
                IsSkyPropsBonus = false;
                IsSkyPizza = false;
                if (!VB.Init.IsMagnetRunning)
                {
                    IsUseMagnet = false;
                }
                if (ExtensionHelper.Init.IsNotEmpty(uss_SkyScoreBonus))
                {
                    uss_SkyScoreBonus.ForEach(item =>
                    {
                        if (item != null)
                        {
                            Destroy(item.gameObject);
                        }
                    });
                }
                if (ExtensionHelper.Init.IsNotEmpty(lbs_SkyScoreBonus))
                {
                    lbs_SkyScoreBonus.ForEach(item =>
                    {
                        if (item != null)
                        {
                            Destroy(item.gameObject);
                        }
                    });
                }
                uss_SkyScoreBonus = null;
                lbs_SkyScoreBonus = null;                               
                break;

            // The closing walls bring a new layout. Doorways and wall art are rebuilt unless
            // IsProduceDoor is set, and the flag is cleared either way. Bonuses are produced in
            // this order because later calls reuse or replace earlier columns: props avoid the
            // heart's column, score and pizza redraw the others' columns, and the scene door hides
            // a bonus that shares its column.
            case WallState.TogetherContract:
                if (!IsProduceDoor)
                {
                    ProduceDoorways();
                    ProduceWall();
                }
                IsProduceDoor = false;
                ProduceTopWallToReady();
                ProduceBottomWallToReady();
                TopWallToReady.Reset();
                BottomWallToReady.Reset();
                ProduceHearts();
                ProduceProps();
                ProduceScore();
                ProducePizza();
                ProduceSceneDoor();
                break;

            // Sky bonuses appear once the walls are ready.
            case WallState.TogetherReady:
                if (DifficultyDataItem.HaveSkyBonus == true)
                {
                    ProduceSkyHeartsBonus();
                    ProduceSkyPropsBonus();
                    ProduceSkyScoreBonus();
                    ProduceSkyPizza();
                }

                // IsUseMagnet is cleared first because UseMagnetGetSkyScore acts only when it is
                // false; with a magnet running, that call credits the items just produced.
                if (VB.Init.IsMagnetRunning)
                {
                    IsUseMagnet = false;
                    UseMagnetGetSkyScore();
                }
                else
                {
                    IsUseMagnet = false;
                }

                // Hints become available again, and the stage's first hint skips the distance
                // check in UseHintGetDoor.
                IsHintValid = true;
                IsFirstHintPerStage = true;
                break;

            // Death: the dust effect is shown, and the hint is withdrawn and disabled.
            case WallState.CharaterDead:
                VB.Init.PCCScript.Dust.SetActive(true);
                lb_Hint.Visible = false;
                IsHintValid = false;
                break;

            // Hair scene: the character, its extra part, its shadows and the NPC are hidden. The
            // hair rope is set up at 200 units up with its suspension point 100 above, so
            // RopeLength is 100. It starts transparent, and the FallHair branch fades it in.
            case WallState.CharaterHair:
                VB.Init.PCCScript.Visible = false;
                VB.Init.PCCScript.Other.Visible = false;
                foreach (CharacterBase shadow in VB.Init.PCCScript.Shadow)
                {
                    if (shadow.Visible)
                    {
                        shadow.Visible = false;
                    }
                }
                if (VB.Init.NPCScript.Other.Visible)
                {
                    VB.Init.NPCScript.Other.Visible = false;
                }
                if (VB.Init.NPCScript.Visible)
                {
                    VB.Init.NPCScript.Visible = false;
                }
                Vector2 RopeTail = new Vector2(0f, 200f);
                lb_Hair.Position = RopeTail;
                lb_Hair.SpeedX = 100f;
                lb_Hair.RopeTail = RopeTail;
                lb_Hair.SuspensionPoint = RopeTail + new Vector2(0f, 100f);
                lb_Hair.RopeLength = Vector2.Distance(lb_Hair.RopeTail, lb_Hair.SuspensionPoint);
                lb_Hair.Opacity = 0f;
                lb_Hair.Visible = true;
                break;
        }
    }

    /// <summary>
    /// 重设属性
    /// </summary>
    /// <param name="difficultyDataItem">难度数据库</param>
    /// <param name="city">游戏场景</param>
    public void ResetProperty(DifficultyDataItem difficultyDataItem, CityCategory city)
    {
        // Restarting the door counter means a scene door cannot appear until the drawn number of
        // stay stages has passed again.
        DifficultyDataItem = difficultyDataItem;
        ChangeBgWall(city);
        CurrentSceneDoorStayStage = 0;
        lb_Hint.Visible = false;
    }

    /// <summary>
    /// 重玩
    /// </summary>
    public void Restart()
    {
        // Clears every spawned effect: shines, stars and tips under go_effect, rubble under the
        // background, and energy stars.
        foreach (Transform child in go_effect)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in im_Bg.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in go_effect_energy)
        {
            Destroy(child.gameObject);
        }

        // Resets the electric effect's timer, step count and animator triggers, so a new round
        // starts with no shake pending.
        electricTime.Enable();
        electricCount = 0;
        am_effect.ResetTrigger("IsElectric");
        am_effect.ResetTrigger("IsDefault");
                
        // Undoes the FallHair zoom.
        im_Bg.transform.localScale = im_Bg.GetComponent<AdaptiveHelper>().LocalScale;
        lb_Hint.Visible = false;
        // Outside tap mode the tank is redrawn. In the fifth tutorial play, energy above
        // FirstPlayEnergyIndex is cut back to it and the tank animates down to that fraction;
        // otherwise it animates to empty.
        if (!GameDataManager.GameData.IsTapMovePCC)
        {
            if (GameDataManager.GameData.IsFifthPlayShowTips && GameDataManager.GameData.GetEnergyIndex > Config.FirstPlayEnergyIndex)
            {
                GameDataManager.GameData.GetEnergyIndex = Config.FirstPlayEnergyIndex;
                SetEnergyTankProgress(false, false, Config.FullEnergyPassStageCount, GameDataManager.GameData.GetEnergyIndex);
                lb_Energy_Tips.Visible = false;
                lb_Energy_Msg.Visible = false;
            }
            else
            {
                SetEnergyTankProgress(false, true, 0, 0);
                lb_LastTapTime.Visible = false;
            }
        }
        // Puzzle banner: hidden once the next city is unlocked; otherwise its text is refreshed
        // from the saved count plus the session's pieces.
        if (VB.Init.CityIndex < 4)
        {
            if (GameDataManager.GameData.UnLockLevel[VB.Init.CityIndex + 1])
            {
                lb_Puzzles_Tips.Visible = false;
                lb_Puzzles_Txt.Visible = false;
            }
            else
            {
                lb_Puzzles_Txt.Text.text = string.Format("{0}/{1}", GameDataManager.GameData.LevelPuzzlesIndex[VB.Init.CityIndex] + VB.Init.CurrentSavePuzzlesCount, Config.LevelPuzzlesCount);
            }
        }
    }

    /// <summary>
    /// 披萨有效
    /// </summary>
    /// <returns>是否有效</returns>
    public bool PuzzlesIsValid(out int index)
    {
        // index receives PizzaPositionIndex either way, which is -1 after the walls have opened.
        // The result is true only while the pizza is visible and has a column.
        if (us_Puzzles.Visible == true && PizzaPositionIndex != -1)
        {
            index = PizzaPositionIndex;
            return true;
        }
        else
        {
            index = PizzaPositionIndex;
            return false;
        }
    }

    /// <summary>
    /// 使用提示棒获得幕帘
    /// </summary>
    public bool UseHintGetDoor()
    {
        // A hint is given only while IsHintValid is set (from walls-ready until the next joint
        // shake or death), not during a second dodge check, and not while the character is down.
        if (IsHintValid && !VB.Init.IsSecondCheckDodge && VB.Init.CurrentPCCState != CharacterState.Down)
        {
            int dooeIndex = FindTheBestDoor();
            // The hand goes above the nearest door: y = 800 - (TopHeight - 300) + 35, so a top
            // height of 520 gives 615.
            Vector2 Posotion = new Vector2(Config.DoorPositionX[dooeIndex], 800 - (TopHeight[dooeIndex] - 300) + 35);
            // The stage's first hint goes ahead regardless; later ones return false when the
            // character is already within 5 units of that door.
            if (IsFirstHintPerStage)
            {
                IsFirstHintPerStage = false;
            }
            else if (Mathf.Abs(Posotion.x - VB.Init.PCCScript.Position.x) < 5f)
            {
                return false;
            }
            // The hand bobs from this point. The character is moved to the door's column at a
            // height derived from that column's bottom wall, and its previous position and
            // IsInitShadow are handed to CharacterManager.
            ProduceHandAccelerateMove(Posotion);
            lb_Hint.Position = Posotion;
            lb_Hint.Visible = true;
            Character.IsInitShadow = true;
            Character.PrePCCPosition = VB.Init.PCCScript.Position;
            VB.Init.PCCScript.Position = new Vector2(Config.DoorPositionX[dooeIndex], Character.GetOffsetPosY(BottomHeight[dooeIndex]));
            if (VB.Init.PCCScript.Other.Visible)
            {
                VB.Init.PCCScript.Other.Visible = false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 使用吸铁石
    /// </summary>
    public bool UseMagnetGetSkyScore()
    {
        // Runs once per magnet use: IsUseMagnet guards it, and it is cleared when the magnet stops
        // or the walls become ready. Each item still above its resting spot is marked as credited
        // and its value is added now. MyUpdate then pulls the marked items in, and their later
        // pickup adds nothing. The pizza is only marked, because its count is added when its
        // flight ends.
        if (IsUseMagnet == false)
        {
            IsUseMagnet = true;
            if (HeartsBonusPositionIndex != -1 && us_HeartsBonus.Visible == true && IsHeartBonusValid == false)
            {
                // Only items still at or above their resting spot are credited. Credit is applied
                // immediately, and Valid makes the later touch, and a running magnet's next call,
                // skip adding again.
                if (us_HeartsBonus.Position.y > BottomHeight[HeartsBonusPositionIndex] - Config.HeartBonusOffsetY)
                {
                    IsHeartBonusValid = true;
                    VB.Init.TotalHeartPerRound += DifficultyDataItem.HeartValue;
                    GameDataManager.GameData.TotalHeartCount += DifficultyDataItem.HeartValue * GameDataManager.GameData.DoubleHearts;
                }
            }
            if (PropsBonusPositionIndex != -1 && us_PropsBonus.Visible == true && IsPropsBonusValid == false)
            {
                // Same rule for props, with the same per-kind counters used on pickup.
                if (us_PropsBonus.Position.y > BottomHeight[PropsBonusPositionIndex] - Config.PropsBonusOffsetY)
                {
                    IsPropsBonusValid = true;
                    if (PropsBonusValue == 0)
                    {
                        GameDataManager.GameData.TotalHintCount++;
                    }
                    else if (PropsBonusValue == 1)
                    {
                        GameDataManager.GameData.TotalMagnetCount++;
                    }
                    else
                    {
                        GameDataManager.GameData.TotalSnatchCount++;
                    }
                }
            }
            // The score piece must also still be collectable before it is credited.
            if (ScoreBonusPositionIndex != -1 && us_ScoreBonus.Visible == true && IsScoreBonusValid == false && IsGetScoreBonus == true)
            {
                if (us_ScoreBonus.Position.y > BottomHeight[ScoreBonusPositionIndex] - Config.ScoreBonusOffsetY)
                {
                    IsScoreBonusValid = true;
                    VB.Init.TotalScoreBonusPerRound += ScoreBonusValue;
                }
            }
            if (PizzaPositionIndex != -1 && us_Puzzles.Visible == true)
            {
                if (us_Puzzles.Position.y > BottomHeight[PizzaPositionIndex] - Config.PuzzlesBonusOffsetY)
                {
                    IsPizzaValid = true;
                }
            }
            // Each sky piece is compared with the bottom height of its own column.
            if (ExtensionHelper.Init.IsNotEmpty(uss_SkyScoreBonus))
            {
                for (int i = 0; i < uss_SkyScoreBonus.Count; i++)
                {
                    if (uss_SkyScoreBonus[i] != null && uss_SkyScoreBonus[i].Visible == true && IsSkyScoreBonusValid[i] == false && bls_IsGetSkyScoreBonus[i] == true)
                    {
                        if (uss_SkyScoreBonus[i].Position.y > BottomHeight[ins_SkyScoreBonusPositionIndex[i]] - Config.ScoreBonusOffsetY)
                        {
                            IsSkyScoreBonusValid[i] = true;
                            VB.Init.TotalScoreBonusPerRound += ins_SkyScoreBonusValue[i];
                        }
                    }
                }
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 寻找最合适的门
    /// </summary>
    /// <returns>最合适的门索引</returns>
    public int FindTheBestDoor()
    {
        // Returns the open doorway nearest the character's x within 480 units. A tie keeps the
        // lower column, and 0 is returned when no doorway is that close.
        int index = 0;
        float length = 480f;
        for (int i = 0; i < VB.Init.WallDoorways.Count; i++)
        {
            if (VB.Init.WallDoorways[i] != DoorwayCategory.None)
            {
                if (Mathf.Abs(Config.DoorPositionX[i] - VB.Init.PCCScript.Position.x) < length)
                {
                    length = Mathf.Abs(Config.DoorPositionX[i] - VB.Init.PCCScript.Position.x);
                    index = i;
                }
            }
        }
        return index;
    }

    /// <summary>
    /// 设置点击移动主角
    /// </summary>
    /// <param name="is_quick_full">直接增加能量槽</param>
    public void SetTapMovePCC(bool is_quick_full, bool is_set_pressline)
    {
        // Starts a tap-to-move period: the energy count is reset, the timer starts now, the shine
        // effect and grid line fade-in begin, a sound plays, and the tips are hidden.
        GameDataManager.GameData.GetEnergyIndex = 0;
        GameDataManager.GameData.IsTapMovePCC = true;
        GameDataManager.GameData.BeginTapTime = DateTime.Now;

        ChangeEffect(EffectType.Shine);
        SetTapLine(true, true, false);

        AudioManager.Init.PlayOneShot(au_addenergy);
        lb_Energy_Tips.Visible = false;
        lb_Energy_Msg.Visible = false;

        // Optionally points the press line at the nearest door and fades it in over ten steps.
        // MyUpdate runs that fade only in Pause; Play cancels it.
        if (is_set_pressline)
        {
            UniformlyPressLineOpacityFloat = new UniformlyChangeFloat()
            {
                ChangeCount = 10,
            };
            int index = FindTheBestDoor();
            lb_GridLinePress.Position = new Vector2(Config.DoorPositionX[index], lb_GridLinePress.Position.y);
            lb_GridLinePress.Visible = true;
            lb_GridLinePress.Opacity = 0f;
        }

        // When is_quick_full is set, the tank animates to full. ChangeState passes false because
        // it has already started the tank toward full.
        if (is_quick_full)
        {
            SetEnergyTankProgress(true, true, 0, 0);
        }
    }

    /// <summary>
    /// 水平震动
    /// </summary>
    /// <param name="isStop">暂停</param>
    /// <param name="size">震幅</param>
    public void HorizontalShake(bool isStop, int size)
    {
        // Swings both walls across x = 0. From 0 they move by size, after that by twice size
        // toward the other side, so size 4 gives 0, 4, -4, 4. isStop puts both back at x = 0.
        if (!isStop)
        {
            if (VB.Init.WallTop.Position.x == 0f)
            {
                VB.Init.WallTop.Position += new Vector3(size, 0f);
                VB.Init.WallBottom.Position += new Vector3(size, 0f);
            }
            else if (VB.Init.WallTop.Position.x < 0f)
            {
                VB.Init.WallTop.Position += new Vector3(size * 2, 0f);
                VB.Init.WallBottom.Position += new Vector3(size * 2, 0f);
            }
            else
            {
                VB.Init.WallTop.Position -= new Vector3(size * 2, 0f);
                VB.Init.WallBottom.Position -= new Vector3(size * 2, 0f);
            }
        }
        else
        {
            VB.Init.WallTop.Position = new Vector3(0f, VB.Init.WallTop.Position.y);
            VB.Init.WallBottom.Position = new Vector3(0f, VB.Init.WallBottom.Position.y);
        }
    }

    /// <summary>
    /// Records the effect on VB.Init. Electric needs no setup here because MyUpdate steps it while
    /// the type stays Electric. Shine spawns 30 shines, each given i times a random 0.01 to 0.2 and
    /// an integer from 600 to 1399, plus five energy stars. Star spawns five pairs of side stars
    /// and one tip.
    /// </summary>
    public void ChangeEffect(EffectType effectType)
    {
        VB.Init.CurrentEffectType = effectType;

        switch (effectType)
        {
            case EffectType.None:
                break;

            case EffectType.Electric:
                break;

            case EffectType.Shine:
                for (int i = 0; i < 30; i++)
                {
                    ShineBase shine = Instantiate(ShineBase);
                    shine.transform.SetParent(go_effect);
                    shine.Init(i * UnityEngine.Random.Range(0.01f, 0.2f), UnityEngine.Random.Range(600, 1400));
                }
                for (int i = 0; i < 5; i++)
                {
                    EffectStarBase star = Instantiate(EnergyStar);
                    star.transform.SetParent(go_effect_energy);
                }
                AudioManager.Init.PlayOneShot(au_shine);
                break;

            case EffectType.Star:
                for (int i = 0; i < 5; i++)
                {
                    EffectStarBase leftStar = Instantiate(LeftStar);
                    leftStar.transform.SetParent(go_effect);
                    EffectStarBase rightStar = Instantiate(RightStar);
                    rightStar.transform.SetParent(go_effect);
                }
                EffectTipsBase effectTips = Instantiate(EffectTips);
                effectTips.transform.SetParent(go_effect);
                AudioManager.Init.PlayOneShot(au_star);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Draws one stage's layout: a wall height per column, the columns that get doorways, and each
    /// doorway's kind. The results come back through the three out arrays for ProduceDoorways.
    /// </summary>
    private void RandomDoorway(out int[] doorIndex, out int[] doorCate, out int[] stepsHeight)
    {
        int CurrentLevel = VB.Init.CurrentLevel;
        int CurrentStage = VB.Init.CurrentStage;

        stepsHeight = new int[Config.GridCount];     //定义一个土墙的高度
        for (int i = 0; i < stepsHeight.Length; i++)
        {
            // MaxBoundary is the lower number (580 minus a random amount) and MinBoundary the
            // higher. Draws of 40 and 60 give a band of 540 to 639.
            int MaxBoundary = 0;
            int MinBoundary = 0;
            if (VB.Init.IsBump)
            {
                MaxBoundary = 580 - UnityEngine.Random.Range(DifficultyDataItem.BumpMinStepsHeight[CurrentLevel], DifficultyDataItem.BumpMaxStepsHeight[CurrentLevel]);
                MinBoundary = 580 + UnityEngine.Random.Range(DifficultyDataItem.BumpMinStepsHeight[CurrentLevel], DifficultyDataItem.BumpMaxStepsHeight[CurrentLevel]);
            }
            else 
            {
                MaxBoundary = 580 - UnityEngine.Random.Range(DifficultyDataItem.MinStepsHeight[CurrentLevel], DifficultyDataItem.MaxStepsHeight[CurrentLevel]);
                MinBoundary = 580 + UnityEngine.Random.Range(DifficultyDataItem.MinStepsHeight[CurrentLevel], DifficultyDataItem.MaxStepsHeight[CurrentLevel]);
            }

            // Before the level's MisleadingIndex stage each column is uniform within the band.
            // From that stage on, even columns take heights below 580 and odd columns from 580 up.
            if (CurrentStage < DifficultyDataItem.MisleadingIndex[CurrentLevel])
            {
                stepsHeight[i] = UnityEngine.Random.Range(MaxBoundary, MinBoundary); //设置土墙的高度
            }
            else
            {
                if (i % 2 == 0)          //如果 i是偶数
                {
                    stepsHeight[i] = UnityEngine.Random.Range(MaxBoundary, 580); //设置0，2，4，6，8，10的随机高度
                }
                else             //如果 i是奇数
                {
                    stepsHeight[i] = UnityEngine.Random.Range(580, MinBoundary); //设置1，3，5，7，9的随机高度
                }
            }
        }

        // The door count roll is checked against cumulative thresholds: 50, 80 and 100 turn a roll
        // of 65 into two doorways. A roll past the third threshold keeps one, and from the
        // misleading stage on no roll is made.
        int RandomAmount = 1;
        if (VB.Init.IsBump)
        {
            if (CurrentStage < DifficultyDataItem.MisleadingIndex[CurrentLevel])
            {
                int rdmDoor = UnityEngine.Random.Range(0, 100);
                if (rdmDoor < DifficultyDataItem.BumpOneDoorPby[CurrentLevel])      //生成一门
                {
                    RandomAmount = 1;
                }
                else if (rdmDoor < DifficultyDataItem.BumpTwoDoorPby[CurrentLevel])      //生成二门
                {
                    RandomAmount = 2;
                }
                else if (rdmDoor < DifficultyDataItem.BumpThreeDoorPby[CurrentLevel])      //生成三门
                {
                    RandomAmount = 3;
                }
            }
        }
        else
        {
            if (CurrentStage < DifficultyDataItem.MisleadingIndex[CurrentLevel])
            {
                int rdmDoor = UnityEngine.Random.Range(0, 100);
                if (rdmDoor < DifficultyDataItem.OneDoorPby[CurrentLevel])      //生成一门
                {
                    RandomAmount = 1;
                }
                else if (rdmDoor < DifficultyDataItem.TwoDoorPby[CurrentLevel])      //生成二门
                {
                    RandomAmount = 2;
                }
                else if (rdmDoor < DifficultyDataItem.ThreeDoorPby[CurrentLevel])      //生成三门
                {
                    RandomAmount = 3;
                }
            }
        }

        if (CurrentStage < DifficultyDataItem.MisleadingIndex[CurrentLevel])
        {
            // Sorted because ProduceDoorways matches columns left to right with a single counter
            // that only moves forward.
            doorIndex = RandomHelper.Init.NextArray(1, 10, RandomAmount);      //随机门的个数
            Array.Sort(doorIndex);      //选门的索引 
        }
        else
        {
            // A single doorway goes to the column with the highest height above 580; if no column
            // exceeds 580, column 0 is used.
            int MaxSteepetHeight = 0;
            int MaxSteepetHeightIndex = 0;
            for (int i = 0; i < stepsHeight.Length; i++)
            {
                if (stepsHeight[i] > 580)
                {
                    if (stepsHeight[i] > MaxSteepetHeight)
                    {
                        MaxSteepetHeight = stepsHeight[i];
                        MaxSteepetHeightIndex = i;
                    }
                }
            }
            doorIndex = new int[] { MaxSteepetHeightIndex };
        }
        // Each doorway's kind is picked by cumulative thresholds into 1 to 4, which
        // ProduceDoorways casts to DoorwayCategory.
        doorCate = new int[doorIndex.Length];       //定义门的类型
        if (VB.Init.IsBump)
        {
            for (int i = 0; i < doorIndex.Length; i++)
            {
                int rdmCate = UnityEngine.Random.Range(0, 100);      //随机一个门的类型
                if (rdmCate < DifficultyDataItem.BumpDoor60Pby[CurrentLevel])
                {
                    doorCate[i] = 1;
                }
                else if (rdmCate < DifficultyDataItem.BumpDoor45Pby[CurrentLevel])
                {
                    doorCate[i] = 2;
                }
                else if (rdmCate < DifficultyDataItem.BumpDoor40Pby[CurrentLevel])
                {
                    doorCate[i] = 3;
                }
                else
                {
                    doorCate[i] = 4;
                }
            }
        }
        else
        {
            for (int i = 0; i < doorIndex.Length; i++)
            {
                int rdmCate = UnityEngine.Random.Range(0, 100);      //随机一个门的类型
                if (rdmCate < DifficultyDataItem.Door60Pby[CurrentLevel])
                {
                    doorCate[i] = 1;
                }
                else if (rdmCate < DifficultyDataItem.Door45Pby[CurrentLevel])
                {
                    doorCate[i] = 2;
                }
                else if (rdmCate < DifficultyDataItem.Door40Pby[CurrentLevel])
                {
                    doorCate[i] = 3;
                }
                else
                {
                    doorCate[i] = 4;
                }
            }
        }
    }
        

    /// <summary>
    /// 生产门
    /// </summary>
    private void ProduceDoorways()
    {
        // The first stage is fixed. Every column is closed (top 580 plus bottom 220 fill the
        // 800-unit height) except one Door60 doorway at a random column from 3 to 6, whose index
        // is published on VB.Init.
        if (VB.Init.IsFirstStage)
        {
            int ForwardDoorwayIndex = UnityEngine.Random.Range(3, 7);

            TopHeight.Clear();
            BottomHeight.Clear();
            Doorways.Clear();

            // Columns 0 and 10 are closed edges in both branches.
            for(int i = 0; i < Config.GridCount; i++)
            {
                if (i == 0 || i == 10)
                {
                    Doorways.Add(DoorwayCategory.None);
                    TopHeight.Add(580);
                    BottomHeight.Add(220);
                    continue;
                }
                if (ForwardDoorwayIndex == i)
                {
                    Doorways.Add(DoorwayCategory.Door60);
                    TopHeight.Add(580 - Config.DoorDictionary[DoorwayCategory.Door60]);
                    BottomHeight.Add(220);
                    VB.Init.FirstStageDoorIndex = i;
                }
                else
                {
                    Doorways.Add(DoorwayCategory.None);
                    TopHeight.Add(580);
                    BottomHeight.Add(220);
                }
            }
        }
        else
        {

            // Later stages: a doorway column gets top = height - door size and bottom = 800 -
            // height, so the gap equals the door size. A height of 600 with a door size of 120
            // gives 480 and 200; a column with no doorway gets no gap.
            int[] DoorIndex;
            int[] DoorCate;
            int[] StepsHeight;
            RandomDoorway(out DoorIndex, out DoorCate, out StepsHeight);

            int Counter = 0;

            TopHeight.Clear();
            BottomHeight.Clear();
            Doorways.Clear();
            for (int i = 0; i < Config.GridCount; i++)
            {
                if (i == 0 || i == 10)
                {
                    Doorways.Add(DoorwayCategory.None);
                    TopHeight.Add(580);
                    BottomHeight.Add(220);
                    continue;
                }

                if (DoorIndex[Counter] == i)
                {
                    DoorwayCategory doorway = (DoorwayCategory)DoorCate[Counter];
                    Doorways.Add(doorway);
                    TopHeight.Add(StepsHeight[i] - Config.DoorDictionary[doorway]);
                    BottomHeight.Add(800 - StepsHeight[i]);
                    // The counter stops at the last doorway. Since the indices are sorted and i
                    // only grows, that index cannot match again.
                    if (Counter < DoorIndex.Length - 1)
                    {
                        Counter++;
                    }
                }
                else
                {
                    Doorways.Add(DoorwayCategory.None);
                    TopHeight.Add(StepsHeight[i]);
                    BottomHeight.Add(800 - StepsHeight[i]);
                }
            }
        }
        // Shared by reference, so VB.Init sees these same list objects.
        VB.Init.WallTopHeight = TopHeight;
        VB.Init.WallBottomHeight = BottomHeight;
        VB.Init.WallDoorways = Doorways;
    }

    /// <summary>
    /// 生成墙壁
    /// </summary>
    private void ProduceWall()
    {
        // Each column's wall image is filled to height / 800, and its edge trim is placed at that
        // height: downward for the top wall, upward for the bottom. Between neighbouring columns a
        // side trim covers the step, sized from the height difference. Top heights 500 then 540
        // give a 45-unit outer and a 41-unit inner trim; equal heights hide both.
        TopAspect.Clear();
        BottomAspect.Clear();

        for (int i = 0; i < Config.GridCount; i++)
        {
            TopAspect.Add(TopHeight[i] / 800f);
            VB.Init.WallTop.Base[i].image.fillAmount = TopAspect[i];
            VB.Init.WallTop.BorderMiddle[i].Position = new Vector3(0f, -TopHeight[i], 0f);
            if (i > 0)
            {
                VB.Init.WallTop.BorderLeft[i].gameObject.SetActive(true);
                VB.Init.WallTop.BorderLeftInner[i].gameObject.SetActive(true);
                int DeltaHeight = TopHeight[i] - TopHeight[i - 1];
                if (DeltaHeight > 0)
                {
                    VB.Init.WallTop.BorderLeft[i].Position = new Vector3(5f, 0f, 0f);
                    VB.Init.WallTop.BorderLeft[i].Size = new Vector2(5f, DeltaHeight + 5f);
                    VB.Init.WallTop.BorderLeftInner[i].Position = Vector3.right;
                    VB.Init.WallTop.BorderLeftInner[i].Size = new Vector2(1f, DeltaHeight + 1f);
                }
                else if (DeltaHeight < 0)
                {
                    VB.Init.WallTop.BorderLeft[i].Position = new Vector3(0f, DeltaHeight + 1f, 0f);
                    VB.Init.WallTop.BorderLeft[i].Size = new Vector2(5f, -DeltaHeight + 4f);
                    VB.Init.WallTop.BorderLeftInner[i].Position = new Vector3(0f, DeltaHeight + 1f, 0f);
                    VB.Init.WallTop.BorderLeftInner[i].Size = new Vector2(1f, -DeltaHeight);
                }
                else
                {
                    VB.Init.WallTop.BorderLeft[i].gameObject.SetActive(false);
                    VB.Init.WallTop.BorderLeftInner[i].gameObject.SetActive(false);
                }
            }
        }
        // Same pass for the bottom wall, with the trims mirrored because its height grows upward.
        for (int i = 0; i < Config.GridCount; i++)
        {
            BottomAspect.Add(BottomHeight[i] / 800f);
            VB.Init.WallBottom.Base[i].image.fillAmount = BottomAspect[i];
            VB.Init.WallBottom.BorderMiddle[i].Position = new Vector3(0f, BottomHeight[i], 0f);
            if (i > 0)
            {
                VB.Init.WallBottom.BorderLeft[i].gameObject.SetActive(true);
                VB.Init.WallBottom.BorderLeftInner[i].gameObject.SetActive(true);
                int DeltaHeight = BottomHeight[i] - BottomHeight[i - 1];
                if (DeltaHeight > 0)
                {
                    VB.Init.WallBottom.BorderLeft[i].Position = Vector3.down;
                    VB.Init.WallBottom.BorderLeft[i].Size = new Vector2(5f, DeltaHeight + 4f);
                    VB.Init.WallBottom.BorderLeftInner[i].Position = Vector3.zero;
                    VB.Init.WallBottom.BorderLeftInner[i].Size = new Vector2(1f, DeltaHeight + 1f);
                }
                else if (DeltaHeight < 0)
                {
                    VB.Init.WallBottom.BorderLeft[i].Position = new Vector3(-5f, -DeltaHeight - 1f, 0f);
                    VB.Init.WallBottom.BorderLeft[i].Size = new Vector2(5f, -DeltaHeight + 4f);
                    VB.Init.WallBottom.BorderLeftInner[i].Position = new Vector3(-1f, -DeltaHeight, 0f);
                    VB.Init.WallBottom.BorderLeftInner[i].Size = new Vector2(1f, -DeltaHeight + 1f);
                }
                else
                {
                    VB.Init.WallBottom.BorderLeft[i].gameObject.SetActive(false);
                    VB.Init.WallBottom.BorderLeftInner[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 生成上墙抖动
    /// </summary>
    private void ProduceTopWallShake()
    {
        // Built once and reused from stage 2 on. The path is refilled from the level's data only
        // when it does not exist yet or the stage is 1 or less.
        if (VB.Init.CurrentStage > 1 && TopWallShake != null)
        {
            return;
        }

        if (TopWallShake == null)
        {
            TopWallShake = new UniformlyLinearMove()
            {
                DelayTime = new List<float>(),
                UpdateCount = new List<int>(),
                Vector3s = new List<Vector3>()
            };
        }
        TopWallShake.DelayTime.Clear();
        TopWallShake.UpdateCount.Clear();
        TopWallShake.Vector3s.Clear();

        // Shakecount * 2 + 1 points, and only the first is delayed. The first five alternate by 4
        // around -300 with one update each; later ones swing to -306 and -292 over two updates
        // each. A count of 3 gives -300, -296, -304, -296, -304, -292, -306.
        int Shakecount = DifficultyDataItem.TopWallShakeTotalCount[VB.Init.CurrentLevel];
        for (int i = 0; i < Shakecount * 2 + 1; i++)
        {
            if (i == 0)
            {
                TopWallShake.DelayTime.Add(DifficultyDataItem.TopWallShakeFirstDelayTime[VB.Init.CurrentLevel]);
            }
            else
            {
                TopWallShake.DelayTime.Add(0f);
            }
            if (i <= 4)
            {
                TopWallShake.UpdateCount.Add(1);
                if (i == 0)
                {
                    TopWallShake.Vector3s.Add(new Vector3(0f, -300f));
                }
                else if (i % 2 == 0)
                {
                    TopWallShake.Vector3s.Add(new Vector3(0f, -304f));
                }
                else
                {
                    TopWallShake.Vector3s.Add(new Vector3(0f, -296f));
                }
            }
            else
            {
                TopWallShake.UpdateCount.Add(2);
                if (i % 2 == 0)
                {
                    TopWallShake.Vector3s.Add(new Vector3(0f, -306f));
                }
                else
                {
                    TopWallShake.Vector3s.Add(new Vector3(0f, -292f));
                }
            }
        }
    }

    /// <summary>
    /// 生成一起抖动
    /// </summary>
    private void ProduceTogetherWallShake()
    {
        // Same reuse rule as the top shake.
        if (VB.Init.CurrentStage > 1 && TogetherWallShake != null)
        {
            return;
        }

        if (TogetherWallShake == null)
        {
            TogetherWallShake = new UniformlyLinearMove()
            {
                DelayTime = new List<float>(),
                UpdateCount = new List<int>(),
                Vector3s = new List<Vector3>()
            };
        }
        TogetherWallShake.DelayTime.Clear();
        TogetherWallShake.UpdateCount.Clear();
        TogetherWallShake.Vector3s.Clear();

        // Alternates between -5 and 0, two updates per point, after the level's first delay.
        // MyUpdate applies the per-frame delta of this path to the characters too.
        int Shakecount = DifficultyDataItem.TogetherWallShakeTotalCount[VB.Init.CurrentLevel];
        for (int i = 0; i < Shakecount * 2 + 1; i++)
        {
            TogetherWallShake.UpdateCount.Add(2);
            if (i == 0)
            {
                TogetherWallShake.DelayTime.Add(DifficultyDataItem.TogetherWallShakeFirstDelayTime[VB.Init.CurrentLevel]);
            }
            else
            {
                TogetherWallShake.DelayTime.Add(0f);
            }
            if (i % 2 == 0)
            {
                TogetherWallShake.Vector3s.Add(new Vector3(0f, -5f));
            }
            else
            {
                TogetherWallShake.Vector3s.Add(new Vector3(0f, 0f));
            }
        }
    }

    /// <summary>
    /// 生成上墙合并加速移动
    /// </summary>
    private void ProduceTopWallToMerger()
    {
        // Fall path from the ready height to the stop height. The update counts are refreshed from
        // the level whenever the reuse rule lets the method get this far.
        if (VB.Init.CurrentStage > 1 && TopWallToMerger != null)
        {
            return;
        }

        if (TopWallToMerger == null)
        {
            TopWallToMerger = new UniformlyAcceleratedLinearMove()
            {
                Vector3s = new List<Vector3>() { new Vector3(0f, Config.TopWallReadyHeight), new Vector3(0f, Config.TopWallStopHeight) }
            };
        }
        TopWallToMerger.UpdateCount = new List<int>() { DifficultyDataItem.TopWallToMergerUpdateCount[VB.Init.CurrentLevel] };
        TopWallToMerger.CurrentUpdate = new List<int>() { DifficultyDataItem.TopWallToMergerCurrentUpdate[VB.Init.CurrentLevel] };
    }

    /// <summary>
    /// 生成上墙准备匀速加速移动
    /// </summary>
    private void ProduceTopWallToReady()
    {
        // The top wall returns from its original height to the ready height at constant speed.
        if (VB.Init.CurrentStage > 1 && TopWallToReady != null)
        {
            return;
        }

        if (TopWallToReady == null)
        {
            TopWallToReady = new UniformlyAcceleratedLinearMove()
            {
                IsAccelerated = new List<bool>() { false },
                Vector3s = new List<Vector3>() { new Vector3(0f, Config.TopWallOriginalHeight), new Vector3(0f, Config.TopWallReadyHeight) },
            };
        }
        TopWallToReady.UpdateCount = new List<int>() { DifficultyDataItem.TopWallToReadyUpdateCount[VB.Init.CurrentLevel] };
        TopWallToReady.CurrentUpdate = new List<int>() { DifficultyDataItem.TopWallToReadyCurrentUpdate[VB.Init.CurrentLevel] };
    }

    /// <summary>
    /// 生成上墙消失加速移动
    /// </summary>
    private void ProduceTopWallToDisappear()
    {
        // The top wall leaves from the stop height back to its original height.
        if (VB.Init.CurrentStage > 1 && TopWallToDisappear != null)
        {
            return;
        }

        if (TopWallToDisappear == null)
        {
            TopWallToDisappear = new UniformlyAcceleratedLinearMove()
            {
                Vector3s = new List<Vector3>() { new Vector3(0f, Config.TopWallStopHeight), new Vector3(0f, Config.TopWallOriginalHeight) }
            };
        }
        TopWallToDisappear.UpdateCount = new List<int>() { DifficultyDataItem.TopWallToDisappearUpdateCount[VB.Init.CurrentLevel] };
        TopWallToDisappear.CurrentUpdate = new List<int>() { DifficultyDataItem.TopWallToDisappearCurrentUpdate[VB.Init.CurrentLevel]};
    }

    /// <summary>
    /// 生成下墙消失加速移动
    /// </summary>
    private void ProduceBottomWallToDisappear()
    {
        // The bottom wall leaves from the stop height back to its original height.
        if (VB.Init.CurrentStage > 1 && BottomWallToDisappear != null)
        {
            return;
        }

        if (BottomWallToDisappear == null)
        {
            BottomWallToDisappear = new UniformlyAcceleratedLinearMove()
            {
                Vector3s = new List<Vector3>() { new Vector3(0f, Config.BottomWallStopHeight), new Vector3(0f, Config.BottomWallOriginalHeight) }
            };
        }
        BottomWallToDisappear.UpdateCount = new List<int>() { DifficultyDataItem.BottomWallToDisappearUpdateCount[VB.Init.CurrentLevel] };
        BottomWallToDisappear.CurrentUpdate = new List<int>() { DifficultyDataItem.BottomWallToDisappearCurrentUpdate[VB.Init.CurrentLevel] };
    }

    /// <summary>
    /// 生成下墙准备匀速减速移动
    /// </summary>
    private void ProduceBottomWallToReady()
    {
        // The bottom wall comes from its original height to the stop height at constant speed.
        if (VB.Init.CurrentStage > 1 && BottomWallToReady != null)
        {
            return;
        }

        if (BottomWallToReady == null)
        {
            BottomWallToReady = new UniformlyAcceleratedLinearMove()
            {
                IsAccelerated = new List<bool>() { false },
                Vector3s = new List<Vector3>() { new Vector3(0f, Config.BottomWallOriginalHeight), new Vector3(0f, Config.BottomWallStopHeight) },
            };
        }
        BottomWallToReady.UpdateCount = new List<int>() { DifficultyDataItem.BottomWallToReadyUpdateCount[VB.Init.CurrentLevel] };
        BottomWallToReady.CurrentUpdate = new List<int>() { DifficultyDataItem.BottomWallToReadyCurrentUpdate[VB.Init.CurrentLevel] };
    }

    /// <summary>
    /// 生成红心
    /// </summary>
    private void ProduceHearts()
    {
        // Third tutorial play, stage 2 of level 0: a heart is placed at column 3 with no roll.
        if (GameDataManager.GameData.IsThirdPlayShowTips == true && VB.Init.CurrentStage == 2 && VB.Init.CurrentLevel == 0)
        {
            HeartsBonusPositionIndex = 3;
            us_HeartsBonus.Position = new Vector3(Config.GridWidth * HeartsBonusPositionIndex, BottomHeight[HeartsBonusPositionIndex] + Config.HeartBonusOffsetY);
            us_HeartsBonus.Opacity = 1f;
            us_HeartsBonus.Visible = true;
            us_HeartsBonus.ClearCollisionInfo();
            IsGetHeartsBonus = true;
            return;
        }

        if (VB.Init.IsFirstStage)
        {
            return;
        }

        // Otherwise a heart appears with a HeartAppearPby percent chance at a random column from 1
        // to 9.
        int RdmCreateBonus = UnityEngine.Random.Range(0, 100);
        if (RdmCreateBonus < DifficultyDataItem.HeartAppearPby[VB.Init.CurrentLevel])
        {
            HeartsBonusPositionIndex = UnityEngine.Random.Range(1, 10);
            us_HeartsBonus.Position = new Vector3(Config.GridWidth * HeartsBonusPositionIndex, BottomHeight[HeartsBonusPositionIndex] + Config.HeartBonusOffsetY);
            us_HeartsBonus.Opacity = 1f;
            us_HeartsBonus.Visible = true;
            us_HeartsBonus.ClearCollisionInfo();
            IsGetHeartsBonus = true;
        }
    }

    /// <summary>
    /// 生成道具
    /// </summary>
    private void ProduceProps()
    {
        // No props during any of the six tutorial plays or on the first stage.
        if (GameDataManager.GameData.IsFirstPlayShowTips == true ||
            GameDataManager.GameData.IsSecondPlayShowTips == true ||
            GameDataManager.GameData.IsThirdPlayShowTips == true ||
            GameDataManager.GameData.IsFourthPlayShowTips == true ||
            GameDataManager.GameData.IsFifthPlayShowTips == true ||
            GameDataManager.GameData.IsSixthPlayShowTips == true)
        {
            return;
        }

        if (VB.Init.IsFirstStage)
        {
            return;
        }

        int RdmCreateBonus = UnityEngine.Random.Range(0, 100);
        if (RdmCreateBonus < DifficultyDataItem.PropsAppearPby[VB.Init.CurrentLevel])
        {
            // The last weight is left out when the level has no NPC. The kept weights are scaled
            // to whole percents of their total, and a roll over their sum picks one by cumulative
            // sum. Weights 50, 30, 20 without an NPC give 62 and 37, and a roll of 70 picks kind
            // 1.
            int PropsCount = DifficultyDataItem.HaveNPC ? DifficultyDataItem.PropsAssignPby.Length : DifficultyDataItem.PropsAssignPby.Length - 1;
            int PropsTotalPby = ExtensionHelper.Init.Sum(DifficultyDataItem.PropsAssignPby, PropsCount - 1);
            int[] PropsAssignPby = new int[PropsCount];

            for (int i = 0; i < PropsAssignPby.Length; i++)
            {
                PropsAssignPby[i] = (int)((float)DifficultyDataItem.PropsAssignPby[i] / (float)PropsTotalPby * 100);
            }

            int RdmFP = UnityEngine.Random.Range(0, ExtensionHelper.Init.Sum(PropsAssignPby));

            int PropsIndex = -1;
            for (int i = 0; i < PropsAssignPby.Length; i++)
            {
                if (RdmFP < ExtensionHelper.Init.Sum(PropsAssignPby, i))
                {
                    PropsIndex = i;
                    break;
                }
            }

            if (PropsIndex == -1)
            {
                return;
            }
            us_PropsBonus.Texture = PropsBonusImages[PropsIndex];
            PropsBonusValue = PropsIndex;
            PropsBonusPositionIndex = UnityEngine.Random.Range(1, 10);
            // If the prop drew the heart's column, two distinct columns are drawn again for both.
            if (PropsBonusPositionIndex == HeartsBonusPositionIndex)
            {
                int[] Position = RandomHelper.Init.NextArray(1, 10, 2);
                PropsBonusPositionIndex = Position[0];
                HeartsBonusPositionIndex = Position[1];
            }
            us_PropsBonus.Position = new Vector3(Config.GridWidth * PropsBonusPositionIndex, BottomHeight[PropsBonusPositionIndex] + Config.PropsBonusOffsetY);
            us_PropsBonus.Opacity = 1f;
            us_PropsBonus.Visible = true;
            us_PropsBonus.ClearCollisionInfo();
            IsGetPropsBonus = true;
        }
    }

    /// <summary>
    /// 生成分数
    /// </summary>
    private void ProduceScore()
    {
        // In these tutorial cases the first score kind is placed at column 4 with no roll.
        if (GameDataManager.GameData.IsFirstPlayShowTips == true && VB.Init.CurrentStage == 0 && VB.Init.CurrentLevel == 0 ||
            GameDataManager.GameData.IsThirdPlayShowTips == true && VB.Init.CurrentStage == 2 && VB.Init.CurrentLevel == 0)
        {
            int Index = 0;
            us_ScoreBonus.Texture = ScoreBonusImages[Index];
            ScoreBonusValue = DifficultyDataItem.ScoreValue[Index];
            ScoreBonusPositionIndex = 4;
            us_ScoreBonus.Position = new Vector3(Config.GridWidth * ScoreBonusPositionIndex, BottomHeight[ScoreBonusPositionIndex] + Config.ScoreBonusOffsetY);
            us_ScoreBonus.Opacity = 1f;
            us_ScoreBonus.Scale = 1f;
            us_ScoreBonus.Visible = true;
            us_ScoreBonus.ClearCollisionInfo();
            IsGetScoreBonus = true;
            return;
        }

        if (VB.Init.IsFirstStage)
        {
            return;
        }

        int RdmCreateBonus = UnityEngine.Random.Range(0, 100);
        // The appearance chance is ScoreAppearPby plus the saved DeltaProbability bonus.
        if (RdmCreateBonus < DifficultyDataItem.ScoreAppearPby[VB.Init.CurrentLevel] + GameDataManager.GameData.DeltaProbability)
        {
            // Only unlocked score kinds get a weight: from the primary table when
            // RefreshProbability is 0, otherwise from the advanced one. The total also counts
            // locked kinds, so the unlocked percents can add up to less than 100; the roll covers
            // only their sum.
            int[] CScoreAppearPby = new int[GameDataManager.GameData.UnLockBonus.Length];
            
            int SAPModelTotalPby = GameDataManager.GameData.RefreshProbability == 0 ? ExtensionHelper.Init.Sum(DifficultyDataItem.PrimaryScoreAppearPby) : ExtensionHelper.Init.Sum(DifficultyDataItem.AdvancedScoreAppearPby);
            
            for (int i = 0; i < GameDataManager.GameData.UnLockBonus.Length; i++)
            {
                if (GameDataManager.GameData.UnLockBonus[i] == true)
                {
                    if (GameDataManager.GameData.RefreshProbability == 0)
                    {
                        CScoreAppearPby[i] = (int)((float)DifficultyDataItem.PrimaryScoreAppearPby[i] / (float)SAPModelTotalPby * 100);
                    }
                    else
                    {
                        CScoreAppearPby[i] = (int)((float)DifficultyDataItem.AdvancedScoreAppearPby[i] / (float)SAPModelTotalPby * 100);
                    }
                }
            }
    
            int RdmCreateScore = UnityEngine.Random.Range(0, ExtensionHelper.Init.Sum(CScoreAppearPby));

            int CScoreIndex = -1;
            for (int i = 0; i < CScoreAppearPby.Length; i++)
            {
                if (RdmCreateScore < ExtensionHelper.Init.Sum(CScoreAppearPby, i))
                {
                    CScoreIndex = i;
                    break;
                }
            }

            if (CScoreIndex == -1)
            {
                return;
            }
            us_ScoreBonus.Texture = ScoreBonusImages[CScoreIndex];
            ScoreBonusValue = DifficultyDataItem.ScoreValue[CScoreIndex];
            // Score, props and heart get three distinct columns here, replacing earlier draws; the
            // closing walls then move any sprite already placed to its new column.
            int[] PositionIndex = RandomHelper.Init.NextArray(1, 10, 3);
            ScoreBonusPositionIndex = PositionIndex[0];
            PropsBonusPositionIndex = PositionIndex[1];
            HeartsBonusPositionIndex = PositionIndex[2];
            us_ScoreBonus.Position = new Vector3(Config.GridWidth * ScoreBonusPositionIndex, BottomHeight[ScoreBonusPositionIndex] + Config.ScoreBonusOffsetY);
            us_ScoreBonus.Opacity = 1f;
            us_ScoreBonus.Scale = 1f;
            us_ScoreBonus.Visible = true;
            us_ScoreBonus.ClearCollisionInfo();
            IsGetScoreBonus = true;
        }
    }

    /// <summary>
    /// 生成披萨
    /// </summary>
    private void ProducePizza()
    {
        // No pizza pieces during tutorial plays or the first stage. They appear only when a next
        // city exists and is still locked, and only while pieces remain.
        if (GameDataManager.GameData.IsFirstPlayShowTips == true ||
            GameDataManager.GameData.IsSecondPlayShowTips == true ||
            GameDataManager.GameData.IsThirdPlayShowTips == true ||
            GameDataManager.GameData.IsFourthPlayShowTips == true ||
            GameDataManager.GameData.IsFifthPlayShowTips == true ||
            GameDataManager.GameData.IsSixthPlayShowTips == true)
        {
            return;
        }

        if (VB.Init.IsFirstStage)
        {
            return;
        }

        if (VB.Init.CityIndex >= (GameDataManager.GameData.UnLockLevel.Length - 1))
        {
            return;
        }
        if (GameDataManager.GameData.UnLockLevel[VB.Init.CityIndex + 1] == false)
        {
            if (us_Puzzles == null)
            {
                return;
            }
            else
            {
                int nowIndex = GameDataManager.GameData.LevelPuzzlesIndex[VB.Init.CityIndex] + VB.Init.CurrentSavePuzzlesCount;
                if (nowIndex >= Config.LevelPuzzlesCount)
                {
                    return;
                }
                int RandomCreatePuzzles = UnityEngine.Random.Range(0, 100);
                // IsShowByCountDown stays true unless the per-round quota rule blocks the piece;
                // only a block skips the early-round forcing below.
                bool IsShowByCountDown = true;

                if (GameDataManager.GameData.IsFirstShowPuzzlesTips == true)
                {
                    //如果玩第一或二局
                    if (GameDataManager.GameData.TotalPassStageCount >= Config.FirstPuzzlesShowNeedTotalStage)
                    {
                        //如果玩第一或二局，且总关卡数达到30关，则永不生成
                        RandomCreatePuzzles = -1;
                    }
                    else
                    {
                        //如果玩第一或二局，且总关卡数不足30关，则必生成
                        RandomCreatePuzzles = 100;
                    }
                }
                else
                {
                    //如果不是玩第一或二局，
                    if (VB.Init.IsShowPuzzlesByCount == true && VB.Init.TotalStagePerRound > DifficultyDataItem.PizzaNeedShowCount[nowIndex])
                    {
                        //如果每局生成够了规定披萨数，则本局不生成
                        RandomCreatePuzzles = -1;
                        IsShowByCountDown = false;
                    }
                }
                // Early in a round the pizza is forced: a roll of 100 always passes the check
                // below and -1 never does.
                if (IsShowByCountDown == true && VB.Init.TotalStagePerRound < DifficultyDataItem.IgnorePizzaAppearPbyCount)
                {
                    //如果游戏阶段数未达到规定数，必刷披萨
                    RandomCreatePuzzles = 100;
                }

                // A roll from 0 to 99 passes when it is at least 100 - PizzaAppearPby. A value of
                // 30 passes rolls 70 to 99, so 30 out of 100.
                if (RandomCreatePuzzles >= 100 - DifficultyDataItem.PizzaAppearPby[nowIndex])
                {
                    // During the first puzzle tips the piece goes near an edge (column 1 or 2, or
                    // 8 or 9), and the other bonuses take columns drawn with NextArray(3, 8, 3).
                    // Otherwise four distinct columns are drawn for all four.
                    if (GameDataManager.GameData.IsFirstShowPuzzlesTips)
                    {
                        if (RandomHelper.Init.RdmBoolean())
                        {
                            PizzaPositionIndex = UnityEngine.Random.Range(1, 3);
                        }
                        else
                        {
                            PizzaPositionIndex = UnityEngine.Random.Range(8, 10);
                        }
                        int[] newPositionIndex = RandomHelper.Init.NextArray(3, 8, 3);
                        ScoreBonusPositionIndex = newPositionIndex[0];
                        PropsBonusPositionIndex = newPositionIndex[1];
                        HeartsBonusPositionIndex = newPositionIndex[2];
                    }
                    else
                    {
                        int[] PositionIndex = RandomHelper.Init.NextArray(1, 10, 4);
                        ScoreBonusPositionIndex = PositionIndex[0];
                        PropsBonusPositionIndex = PositionIndex[1];
                        HeartsBonusPositionIndex = PositionIndex[2];
                        PizzaPositionIndex = PositionIndex[3];
                    }
                    VB.Init.IsShowPuzzlesByCount = false;
                    GameDataManager.GameData.IsGetPuzzzlesInRound = false;
                    // Placed here without PuzzlesBonusOffsetY; while the walls close, MyUpdate
                    // re-places it with the offset.
                    us_Puzzles.Position = new Vector3(Config.GridWidth * PizzaPositionIndex, BottomHeight[PizzaPositionIndex]);
                    us_Puzzles.Opacity = 1f;
                    us_Puzzles.Texture = PuzzlesImages[nowIndex];
                    us_Puzzles.Visible = true;
                    us_Puzzles.ClearCollisionInfo();                    
                    IsGetPizza = true;
                }
            }
        }
    }

    /// <summary>
    /// 生产天上红心
    /// </summary>
    private void ProduceSkyHeartsBonus()
    {
        // Sky heart: the same tutorial gating as props, and none when a ground heart is already
        // shown.
        if (GameDataManager.GameData.IsFirstPlayShowTips == true ||
            GameDataManager.GameData.IsSecondPlayShowTips == true ||
            GameDataManager.GameData.IsThirdPlayShowTips == true ||
            GameDataManager.GameData.IsFourthPlayShowTips == true ||
            GameDataManager.GameData.IsFifthPlayShowTips == true ||
            GameDataManager.GameData.IsSixthPlayShowTips == true)
        {
            return;
        }

        if (VB.Init.IsFirstStage || us_HeartsBonus.Visible == true)
        {
            return;
        }

        int RdmCreateBonus = UnityEngine.Random.Range(0, 100);
        if (RdmCreateBonus < DifficultyDataItem.SkyHeartAppearPby[VB.Init.CurrentLevel])
        {
            HeartsBonusPositionIndex = UnityEngine.Random.Range(1, 10);
            // It starts above its column's top wall at y = 800 - (TopHeight - 300) plus the
            // offset: 600 plus the offset for a top height of 500. MyUpdate lets it fall.
            us_HeartsBonus.Position = new Vector2(Config.GridWidth * HeartsBonusPositionIndex, 800f - (TopHeight[HeartsBonusPositionIndex] - 300f) + Config.HeartBonusOffsetY);
            us_HeartsBonus.Opacity = 1f;
            us_HeartsBonus.Visible = true;
            us_HeartsBonus.ClearCollisionInfo();
            IsSkyHeartsBonus = true;
            IsGetHeartsBonus = true;
        }
    }

    /// <summary>
    /// 生产天上道具
    /// </summary>
    private void ProduceSkyPropsBonus()
    {
        if (GameDataManager.GameData.IsFirstPlayShowTips == true ||
            GameDataManager.GameData.IsSecondPlayShowTips == true ||
            GameDataManager.GameData.IsThirdPlayShowTips == true ||
            GameDataManager.GameData.IsFourthPlayShowTips == true ||
            GameDataManager.GameData.IsFifthPlayShowTips == true ||
            GameDataManager.GameData.IsSixthPlayShowTips == true)
        {
            return;
        }

        if (VB.Init.IsFirstStage || us_PropsBonus.Visible == true)
        {
            return;
        }

        int RdmCreateBonus = UnityEngine.Random.Range(0, 100);
        if (RdmCreateBonus < DifficultyDataItem.SkyPropsAppearPby[VB.Init.CurrentLevel])
        {
            // Weights are built the same way as in ProduceProps.
            int PropsCount = DifficultyDataItem.HaveNPC ? DifficultyDataItem.PropsAssignPby.Length : DifficultyDataItem.PropsAssignPby.Length - 1;
            // Sum's end index is inclusive, so the first PropsCount weights end at PropsCount - 1.
            int PropsTotalPby = ExtensionHelper.Init.Sum(DifficultyDataItem.PropsAssignPby, PropsCount - 1);
            int[] PropsAssignPby = new int[PropsCount];

            for (int i = 0; i < PropsAssignPby.Length; i++)
            {
                PropsAssignPby[i] = (int)((float)DifficultyDataItem.PropsAssignPby[i] / (float)PropsTotalPby * 100);
            }

            int RdmFP = UnityEngine.Random.Range(0, ExtensionHelper.Init.Sum(PropsAssignPby));

            int PropsIndex = -1;
            for (int i = 0; i < PropsAssignPby.Length; i++)
            {
                if (RdmFP < ExtensionHelper.Init.Sum(PropsAssignPby, i))
                {
                    PropsIndex = i;
                    break;
                }
            }

            if (PropsIndex == -1)
            {
                return;
            }
            us_PropsBonus.Texture = PropsBonusImages[PropsIndex];
            PropsBonusValue = PropsIndex;
            PropsBonusPositionIndex = UnityEngine.Random.Range(1, 10);
            // Starts above the top wall like the sky heart, and MyUpdate moves it by
            // SkyPropsMoveSpeed.
            us_PropsBonus.Position = new Vector2(Config.GridWidth * PropsBonusPositionIndex, 800 - (TopHeight[PropsBonusPositionIndex] - 300) + Config.PropsBonusOffsetY);
            us_PropsBonus.Opacity = 1f;
            us_PropsBonus.Visible = true;
            us_PropsBonus.ClearCollisionInfo();
            IsSkyPropsBonus = true;
            IsGetPropsBonus = true;
        }
    }

    /// <summary>
    /// 生产天上分数
    /// </summary>
    private void ProduceSkyScoreBonus()
    {
        if (GameDataManager.GameData.IsFirstPlayShowTips == true ||
            GameDataManager.GameData.IsSecondPlayShowTips == true ||
            GameDataManager.GameData.IsThirdPlayShowTips == true ||
            GameDataManager.GameData.IsFourthPlayShowTips == true ||
            GameDataManager.GameData.IsFifthPlayShowTips == true ||
            GameDataManager.GameData.IsSixthPlayShowTips == true)
        {
            return;
        }

        if (VB.Init.IsFirstStage || us_ScoreBonus.Visible == true)
        {
            return;
        }

        // Single or group: rolls below SingleScorePby make single pieces, and the next
        // SkyGroupScoreAppearPby values make a group; both are raised by DeltaProbability times
        // their multiples. With 20 and 10 and no bonus, 0-19 is single, 20-29 is a group and the
        // rest makes nothing.
        bool IsCreate = false;
        bool IsGroupScore = false;

        int RdmCreateBonus = UnityEngine.Random.Range(0, 100);
        int SingleScorePby = DifficultyDataItem.SkyScoreAppearPby[VB.Init.CurrentLevel] + GameDataManager.GameData.DeltaProbability * DifficultyDataItem.SkyScoreMultiple;
        if (RdmCreateBonus < SingleScorePby)
        {
            IsCreate = true;
        }
        else if(RdmCreateBonus < SingleScorePby + DifficultyDataItem.SkyGroupScoreAppearPby[VB.Init.CurrentLevel] + GameDataManager.GameData.DeltaProbability * DifficultyDataItem.SkyGroupScoreMultiple)
        {
            IsCreate = true;
            IsGroupScore = true;
        }
        if (IsCreate == true)
        {
            // One weight per unlocked kind, as in ProduceScore, from the group or single table and
            // the primary or advanced set.
            int[] CSkyScoreAppearPby = new int[GameDataManager.GameData.UnLockBonus.Length];
            int SSCModelTotalPby = 0;

            if (IsGroupScore == true)
            {
                if (GameDataManager.GameData.RefreshProbability == 0)
                {
                    SSCModelTotalPby = ExtensionHelper.Init.Sum(DifficultyDataItem.PrimarySkyGroupScoreAppearPby);
                    //创建组碗
                }
                else
                {
                    SSCModelTotalPby = ExtensionHelper.Init.Sum(DifficultyDataItem.AdvancedSkyGroupScoreAppearPby);
                }
            }
            else
            {
                if (GameDataManager.GameData.RefreshProbability == 0)
                {
                    SSCModelTotalPby = ExtensionHelper.Init.Sum(DifficultyDataItem.PrimarySkyScoreAppearPby);
                }
                else
                {
                    SSCModelTotalPby = ExtensionHelper.Init.Sum(DifficultyDataItem.AdvancedSkyScoreAppearPby);
                }
            }
          
            for(int i=0; i<GameDataManager.GameData.UnLockBonus.Length; i++)
            {
                if (GameDataManager.GameData.UnLockBonus[i] == true)
                {
                    if (IsGroupScore == true)
                    {
                        if (GameDataManager.GameData.RefreshProbability == 0)
                        {
                            CSkyScoreAppearPby[i] = (int)((float)DifficultyDataItem.PrimarySkyGroupScoreAppearPby[i] / (float)SSCModelTotalPby * 100);
                        }
                        else
                        {
                            CSkyScoreAppearPby[i] = (int)((float)DifficultyDataItem.AdvancedSkyGroupScoreAppearPby[i] / (float)SSCModelTotalPby * 100);
                        }                        
                    }
                    else
                    {
                        if (GameDataManager.GameData.RefreshProbability == 0)
                        {
                            CSkyScoreAppearPby[i] = (int)((float)DifficultyDataItem.PrimarySkyScoreAppearPby[i] / (float)SSCModelTotalPby * 100);
                        }
                        else
                        {
                            CSkyScoreAppearPby[i] = (int)((float)DifficultyDataItem.AdvancedSkyScoreAppearPby[i] / (float)SSCModelTotalPby * 100);
                        }
                    }
                }
            }

            // Fresh parallel lists for this stage: entry i in each list describes the same piece.
            uss_SkyScoreBonus = new List<SpriteBase>();
            lbs_SkyScoreBonus = new List<SpriteBase>();
            ins_SkyScoreBonusValue = new List<int>();
            ins_SkyScoreBonusPositionIndex = new List<int>();
            bls_IsGetSkyScoreBonus = new List<bool>();
            bls_IsStartSkyScoreBonusEffect = new List<bool>();
            ins_SkyScoreBonusMoveSpeed = new List<int>();
            IsSkyScoreBonusValid = new List<bool>();
            int Count = 0;
            if (IsGroupScore == true)
            {
                Count = UnityEngine.Random.Range(DifficultyDataItem.SkyGroupScoreMinCount[VB.Init.CurrentLevel], DifficultyDataItem.SkyGroupScoreMaxCount[VB.Init.CurrentLevel]);
            }
            else
            {
                Count = UnityEngine.Random.Range(DifficultyDataItem.SkyScoreMinCount[VB.Init.CurrentLevel], DifficultyDataItem.SkyScoreMaxCount[VB.Init.CurrentLevel]);
            }
            // Each piece picks a kind by weight. If every weight is 0, the pick fails and no
            // further pieces are made.
            for (int i = 0; i < Count; i++)
            {
                int TotalPby = ExtensionHelper.Init.Sum(CSkyScoreAppearPby);
                int RdmSky = TotalPby == 0 ? 0 : UnityEngine.Random.Range(0, TotalPby);
                int CSkyScoreIndex = -1;
                for (int ii = 0; ii < CSkyScoreAppearPby.Length; ii++)
                {
                    if (RdmSky < ExtensionHelper.Init.Sum(CSkyScoreAppearPby, ii))
                    {
                        CSkyScoreIndex = ii;
                        break;
                    }
                }
                if (CSkyScoreIndex == -1)
                {
                    break;
                }
                IsSkyScoreBonusValid.Add(false);
                bls_IsGetSkyScoreBonus.Add(true);
                bls_IsStartSkyScoreBonusEffect.Add(false);
                ins_SkyScoreBonusPositionIndex.Add(UnityEngine.Random.Range(1, 10));
                ins_SkyScoreBonusValue.Add(DifficultyDataItem.ScoreValue[CSkyScoreIndex]);
                if (IsGroupScore == true)
                {
                    ins_SkyScoreBonusMoveSpeed.Add(UnityEngine.Random.Range(DifficultyDataItem.SkyGroupScoreMoveMinSpeed[VB.Init.CurrentLevel], DifficultyDataItem.SkyGroupScoreMoveMaxSpeed[VB.Init.CurrentLevel]));
                }
                else
                {
                    ins_SkyScoreBonusMoveSpeed.Add(UnityEngine.Random.Range(DifficultyDataItem.SkyScoreMoveMinSpeed[VB.Init.CurrentLevel], DifficultyDataItem.SkyScoreMoveMaxSpeed[VB.Init.CurrentLevel]));
                }

                // A random column from 1 to 9, starting somewhere between the sky line above that
                // column's top wall and y = 800.
                Vector2 Position = new Vector2(Config.GridWidth * ins_SkyScoreBonusPositionIndex[i], UnityEngine.Random.Range(800 - (TopHeight[ins_SkyScoreBonusPositionIndex[i]] - 300) + Config.ScoreBonusOffsetY, 800));

                // Icon and label are clones; the label stays hidden until the piece is collected.
                SpriteBase Score = Instantiate(im_score_bonus);
                Score.transform.SetParent(go_Props);
                Score.Init();
                Score.Position = Position;
                Score.Texture = ScoreBonusImages[CSkyScoreIndex];
                Score.Scale = 1f;
                Score.ClearCollisionInfo();
                
                uss_SkyScoreBonus.Add(Score);

                SpriteBase Text = Instantiate(lb_score_bonus);
                Text.transform.SetParent(go_Props);
                Text.Init();
                Text.Position = Position;
                Text.Scale = 1f;
                Text.Visible = false;

                lbs_SkyScoreBonus.Add(Text);
            }
        }
    }

    /// <summary>
    /// 生产天上披萨
    /// </summary>
    private void ProduceSkyPizza()
    {
        // Sky pizza: the same gating as ProducePizza, plus none in tap mode or while a ground
        // piece is shown. There is no tutorial forcing here, and placing one ends the first puzzle
        // tips.
        if (GameDataManager.GameData.IsFirstPlayShowTips == true ||
            GameDataManager.GameData.IsSecondPlayShowTips == true ||
            GameDataManager.GameData.IsThirdPlayShowTips == true ||
            GameDataManager.GameData.IsFourthPlayShowTips == true ||
            GameDataManager.GameData.IsFifthPlayShowTips == true ||
            GameDataManager.GameData.IsSixthPlayShowTips == true)
        {
            return;
        }

        if (VB.Init.IsFirstStage || GameDataManager.GameData.IsTapMovePCC == true || us_Puzzles.Visible == true)
        {
            return;
        }

        if (VB.Init.CityIndex >= (GameDataManager.GameData.UnLockLevel.Length - 1))
        {
            return;
        }
        if (GameDataManager.GameData.UnLockLevel[VB.Init.CityIndex + 1] == false)
        {
            if (us_Puzzles == null)
            {
                return;
            }
            else
            {
                int nowIndex = GameDataManager.GameData.LevelPuzzlesIndex[VB.Init.CityIndex] + VB.Init.CurrentSavePuzzlesCount;
                if (nowIndex >= Config.LevelPuzzlesCount)
                {
                    return;
                }

                int RandomCreatePuzzles = UnityEngine.Random.Range(0, 100);

                bool IsShowByCountDown = true;

                if (VB.Init.IsShowPuzzlesByCount == true && VB.Init.TotalStagePerRound > DifficultyDataItem.PizzaNeedShowCount[nowIndex])
                {
                    //如果每局生成够了规定披萨数，则本局不生成
                    RandomCreatePuzzles = -1;
                    IsShowByCountDown = false;
                }

                if (IsShowByCountDown == true && VB.Init.TotalStagePerRound < DifficultyDataItem.IgnorePizzaAppearPbyCount)
                {
                    //如果游戏阶段数未达到规定数，必刷披萨
                    RandomCreatePuzzles = 100;
                }


                // Same chance check as the ground piece, using SkyPizzaAppearPby.
                if (RandomCreatePuzzles >= 100 - DifficultyDataItem.SkyPizzaAppearPby[nowIndex])
                {
                    VB.Init.IsShowPuzzlesByCount = false;
                    GameDataManager.GameData.IsGetPuzzzlesInRound = false;
                    GameDataManager.GameData.IsFirstShowPuzzlesTips = false;

                    PizzaPositionIndex = UnityEngine.Random.Range(1, 10);
                    us_Puzzles.Position = new Vector2(Config.GridWidth * PizzaPositionIndex, 800 - (TopHeight[PizzaPositionIndex] - 300) + Config.PuzzlesBonusOffsetY);
                    us_Puzzles.Opacity = 1f;
                    us_Puzzles.Texture = PuzzlesImages[nowIndex];
                    us_Puzzles.Visible = true;
                    us_Puzzles.ClearCollisionInfo();
                    IsSkyPizza = true;
                    IsGetPizza = true;
                }
            }
        }
    }

    /// <summary>
    /// 生产场景门
    /// </summary>
    private void ProduceSceneDoor()
    {
        // Counts every contraction, including tutorial plays, so the stay requirement keeps
        // advancing.
        CurrentSceneDoorStayStage++;

        if (GameDataManager.GameData.IsFirstPlayShowTips == true ||
            GameDataManager.GameData.IsSecondPlayShowTips == true ||
            GameDataManager.GameData.IsThirdPlayShowTips == true ||
            GameDataManager.GameData.IsFourthPlayShowTips == true ||
            GameDataManager.GameData.IsFifthPlayShowTips == true ||
            GameDataManager.GameData.IsSixthPlayShowTips == true)
        {
            return;
        }

        // A new door waits until CurrentSceneDoorStayStage reaches SceneDoorStayStage, which was
        // drawn when the last door was touched.
        if (VB.Init.IsFirstStage || CurrentSceneDoorStayStage < SceneDoorStayStage)
        {
            return;
        }
        int RdmCreateSceneDoor = UnityEngine.Random.Range(0, 100);
        if (RdmCreateSceneDoor < DifficultyDataItem.SceneDoorAppearPby[VB.Init.CurrentLevel])
        {
            // The door goes on the opposite side from the first doorway. If that doorway is at
            // column 5 or less, the door takes column 6 or 8-9; otherwise column 1-2 or 4.
            int FirstDoorwayIndex = 0;
            for (int i = 0; i < VB.Init.WallDoorways.Count; i++)
            {
                if (VB.Init.WallDoorways[i] != DoorwayCategory.None)
                {
                    FirstDoorwayIndex = i;
                    break;
                }
            }
            
            if (FirstDoorwayIndex <= 5)
            {
                if (RandomHelper.Init.RdmBoolean())
                {
                    SceneDoorPositionIndex = 6;
                }
                else
                {
                    SceneDoorPositionIndex = UnityEngine.Random.Range(8, 10);
                }
            }
            else
            {
                if (RandomHelper.Init.RdmBoolean())
                {
                    SceneDoorPositionIndex = UnityEngine.Random.Range(1, 3);
                }
                else
                {
                    SceneDoorPositionIndex = 4;
                }
            }

            // Only the first bonus found in the door's column is hidden, checked in the order
            // score, props, heart, pizza.
            if (SceneDoorPositionIndex == ScoreBonusPositionIndex)
            {
                us_ScoreBonus.Visible = false;
            }
            else if (SceneDoorPositionIndex == PropsBonusPositionIndex)
            {
                us_PropsBonus.Visible = false;
            }
            else if (SceneDoorPositionIndex == HeartsBonusPositionIndex)
            {
                us_HeartsBonus.Visible = false;
            }
            else if (SceneDoorPositionIndex == PizzaPositionIndex && us_Puzzles.Visible == true)
            {
                us_Puzzles.Visible = false;
            }

            // Unlike the other bonuses, the door keeps its collect flag until it is touched or the
            // walls open.
            us_SceneDoor.Position = new Vector3(Config.GridWidth * SceneDoorPositionIndex, BottomHeight[SceneDoorPositionIndex] + Config.SceneDoorOffsetY);
            us_SceneDoor.Visible = true;
            us_SceneDoor.ClearCollisionInfo();
            IsGetSceneDoor = true;
        }
    }

    /// <summary>
    /// 生成手从上移动到下移动
    /// </summary>
    private void ProduceHandAccelerateMove(Vector2 pos)
    {
        // Hand path: from pos up 35 units over 15 updates at constant speed, then back over 15
        // accelerating updates. The move object is kept, and only its points are replaced after
        // Reset.
        if (HandAccelerateMove == null)
        {
            HandAccelerateMove = new UniformlyAcceleratedLinearMove()
            {
                IsAccelerated = new List<bool>() { false, true },
                UpdateCount = new List<int>() { 15, 15 },
            };
        }
        HandAccelerateMove.Reset();
        HandAccelerateMove.Vector3s = new List<Vector3>() { pos, new Vector2(pos.x, pos.y + 35f), pos };
    }

    /// <summary>
    /// 设置电量多少
    /// </summary>
    private void SetEnergyTankProgress(bool isAdd, bool isFullorEmpty, int totalCount, int currentCount)
    {
        // Sets only the target and direction; MyUpdate animates the bar from its current fill.
        // isFullorEmpty forces 1 or 0; otherwise the target is currentCount / totalCount, so 3 of
        // 5 gives 0.6.
        if (isAdd)
        {
            if (isFullorEmpty)
            {
                FillAmount = 1f;
            }
            else
            {
                FillAmount = (float)currentCount / (float)totalCount;
            }
            LastFillAmount = lb_Energy_Mask.Image.fillAmount;
            IsIncrease = true;
            IsEnergyRun = true;
        }
        else
        {
            if (isFullorEmpty)
            {
                FillAmount = 0f;
            }
            else
            {
                FillAmount = (float)currentCount / (float)totalCount;
            }
            LastFillAmount = lb_Energy_Mask.Image.fillAmount;
            IsIncrease = false;
            IsEnergyRun = true;
        }
    }

    /// <summary>
    /// 瞬间刷新电量
    /// </summary>
    private void QuickSetEnergyTack()
    {
        // Empties the bar at once with the same geometry MyUpdate uses for fill 0: progress mark
        // 200 right and mask 200 left. Any running animation stops.
        lb_Energy_Mask.Image.fillAmount = 0f;
        lb_Energy_Pgs.Position = new Vector2(200f, 0f);
        lb_Energy_Mask.Position = new Vector2(EnergyMaskPos.x - 200f, EnergyMaskPos.y);
        IsEnergyRun = false;
        IsIncrease = true;
    }

    /// <summary>
    /// 生产头发
    /// </summary>
    private void ProduceHair()
    {
        // The hair stays hidden until CharaterHair shows it; these flags set how it moves.
        lb_Hair = go_back.Find("im_hair").GetComponent<CharacterHair>();
        lb_Hair.IsRandomShake = true;
        lb_Hair.IsRotation = true;
        lb_Hair.IsDown = true;
        lb_Hair.Visible = false;
    }

    /// <summary>
    /// Shows or hides the tap grid line, and hiding also marks its fade finished. With isSetOpacity
    /// the fade restarts, taking IsMinFinish from isAlwaysChange; the ten-second warning passes
    /// true.
    /// </summary>
    private void SetTapLine(bool isShow, bool isSetOpacity, bool isAlwaysChange)
    {
        if (isShow)
        {
            lb_GridLine.Visible = true;
        }
        else
        {
            lb_GridLine.Visible = false;
            UniformlyGridLineOpacityFloat.IsFinish = true;
        }
        if (isSetOpacity)
        {
            if (isAlwaysChange)
            {
                UniformlyGridLineOpacityFloat.IsMinFinish = true;
            }
            else
            {
                UniformlyGridLineOpacityFloat.IsMinFinish = false;
            }
            UniformlyGridLineOpacityFloat.Reset();
        }
    }

    /// <summary>
    /// Advances the grid line fade while the line is visible and the fade is unfinished. MyUpdate
    /// calls this each frame in Play and Pause.
    /// </summary>
    private void ChangeTapLineOpacity()
    {
        if (lb_GridLine.Visible && !UniformlyGridLineOpacityFloat.IsFinish)
        {
            lb_GridLine.Opacity = UniformlyGridLineOpacityFloat.ChangeFloat(lb_GridLine.Opacity);
        }
    }

    /// <summary>
    /// Skins the stage for a city. It sets the background, the per-column wall sprites shared by
    /// both walls, the four side pieces, and the rubble material on all three stone prefabs. The
    /// wall folder must hold at least GridCount sprites, used in load order. Sprite paths use the
    /// city name as it is, while the material path uses it in lower case.
    /// </summary>
    private void ChangeBgWall(CityCategory city)
    {
        im_Bg.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/{0}/bg", city));
        Sprite[] wall = Resources.LoadAll<Sprite>(string.Format("Textures/Play/{0}/wall", city));
        for (int i = 0; i < Config.GridCount; i++)
        {
            VB.Init.WallTop.Base[i].image.sprite = wall[i];
        }
        for (int i = 0; i < Config.GridCount; i++)
        {
            VB.Init.WallBottom.Base[i].image.sprite = wall[i];
        }
        WallLeftTop.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/{0}/wall_left_top", city));
        WallLeftBottom.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/{0}/wall_left_bottom", city));
        WallRightTop.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/{0}/wall_right_top", city));
        WallRightBottom.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/{0}/wall_right_bottom", city));

        FallStone.GetComponent<ParticleSystem>().renderer.material = Resources.Load<Material>(string.Format("Materials/p_{0}_wall", city.ToString().ToLower()));
        LeftStone.GetComponent<ParticleSystem>().renderer.material = Resources.Load<Material>(string.Format("Materials/p_{0}_wall", city.ToString().ToLower()));
        RightStone.GetComponent<ParticleSystem>().renderer.material = Resources.Load<Material>(string.Format("Materials/p_{0}_wall", city.ToString().ToLower()));
    }
}
