/*
 * Runs the in-round game loop. Each frame, Update reads the shared state in Init.CurrentState and,
 * unless a pop-up flag is raised, advances that state and then steps WallManager and
 * CharacterManager. Player input arrives through OnClick as a PlaySceneCategory value and becomes
 * queued moves, tap jumps, wall drops or prop uses. ReleaseInput clears drag and hold state on
 * release and routes the Escape key. CheckGameOver compares the falling wall with three per-level
 * heights to score a stage, raise the level or mark the character dead. Tutorial tips, props and
 * the pause, save-me and finish child scenes are driven from this same loop.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using System.Linq;
using static VB;
using UnityEngine.UI;

public class PlayScene : MonoBehaviour
{
    public bool IsProduceTips { get; private set; }   //生成物品的提示开启或关闭
    /// <summary>
    /// Played when the second dodge check fires for a stage. au_pccdeath is played when that check
    /// finds the character outside every door.
    /// </summary>
    public AudioClip au_wallfall;
    public AudioClip au_pccdeath;
    /// <summary>
    /// Set from the current difficulty entry by InitializeMyArgs, and overwritten with the drawn
    /// index on a scene change. The FallHair state passes it to AudioManager.ChangePlay.
    /// </summary>
    public int tempCityIndex { get; private set; }

    /// <summary>
    /// Difficulty entry for the city being played. Awake takes it from Init, the Restart state
    /// reads it again, and a scene change replaces it with the drawn city's entry. CheckGameOver
    /// indexes its three dodge heights in it by Init.CurrentLevel.
    /// </summary>
    private DifficultyDataItem DifficultyDataItem;
    private WallManager WallManager;
    private CharacterManager CharacterManager;
    private PauseScene PauseScene;
    private SavemeScene SavemeScene;
    private FinishScene FinishScene;
    /// <summary>
    /// Slide animations for the top and bottom bars. Null means no slide is in progress. The
    /// Restart and FallHair states build them on first use, and the end of Restart and the Mission
    /// state set them back to null.
    /// </summary>
    private UniformlyAcceleratedLinearMove BannerMove;
    private UniformlyAcceleratedLinearMove FooterMove;

    private Transform cvs_UI;
    private Transform btn_violence;
    private GameObject go_Pause;
    private GameObject go_Saveme;
    private GameObject go_Mission;
    private GameObject go_Finish;
    private Text lb_total_score;
    private Text lb_main_hearts;
    private Text lb_Hint;
    private Text lb_Magnet;
    private Text lb_Violence;
    private Button btn_Energy;
    private Button btn_ToLeft;
    private Button btn_ToRight;
    private Image lb_Touch;
    private Image lb_magnet_time;
    private Image lb_magnet_pgs;
    private SpriteBase go_banner;
    private SpriteBase go_footer;
    private SpriteBase lb_HeartEffect;
    private SpriteBase lb_Blank;
    private SpriteBase lb_Shine;

    /// <summary>
    /// Set by the second dodge check when the character is at no door. The third check then
    /// switches the walls to CharaterDead. Revive and InitializeMyArgs clear it.
    /// </summary>
    private bool IsGameOver;
    /// <summary>
    /// Store category remembered by GotoStore, so HandleProps can repeat the matching button after
    /// an in-game purchase. It is set back to 0 once used.
    /// </summary>
    private int PropsIndex;
    /// <summary>
    /// Transition flags shared by the Restart and ChangeScene states. The start flag is set once
    /// the fade-in is complete and the managers are reset. The end flag stays set until the
    /// fade-out is done.
    /// </summary>
    private bool IsStartChangeScene;
    private bool IsEndChangeScene;
    /// <summary>
    /// Seconds a move button has been held in button mode. It is reset to 0 on each press and on
    /// mouse release.
    /// </summary>
    private float CurentContinuousMoveTime;
    private bool IsContinuousMoveLeft;
    private bool IsContinuousMoveRight;
    /// <summary>
    /// Pointer positions where a drag began. Vector3.zero means no drag is recorded, and
    /// ReleaseInput zeroes both on release.
    /// </summary>
    private Vector3 HorizontalDrag;
    private Vector3 VerticalDrag;
    /// <summary>
    /// Seconds of magnet time left. 0 means no magnet is running, and the magnet click requires
    /// that before it spends a new one.
    /// </summary>
    private float MagnetRunTime;

    void Awake()
    {
        // Taken here so Start, through InitializeMyArgs, can read the entry's Index before any
        // state has run.
        DifficultyDataItem = Init.DifficultyDataItem;

        // Each prop is topped up before the tutorial that uses it. If the tip is still pending and
        // the player holds at most one, two are added: 0 becomes 2, 1 becomes 3, and 2 or more is
        // left alone.
        if (GameDataManager.GameData.IsThirdPlayShowTips && GameDataManager.GameData.TotalMagnetCount <= 1)
        {
            GameDataManager.GameData.TotalMagnetCount += 2;
        }
        if (GameDataManager.GameData.IsFourthPlayShowTips && GameDataManager.GameData.TotalHintCount <= 1)
        {
            GameDataManager.GameData.TotalHintCount += 2;
        }
        if (GameDataManager.GameData.IsFirstShowSnatchTips && GameDataManager.GameData.TotalSnatchCount <= 1)
        {
            GameDataManager.GameData.TotalSnatchCount += 2;
        }
    }

    void Start()
    {
        // Runs before any label is filled, so Init.Reset has already cleared the round data that
        // InitializeMyArgs writes to the score label.
        BeginProduceArgs(false);
        #region 初始化主对象
        //角色管理         
        WallManager = GetComponent<WallManager>();
        CharacterManager = GetComponent<CharacterManager>();

        //界面
        cvs_UI = GameObject.Find("cvs_UI").transform;
        // The banner and footer are SpriteBase objects so their Position can be driven by the
        // slide animations in the Restart and FallHair states.
        go_banner = cvs_UI.Find("go_banner").GetComponent<SpriteBase>();
        go_footer = cvs_UI.Find("go_footer").GetComponent<SpriteBase>();

        //Banner
        lb_total_score = go_banner.transform.Find("lb_score").GetComponent<Text>();
        lb_main_hearts = go_banner.transform.Find("btn_hearts/lb_amount").GetComponent<Text>();
        lb_HeartEffect = go_banner.transform.Find("btn_hearts/lb_effect").GetComponent<SpriteBase>();
        lb_HeartEffect.Visible = false;
        // The energy button is kept so InitializeMyArgs can disable it during the fifth-play
        // tutorial and LoadEnergyTips can enable it again.
        btn_Energy = go_banner.transform.Find("im_energy_bg/btn_energy").GetComponent<Button>();

        //底部栏 
        btn_violence = go_footer.transform.Find("im_props_bg/btn_violence");
        lb_Violence = go_footer.transform.Find("im_props_bg/btn_violence/im_props/lb_amount").GetComponent<Text>();
        lb_Magnet = go_footer.transform.Find("im_props_bg/btn_magnet/im_props/lb_amount").GetComponent<Text>();
        lb_magnet_time = go_footer.transform.Find("im_props_bg/btn_magnet/im_time_bg").GetComponent<Image>();
        lb_magnet_time.gameObject.SetActive(false);
        lb_magnet_pgs = go_footer.transform.Find("im_props_bg/btn_magnet/im_time_pgs").GetComponent<Image>();
        lb_magnet_pgs.gameObject.SetActive(false);
        lb_Hint = go_footer.transform.Find("im_props_bg/btn_hint/im_props/lb_amount").GetComponent<Text>();

        // The snatch button is only shown in the Egypt city. The same test is repeated whenever
        // the Restart or ChangeScene state sets the city up again.
        if (Init.City == CityCategory.Egypt)
        {
            btn_violence.gameObject.SetActive(true);
        }
        else
        {
            btn_violence.gameObject.SetActive(false);
        }

        // Labels start from the saved counts. ResetPropsLabel writes nothing to a label whose own
        // GameObject is inactive.
        ResetHeartLabel();
        ResetPropsLabel(lb_Violence, GameDataManager.GameData.TotalSnatchCount);
        ResetPropsLabel(lb_Magnet, GameDataManager.GameData.TotalMagnetCount);
        ResetPropsLabel(lb_Hint, GameDataManager.GameData.TotalHintCount);

        #region 引导提示
        // The tips object of the scene registers itself in Init.TipsManager when it wakes.
        cvs_UI.Find("go_tips").GetComponent<TipsManager>();
        // TipsManager.Init runs only while the sixth-play tutorial is still pending.
        if (GameDataManager.GameData.IsSixthPlayShowTips)
        {
            Init.TipsManager.Init();
        }

        // Tips start hidden. In the first play the gift box tip is selected, and while it is
        // visible OnClick ignores every button.
        Init.TipsManager.Visible = false;
        if (GameDataManager.GameData.IsFirstPlayShowTips)
        {
            // Setting IsShowHighestEffect here keeps CheckGameOver from showing the new-record
            // star during the first play.
            Init.IsShowHighestEffect = true;
            GameDataManager.GameData.IsButtonMove = false;  //第一次进入游戏强制模式为tap
            Init.TipsManager.ChangeState(TipsState.Giftbox);
        }
        #endregion

        // Shows the move controls that match the saved IsButtonMove mode, which the first-play
        // branch above may have forced to tap.
        SetButtonSlide();
        InitializeMyArgs();
        #endregion

        #region 初始化子场景
        //暂停场景组件
        go_Pause = GameObject.Find("cvs_Pause");
        PauseScene = go_Pause.GetComponent<PauseScene>();
        PauseScene.Init();
        go_Pause.SetActive(false);

        //救命场景
        go_Saveme = GameObject.Find("cvs_Saveme");
        SavemeScene = go_Saveme.GetComponent<SavemeScene>();
        SavemeScene.Init();
        go_Saveme.SetActive(false);

        //结束场景
        go_Finish = GameObject.Find("cvs_Finish");
        FinishScene = go_Finish.GetComponent<FinishScene>();
        FinishScene.Init();
        go_Finish.SetActive(false);
        #endregion
    }

    void Update()
    {
        #region 处理游戏场景状态
        // Init.Restart is a request flag raised outside this method. Restart() sets the Restart
        // state, so with no pop-up flag set that state starts in the same frame. The flag is
        // cleared afterwards so the request is handled once.
        if (Init.Restart)
        {
            Restart();
            Init.Restart = false;
        }

        // The gift and unlock pop-ups are not in this list, so the round keeps running under them.
        // Any of these six freezes the state machine and the two managers, and only the label
        // refresh in the else branch runs.
        if (!Init.IsPopScene[SceneCategory.PauseScene]
            && !Init.IsPopScene[SceneCategory.SaveMeScene]
            && !Init.IsPopScene[SceneCategory.ShopScene]
            && !Init.IsPopScene[SceneCategory.CartScene]
            && !Init.IsPopScene[SceneCategory.MissionScene]
            && !Init.IsPopScene[SceneCategory.FinishScene])
        {
            switch (Init.CurrentState)
            {
                // Ready lasts one frame. It starts the walls contracting and the character flying,
                // then hands over to Play.
                case GameState.Ready:
                    {
                        WallManager.ChangeState(WallState.TogetherContract);
                        CharacterManager.ChangeState(CharacterState.Fly);

                        ChangeStateTo(GameState.Play);
                    }
                    break;
                case GameState.Play:
                    {
                        // The Play checks run in a fixed order: held-button moves, the dodge
                        // checks, the heart effect, props bought in the store, the magnet timer,
                        // and then the tutorial tip loaders. Each loader fires only when its own
                        // flag and stage count match.
                        HandleContinuousMove();
                        CheckGameOver();
                        ProcessHeartEffect();
                        HandleProps();
                        HandleMagnetTime(false);
                        CheckTipsState();
                        LoadSecondTips();
                        LoadMagnetTips();
                        LoadHintTips();
                        LoadSnatchTips();
                        LoadEnergyTips();
                        LoadSixthTips();
                        LoadPuzzlesTips();
                        RemovePuzzlesTips();
                    }
                    break;
                case GameState.Restart:
                    {
                        // Restart fades the blank overlay in by 0.1 per frame, about ten frames.
                        // It resets both managers for the current city while the screen is
                        // covered, then fades the overlay out while the two bars slide back.
                        if (!IsStartChangeScene)
                        {
                            ProduceShine();

                            if (lb_Blank.Opacity < 1f)
                            {
                                lb_Blank.Opacity += 0.1f;
                            }
                            else
                            {
                                // Read again at the covered moment so the resets below use the
                                // entry current after the restart request.
                                DifficultyDataItem = Init.DifficultyDataItem;

                                if (Init.City == CityCategory.Egypt)
                                {
                                    btn_violence.gameObject.SetActive(true);
                                }
                                else
                                {
                                    btn_violence.gameObject.SetActive(false);
                                }

                                // The managers get the new properties before their state changes,
                                // so the walls open and the character rises with the reset values.
                                CharacterManager.ResetProperty(DifficultyDataItem);
                                WallManager.ResetProperty(DifficultyDataItem, Init.City);
                                WallManager.ChangeState(WallState.TogetherOpen);
                                CharacterManager.ChangeState(CharacterState.Up);

                                // Setting both flags stops the fade-in branch from running again
                                // and starts the fade-out branch in the same frame.
                                IsStartChangeScene = true;
                                IsEndChangeScene = true;
                            }
                        }

                        if (IsEndChangeScene)
                        {
                            if (lb_Blank.Opacity > 0f)
                            {
                                lb_Blank.Opacity -= 0.1f;
                            }
                            else
                            {
                                // The fade ends by forcing both overlays to exactly 0 and hiding
                                // them, whatever small remainder the 0.1 steps left.
                                IsEndChangeScene = false;
                                lb_Blank.Opacity = 0f;
                                lb_Shine.Opacity = 0f;
                                lb_Blank.Visible = false;
                                lb_Shine.Visible = false;
                            }
                        }

                        #region 处理两个条幅的滑动
                        // The slide target is Vector2.zero. That is the rest position the bars
                        // return to after FallHair moved them to (0, 200) and (0, -250).
                        if (BannerMove == null)
                        {
                            BannerMove = new UniformlyAcceleratedLinearMove
                            {
                                UpdateCount = new List<int>() { 20, 20 },
                                IsAccelerated = new List<bool>() { true, true },
                                Vector3s = new List<Vector3>() { go_banner.Position, Vector2.zero }
                            };
                        }
                        if (FooterMove == null)
                        {
                            FooterMove = new UniformlyAcceleratedLinearMove
                            {
                                UpdateCount = new List<int>() { 20, 20 },
                                IsAccelerated = new List<bool>() { true, true },
                                Vector3s = new List<Vector3>() { go_footer.Position, Vector2.zero }
                            };
                        }

                        // The position is fed back each frame, and AcceleratedMove returns the
                        // next one until the move reports it is finished.
                        if (!BannerMove.IsMoveFinish)
                        {
                            go_banner.Position = BannerMove.AcceleratedMove(go_banner.Position);
                        }
                        if (!FooterMove.IsMoveFinish)
                        {
                            go_footer.Position = FooterMove.AcceleratedMove(go_footer.Position);
                        }

                        // All three tests are needed. With only the slides finished, the overlay
                        // could still be fading out.
                        if (BannerMove.IsMoveFinish && FooterMove.IsMoveFinish && !IsEndChangeScene)
                        {
                            IsStartChangeScene = false;
                            BannerMove = null;
                            FooterMove = null;

                            // The slides are set to null above so the next Restart or FallHair
                            // builds new ones from the bars' positions at that time.
                            ChangeStateTo(GameState.Play);
                        }
                        #endregion
                    }
                    break;
                case GameState.ChangeScene:
                    {
                        // ChangeScene moves to another city. Shine and blank fade in by 0.05 per
                        // frame, about 20 frames. A new city is drawn by weight, and music and
                        // managers are reset while covered. Both overlays then fade out by 0.03
                        // per frame, about 34 frames, before Play resumes.
                        if (!IsStartChangeScene)
                        {
                            ProduceShine();

                            if (lb_Shine.Opacity < 1f || lb_Blank.Opacity < 1f)
                            {
                                lb_Shine.Opacity += 0.05f;
                                lb_Blank.Opacity += 0.05f;
                            }
                            else
                            {
                                #region left out of current level 
                                // The city weights are copied with the current city's weight set
                                // to 0. For weights {3, 4, 5} while playing index 1, the draw uses
                                // {3, 0, 5}, so under the prefix rule below index 1 is never
                                // chosen.
                                int[] weights = new int[DifficultyDataItem.SceneAssignPby.Length];
                                for (int i = 0; i < DifficultyDataItem.SceneAssignPby.Length; i++)
                                {
                                    if (i != DifficultyDataItem.Index)
                                    {
                                        weights[i] = DifficultyDataItem.SceneAssignPby[i];
                                    }
                                    else
                                    {
                                        weights[i] = 0;
                                    }
                                }

                                int sum = ExtensionHelper.Init.Sum(weights);
                                // The integer Random.Range excludes its upper bound, so random
                                // lies in 0 to sum - 1. For the weights above that is 0 to 7.
                                int random = UnityEngine.Random.Range(0, sum);
                                int index = -1;
                                for (int i = 0; i < weights.Length; i++)
                                {
                                    // Sum(weights, i) is used as a running prefix total, so the first
                                    // prefix that exceeds random is the weighted choice.
                                    if (random < ExtensionHelper.Init.Sum(weights, i))
                                    {
                                        index = i;
                                        break;
                                    }
                                }

                                tempCityIndex = index;
                                DifficultyDataItem = Init.DifficultyData.DifficultyDataItem[index];

                                // The city is taken from the entry's Index, not from the draw
                                // index. The music call below uses the draw index.
                                CityCategory city = (CityCategory)DifficultyDataItem.Index;
                                if (city == CityCategory.Egypt)
                                {
                                    btn_violence.gameObject.SetActive(true);
                                }
                                else
                                {
                                    btn_violence.gameObject.SetActive(false);
                                }

                                // The music changes on the covered frame, together with the
                                // managers, before the fade-out starts.
                                AudioManager.Init.ChangeBGM((CityCategory)index, false);

                                // Both managers are reset with the new entry before they change
                                // state, as in the Restart state.
                                CharacterManager.ResetProperty(DifficultyDataItem);
                                WallManager.ResetProperty(DifficultyDataItem, city);
                                WallManager.ChangeState(WallState.TogetherOpen);
                                CharacterManager.ChangeState(CharacterState.Up);

                                IsStartChangeScene = true;
                                IsEndChangeScene = true;

                                //切换场景时强制先下一关
                                GameDataManager.GameData.IsntFallDownWall = false;

                                //切换场景时移除玩具提示
                                RemovePuzzlesTips();
                                #endregion
                            }
                        }

                        if (IsEndChangeScene)
                        {
                            if (lb_Shine.Opacity > 0f || lb_Blank.Opacity > 0f)
                            {
                                lb_Shine.Opacity -= 0.03f;
                                lb_Blank.Opacity -= 0.03f;
                            }
                            else
                            {
                                IsStartChangeScene = false;
                                IsEndChangeScene = false;
                                lb_Blank.Opacity = 0f;
                                lb_Shine.Opacity = 0f;
                                lb_Blank.Visible = false;
                                lb_Shine.Visible = false;

                                // Play resumes only after the fade-out, so the new city's walls
                                // are already open when input counts again.
                                ChangeStateTo(GameState.Play);
                            }
                        }
                        // The shine keeps turning by 2.865 every ChangeScene frame, during both
                        // fades.
                        lb_Shine.Rotation += 2.865f;
                    }
                    break;
                case GameState.Pause:
                    {
                        ProcessHeartEffect();
                    }
                    break;
                // SaveMe runs on every frame the state holds and no pop-up flag is set. It shows
                // the save-me scene and calls its SetProperty each time.
                case GameState.SaveMe:
                    {
                        go_Saveme.SetActive(true);
                        SavemeScene.SetProperty();
                    }
                    break;
                case GameState.Revive:
                    {
                        // Revive lasts one frame. It reopens the walls, resets both character
                        // triggers, sets the character rising, returns to Play, refreshes the
                        // heart label and clears IsGameOver.
                        WallManager.ChangeState(WallState.TogetherOpen);
                        CharacterManager.ResetTrigger(true, true);
                        CharacterManager.ChangeState(CharacterState.Up);
                        ChangeStateTo(GameState.Play);
                        ResetHeartLabel();
                        ResetArgs();
                    }
                    break;
                case GameState.FallHair:
                    {
                        #region 处理两个条幅的滑动
                        if (BannerMove == null)
                        {
                            // The music switch sits inside the null test, so it happens on the
                            // first FallHair frame only.
                            AudioManager.Init.ChangePlay(tempCityIndex);

                            // FallHair slides the top bar up to (0, 200) and the bottom bar down
                            // to (0, -250), 30 updates per entry. Once both have finished, a tap
                            // or Escape moves on to Mission.
                            BannerMove = new UniformlyAcceleratedLinearMove
                            {
                                UpdateCount = new List<int>() { 30, 30 },
                                IsAccelerated = new List<bool>() { true, true },
                                Vector3s = new List<Vector3>() { go_banner.Position, new Vector2(0f, 200f) }
                            };
                        }
                        if (FooterMove == null)
                        {
                            FooterMove = new UniformlyAcceleratedLinearMove
                            {
                                UpdateCount = new List<int>() { 30, 30 },
                                IsAccelerated = new List<bool>() { true, true },
                                Vector3s = new List<Vector3>() { go_footer.Position, new Vector2(0f, -250f) }
                            };
                        }
                        if (!BannerMove.IsMoveFinish)
                        {
                            go_banner.Position = BannerMove.AcceleratedMove(go_banner.Position);
                        }
                        if (!FooterMove.IsMoveFinish)
                        {
                            go_footer.Position = FooterMove.AcceleratedMove(go_footer.Position);
                        }
                        #endregion
                    }
                    break;
                case GameState.Mission:
                    {
                        // The slides are set to null so the next Restart builds fresh ones from
                        // wherever FallHair left the bars.
                        BannerMove = null;
                        FooterMove = null;

                        int currentFirstIndex = -1;
                        int currentSecondIndex = -1;
                        bool isGoto = false;
                        GetCurrentMissionIndex(out currentFirstIndex, out currentSecondIndex);

                        // CheckCurrentMissionUnlock returns false for -1, so fewer than two locked
                        // missions are handled without indexing. A mission goes to Init only while
                        // it is still locked.
                        if (CheckCurrentMissionUnlock(currentFirstIndex))
                        {
                            if (!GameDataManager.GameData.UnLockMission[currentFirstIndex])
                            {
                                Init.FirstMissionIndex = currentFirstIndex;
                                isGoto = true;
                            }
                        }
                        if (CheckCurrentMissionUnlock(currentSecondIndex))
                        {
                            if (!GameDataManager.GameData.UnLockMission[currentSecondIndex])
                            {
                                Init.SecondMissionIndex = currentSecondIndex;
                                isGoto = true;
                            }
                        }

                        if (isGoto)
                        {
                            // The mission scene is loaded additively on top of this one, and its
                            // pop-up flag then holds the state machine. Otherwise the round goes
                            // straight to Finish.
                            Application.LoadLevelAdditive(SceneCategory.MissionScene.ToString());
                        }
                        else
                        {
                            ChangeStateTo(GameState.Finish);
                        }
                    }
                    break;
                case GameState.Finish:
                    {
                        // The activeSelf test makes SetProperty run only on the frame the finish
                        // scene is opened.
                        if (!go_Finish.activeSelf)
                        {
                            go_Finish.SetActive(true);
                            FinishScene.SetProperty();
                        }
                    }
                    break;
                default:
                    break;
            }

            // The managers are stepped here, after the state switch, so they stop while any listed
            // pop-up is open.
            WallManager.MyUpdate();
            CharacterManager.MyUpdate();
        }
        else
        {
            // While a pop-up is open, the heart and prop labels are compared with the saved counts
            // each frame, so counts changed meanwhile show up on return.
            ResetPropsLabel();
            if (lb_main_hearts != null && lb_main_hearts.text != GameDataManager.GameData.TotalHeartCount.ToString())
            {
                ResetHeartLabel();
            }

            // IsCheckButtonSlide is a request to rebuild the move controls. Outside the first-play
            // tutorial the saved mode is applied as it is. During the tutorial, button mode is
            // forced only at the button step, and tap mode otherwise.
            if (GameDataManager.GameData.IsCheckButtonSlide && !GameDataManager.GameData.IsFirstPlayShowTips)
            {
                GameDataManager.GameData.IsCheckButtonSlide = false;
                SetButtonSlide();
            }
            else if (GameDataManager.GameData.IsCheckButtonSlide && GameDataManager.GameData.IsFirstPlayShowTips)
            {
                GameDataManager.GameData.IsCheckButtonSlide = false;
                if (Init.TipsManager.TipsState == TipsState.Button)
                {
                    GameDataManager.GameData.IsButtonMove = true;
                }
                else
                {
                    GameDataManager.GameData.IsButtonMove = false;
                }
                SetButtonSlide();
            }
        }
        #endregion

        // Called on every frame, paused or not, so a release and the Escape key are seen in every
        // state.
        ReleaseInput();
    }

    public void ReleaseInput()
    {
        //检测释放
        if (Input.GetMouseButtonUp(0))
        {
            // On release, tap and hold flags and both drag origins are cleared, and any queued
            // moves are dropped.
            Init.IsTap = false;
            CurentContinuousMoveTime = 0f;
            IsContinuousMoveLeft = false;
            IsContinuousMoveRight = false;
            HorizontalDrag = Vector3.zero;
            VerticalDrag = Vector3.zero;
            CharacterManager.MoveCount.Clear();
        }

        //返回键
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape closes the topmost pop-up in this priority: shop, cart, mission, gift,
            // unlock. Each close is sent as that scene's own button. A pop-up flag whose canvas
            // cannot be found does nothing.
            if (Init.IsPopScene[SceneCategory.ShopScene])
            {
                GameObject go = GameObject.Find("cvs_Shop");
                if (go != null)
                {
                    ShopScene ss = go.GetComponent<ShopScene>();
                    ss.OnClick((int)MenuCategory.CLOSE);
                }
            }
            else if (Init.IsPopScene[SceneCategory.CartScene])
            {
                GameObject go = GameObject.Find("cvs_Cart");
                if (go != null)
                {
                    CartScene cs = go.GetComponent<CartScene>();
                    cs.OnClick((int)MenuCategory.NO);
                }
            }
            else if (Init.IsPopScene[SceneCategory.MissionScene])
            {
                GameObject go = GameObject.Find("cvs_Mission");
                if (go != null)
                {
                    MissionScene ms = go.GetComponent<MissionScene>();
                    ms.OnClick((int)MenuCategory.CLOSE);
                }
            }
            else if (Init.IsPopScene[SceneCategory.GiftScene])
            {
                GameObject go = GameObject.Find("cvs_Gift");
                if (go != null)
                {
                    GiftScene gs = go.GetComponent<GiftScene>();
                    gs.OnClick((int)MenuCategory.CLOSE);
                }
            }
            else if (Init.IsPopScene[SceneCategory.UnlockScene])
            {
                GameObject go = GameObject.Find("cvs_Unlock");
                if (go != null)
                {
                    UnlockScene us = go.GetComponent<UnlockScene>();
                    us.OnClick((int)MenuCategory.CLOSE);
                }
            }
            else
            {
                // With no pop-up open, Escape during FallHair moves on only after both bar slides
                // have finished, matching the tap in OnClick. Otherwise it answers the save-me,
                // finish or pause scene, or pauses the game.
                if (Init.CurrentState == GameState.FallHair && BannerMove.IsMoveFinish && FooterMove.IsMoveFinish)
                {
                    ChangeStateTo(GameState.Mission);
                }
                else
                {
                    if (go_Saveme.activeSelf)
                    {
                        SavemeScene.OnClick((int)PlaySceneCategory.NO);
                    }
                    else if (go_Finish.activeSelf)
                    {
                        FinishScene.OnClick((int)FinishSceneCategory.HOME);
                    }
                    else if (go_Pause.activeSelf)
                    {
                        PauseScene.OnClick((int)PauseSceneCategory.YES);
                    }
                    else
                    {
                        OnClick((int)PlaySceneCategory.PAUSE);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every play-scene button and touch event arrives here, selected by a PlaySceneCategory value.
    /// While the gift box tip is visible, all of them are ignored.
    /// </summary>
    public void OnClick(int index)
    {
        if (Init.TipsManager.Visible && Init.TipsManager.TipsState == TipsState.Giftbox) { return; }

        // A click sound plays for pause, for shop and for every enum value from HAND_VIOLENCE
        // through ENERGY. This range test covers whatever values lie between those two in the
        // enum.
        if (index == (int)PlaySceneCategory.PAUSE
            || index == (int)PlaySceneCategory.SHOP
            || (index >= (int)PlaySceneCategory.HAND_VIOLENCE && index <= (int)PlaySceneCategory.ENERGY))
        {
            AudioManager.Init.PlayBtnClick();
        }

        switch (index)
        {
            case (int)PlaySceneCategory.PAUSE:
                #region
                // Pausing is only accepted in Play, so the pause scene is not opened during
                // transitions or endings.
                if (Init.CurrentState == GameState.Play)
                {
                    PauseScene.Toggle();
                    go_Pause.SetActive(true);
                }
                #endregion
                break;
            case (int)PlaySceneCategory.SHOP:
                #region
                // IsShowHeart is set before the shop loads additively, so the shop finds it when
                // it starts.
                Init.IsShowHeart = true;
                Application.LoadLevelAdditive(SceneCategory.ShopScene.ToString());
                #endregion
                break;
            case (int)PlaySceneCategory.LEFT:
                #region
                // No moves are taken while the walls are in StopFall.
                if (Init.CurrentWallState == WallState.StopFall) { return; }

                // In button mode a press starts a hold: one move now, and HandleContinuousMove
                // repeats it after Config.ContinuousMoveTime until release. In tap mode the press
                // only advances the tutorial.
                if (GameDataManager.GameData.IsButtonMove)
                {
                    IsContinuousMoveLeft = true;
                    IsContinuousMoveRight = false;
                    CurentContinuousMoveTime = 0f;
                    LeftMove();
                }

                //如果存在button的引导提示
                if (GameDataManager.GameData.IsFirstPlayShowTips)
                {
                    if (Init.TipsManager.TipsState == TipsState.Button)
                    {
                        Init.TipsManager.ChangeState(TipsState.Door);
                    }
                }
                #endregion
                break;
            case (int)PlaySceneCategory.RIGHT:
                #region
                if (Init.CurrentWallState == WallState.StopFall) { return; }

                if (GameDataManager.GameData.IsButtonMove)
                {
                    IsContinuousMoveLeft = false;
                    IsContinuousMoveRight = true;
                    CurentContinuousMoveTime = 0f;
                    RightMove();
                }

                //如果存在button的引导提示
                if (GameDataManager.GameData.IsFirstPlayShowTips)
                {
                    if (Init.TipsManager.TipsState == TipsState.Button)
                    {
                        Init.TipsManager.ChangeState(TipsState.Door);
                    }
                }
                #endregion
                break;
            case (int)PlaySceneCategory.HAND_VIOLENCE:
                #region
                // While a tip other than the snatch tip is shown, this button does nothing. During
                // the snatch tip it is the one allowed action.
                if (Init.TipsManager.Visible && Init.TipsManager.TipsState != TipsState.Snatch)
                {
                    return;
                }

                // A snatch is spent only when UseSnatchGetDoor(true) reports success. With none
                // left, the cart opens for snatches, and HandleProps repeats this click after a
                // purchase.
                if (GameDataManager.GameData.TotalSnatchCount > 0)
                {
                    if (CharacterManager.UseSnatchGetDoor(true))
                    {
                        if (Init.TipsManager.TipsState == TipsState.Snatch)
                        {
                            // Using the snatch during its tip removes the tip and leaves the Pause
                            // that LoadSnatchTips set.
                            Init.TipsManager.RemoveChild();
                            ChangeStateTo(GameState.Play);
                        }

                        // The saved count, the lifetime use count and this round's use count all
                        // change together. The mission checks read the last two.
                        GameDataManager.GameData.TotalSnatchCount -= 1;
                        GameDataManager.GameData.TotalUseSnatchCount += 1;
                        Init.TotalSnatchPerRound += 1;
                    }
                }
                else
                {
                    GotoStore((int)GoodCategory.SNATCH);
                }

                ResetPropsLabel(lb_Violence, GameDataManager.GameData.TotalSnatchCount);
                #endregion
                break;
            case (int)PlaySceneCategory.MAGNET:
                #region
                if (Init.TipsManager.Visible && Init.TipsManager.TipsState != TipsState.Magnet)
                {
                    return;
                }

                // During the third-play tutorial the tip moves on to a pointing hand over the best
                // door, IsntFallDownWall is set, and the Pause set by LoadMagnetTips is left.
                if (GameDataManager.GameData.IsThirdPlayShowTips)
                {
                    int doorIndex = WallManager.FindTheBestDoor();
                    // The hand sits 20 left of the door, at y = 800 - (wall top height - 300). A
                    // wall top height of 500 puts it at 600.
                    Init.TipsManager.BestPosition = new Vector2(Config.DoorPositionX[doorIndex] - 20, 800 - (Init.WallTopHeight[doorIndex] - 300));
                    Init.TipsManager.ChangeState(TipsState.JustHand);

                    GameDataManager.GameData.IsntFallDownWall = true;
                    ChangeStateTo(GameState.Play);
                }

                if (GameDataManager.GameData.TotalMagnetCount > 0)
                {
                    // UseMagnetGetSkyScore is evaluated first, so it runs even while a magnet is
                    // active. A magnet is spent only when that call succeeds and the timer is
                    // idle.
                    if (WallManager.UseMagnetGetSkyScore() && MagnetRunTime == 0f)
                    {
                        Init.IsMagnetRunning = true;
                        // Must match the divisor in HandleMagnetTime for the progress bar to
                        // read correctly.
                        MagnetRunTime = Config.MagnetTotalTime;
                        // The bar starts full and the two timer images are shown. HandleMagnetTime
                        // counts only while both are active.
                        lb_magnet_pgs.fillAmount = 1f;
                        lb_magnet_pgs.gameObject.SetActive(true);
                        lb_magnet_time.gameObject.SetActive(true);

                        GameDataManager.GameData.TotalMagnetCount -= 1;
                        GameDataManager.GameData.TotalUseMagnetCount += 1;
                        Init.TotalUseMagnetPerRound += 1;
                    }
                }
                else
                {
                    GotoStore((int)GoodCategory.MAGNET);
                }

                ResetPropsLabel(lb_Magnet, GameDataManager.GameData.TotalMagnetCount);
                #endregion
                break;
            case (int)PlaySceneCategory.HINT:
                #region
                if (Init.TipsManager.Visible && Init.TipsManager.TipsState != TipsState.Hint)
                {
                    return;
                }

                // The hint tutorial ends on its first press: the tip is closed, Play resumes and
                // the flag is cleared, before the normal use below.
                if (GameDataManager.GameData.IsFourthPlayShowTips)
                {
                    Init.TipsManager.ChangeState(TipsState.None);
                    ChangeStateTo(GameState.Play);
                    GameDataManager.GameData.IsFourthPlayShowTips = false;
                }

                if (GameDataManager.GameData.TotalHintCount > 0)
                {
                    // A hint is spent only when UseHintGetDoor reports success.
                    if (WallManager.UseHintGetDoor())
                    {
                        GameDataManager.GameData.TotalHintCount -= 1;
                        GameDataManager.GameData.TotalUseHintCount += 1;
                        Init.TotalUseHintPerRound += 1;
                    }
                }
                else
                {
                    // With no hints left, the cart opens with the ENERGY category, which
                    // HandleProps maps back to this HINT click.
                    GotoStore((int)GoodCategory.ENERGY);
                }

                ResetPropsLabel(lb_Hint, GameDataManager.GameData.TotalHintCount);
                #endregion
                break;
            case (int)PlaySceneCategory.ENERGY:
                #region
                if (Init.TipsManager.Visible && Init.TipsManager.TipsState != TipsState.Energy)
                {
                    return;
                }

                // Nothing happens while an energy effect is already valid.
                if (Init.IsEnergyValid) { return; }

                bool isTipsOpen = false;
                // During the fifth-play tutorial the tip moves to a tap pointer at the best door
                // and the tank is given free. The coin balance must still reach the price, but
                // nothing is deducted.
                if (GameDataManager.GameData.IsFifthPlayShowTips)
                {
                    isTipsOpen = true;
                    int doorIndex = WallManager.FindTheBestDoor();
                    Init.TipsManager.BestPosition = new Vector2(Config.DoorPositionX[doorIndex] - 20, 800 - (Init.WallTopHeight[doorIndex] - 300));
                    Init.TipsManager.ChangeState(TipsState.Tap);
                    GameDataManager.GameData.IsFifthPlayShowTips = false;
                }

                if (GameDataManager.GameData.TotalCoinCount >= Config.EnergyTankPriceByCoinCost)
                {
                    if (!isTipsOpen)
                    {
                        GameDataManager.GameData.TotalCoinCount -= Config.EnergyTankPriceByCoinCost;
                    }
                    // The second argument tells WallManager whether this is the tutorial's free
                    // tank.
                    WallManager.SetTapMovePCC(true, isTipsOpen);
                }
                else
                {
                    GotoStore((int)GoodCategory.COIN);
                }
                #endregion
                break;
            // In tap mode, each call compares the pointer with its position at the previous call
            // and queues one move when the x shift exceeds 2 pixels. Moving from x = 100 to x =
            // 104 gives 4, so one move right is queued. The stored position then becomes 104.
            case (int)PlaySceneCategory.FALL_HORIZONTAL:
                #region
                if (Init.CurrentWallState == WallState.StopFall) { return; }

                if (HorizontalDrag == Vector3.zero)
                {
                    HorizontalDrag = Input.mousePosition;
                }

                Vector3 distance = (Input.mousePosition - HorizontalDrag);
                if (distance.x > 2f)
                {
                    if (!GameDataManager.GameData.IsButtonMove)
                    {
                        RightMove();

                        // A successful slide during the first-play slide tip switches to button
                        // mode, shows the buttons and moves the tip to its button step.
                        if (GameDataManager.GameData.IsFirstPlayShowTips && Init.TipsManager.TipsState == TipsState.Slide)
                        {
                            GameDataManager.GameData.IsButtonMove = true;
                            Init.TipsManager.ChangeState(TipsState.Button);
                            SetButtonSlide();
                        }
                    }
                }
                else if ((distance.x < -2f) && !GameDataManager.GameData.IsButtonMove)
                {
                    LeftMove();

                    if (GameDataManager.GameData.IsFirstPlayShowTips && Init.TipsManager.TipsState == TipsState.Slide)
                    {
                        GameDataManager.GameData.IsButtonMove = true;
                        Init.TipsManager.ChangeState(TipsState.Button);
                        SetButtonSlide();
                    }
                }
                // The origin is updated on every call, so each comparison measures only the
                // movement since the last call.
                HorizontalDrag = Input.mousePosition;
                #endregion
                break;
            // In tap-move mode, while tap moves are valid, the first touch zone containing the
            // pointer x is stored in Init.TapIndex and Init.IsTap is set. ReleaseInput clears
            // Init.IsTap.
            case (int)PlaySceneCategory.MOVE_PCC:
                #region
                if (GameDataManager.GameData.IsTapMovePCC)
                {
                    Vector2 tapPosition = Input.mousePosition;
                    if (Init.IsTapMovePCCValid)
                    {
                        for (int i = 0; i < Config.TouchPositionX.Count; i++)
                        {
                            float xPosition = Config.TouchPositionX[i];
                            // A zone at x = 240 with TouchWidth 60 accepts taps from 180 to 300. A
                            // tap outside every zone leaves TapIndex unchanged.
                            if (tapPosition.x <= xPosition + Config.TouchWidth && tapPosition.x >= xPosition - Config.TouchWidth)
                            {
                                Init.TapIndex = i;
                                Init.IsTap = true;
                                break;
                            }
                        }
                    }
                }

                if (Init.CurrentState == GameState.Pause)
                {
                    // The same event ends a tap tip shown during Pause once it has been visible
                    // for more than a second. During FallHair it moves on to Mission once both
                    // bars have stopped.
                    if (Init.TipsManager.Visible && Init.TipsManager.CurrentDelayTime > 1f && Init.TipsManager.TipsState == TipsState.Tap)
                    {
                        Init.TipsManager.ChangeState(TipsState.None);
                        ChangeStateTo(GameState.Play);
                    }
                }
                else if (Init.CurrentState == GameState.FallHair && BannerMove.IsMoveFinish && FooterMove.IsMoveFinish)
                {
                    ChangeStateTo(GameState.Mission);
                }
                #endregion
                break;
            // Unlike the horizontal drag, this origin is kept, so the distance is measured from
            // the first touch. Any visible tip other than WallFall blocks the swipe.
            case (int)PlaySceneCategory.FALL_VERTICAL:
                #region
                if (Init.CurrentWallState == WallState.StopFall) { return; }
                if (Init.TipsManager.Visible && Init.TipsManager.TipsState != TipsState.WallFall) { return; }

                if (VerticalDrag == Vector3.zero)
                {
                    VerticalDrag = Input.mousePosition;
                }

                Vector3 swipeDistance = (Input.mousePosition - VerticalDrag);
                // A swipe counts once the pointer is more than 15 pixels below the origin. From y
                // = 400 to y = 380 gives -20, so the walls start TopFall if they are in
                // TogetherReady.
                if (swipeDistance.y < -15f)
                {
                    if (GameDataManager.GameData.IsFirstPlayShowTips)
                    {
                        Init.TipsManager.ChangeState(TipsState.None);
                    }

                    if (Init.CurrentWallState == WallState.TogetherReady)
                    {
                        WallManager.ChangeState(WallState.TopFall);
                    }
                }
                #endregion
                break;
            case (int)PlaySceneCategory.MOVE_PCC_VERTICAL:
                #region
                if (Init.CurrentWallState == WallState.StopFall) { return; }

                // A tap in tap-move mode counts only if the pointer has not moved more than 15
                // pixels down from the vertical origin, so the end of a downward swipe does not
                // also jump the character.
                Vector3 tapDistance = (Input.mousePosition - VerticalDrag);
                if (GameDataManager.GameData.IsTapMovePCC && tapDistance.y > -15f)
                {
                    if (Init.IsTapMovePCCValid)
                    {
                        TapMovePCC(Input.mousePosition);
                    }
                }
                #endregion
                break;
            case (int)PlaySceneCategory.CLOSE:
                #region
                #endregion
                break;
            case (int)PlaySceneCategory.PRIVACY_POLICY:
                break;
            case (int)PlaySceneCategory.TERMS_OF_SERVICE:
                break;
            case (int)PlaySceneCategory.LEADERBOARD:
                break;
            case (int)PlaySceneCategory.HOME:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Every state change records the previous state in Init.LatestState, which Pause(false) later
    /// restores.
    /// </summary>
    public static void ChangeStateTo(GameState state)
    {
        Init.LatestState = Init.CurrentState;
        Init.CurrentState = state;
    }

    #region 提供外界的接口
    private void Restart()
    {
        // Snatch and puzzles tips are removed outright, and the other listed tips are switched to
        // None. Any tip not listed is left as it is.
        if (Init.TipsManager.Visible)
        {
            if (Init.TipsManager.TipsState == TipsState.Snatch || Init.TipsManager.TipsState == TipsState.Puzzles)
            {
                Init.TipsManager.RemoveChild();
            }
            else if (Init.TipsManager.TipsState == TipsState.Magnet || Init.TipsManager.TipsState == TipsState.Hint || Init.TipsManager.TipsState == TipsState.Energy
                || Init.TipsManager.TipsState == TipsState.Tap || Init.TipsManager.TipsState == TipsState.Nice || Init.TipsManager.TipsState == TipsState.JustHand)
            {
                Init.TipsManager.ChangeState(TipsState.None);
            }
        }

        if (Init.HurryupCut != null)
        {
            // A running hurry-up coroutine is stopped so it does not act on the new round.
            StopCoroutine(Init.HurryupCut);
        }

        // The magnet is forced off, hiding its timer and clearing Init.IsMagnetRunning, even if
        // time remains.
        HandleMagnetTime(true);

        // BeginProduceArgs runs before InitializeMyArgs so the score label shows the round score
        // after Init.Reset. The Restart state is set before the managers restart, and the next
        // Update frame then drives the fade.
        BeginProduceArgs(true);
        InitializeMyArgs();

        AudioManager.Init.ChangeBGM(Init.City, true);
        ChangeStateTo(GameState.Restart);
        WallManager.Restart();
        CharacterManager.Restart();
    }

    /// <summary>
    /// Queues a step of -1 in CharacterManager.MoveCount, where RightMove queues +1. Moves are
    /// queued only in Play and before the second dodge check. When the wall top is above y = 300,
    /// the character is also set to sweat.
    /// </summary>
    private void LeftMove()
    {
        if (Init.CurrentState == GameState.Play)
        {
            if (!Init.IsSecondCheckDodge)
            {
                CharacterManager.MoveCount.Add(-1);
                if (Init.WallTop.Position.y > 300f)
                {
                    CharacterManager.IsSweat = true;
                }
            }
        }
    }

    private void RightMove()
    {
        if (Init.CurrentState == GameState.Play)
        {
            if (!Init.IsSecondCheckDodge)
            {
                CharacterManager.MoveCount.Add(1);
                if (Init.WallTop.Position.y > 300f)
                {
                    CharacterManager.IsSweat = true;
                }
            }
        }
    }

    /// <summary>
    /// Counts of 100 or more show as 99+, and 99 shows as 99.
    /// </summary>
    public void ResetHeartLabel()
    {
        if (lb_main_hearts != null)
        {
            lb_main_hearts.text = GameDataManager.GameData.TotalHeartCount >= 100 ? "99+" : GameDataManager.GameData.TotalHeartCount.ToString();
        }
    }

    /// <summary>
    /// A prop label is rewritten only when its text differs from the saved count. A count of 100 or
    /// more shows as 99+, which never equals the count's text, so that label is rewritten on each
    /// call.
    /// </summary>
    public void ResetPropsLabel()
    {
        if (lb_Hint != null && lb_Hint.text != GameDataManager.GameData.TotalHintCount.ToString())
        {
            ResetPropsLabel(lb_Hint, GameDataManager.GameData.TotalHintCount);
        }
        if (lb_Magnet != null && lb_Magnet.text != GameDataManager.GameData.TotalMagnetCount.ToString())
        {
            ResetPropsLabel(lb_Magnet, GameDataManager.GameData.TotalMagnetCount);
        }
        if (lb_Violence != null && lb_Violence.text != GameDataManager.GameData.TotalSnatchCount.ToString())
        {
            ResetPropsLabel(lb_Violence, GameDataManager.GameData.TotalSnatchCount);
        }
    }

    /// <summary>
    /// Index 0 is hint, 1 is magnet and 2 is snatch. Any other index does nothing.
    /// </summary>
    public void ResetPropsLabel(int index)
    {
        if (index == 0)
        {
            ResetPropsLabel(lb_Hint, GameDataManager.GameData.TotalHintCount);
        }
        else if (index == 1)
        {
            ResetPropsLabel(lb_Magnet, GameDataManager.GameData.TotalMagnetCount);
        }
        else if (index == 2)
        {
            ResetPropsLabel(lb_Violence, GameDataManager.GameData.TotalSnatchCount);
        }
    }

    public void ResetPropsLabel(Text lb, int count)
    {
        // Only a label whose own GameObject is active is written. activeSelf ignores the state of
        // parent objects.
        if (lb != null && lb.gameObject.activeSelf)
        {
            lb.text = count >= 100 ? "99+" : count.ToString();
        }
    }

    //Tap移动PCC到指定的DoorPosition
    private void TapMovePCC(Vector2 position)
    {
        // The character jumps to the door under the tap. The first touch zone within ±TouchWidth
        // of the tap x wins, and a tap outside every zone falls back to door 0. Nothing happens
        // outside Play or after the second dodge check.
        if (Init.CurrentState == GameState.Play)
        {
            if (!Init.IsSecondCheckDodge)
            {
                int doorIndex = 0;
                for (int i = 0; i < Config.TouchPositionX.Count; i++)
                {
                    float xPosition = Config.TouchPositionX[i];
                    if (position.x <= xPosition + Config.TouchWidth && position.x >= xPosition - Config.TouchWidth)
                    {
                        doorIndex = i;
                        break;
                    }
                }

                // The old position is kept for the shadow. The character is placed at the door's x
                // and at a y derived from that door's bottom wall height, its state is cleared,
                // and then it is set to Shake.
                CharacterManager.IsInitShadow = true;
                CharacterManager.PrePCCPosition = Init.PCCScript.Position;
                Init.PCCScript.Position = new Vector2(Config.DoorPositionX[doorIndex], CharacterManager.GetOffsetPosY(Init.WallBottomHeight[doorIndex]));
                Init.CurrentPCCState = CharacterState.None;
                CharacterManager.IsCheckDrivenOut = false;
                CharacterManager.ChangeState(CharacterState.Shake);

                //如果左右边缘有出去的,做相应的处理
                if (doorIndex == 0)
                {
                    Init.PCCScript.Other.Visible = true;
                    Init.PCCScript.Other.Position = new Vector2(Screen.width, 0);
                }
                else if (doorIndex == Config.DoorPositionX.Count - 1)
                {
                    Init.PCCScript.Other.Visible = true;
                    Init.PCCScript.Other.Position = new Vector2(-Screen.width, 0);
                }
                else
                {
                    Init.PCCScript.Other.Visible = false;
                }
            }
        }
    }

    //设置滑动按钮
    private void SetButtonSlide()
    {
        // Shows either the left and right buttons in button mode or the touch image in tap mode,
        // and hides the other. Controls are looked up under the footer only when missing or
        // inactive, so repeated calls change nothing once they are shown.
        if (GameDataManager.GameData.IsButtonMove)
        {
            if (btn_ToLeft == null || !btn_ToLeft.gameObject.activeSelf)
            {
                btn_ToLeft = go_footer.transform.Find("btn_left").GetComponent<Button>();
                btn_ToLeft.gameObject.SetActive(true);
            }
            if (btn_ToRight == null || !btn_ToRight.gameObject.activeSelf)
            {
                btn_ToRight = go_footer.transform.Find("btn_right").GetComponent<Button>();
                btn_ToRight.gameObject.SetActive(true);
            }
            if (lb_Touch != null)
            {
                lb_Touch.gameObject.SetActive(false);
            }
        }
        else
        {
            if (lb_Touch == null || !lb_Touch.gameObject.activeSelf)
            {
                lb_Touch = go_footer.transform.Find("im_touch").GetComponent<Image>();
                lb_Touch.gameObject.SetActive(true);
            }

            if (btn_ToLeft != null)
            {
                btn_ToLeft.gameObject.SetActive(false);
            }
            if (btn_ToRight != null)
            {
                btn_ToRight.gameObject.SetActive(false);
            }
        }
    }

    //处理左右按钮为button模式下按着一直移动
    private void HandleContinuousMove()
    {
        // Repeats the held direction on every frame once the hold has lasted
        // Config.ContinuousMoveTime. The timer also grows with no button held, but then neither
        // flag is set and nothing moves. A new press resets it to 0.
        if (!GameDataManager.GameData.IsButtonMove) { return; }

        CurentContinuousMoveTime += Time.deltaTime;
        if (CurentContinuousMoveTime >= Config.ContinuousMoveTime)
        {
            if (IsContinuousMoveLeft)
            {
                LeftMove();
            }
            else if (IsContinuousMoveRight)
            {
                RightMove();
            }
        }
    }

    //处理引导提示下后次游戏状态
    private void CheckTipsState()
    {
        // Tip steps that wait on the character's position run only while IsntFallDownWall is set.
        if (GameDataManager.GameData.IsntFallDownWall)
        {
            //如果door提示出现且人物在指定位置的时候
            if (Init.TipsManager.Visible)
            {
                // The door tip advances to the wall-fall tip once it has shown for more than 1.5
                // seconds and the character is within 5 units of the first stage door's x. The
                // return skips the hand check for this frame.
                if (Init.TipsManager.TipsState == TipsState.Door && Init.TipsManager.CurrentDelayTime > 1.5f)
                {
                    if (Mathf.Abs(Init.PCCScript.Position.x - Config.DoorPositionX[Init.FirstStageDoorIndex]) < 5f)
                    {
                        Init.TipsManager.ChangeState(TipsState.WallFall);
                        return;
                    }
                }

                // The pointing hand closes after more than a second once the character stands at a
                // door.
                if (Init.TipsManager.TipsState == TipsState.JustHand && Init.TipsManager.CurrentDelayTime > 1f)
                {
                    if (CharacterManager.StandHaveDoorPosition(Init.PCCScript, true, false))
                    {
                        Init.TipsManager.ChangeState(TipsState.None);
                    }
                }
            }
        }
    }

    ///获取当前双任务索引
    private void GetCurrentMissionIndex(out int first, out int second)
    {
        // Returns the first two locked missions in array order, with -1 for each that does not
        // exist. UnLockMission {true, false, true, false, false} gives 1 and 3.
        first = -1;
        second = -1;

        for (int i = 0; i < GameDataManager.GameData.UnLockMission.Length; i++)
        {
            if (!GameDataManager.GameData.UnLockMission[i])
            {
                if (first == -1)
                {
                    first = i;
                }
                else if (second == -1)
                {
                    second = i;
                }

                if (first != -1 && second != -1) { break; }
            }
        }
    }

    ///检查当前指定任务是否已经解锁
    private bool CheckCurrentMissionUnlock(int index)
    {
        // Returns true when the index is valid and the mission is already unlocked or its goal is
        // met. Per-round goals compare MissionValue with this round's counters in Init, and total
        // goals compare it with saved counters. Several types also require the current city to be
        // the mission's city. -1 and any unlisted type give false.
        if (index != -1)
        {
            if (GameDataManager.GameData.UnLockMission[index])
            {
                return true;
            }
            else
            {
                MissionItem data = Init.MissionDataList.Current.MissionItem[index];
                switch (data.MissionType)
                {
                    case MissionType.PassLevel:
                        if (data.MissionValue <= Init.TotalStagePerRound && Init.City == data.MissionScene)
                        {
                            return true;
                        }
                        break;
                    case MissionType.RollDown:
                        if (data.MissionValue <= Init.TotalRollDownPerRound)
                        {
                            return true;
                        }
                        break;
                    case MissionType.SaveMe:
                        if (data.MissionValue <= Init.TotalSaveMePerRound)
                        {
                            return true;
                        }
                        break;
                    case MissionType.TotalHeart:
                        if (data.MissionValue <= GameDataManager.GameData.TotalHeartCount)
                        {
                            return true;
                        }
                        break;
                    case MissionType.GetHeart:
                        if (data.MissionValue <= Init.TotalHeartPerRound)
                        {
                            return true;
                        }
                        break;
                    case MissionType.HighScore:
                        // The high-score goal counts the round score plus its bonus.
                        if (data.MissionValue <= (Init.TotalScorePerRound + Init.TotalScoreBonusPerRound) && Init.City == data.MissionScene)
                        {
                            return true;
                        }
                        break;
                    case MissionType.PassCount:
                        if (data.MissionValue <= Init.TotalStagePerRound && Init.City == data.MissionScene)
                        {
                            // Each call that meets the stage and city condition adds one to the
                            // saved TotalPassCount before comparing it with MissionCondition. This
                            // check therefore also changes saved data.
                            GameDataManager.GameData.TotalPassCount++;
                            if (data.MissionCondition <= GameDataManager.GameData.TotalPassCount)
                            {
                                return true;
                            }
                        }
                        break;
                    case MissionType.UseHint:
                        if (data.MissionValue <= Init.TotalUseHintPerRound)
                        {
                            return true;
                        }
                        break;
                    case MissionType.UseMagnet:
                        if (data.MissionValue <= Init.TotalUseMagnetPerRound)
                        {
                            return true;
                        }
                        break;
                    case MissionType.UseMagnetTotal:
                        if (data.MissionValue <= GameDataManager.GameData.TotalUseMagnetCount)
                        {
                            return true;
                        }
                        break;
                    case MissionType.UseHintTotal:
                        if (data.MissionValue <= GameDataManager.GameData.TotalUseHintCount)
                        {
                            return true;
                        }
                        break;
                    case MissionType.UseSnatchTotal:
                        if (data.MissionValue <= GameDataManager.GameData.TotalUseSnatchCount && Init.City == data.MissionScene)
                        {
                            return true;
                        }
                        break;
                    case MissionType.SaveMeTotal:
                        if (data.MissionValue <= GameDataManager.GameData.TotalSaveMeCount)
                        {
                            return true;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        return false;
    }

    //检查游戏结束（检查时机在墙上升加墙上墙下人行走完成后）
    private void CheckGameOver()
    {
        //第一次检查时只要PCC不在障碍物里则判定安全否则开启第二次检查
        if (Init.WallTop.Position.y <= DifficultyDataItem.FirstCheckDodge[Init.CurrentLevel] && !Init.IsFirstCheckDodge)
        {
            // The wall top's y falls as the wall drops, so each check fires on the first frame it
            // reaches its per-level height. IsFirstCheckDodge and IsSecondCheckDodge keep each
            // check to one pass, and both checks act only while the walls are in TopFall.
            if (Init.CurrentWallState == WallState.TopFall)
            {
                Init.IsFirstCheckDodge = true;
                CharacterManager.StandHaveDoorPosition(Init.PCCScript, true);
                CharacterManager.StandHaveDoorPosition(Init.NPCScript, false);
            }
        }

        if (Init.WallTop.Position.y <= DifficultyDataItem.SecondCheckDodge[Init.CurrentLevel] && !Init.IsSecondCheckDodge)
        {
            #region 第二次检查，确定最终输赢 & Tips
            if (Init.CurrentWallState == WallState.TopFall)
            {
                AudioManager.Init.PlayOneShot(au_wallfall);

                // Setting IsSecondCheckDodge also stops LeftMove, RightMove and TapMovePCC from
                // acting, and tap moves are marked invalid.
                Init.IsSecondCheckDodge = true;
                Init.IsTapMovePCCValid = false;

                // An NPC not standing at a door is removed. If the character is not at a door the
                // round is lost: its queued moves are dropped and the third check below starts the
                // death state.
                if (!CharacterManager.StandHaveDoorPosition(Init.NPCScript, false))
                {
                    CharacterManager.RemoveNPC();
                }
                // StandHaveDoorPosition is called here with the character alone, so is_pcc and
                // is_change_state default to true, unlike the NPC check above.
                if (!CharacterManager.StandHaveDoorPosition(Init.PCCScript))
                {
                    IsGameOver = true;
                    AudioManager.Init.PlayOneShot(au_pccdeath);
                    CharacterManager.MoveCount = new List<int>();
                }
                else
                {
                    if (GameDataManager.GameData.IsFirstPlayShowTips)
                    {
                        Init.TipsManager.ChangeState(TipsState.Nice);
                        GameDataManager.GameData.IsFirstPlayShowTips = false;
                    }

                    // TotalStagePerRound still holds the count before this stage. So 2 here means
                    // the stage at which LoadMagnetTips showed the magnet tip is being passed, and
                    // 5 below matches the sixth-play tip.
                    if (GameDataManager.GameData.IsThirdPlayShowTips && Init.TotalStagePerRound == 2)
                    {
                        Init.TipsManager.ChangeState(TipsState.Nice);
                        GameDataManager.GameData.IsThirdPlayShowTips = false;
                    }

                    if (GameDataManager.GameData.IsSixthPlayShowTips && Init.TotalStagePerRound == 5)
                    {
                        Init.TipsManager.ChangeState(TipsState.Nice);
                        GameDataManager.GameData.IsSixthPlayShowTips = false;
                    }

                    if (Init.TotalStagePerRound > 5)
                    {
                        Init.TipsManager.RemoveChild();
                    }

                    // Clearing IsProduceTips after a passed stage lets the next stage's tutorial
                    // tip load.
                    if (IsProduceTips)
                    {
                        IsProduceTips = false;
                    }

                    #region DifficultyDataItem
                    Init.IsFirstStage = false;
                    #region 增加分值
                    // The score and both stage counters rise before the level is worked out, so
                    // the level uses the new count.
                    Init.TotalScorePerRound += Init.DifficultyData.DodgeScore;
                    Init.TotalStagePerRound++;
                    GameDataManager.GameData.TotalPassStageCount++;
                    #endregion
                    //墙是否从上往下走（从下往上准备去向瞬移，从上往下走而去表示难度系数增加）
                    Init.IsBump = (Init.TotalStagePerRound % DifficultyDataItem.DeltaLevel) == 0;
                    // With DeltaLevel 3 and seven stages passed, CurrentLevel is 7 / 3 = 2,
                    // clamped to LevelCount - 1 if that is smaller. CurrentStage counts stages
                    // within a level: it grows while the level is unchanged and goes back to 0
                    // when the level changes.
                    int oldLevel = Init.CurrentLevel;
                    Init.CurrentLevel = Init.TotalStagePerRound / DifficultyDataItem.DeltaLevel;
                    if (Init.CurrentLevel > DifficultyDataItem.LevelCount - 1)
                    {
                        Init.CurrentLevel = DifficultyDataItem.LevelCount - 1;
                    }

                    if (oldLevel == Init.CurrentLevel)
                    {
                        Init.CurrentStage++;
                    }
                    else
                    {
                        Init.CurrentStage = 0;
                    }
                    #endregion

                    //每过20关显示过关特效
                    if (Init.TotalStagePerRound % Config.DiffcultyDeltaForShowEffect == 0)
                    {
                        // An electric effect plays whenever the stage count is a multiple of
                        // Config.DiffcultyDeltaForShowEffect.
                        WallManager.ChangeEffect(EffectType.Electric);
                    }
                    //第一次突破最高关时显示特效
                    if (!Init.IsShowHighestEffect && GameDataManager.GameData.TheHighestLevel[Init.CityIndex] < Init.TotalStagePerRound)
                    {
                        Init.IsShowHighestEffect = true;
                        WallManager.ChangeEffect(EffectType.Star);
                    }

                    // The score label is written only when a stage is passed.
                    lb_total_score.text = Init.TotalScorePerRound.ToString();
                }
            }
            #endregion
        }

        //障碍物上升到了指定的位置且游戏未结束时
        if (Init.WallTop.Position.y <= DifficultyDataItem.ThirdCheckDodge[Init.CurrentLevel] && IsGameOver)
        {
            // After a failed second check, the death state starts only once the wall has dropped
            // to this level's ThirdCheckDodge height.
            WallManager.ChangeState(WallState.CharaterDead);
        }
    }

    //处理HeartValue特效
    private void ProcessHeartEffect()
    {
        // Animates the +N heart text. Each frame the opacity drops by 0.1 and the text moves 5
        // down, so it fades in about ten frames over about 50 units. It is then reset to (0, -15)
        // at full opacity, hidden and emptied, and Init.IsStartHeartValueEffect is cleared.
        if (Init.IsStartHeartValueEffect)
        {
            lb_HeartEffect.Visible = true;
            lb_HeartEffect.Text.text = "+" + Init.HeartEffectValue;

            if (lb_HeartEffect.Opacity > 0f)
            {
                lb_HeartEffect.Opacity -= 0.1f;
                lb_HeartEffect.Position -= new Vector2(0f, 5f);
            }
            else
            {
                lb_HeartEffect.Position = new Vector2(0f, -15f);
                lb_HeartEffect.Opacity = 1f;
                lb_HeartEffect.Visible = false;
                lb_HeartEffect.Text.text = string.Empty;
                Init.IsStartHeartValueEffect = false;
            }
        }
    }

    private void GotoStore(int index)
    {
        // The category is kept here and in Init.CartCategory, so the cart opens on that good and
        // HandleProps knows which button to repeat.
        PropsIndex = index;
        Init.CartCategory = (GoodCategory)PropsIndex;
        Application.LoadLevelAdditive(SceneCategory.CartScene.ToString());
    }

    private void HandleProps()
    {
        // Init.IsGameInnerIAP marks a finished purchase. The stored category repeats the button
        // that opened the cart: ENERGY maps to HINT, MAGNET to MAGNET, SNATCH to HAND_VIOLENCE,
        // and COIN to the energy tank.
        if (Init.IsGameInnerIAP)
        {
            Init.IsGameInnerIAP = false;
            switch (PropsIndex)
            {
                case (int)GoodCategory.ENERGY:
                    OnClick((int)PlaySceneCategory.HINT);
                    break;
                case (int)GoodCategory.MAGNET:
                    OnClick((int)PlaySceneCategory.MAGNET);
                    break;
                case (int)GoodCategory.SNATCH:
                    OnClick((int)PlaySceneCategory.HAND_VIOLENCE);
                    break;
                case (int)GoodCategory.COIN:
                    OnClick((int)PlaySceneCategory.ENERGY);
                    break;
                default:
                    break;
            }
            // The stored category is reset once used.
            PropsIndex = 0;
        }
    }

    private void HandleMagnetTime(bool isForce)
    {
        // The magnet counts down only while its two timer images are shown. With isForce, as
        // Restart passes, or once the time reaches 0, the timer is reset, both images are hidden
        // and Init.IsMagnetRunning is cleared.
        if (lb_magnet_pgs.gameObject.activeSelf && lb_magnet_time.gameObject.activeSelf)
        {
            if (isForce)
            {
                MagnetRunTime = 0f;
                lb_magnet_pgs.fillAmount = 1f;
                lb_magnet_pgs.gameObject.SetActive(false);
                lb_magnet_time.gameObject.SetActive(false);
                Init.IsMagnetRunning = false;
            }
            else
            {
                if (MagnetRunTime <= 0f)
                {
                    MagnetRunTime = 0f;
                    lb_magnet_pgs.fillAmount = 1f;
                    lb_magnet_pgs.gameObject.SetActive(false);
                    lb_magnet_time.gameObject.SetActive(false);
                    Init.IsMagnetRunning = false;
                }
                else
                {
                    MagnetRunTime -= Time.deltaTime;
                    // The bar shows the fraction of time left: 2.5 of 10 seconds gives a fill of
                    // 0.25.
                    lb_magnet_pgs.fillAmount = MagnetRunTime / Config.MagnetTotalTime;
                }
            }
        }
    }

    private void ProduceShine()
    {
        // The blank and shine overlays are found on first use and start fully transparent. Every
        // call makes them visible, and the transition states then change their opacity.
        if (lb_Blank == null)
        {
            lb_Blank = cvs_UI.Find("im_blank").GetComponent<SpriteBase>();
            lb_Blank.Opacity = 0f;
        }
        lb_Blank.Visible = true;
        if (lb_Shine == null)
        {
            lb_Shine = cvs_UI.Find("im_shine").GetComponent<SpriteBase>();
            lb_Shine.Opacity = 0f;
        }
        lb_Shine.Visible = true;
    }

    private void LoadSecondTips()
    {
        // IsProduceTips keeps one stage from showing a second tip, and passing a stage clears it.
        // The second-play, magnet, hint and sixth loaders test it, while the energy, snatch and
        // puzzles loaders do not.
        if (IsProduceTips) { return; }

        // Each stage tip waits for the walls to be in TogetherReady and the character in Shake.
        // The second-play tip fires at one passed stage, magnet at two, hint at three, energy at
        // four and the sixth tip at five.
        if (GameDataManager.GameData.IsSecondPlayShowTips
            && Init.TotalStagePerRound == 1
            && Init.CurrentWallState == WallState.TogetherReady
            && Init.CurrentPCCState == CharacterState.Shake
            && Init.TipsManager.TipsState != TipsState.JustHand)
        {
            int doorIndex = WallManager.FindTheBestDoor();
            Init.TipsManager.BestPosition = new Vector2(Config.DoorPositionX[doorIndex] - 20, 800 - (Init.WallTopHeight[doorIndex] - 300));
            Init.TipsManager.ChangeState(TipsState.JustHand);

            // The second-play tip holds the wall through IsntFallDownWall and clears its own flag
            // here, so it appears once.
            GameDataManager.GameData.IsntFallDownWall = true;
            GameDataManager.GameData.IsSecondPlayShowTips = false;
            IsProduceTips = true;
        }
    }

    private void LoadMagnetTips()
    {
        if (IsProduceTips) { return; }

        if (GameDataManager.GameData.IsThirdPlayShowTips
            && Init.TotalStagePerRound == 2
            && Init.CurrentWallState == WallState.TogetherReady
            && Init.CurrentPCCState == CharacterState.Shake
            && Init.TipsManager.TipsState != TipsState.Magnet)
        {
            // The magnet and hint tips pause the game. Their flags are cleared later, by the
            // magnet click or the passed stage, and by the hint click.
            Init.TipsManager.ChangeState(TipsState.Magnet);
            ChangeStateTo(GameState.Pause);

            IsProduceTips = true;
        }
    }

    private void LoadHintTips()
    {
        if (IsProduceTips) { return; }

        if (GameDataManager.GameData.IsFourthPlayShowTips
            && Init.TotalStagePerRound == 3
            && Init.CurrentWallState == WallState.TogetherReady
            && Init.CurrentPCCState == CharacterState.Shake
            && Init.TipsManager.TipsState != TipsState.Hint)
        {
            Init.TipsManager.ChangeState(TipsState.Hint);
            ChangeStateTo(GameState.Pause);

            IsProduceTips = true;
        }
    }

    private void LoadEnergyTips()
    {
        // This condition stays true on every frame until the ENERGY click clears
        // IsFifthPlayShowTips, so the tip-state test keeps the tip and the Pause from being set
        // again. The energy button, disabled for this tutorial by InitializeMyArgs, is enabled
        // here.
        if (GameDataManager.GameData.IsFifthPlayShowTips
            && Init.TotalStagePerRound == 4
            && Init.CurrentWallState == WallState.TogetherReady
            && Init.CurrentPCCState == CharacterState.Shake)
        {
            btn_Energy.interactable = true;

            if (Init.TipsManager.TipsState != TipsState.Energy)
            {
                Init.TipsManager.ChangeState(TipsState.Energy);
                ChangeStateTo(GameState.Pause);
            }
        }
    }

    private void LoadSixthTips()
    {
        if (IsProduceTips) { return; }

        if (GameDataManager.GameData.IsSixthPlayShowTips
            && Init.TotalStagePerRound == 5
            && Init.CurrentWallState == WallState.TogetherReady
            && Init.CurrentPCCState == CharacterState.Shake
            && Init.TipsManager.TipsState != TipsState.JustHand)
        {
            int doorIndex = WallManager.FindTheBestDoor();
            Init.TipsManager.BestPosition = new Vector2(Config.DoorPositionX[doorIndex] - 20, 800 - (Init.WallTopHeight[doorIndex] - 300));
            Init.TipsManager.ChangeState(TipsState.JustHand);

            // Unlike the second-play loader, the sixth-play flag is not cleared here. It is
            // cleared when the fifth stage passes in CheckGameOver.
            GameDataManager.GameData.IsntFallDownWall = true;
            IsProduceTips = true;
        }
    }

    private void LoadSnatchTips()
    {
        // UseSnatchGetDoor is called with false, unlike the snatch button, which passes true. When
        // both characters are in Shake, the snatch tip is shown and the game pauses. Clearing the
        // flag makes this happen once.
        if (GameDataManager.GameData.IsFirstShowSnatchTips && CharacterManager.UseSnatchGetDoor(false)
            && Init.CurrentPCCState == CharacterState.Shake && Init.CurrentNPCState == CharacterState.Shake)
        {
            if (!Init.TipsManager.Visible)
            {
                Init.TipsManager.Visible = true;
            }

            Init.TipsManager.SetProperty(TipsState.Snatch, true);
            ChangeStateTo(GameState.Pause);
            GameDataManager.GameData.IsFirstShowSnatchTips = false;
        }
    }

    private void LoadPuzzlesTips()
    {
        int index = -1;
        // PuzzlesIsValid supplies the door index. The pointer is placed 20 right of that door and
        // 100 above its bottom wall height, and IsntFallDownWall is set. The game is not paused
        // here.
        if (GameDataManager.GameData.IsFirstShowPuzzlesTips
            && WallManager.PuzzlesIsValid(out index)
            && Init.CurrentWallState == WallState.TogetherReady
            && Init.CurrentPCCState == CharacterState.Shake)
        {
            if (!Init.TipsManager.Visible)
            {
                Init.TipsManager.Visible = true;
            }
            Init.TipsManager.BestPosition = new Vector2(Config.DoorPositionX[index] + 20, Init.WallBottomHeight[index] + 100);
            Init.TipsManager.SetProperty(TipsState.Puzzles, true);
            GameDataManager.GameData.IsntFallDownWall = true;
            GameDataManager.GameData.IsFirstShowPuzzlesTips = false;
        }
    }

    private void RemovePuzzlesTips()
    {
        // The puzzles tip is removed once IsntFallDownWall has been cleared, as a scene change
        // does just before calling this, and once its tutorial flag has been used.
        if (Init.TipsManager.Visible && Init.TipsManager.TipsState == TipsState.Puzzles && !GameDataManager.GameData.IsntFallDownWall && !GameDataManager.GameData.IsFirstShowPuzzlesTips)
        {
            Init.TipsManager.RemoveChild();
        }
    }

    public void Pause(bool isSetPause)
    {
        // Pause(true) does the same as ChangeStateTo(GameState.Pause). Pause(false) returns to
        // Init.LatestState without updating it.
        if (isSetPause)
        {
            Init.LatestState = Init.CurrentState;
            Init.CurrentState = GameState.Pause;
        }
        else
        {
            Init.CurrentState = Init.LatestState;
        }
    }
    #endregion

    private void ResetArgs()
    {
        // Only the game-over flag is cleared, for Revive. The transition flags and round data are
        // left as they are.
        IsGameOver = false;
    }

    //初始化游戏场景对象
    private void InitializeMyArgs()
    {
        // Clears this scene's transition and game-over flags. Start and Restart call it after
        // BeginProduceArgs.
        IsStartChangeScene = false;
        IsEndChangeScene = false;
        IsGameOver = false;

        // tempCityIndex starts as the current entry's Index and is changed only by a scene change.
        tempCityIndex = DifficultyDataItem.Index;
        if (GameDataManager.GameData.IsFifthPlayShowTips)
        {
            // The energy button stays disabled during the fifth-play tutorial until LoadEnergyTips
            // enables it at the fourth stage.
            btn_Energy.interactable = false;
        }

        lb_total_score.text = Init.TotalScorePerRound.ToString();
    }

    //属性赋初值
    private void BeginProduceArgs(bool is_restart)
    {
        // Resets the shared round data in Init and the per-round saved flags. is_restart only
        // affects the energy index: the first round of the fifth-play tutorial sets it, and a
        // restart leaves it as it is.
        Init.Reset();
        GameDataManager.GameData.IsNeedStoreData = true;
        GameDataManager.GameData.IsntFallDownWall = false;

        // Init.IsShowPuzzlesByCount is set only when IsGetPuzzzlesInRound is false.
        if (!GameDataManager.GameData.IsGetPuzzzlesInRound)
        {
            Init.IsShowPuzzlesByCount = true;
        }

        if (GameDataManager.GameData.IsFifthPlayShowTips)
        {
            if (!is_restart)
            {
                GameDataManager.GameData.GetEnergyIndex = Config.FirstPlayEnergyIndex;
            }
        }
        else
        {
            GameDataManager.GameData.GetEnergyIndex = 0;
        }

        // If less than PizzaStayMinutes have passed since BeginTapTime, it is moved back by that
        // many minutes. With 30 minutes and 10 elapsed, it moves 30 minutes earlier, so 40 minutes
        // count as elapsed.
        if ((DateTime.Now - GameDataManager.GameData.BeginTapTime).TotalMinutes < Init.DifficultyData.PizzaStayMinutes)
        {
            GameDataManager.GameData.BeginTapTime = GameDataManager.GameData.BeginTapTime.AddMinutes(-Init.DifficultyData.PizzaStayMinutes);
        }
        // Tap-move mode starts off each round, so taps are not turned into jumps until
        // WallManager.SetTapMovePCC turns it on.
        GameDataManager.GameData.IsTapMovePCC = false;


        // IsntFallDownWall was cleared above, and the first-play tutorial sets it again.
        if (GameDataManager.GameData.IsFirstPlayShowTips)
        {
            GameDataManager.GameData.IsntFallDownWall = true;
        }
    }
}
