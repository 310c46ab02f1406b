/*
 * Drives the city-selection screen: it lays out one button per city from saved progress, scrolls
 * the city strip between fixed stop positions by drag or script, and starts a level by spending
 * one energy point. Start builds the initial view and may open the unlock popup; Update then runs
 * the per-frame state machine for ad timing, energy regeneration, strip motion, tips, unlock
 * effects and label refresh, and ends by polling release and back input. UI callbacks reach
 * OnClick, whose play path animates a shine along a Bézier curve before PlayScene loads
 * asynchronously. Much of the state is shared through the VB.Init and GameDataManager.GameData
 * singletons, so other scenes set the flags this class reacts to.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class LevelScene : MonoBehaviour
{
    /// <summary>
    /// Seconds spent on the last city before a full-screen ad is requested once.
    /// </summary>
    private const float ShowFullAD = 1.5f;

    /// <summary>
    /// Set by a back press during the shine; the next Update reads it to refund the spent energy
    /// point and cancel the shine, then clears it.
    /// </summary>
    public bool IsInitUndoPlay
    {
        get;
        set;
    }
    public AudioClip au_unlock;
    public AlertBase alertBase;
    public Vector2 LevelPos
    {
        get
        {
            return go_level.anchoredPosition;
        }
        set { go_level.anchoredPosition = value; }
    }
    /// <summary>
    /// Mouse position where the current drag began; zero means no drag is in progress, and
    /// ReleaseInput resets it on mouse up.
    /// </summary>
    private Vector3 HorizontalDrag;
    /// <summary>
    /// Moves the city strip between stops; while IsMoveFinish is false, Update advances LevelPos
    /// through it each frame.
    /// </summary>
    private UniformlyAcceleratedLinearMove LayerMove;
    /// <summary>
    /// Set once a drag has triggered a snap, so one gesture moves the strip by at most one city
    /// until the button is released.
    /// </summary>
    private bool IsTouch;
    /// <summary>
    /// True after mouse up and false while the strip is being dragged past an end; Update snaps the
    /// strip back inside the end stops only while it is true.
    /// </summary>
    private bool IsRelease;
    /// <summary>
    /// Set once PlayScene has started loading, which stops further shine updates and turns a later
    /// back press into a no-op.
    /// </summary>
    private bool IsLoadLevel;    
    /// <summary>
    /// Four Bézier control points for the shine: [0] its start position, [3] a point near the play
    /// button, and [1] and [2] chosen at random on each play.
    /// </summary>
    private Vector2[] lb_shine_pos;
    private BezierCurves EnergyShineMove;
    /// <summary>
    /// Time accumulated since the shine became opaque; it is added to the curve parameter every
    /// frame, so the shine speeds up as it travels.
    /// </summary>
    private float WaitingTime;
    private bool IsEnergyShineMove;
    /// <summary>
    /// True during a scripted move from SetLayerAutoMove; it blocks clicks and, on arrival,
    /// triggers the unlock check.
    /// </summary>
    private bool IsAutoMove;
    /// <summary>
    /// Seconds the first-visit hand tip has been shown; it is hidden after 3.5.
    /// </summary>
    private float DelayRemoveTips;
    private float DelayShowFullAD;
    private bool IsGetFullAD;

    private GameObject im_hand;
    private GameObject im_tips_cn;
    private GameObject im_tips_en;

    private Transform cvs_UI;
    private RectTransform go_level;
    private Button btn_play;
    private SpriteBase lb_shine;

    private Transform go_paris;
    private Transform go_paris_on;
    private Transform go_paris_off;
    private Transform go_beijing;
    private Transform go_beijing_on;
    private Transform go_beijing_off;
    private Transform go_india;
    private Transform go_india_on;
    private Transform go_india_off;
    private Transform go_egypt;
    private Transform go_egypt_on;
    private Transform go_egypt_off;

    private Text lb_energy;
    private Text lb_energy_time;
    private Text lb_coin;
    private Text lb_energy_effect;

    private Animator an_energy_effect;
    private Animator an_unlock_effect;

    /// <summary>
    /// Resolves the scene objects by name, shows the saved energy and coin values, sets each city
    /// button from unlock and puzzle progress, places the strip at the current city, and opens the
    /// unlock popup if the next city is due for it.
    /// </summary>
    void Start()
    {
        // Registers this instance so other scenes and helpers can reach it through VB.Init.
        VB.Init.LevelScene = this;
        cvs_UI = GameObject.Find("cvs_UI").transform;
        go_level = GameObject.Find("go_level").GetComponent<RectTransform>();

        btn_play = cvs_UI.Find("btn_play").GetComponent<Button>();

        // Regeneration runs only while energy is below the maximum; Update turns the flag off
        // again once the cap is reached.
        if (GameDataManager.GameData.TotalEnergyCount < GameDataManager.GameData.MaxEnergyCount)
            GameDataManager.GameData.IsGrowingEnergy = true;

        lb_energy = cvs_UI.Find("im_energy_box/lb_value").GetComponent<Text>();
        lb_energy.text = String.Format("{0}/{1}", GameDataManager.GameData.TotalEnergyCount.ToString(), GameDataManager.GameData.MaxEnergyCount.ToString());

        lb_energy_time = cvs_UI.Find("im_energy_box/lb_time").GetComponent<Text>();
        // Placeholder text that is hidden at once; Update replaces it with a countdown while
        // energy regenerates.
        lb_energy_time.text = DateTime.Now.ToString("mm:ss");
        lb_energy_time.gameObject.SetActive(false);

        lb_energy_effect = cvs_UI.Find("im_energy_box/lb_energy_effect").GetComponent<Text>();
        an_energy_effect = lb_energy_effect.GetComponent<Animator>();
        lb_energy_effect.gameObject.SetActive(false);

        lb_shine = cvs_UI.Find("lb_shine").GetComponent<SpriteBase>();
        lb_shine.Visible = false;

        lb_coin = cvs_UI.Find("im_coin_box/lb_amount").GetComponent<Text>();
        lb_coin.text = GameDataManager.GameData.TotalCoinCount.ToString();

        lb_shine_pos = new Vector2[4];
        // The shine's placed position is kept as the curve's start and as the point the shine
        // returns to when it is cancelled.
        lb_shine_pos[0] = lb_shine.Position;

        var play_pos = btn_play.GetComponent<RectTransform>().anchoredPosition;
        // The end point is derived from the reference screen size and the play button's y
        // position, so the shine finishes over the button.
        lb_shine_pos[3] = new Vector2(Config.ScreenWidthR / 2f + 56.5f, -(Config.ScreenHeightR - play_pos.y) + 1f);

        #region Cities
        // UnLockLevel and IsShowPuzzles use city numbers 1 to 4 here, while LevelPuzzlesIndex
        // below is indexed from 0, so Paris uses number 1 and puzzle row 0.
        var un_lock = GameDataManager.GameData.UnLockLevel[1] && !VB.Init.IsShowPuzzles[1];
        go_paris = cvs_UI.Find("go_level/btn_paris");
        go_paris_on = go_paris.Find("im_on");
        go_paris_off = go_paris.Find("im_off");

        if (un_lock)
            go_paris_on.gameObject.SetActive(true);
        else
        {
            // A city that is locked, or unlocked but still waiting to show its puzzle pieces, uses
            // the off image with the first `puzzles` pieces visible; for example, with 2
            // collected, puzzles_0 and puzzles_1 are shown and the rest hidden.
            go_paris_off.gameObject.SetActive(true);
            var city_index = 0;
            var puzzles = GameDataManager.GameData.LevelPuzzlesIndex[city_index];
            for (int i = 0; i < Config.LevelPuzzlesCount; i++)
            {
                if (i < puzzles)
                    go_paris_off.Find("puzzles_" + i).gameObject.SetActive(true);
                else
                    go_paris_off.Find("puzzles_" + i).gameObject.SetActive(false);
            }
        }

        un_lock = GameDataManager.GameData.UnLockLevel[2] && !VB.Init.IsShowPuzzles[2];
        go_beijing = cvs_UI.Find("go_level/btn_beijing");
        go_beijing_on = go_beijing.Find("im_on");
        go_beijing_off = go_beijing.Find("im_off");

        if (un_lock)
            go_beijing_on.gameObject.SetActive(true);
        else
        {
            go_beijing_off.gameObject.SetActive(true);
            var city_index = 1;
            var puzzles = GameDataManager.GameData.LevelPuzzlesIndex[city_index];
            for (int i = 0; i < Config.LevelPuzzlesCount; i++)
            {
                if (i < puzzles)
                    go_beijing_off.Find("puzzles_" + i).gameObject.SetActive(true);
                else
                    go_beijing_off.Find("puzzles_" + i).gameObject.SetActive(false);
            }
        }

        un_lock = GameDataManager.GameData.UnLockLevel[3] && !VB.Init.IsShowPuzzles[3];
        go_india = cvs_UI.Find("go_level/btn_india");
        go_india_on = go_india.Find("im_on");
        go_india_off = go_india.Find("im_off");

        if (un_lock)
            go_india_on.gameObject.SetActive(true);
        else
        {
            go_india_off.gameObject.SetActive(true);

            // The loop runs only once, for row 2, so it matches the single-index form used for the
            // first two cities.
            for (int city_index = 2; city_index < 3; city_index++)
            {
                var puzzles = GameDataManager.GameData.LevelPuzzlesIndex[city_index];
                for (int i = 0; i < Config.LevelPuzzlesCount; i++)
                {
                    if (i < puzzles)
                        go_india_off.Find("puzzles_" + i).gameObject.SetActive(true);
                    else
                        go_india_off.Find("puzzles_" + i).gameObject.SetActive(false);
                }
            }
        }

        un_lock = GameDataManager.GameData.UnLockLevel[4] && !VB.Init.IsShowPuzzles[4];
        go_egypt = cvs_UI.Find("go_level/btn_egypt");
        go_egypt_on = go_egypt.Find("im_on");
        go_egypt_off = go_egypt.Find("im_off");

        if (un_lock)
            go_egypt_on.gameObject.SetActive(true);
        else
        {
            go_egypt_off.gameObject.SetActive(true);

            // Runs only once, for row 3 (Egypt).
            for (int city_index = 3; city_index < 4; city_index++)
            {
                var puzzles = GameDataManager.GameData.LevelPuzzlesIndex[city_index];
                for (int i = 0; i < Config.LevelPuzzlesCount; i++)
                {
                    if (i < puzzles)
                        go_egypt_off.Find("puzzles_" + i).gameObject.SetActive(true);
                    else
                        go_egypt_off.Find("puzzles_" + i).gameObject.SetActive(false);
                }
            }
        }
        #endregion

        // A single non-accelerated segment with an update count of 15; IsMoveFinish starts true so
        // the strip stays still until a move is set up and Reset.
        LayerMove = new UniformlyAcceleratedLinearMove
        {
            IsAccelerated = new List<bool> { false },
            UpdateCount = new List<int> { 15 },
            IsMoveFinish = true
        };
        // Places the strip at the stop of the current city and keeps its vertical position.
        LevelPos = new Vector2(Config.LayerPosX[VB.Init.CityIndex], LevelPos.y);

        //check if unlock success
        if (VB.Init.CityIndex < GameDataManager.GameData.UnLockLevel.Length - 1 && (VB.Init.IsShowPuzzles[VB.Init.CityIndex + 1] || !GameDataManager.GameData.IsCheckUnlockLevel[VB.Init.CityIndex + 1]
            && GameDataManager.GameData.UnLockLevel[VB.Init.CityIndex + 1]))
        {
            // The check parses as "next city exists and (its puzzles are pending or (it is
            // unlocked and not yet checked)) because && binds tighter than ||. Marking it checked
            // keeps the popup from opening again on a later load.
            VB.Init.UnlcokCategory = SceneCategory.LevelScene;
            // Loaded additively so this scene stays underneath; UnlockCategory records which scene
            // opened it.
            Application.LoadLevelAdditive(SceneCategory.UnlockScene.ToString());
            GameDataManager.GameData.IsCheckUnlockLevel[VB.Init.CityIndex + 1] = true;
        }

        // Enables or grays the play button for the city the strip starts on.
        CheckLevelIndex();
    }

    /// <summary>
    /// Per-frame driver. Its steps run in a fixed order: ad timer, undo refund, shine motion,
    /// energy regeneration, strip motion and tips, purchase alert, unlock effect, label refresh,
    /// and finally input release.
    /// </summary>
    void Update()
    {
        //add full ad
        if (VB.Init.CityIndex == Config.LayerPosX.Count - 1)
        {
            DelayShowFullAD += Time.deltaTime;
            if (DelayShowFullAD > ShowFullAD && !IsGetFullAD)
            {
                ADController.Init.RefreshFullAd(1);
                IsGetFullAD = true;
            }
        }
        else
        {
            DelayShowFullAD = 0;
            IsGetFullAD = false;
        }

        ////undo bug, go to play that will reload level scene        
        if (IsInitUndoPlay)
        {
            lb_shine.Visible = false;
            lb_shine.Opacity = 0;
            lb_shine.Position = lb_shine_pos[0];
            lb_energy_effect.gameObject.SetActive(true);
            an_energy_effect.SetTrigger("IsAdd");
            lb_energy_effect.text = "+1";
            if (GameDataManager.GameData.TotalEnergyCount < GameDataManager.GameData.MaxEnergyCount)
                GameDataManager.GameData.TotalEnergyCount++;

            IsEnergyShineMove = false;
            IsInitUndoPlay = false;
        }

        // The shine first fades in by 0.1 per frame, which takes about ten frames, and only then
        // starts moving along the curve.
        if (IsEnergyShineMove && !IsLoadLevel)
        {
            if (lb_shine.Opacity >= 0.98f)
            {
                WaitingTime += Time.deltaTime;

                // Evaluates the Bézier curve as the sum of Bernstein weight times control point;
                // with four points this is a cubic curve, and the position is computed at the
                // current t before t advances.
                lb_shine.Position = Vector2.zero;
                for (int i = 0; i < EnergyShineMove.Vector2s.Count; i++)
                    lb_shine.Position += EnergyShineMove.Bernstein(i, EnergyShineMove.Vector2s.Count - 1, EnergyShineMove.t) * EnergyShineMove.Vector2s[i];
                // The step grows each frame because WaitingTime keeps growing. At 60 fps frame k
                // adds about k × 0.0167 × 0.1, so t reaches 1 after roughly 34 frames, or a little
                // over half a second.
                EnergyShineMove.t += WaitingTime * EnergyShineMove.AddSpeed;

                if (EnergyShineMove.t >= 1)
                {
                    // Snaps exactly onto the end point, because the last step can overshoot t = 1.
                    lb_shine.Position = lb_shine_pos[3];
                    Application.LoadLevelAsync(SceneCategory.PlayScene.ToString());

                    IsLoadLevel = true;
                }
            }
            else
                lb_shine.Opacity += 0.1f;
        }

        // Energy regeneration measured in wall-clock time from BeginGrowingEnergyTime, so points
        // earned while the scene was closed are granted when it next runs.
        if (GameDataManager.GameData.IsGrowingEnergy)
        {
            if (GameDataManager.GameData.TotalEnergyCount >= GameDataManager.GameData.MaxEnergyCount)
            {
                GameDataManager.GameData.IsGrowingEnergy = false;
                lb_energy_time.gameObject.SetActive(false);
                return;
            }
            var span = DateTime.Now - GameDataManager.GameData.BeginGrowingEnergyTime;
            // Within the current interval only the remaining time is shown, as minutes and
            // seconds.
            if (span.TotalMinutes <= Config.EnergyGrowingTime)
            {
                lb_energy_time.gameObject.SetActive(true);

                var ts = GameDataManager.GameData.BeginGrowingEnergyTime.AddMinutes(Config.EnergyGrowingTime) - DateTime.Now;
                lb_energy_time.text = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
            }
            else
            {
                // Grants one point per whole interval elapsed, capped at the missing amount. For
                // example, with a 10 minute interval, 25 minutes elapsed and 3 points missing, 2
                // are added and the start moves forward 20 minutes, which keeps 5 minutes of
                // progress toward the next point.
                var add_count = (int)((DateTime.Now - GameDataManager.GameData.BeginGrowingEnergyTime).TotalMinutes / Config.EnergyGrowingTime);
                var missing_count = GameDataManager.GameData.MaxEnergyCount - GameDataManager.GameData.TotalEnergyCount;
                if (add_count > missing_count)
                    add_count = missing_count;

                GameDataManager.GameData.TotalEnergyCount += add_count;

                // The start time moves forward by one interval for each point granted.
                if (GameDataManager.GameData.TotalEnergyCount < GameDataManager.GameData.MaxEnergyCount)
                    GameDataManager.GameData.BeginGrowingEnergyTime = GameDataManager.GameData.BeginGrowingEnergyTime.AddMinutes(add_count * Config.EnergyGrowingTime);
                else
                {
                    lb_energy_time.gameObject.SetActive(false);
                    GameDataManager.GameData.IsGrowingEnergy = false;
                }

                // The effect shows the actual number of points granted after the cap.
                lb_energy_effect.gameObject.SetActive(true);
                an_energy_effect.SetTrigger("IsAdd");
                lb_energy_effect.text = "+" + add_count;
            }
        }

        #region LayerMove
        // The strip is animated by LayerMove while a move is running; once it finishes, the code
        // below checks for overscroll, arrival after an auto move, and the tips.
        if (!LayerMove.IsMoveFinish)
        {
            LevelPos = LayerMove.AcceleratedMove(LevelPos);
        }
        else
        {
            // LayerPosX decreases from index 0, the right end, to the last index, the left end.
            // After release, a strip dragged past either end is moved back to that end.
            if (LevelPos.x < Config.LayerPosX[Config.LayerPosX.Count - 1] && IsRelease)
            {
                LayerMove.Vector3s = new List<Vector3>
                {
                    LevelPos,
                    new Vector2(Config.LayerPosX[Config.LayerPosX.Count - 1], LevelPos.y)
                };
                LayerMove.Reset();
            }
            else if (LevelPos.x > Config.LayerPosX[0] && IsRelease)
            {
                LayerMove.Vector3s = new List<Vector3>
                {
                    LevelPos,
                    new Vector2(Config.LayerPosX[0], LevelPos.y)
                };
                LayerMove.Reset();
            }

            // Arrival after SetLayerAutoMove hands over to the unlock effect block below through
            // IsCheckUnlock.
            if (IsAutoMove)
            {
                IsAutoMove = false;
                VB.Init.IsCheckUnlock = true;
            }

            #region 第一次进入menu scene的提示语
            // Shown at most once, because the saved flag is cleared here, and only when the strip
            // rests on a city that is still locked. The tip is always attached to the Paris
            // button, in Chinese or English depending on the language.
            if (GameDataManager.GameData.IsFirstShowLevelPuzzlesTips && VB.Init.CityIndex < GameDataManager.GameData.UnLockLevel.Length
                && !GameDataManager.GameData.UnLockLevel[VB.Init.CityIndex])
            {
                im_hand = cvs_UI.Find("go_level/btn_paris/im_hand").gameObject;
                im_hand.SetActive(true);
                if (VB.Init.IfZh_CN)
                {
                    im_tips_cn = cvs_UI.Find("go_level/btn_paris/im_tips_cn").gameObject;
                    im_tips_cn.SetActive(true);
                }
                else
                {
                    im_tips_en = cvs_UI.Find("go_level/btn_paris/im_tips_en").gameObject;
                    im_tips_en.SetActive(true);
                }

                DelayRemoveTips = 0f;
                GameDataManager.GameData.IsFirstShowLevelPuzzlesTips = false;
            }
            // While the hand is visible OnClick ignores input, so the tip blocks the screen for
            // 3.5 seconds.
            if (im_hand != null && im_hand.activeSelf)
            {
                DelayRemoveTips += Time.deltaTime;
                if (DelayRemoveTips > 3.5f)
                {
                    im_hand.SetActive(false);
                    if (VB.Init.IfZh_CN)
                        im_tips_cn.SetActive(false);
                    else
                        im_tips_en.SetActive(false);
                }
            }
            #endregion
        }
        #endregion

        #region 购买解锁
        // A completed unlock purchase is reported through this flag; a prefab alert is created
        // under the UI canvas with localized title and message text that includes the city
        // nickname.
        if (VB.Init.IsIAPUnlock)
        {
            VB.Init.IsIAPUnlock = false;
            var a_b = Instantiate(alertBase);
            a_b.transform.SetParent(cvs_UI);
            a_b.Init(GameHelper.Init.GetText(2),GameHelper.Init.GetText(6, VB.Init.CityNickname));
        }
        #endregion

        #region 关卡解锁
        // Plays the unlock animation on the current city's button (city numbers 1 to 4), then
        // clears the pending puzzle flags by replacing IsShowPuzzles with a new all-false array of
        // five entries.
        if (VB.Init.IsCheckUnlock)
        {
            switch (VB.Init.CityIndex)
            {
                case 1:
                    an_unlock_effect = go_paris.GetComponent<Animator>();
                    an_unlock_effect.SetTrigger("IsUnlock");
                    break;
                case 2:
                    an_unlock_effect = go_beijing.GetComponent<Animator>();
                    an_unlock_effect.SetTrigger("IsUnlock");
                    break;
                case 3:
                    an_unlock_effect = go_india.GetComponent<Animator>();
                    an_unlock_effect.SetTrigger("IsUnlock");
                    break;
                case 4:
                    an_unlock_effect = go_egypt.GetComponent<Animator>();
                    an_unlock_effect.SetTrigger("IsUnlock");
                    break;

                default:
                    break;
            }

            AudioManager.Init.PlayOneShot(au_unlock);
            VB.Init.IsCheckUnlock = false;
            VB.Init.IsShowPuzzles = new bool[5];
        }
        #endregion

        // Labels are rewritten every frame so changes made by other scenes, such as the shop or
        // cart, appear without notifying this class.
        lb_energy.text = String.Format("{0}/{1}", GameDataManager.GameData.TotalEnergyCount.ToString(), GameDataManager.GameData.MaxEnergyCount.ToString());
        lb_coin.text = GameDataManager.GameData.TotalCoinCount.ToString();

        ReleaseInput();
    }

    /// <summary>
    /// Polls mouse release and the back key. It is called at the end of each Update and is also
    /// public.
    /// </summary>
    public void ReleaseInput()
    {
        if (Input.GetMouseButtonUp(0))
        {
            IsTouch = false;
            IsRelease = true;
            // Clearing the anchor makes the next drag take a fresh start point in OnClick case 3.
            HorizontalDrag = Vector2.zero;
        }

        // Back closes an open shop, cart or unlock popup first. Only when none is open does it act
        // as the back button.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // If a popup flag is set but its canvas cannot be found, the chain ends without
            // running the back action for this screen.
            if (VB.Init.IsPopScene[SceneCategory.ShopScene])
            {
                var cvs_Shop = GameObject.Find("cvs_Shop");
                if (cvs_Shop != null)
                {
                    var s = cvs_Shop.GetComponent<ShopScene>();
                    s.OnClick((int)MenuCategory.CLOSE);
                    return;
                }
            }
            else if (VB.Init.IsPopScene[SceneCategory.CartScene])
            {
                var cvs_Cart = GameObject.Find("cvs_Cart");
                if (cvs_Cart != null)
                {
                    var s = cvs_Cart.GetComponent<CartScene>();
                    s.OnClick((int)MenuCategory.NO);
                    return;
                }
            }
            else if (VB.Init.IsPopScene[SceneCategory.UnlockScene])
            {
                var cvs_Unlock = GameObject.Find("cvs_Unlock");
                if (cvs_Unlock != null)
                {
                    var s = cvs_Unlock.GetComponent<UnlockScene>();
                    s.OnClick((int)MenuCategory.CLOSE);
                    return;
                }
            }
            else
                OnClick(5);
        }
    }

    /// <summary>
    /// Shared UI handler: 0 opens the energy cart, 1 the shop, 2 the leaderboard, 3 handles a drag
    /// of the strip, 4 plays or buys the current city, and 5 is back.
    /// </summary>
    public void OnClick(int i)
    {
        // All input is ignored while a drag has already snapped, during a scripted move, or while
        // the first-visit tip is showing.
        if (IsTouch || IsAutoMove || (im_hand != null && im_hand.activeSelf))
            return;
        // During the shine only back (5) gets through, so the player can cancel but can't start
        // anything else.
        if (i <= 4 && IsEnergyShineMove)
            return;

        // Case 3 is called repeatedly while dragging, so it plays no click sound.
        if (i != 3)
            AudioManager.Init.PlayBtnClick();

        Vector3 drag;
        switch (i)
        {
            case 0:// 0是cart
                VB.Init.CartCategory = GoodCategory.Energy;
                Application.LoadLevelAdditive(SceneCategory.CartScene.ToString());
                break;
            case 1:// 1是shop
                VB.Init.IsShowHeart = false;
                Application.LoadLevelAdditive(SceneCategory.ShopScene.ToString());
                break;
            case 2:
                GameServicesManager.Init.ShowBoardUI(-1);
                break;
            case 3:
                // The drag is measured from the point where the gesture started, not from the
                // previous frame, so drag.x is the total movement so far.
                if (HorizontalDrag == Vector3.zero)
                    HorizontalDrag = Input.mousePosition;
                drag = Input.mousePosition - HorizontalDrag;

                // A rightward drag of more than 2 pixels moves one city toward index 0 unless the
                // strip is already at the right end.
                if (drag.x > 2)
                {
                    if (LevelPos.x < Config.LayerPosX[0] - 2)
                    {
                        IsTouch = true;
                        var next_city_index = 0;
                        // Finds the segment the strip is in, with a 2 pixel tolerance. For
                        // example, with stops {0, -800, -1600} and the strip at -800, j = 1
                        // matches, so next_city_index = 1 and the strip moves to stop 0. At -1600
                        // no segment matches, and the end check below picks the last index.
                        for (int j = 0; j < Config.LayerPosX.Count - 1; j++)
                        {
                            if (LevelPos.x > Config.LayerPosX[j + 1] + 2 && LevelPos.x <= Config.LayerPosX[j] + 2)
                            {
                                next_city_index = j;
                                break;
                            }
                        }
                        if (LevelPos.x >= Config.LayerPosX[Config.LayerPosX.Count - 1] - 2 &&
                            LevelPos.x <= Config.LayerPosX[Config.LayerPosX.Count - 1] + 2)
                            next_city_index = Config.LayerPosX.Count - 1;

                        if (next_city_index >= 1)
                        {
                            // CityIndex is updated before the move starts, so the play button
                            // state and the city index reflect the target right away.
                            VB.Init.CityIndex = next_city_index - 1;
                            CheckLevelIndex();

                            LayerMove.Vector3s = new List<Vector3>
                            {
                                LevelPos,
                                new Vector2(Config.LayerPosX[next_city_index - 1], LevelPos.y),
                            };
                            LayerMove.Reset();
                        }
                    }
                    else
                    {
                        // At the right end the strip follows the finger for a rubber-band effect,
                        // limited by LayerLeftEndPosX and a 100 pixel drag. Clearing IsRelease
                        // delays the snap-back in Update until mouse up.
                        IsRelease = false;
                        if (LevelPos.x + drag.x < Config.LayerLeftEndPosX && drag.x < 100)
                            LevelPos += new Vector2(drag.x, 0);
                    }
                }
                else if (drag.x < -2)
                {
                    if (LevelPos.x > Config.LayerPosX[Config.LayerPosX.Count - 1] + 2)
                    {
                        IsTouch = true;
                        var next_city_index = 0;
                        // Mirror of the rightward search. With stops {0, -800, -1600}, at 0
                        // nothing matches and next_city_index stays 0, which targets stop 1; at
                        // -800, j = 1 matches, which targets stop 2.
                        for (int j = 1; j < Config.LayerPosX.Count; j++)
                        {
                            if (LevelPos.x >= Config.LayerPosX[j] - 2 && LevelPos.x < Config.LayerPosX[j - 1] - 2)
                            {
                                next_city_index = j;
                                break;
                            }
                        }

                        if (next_city_index <= Config.LayerPosX.Count - 2)
                        {
                            VB.Init.CityIndex = next_city_index + 1;
                            CheckLevelIndex();

                            LayerMove.Vector3s = new List<Vector3>
                            {
                                LevelPos,
                                new Vector2(Config.LayerPosX[next_city_index + 1], LevelPos.y),
                            };
                            LayerMove.Reset();
                        }
                    }
                    else
                    {
                        // Overscroll past the left end, limited by LayerRightEndPosX and a 100
                        // pixel drag.
                        IsRelease = false;
                        if (LevelPos.x + drag.x > Config.LayerRightEndPosX && drag.x > -100)
                            LevelPos += new Vector2(drag.x, 0);
                    }
                }
                break;
            case 4:
                // Play is accepted only when the strip is at rest, and for cities 1 to 4 only when
                // that city's button is interactable.
                if (LayerMove.IsMoveFinish)
                {
                    switch (VB.Init.CityIndex)
                    {
                        case 1:
                            if (!go_paris.GetComponent<Button>().interactable) return;
                            break;
                        case 2:
                            if (!go_beijing.GetComponent<Button>().interactable) return;
                            break;
                        case 3:
                            if (!go_india.GetComponent<Button>().interactable) return;
                            break;
                        case 4:
                            if (!go_egypt.GetComponent<Button>().interactable) return;
                            break;
                        default:
                            break;
                    }

                    if (VB.Init.CityIndex >= GameDataManager.GameData.UnLockLevel.Length) return;

                    if (GameDataManager.GameData.UnLockLevel[VB.Init.CityIndex])
                    {
                        if (IsEnergyShineMove)
                            return;

                        // Spending a point starts the regeneration timer only if it is not already
                        // running, so an interval in progress keeps its start time.
                        var can_play = false;
                        if (GameDataManager.GameData.TotalEnergyCount > 0)
                        {
                            GameDataManager.GameData.TotalEnergyCount--;
                            if (!GameDataManager.GameData.IsGrowingEnergy)
                            {
                                GameDataManager.GameData.BeginGrowingEnergyTime = DateTime.Now;
                                GameDataManager.GameData.IsGrowingEnergy = true;
                            }
                            can_play = true;
                        }

                        if (can_play)
                        {
                            // Starts the shine from its start point at zero opacity; Update fades
                            // it in, moves it along the curve and then loads PlayScene.
                            lb_shine.Visible = true;
                            lb_shine.Opacity = 0;
                            lb_shine.Position = lb_shine_pos[0];
                            lb_energy_effect.gameObject.SetActive(true);
                            an_energy_effect.SetTrigger("IsMinus");
                            lb_energy_effect.text = "-1";

                            EnergyShineMove = new BezierCurves
                            {
                                AddSpeed = 0.1f
                            };
                            // One of two fixed pairs of middle control points is chosen at random,
                            // so the shine takes one of two paths.
                            if (RandomHelper.Init.RdmBoolean())
                            {
                                lb_shine_pos[1] = new Vector2(480, -180);
                                lb_shine_pos[2] = new Vector2(450, -480);
                            }
                            else
                            {
                                lb_shine_pos[1] = new Vector2(-10, -300);
                                lb_shine_pos[2] = new Vector2(30, -600);
                            }
                            EnergyShineMove.Vector2s = ExtensionHelper.Init.ToList(lb_shine_pos);

                            WaitingTime = 0;
                            IsEnergyShineMove = true;
                            IsLoadLevel = false;
                        }
                        else
                        {
                            // With no energy the energy cart opens instead of the level.
                            VB.Init.CartCategory = GoodCategory.Energy;
                            Application.LoadLevelAdditive(SceneCategory.CartScene.ToString());
                        }
                    }
                    else
                    {
                        // Locked cities go to the in-app purchase for their unlock ID; a later
                        // IsIAPUnlock flag brings up the alert in Update.
                        IAPHelper.Init.Buy(IAPHelper.UnlockID[VB.Init.CityIndex]);
                    }
                }
                break;

            case 5:
                // During the shine, back is deferred to Update, which refunds the energy and
                // cancels; once PlayScene has begun loading it does nothing. Otherwise back returns
                // to the menu.
                if (IsEnergyShineMove)
                    IsInitUndoPlay = !IsLoadLevel;
                else
                {
                    // A refund set by IsInitUndoPlay and not yet handled by Update is applied here
                    // before leaving, limited to the maximum.
                    if (IsInitUndoPlay)
                    {
                        if (GameDataManager.GameData.TotalEnergyCount < GameDataManager.GameData.MaxEnergyCount)
                            GameDataManager.GameData.TotalEnergyCount++;
                    }

                    Application.LoadLevel(SceneCategory.MenuScene.ToString());
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Scripted one-step move of the strip that blocks clicks until it arrives and then triggers
    /// the unlock effect. The caller is expected to have set CityIndex first; moving right targets
    /// LayerPosX[CityIndex], and moving left targets LayerPosX[CityIndex - 2].
    /// </summary>
    public void SetLayerAutoMove(bool is_to_right)
    {
        IsAutoMove = true;

        CheckLevelIndex();

        if (is_to_right)
        {
            var ci = VB.Init.CityIndex - 1;
            LayerMove.Vector3s = new List<Vector3>
            {
                LevelPos,
                new Vector2(Config.LayerPosX[ci + 1],LevelPos.y),
            };
            LayerMove.Reset();
        }
        else
        {
            var ci = VB.Init.CityIndex - 1;
            LayerMove.Vector3s = new List<Vector3>
            {
                LevelPos,
                new Vector2(Config.LayerPosX[ci-1],LevelPos.y),
            };
            LayerMove.Reset();
        }
    }

    /// <summary>
    /// Switches a city button (numbers 1 to 4) to its on image and hides its puzzle pieces; 0 and
    /// other values do nothing.
    /// </summary>
    public void SetCityBg(int city_index)
    {
        switch (city_index)
        {
            case 1:
                go_paris_on.gameObject.SetActive(true);
                go_paris_off.gameObject.SetActive(false);
                for (int i = 0; i < Config.LevelPuzzlesCount; i++)
                {
                    go_paris_off.Find("puzzles_" + i).gameObject.SetActive(false);
                }
                break;
            case 2:
                go_beijing_on.gameObject.SetActive(true);
                go_beijing_off.gameObject.SetActive(false);
                for (int i = 0; i < Config.LevelPuzzlesCount; i++)
                {
                    go_beijing_off.Find("puzzles_" + i).gameObject.SetActive(false);
                }
                break;
            case 3:
                go_india_on.gameObject.SetActive(true);
                go_india_off.gameObject.SetActive(false);
                for (int i = 0; i < Config.LevelPuzzlesCount; i++)
                {
                    go_india_off.Find("puzzles_" + i).gameObject.SetActive(false);
                }
                break;
            case 4:
                go_egypt_on.gameObject.SetActive(true);
                go_egypt_off.gameObject.SetActive(false);
                for (int i = 0; i < Config.LevelPuzzlesCount; i++)
                {
                    go_egypt_off.Find("puzzles_" + i).gameObject.SetActive(false);
                }
                break;

            case 0:
            default:
                break;
        }
    }

    /// <summary>
    /// The play button is enabled and white only when CityIndex is within UnLockLevel; otherwise it
    /// is disabled and gray, and OnClick case 4 also refuses such indices.
    /// </summary>
    private void CheckLevelIndex()
    {
        if (GameDataManager.GameData.UnLockLevel.Length > VB.Init.CityIndex)
        {
            btn_play.interactable = true;
            btn_play.GetComponent<Image>().color = Color.white;
        }
        else
        {
            btn_play.interactable = false;

            btn_play.GetComponent<Image>().color = Color.gray;
        }
    }
}
