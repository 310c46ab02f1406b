/*
 * Runs the pause panel. Init finds the child widgets and loads the on/off sprites, and Toggle
 * opens the panel and syncs each toggle button with the saved settings. OnClick then handles the
 * button indices, while Update polls VB.Init.RestartType every frame. The CanRestart value plays a
 * fade-in and Bezier flight of the shine sprite, which ends by setting VB.Init.Restart and closing
 * the panel. Update also adds timed energy refills to the shared GameData and redraws the count
 * and countdown labels.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 暂停面板
/// </summary>
public class PauseScene : MonoBehaviour {

    #region 文件
    /// <summary>
    /// 音效按鈕
    /// </summary>
    private UnityEngine.UI.Button btn_sound;
    /// <summary>
    /// 音乐按鈕
    /// </summary>
    private UnityEngine.UI.Button btn_music;
    /// <summary>
    /// 移动按鈕
    /// </summary>
    private UnityEngine.UI.Button btn_button;
    /// <summary>
    /// 滑动按鈕
    /// </summary>
    private UnityEngine.UI.Button btn_slide;
    /// <summary>
    /// 开启音效
    /// </summary>
    private Sprite sound;
    /// <summary>
    /// 关闭音效
    /// </summary>
    private Sprite sound_off;
    /// <summary>
    /// 打开音乐
    /// </summary>
    private Sprite music;
    /// <summary>
    /// 关闭音乐
    /// </summary>
    private Sprite music_off;
    /// <summary>
    /// 点击移动
    /// </summary>
    private Sprite button;
    /// <summary>
    /// 关闭点击
    /// </summary>
    private Sprite button_off;
    /// <summary>
    /// 滑动移动
    /// </summary>
    private Sprite slide;
    /// <summary>
    /// 关闭滑动
    /// </summary>
    private Sprite slide_off;
    /// <summary>
    /// 体力文本
    /// </summary>
    private UnityEngine.UI.Text lb_energy;
    /// <summary>
    /// 体力增加的时间文本
    /// </summary>
    private UnityEngine.UI.Text lb_energy_time;
    /// <summary>
    /// 体力增加
    /// </summary>
    private SpriteBase lb_shine;
    /// <summary>
    /// 体力增加的位置
    /// </summary>
    private Vector2[] lb_shine_pos;
    /// <summary>
    /// 贝塞尔曲线
    /// </summary>
    private BezierCurves EnergyShineMove;
    /// <summary>
    /// 时间
    /// </summary>
    private float WaitingTime;
    #endregion

    #region 属性
    /// <summary>
    /// 体力增长
    /// </summary>
    private bool IsEnergyShineMove;
    /// <summary>
    /// 取消体力加载
    /// </summary>
    private bool IsUndoPlay;
    #endregion

    private void Start()
    { }

    /// <summary>
    /// Update reads lb_shine, lb_shine_pos and the labels without null checks, so Init has to have
    /// run before this component becomes active.
    /// </summary>
    private void Update()
    {
        switch (VB.Init.RestartType)
        {
            case RestartType.None:
                break;
            // Prepares the shine flight only once, because RestartType is reset to None at the end
            // of this case. Points 0 and 3 come from Init, and the two middle control points are
            // picked at random from two fixed pairs, so the curve bends one of two ways.
            case RestartType.CanRestart:
                lb_shine.Visible = true;
                lb_shine.Opacity = 0;
                lb_shine.Position = lb_shine_pos[0];
                EnergyShineMove = new BezierCurves()
                {
                    AddSpeed = 0.1f,
                };
                if (RandomHelper.Init.RdmBoolean() == true) {
                    lb_shine_pos[1] = new Vector2(-410, -160);
                    lb_shine_pos[2] = new Vector2(-490, -350);
                }
                else {
                    lb_shine_pos[1] = new Vector2(-20, -240);
                    lb_shine_pos[2] = new Vector2(0, -480);
                }
                EnergyShineMove.Vector2s = ExtensionHelper.Init.ToList<Vector2>(lb_shine_pos);
                WaitingTime = 0;
                IsEnergyShineMove = true;
                VB.Init.RestartType = RestartType.None;
                break;
            // Opens the cart scene additively with the energy category selected, leaving the pause
            // panel loaded underneath.
            case RestartType.NeedEnergy:
                VB.Init.CartCategory = GoodCategory.Energy;
                Application.LoadLevelAdditive(SceneCategory.CartScene.ToString());
                VB.Init.RestartType = RestartType.None;
                break;
            default:
                break;
        }
        // Set by the Resume button while the shine is flying. It cancels the flight, hides the
        // sprite at its start point and gives back one energy, capped at MaxEnergyCount.
        if (IsUndoPlay == true)
        {
            lb_shine.Visible = false;
            lb_shine.Opacity = 0;
            lb_shine.Position = lb_shine_pos[0];
            IsEnergyShineMove = false;
            if (GameDataManager.GameData.TotalEnergyCount < GameDataManager.GameData.MaxEnergyCount)
            {
                GameDataManager.GameData.TotalEnergyCount++;
            }
            IsUndoPlay = false;
        }
        #region 体力的增长
        if (IsEnergyShineMove == true)
        {
            // Opacity first rises by 0.1 per frame, so the shine needs about ten frames to pass
            // 0.98 before it starts to move.
            if (lb_shine.Opacity >= 0.98f)
            {
                WaitingTime += Time.unscaledDeltaTime;
                // Rebuilds the position as the Bernstein-weighted sum of the control points at the
                // current t. With four points, each weight uses degree 3.
                lb_shine.Position = Vector2.zero;
                for (int i = 0; i < EnergyShineMove.Vector2s.Count; i++)
                {
                    lb_shine.Position += EnergyShineMove.Bernstein(i, EnergyShineMove.Vector2s.Count - 1, EnergyShineMove.t) * EnergyShineMove.Vector2s[i];
                }
                // WaitingTime accumulates while the shine moves, so the step in t grows each frame
                // and the flight speeds up. At 60 fps (dt ≈ 0.0167, AddSpeed 0.1), frame k adds
                // about k × 0.00167. t grows by 1.1 after about 36 frames, roughly 0.6 seconds.
                EnergyShineMove.t += WaitingTime * EnergyShineMove.AddSpeed;
                // Once t reaches 1.1, the restart is handed over through VB.Init.Restart and the
                // panel closes itself.
                if (EnergyShineMove.t >= 1.1f)
                {
                    VB.Init.Restart = true;
                    IsEnergyShineMove = false;
                    VB.Init.ChangePopScene(SceneCategory.PauseScene, false);
                    this.gameObject.SetActive(false);
                }
            }
            else
            {
                lb_shine.Opacity += 0.1f;
            }
        }
        #endregion

        #region 加载黑色的回血时间
        if (GameDataManager.GameData.IsGrowingEnergy == true)
        {
            // The early return also skips the energy label refresh at the bottom for this frame.
            if (GameDataManager.GameData.TotalEnergyCount >= GameDataManager.GameData.MaxEnergyCount)
            {
                GameDataManager.GameData.IsGrowingEnergy = false;
                lb_energy_time.gameObject.SetActive(false);
                return;
            }
            // While less than one refill period has passed since BeginGrowingEnergyTime, the
            // remaining time is shown. TimeSpan.Minutes drops whole hours, so only minutes and
            // seconds appear.
            if ((DateTime.Now - GameDataManager.GameData.BeginGrowingEnergyTime).TotalMinutes <= Config.EnergyGrowingTime)
            {
                lb_energy_time.gameObject.SetActive(true);
                TimeSpan ts = GameDataManager.GameData.BeginGrowingEnergyTime.AddMinutes(Config.EnergyGrowingTime) - DateTime.Now;
                lb_energy_time.text = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
            }
            else
            {
                // Counts how many whole periods have passed and clamps that to the room left below
                // the maximum. For example, with a period of 10, 25 minutes elapsed, 3 energy and
                // a maximum of 10, it adds 2 and moves the start time forward by 20 minutes, so
                // the 5 leftover minutes carry into the next period.
                int AddEnergyCount = (int)((DateTime.Now - GameDataManager.GameData.BeginGrowingEnergyTime).TotalMinutes / Config.EnergyGrowingTime);
                int AddEnegyMaxCount = GameDataManager.GameData.MaxEnergyCount - GameDataManager.GameData.TotalEnergyCount;
                if (AddEnergyCount > AddEnegyMaxCount)
                {
                    AddEnergyCount = AddEnegyMaxCount;
                }
                GameDataManager.GameData.TotalEnergyCount += AddEnergyCount;
                if (GameDataManager.GameData.TotalEnergyCount < GameDataManager.GameData.MaxEnergyCount)
                {
                    GameDataManager.GameData.BeginGrowingEnergyTime =
                    GameDataManager.GameData.BeginGrowingEnergyTime.AddMinutes(AddEnergyCount * Config.EnergyGrowingTime);
                }
                else
                {
                    // If the refill filled energy to the maximum, the countdown is hidden and
                    // growing stops until Toggle finds energy below the maximum again.
                    lb_energy_time.gameObject.SetActive(false);
                    GameDataManager.GameData.IsGrowingEnergy = false;
                }
            }
        }
        #endregion
        lb_energy.text = string.Format("{0}/{1}",GameDataManager.GameData.TotalEnergyCount.ToString()
            ,GameDataManager.GameData.MaxEnergyCount.ToString());
    }

    #region 初始化
    /// <summary>
    /// The four buttons are looked up only while their fields are null. The sprites, labels, shine
    /// sprite and its path array are loaded or found again on every call.
    /// </summary>
    public void Init()
    {
        if (btn_sound == null)
        {
            btn_sound = transform.Find("btn_sound").GetComponent<UnityEngine.UI.Button>();
        }
        if (btn_music == null)
        {
            btn_music = transform.Find("btn_music").GetComponent<UnityEngine.UI.Button>();
        }
        if (btn_button == null)
        {
            btn_button = transform.Find("btn_button").GetComponent<UnityEngine.UI.Button>();
        }
        if (btn_slide == null)
        {
            btn_slide = transform.Find("btn_slide").GetComponent<UnityEngine.UI.Button>();
        }
        sound = Resources.Load<Sprite>("Textures/Pause/btn/btn_sound_on");
        sound_off = Resources.Load<Sprite>("Textures/Pause/btn/btn_sound_off");
        music = Resources.Load<Sprite>("Textures/Pause/btn/btn_music_on");
        music_off = Resources.Load<Sprite>("Textures/Pause/btn/btn_music_off");
        button = Resources.Load<Sprite>("Textures/Pause/btn/btn_button_on");
        button_off = Resources.Load<Sprite>("Textures/Pause/btn/btn_button");
        slide = Resources.Load<Sprite>("Textures/Pause/btn/btn_slile_on");
        slide_off = Resources.Load<Sprite>("Textures/Pause/btn/btn_slile");
        lb_energy = transform.Find("im_energy_box/lb_value").GetComponent<UnityEngine.UI.Text>();
        lb_energy_time = transform.Find("im_energy_box/lb_time").GetComponent<UnityEngine.UI.Text>();
        lb_shine = transform.Find("lb_shine").GetComponent<SpriteBase>();
        lb_shine_pos = new Vector2[4];
        Vector2 v = transform.Find("btn_restart").GetComponent<RectTransform>().anchoredPosition;
        // Slot 0 holds the shine's resting position, and it is used both as the start of the curve
        // and as the reset point. Slots 1 and 2 stay empty until Update fills them when a restart
        // begins.
        lb_shine_pos[0] = lb_shine.Position;
        // The end of the curve sits half a screen left of the origin and half a screen down,
        // shifted up by the restart button's anchored y.
        lb_shine_pos[3] = new Vector2(-Config.ScreenWidthR / 2, -Config.ScreenHeightR / 2 + v.y);
    }
    #endregion

    /// <summary>
    /// 对所有按鈕的图片进行設置
    /// </summary>
    public void Toggle()
    {
        // Opens the panel through VB.Init before syncing the buttons. The point and slide buttons
        // take opposite states from IsButtonMove, so exactly one of them shows as on.
        VB.Init.ChangePopScene(SceneCategory.PauseScene, true);
        #region 对图片进行设置的方法
        GameHelper.Init.SetToggleButton(
            btn_sound, sound, null, sound_off, null,
            GameDataManager.GameData.IsSoundOpen);
        GameHelper.Init.SetToggleButton(
            btn_music, music, null, music_off, null,
            GameDataManager.GameData.IsMusicOpen);
        GameHelper.Init.SetToggleButton(
            btn_button, button, null, button_off, null,
            GameDataManager.GameData.IsButtonMove);
        GameHelper.Init.SetToggleButton(
            btn_slide, slide, null, slide_off, null,
            !GameDataManager.GameData.IsButtonMove);
        #endregion
        // Starts the refill timer only when energy is below the maximum. BeginGrowingEnergyTime
        // itself is not touched here.
        if (GameDataManager.GameData.TotalEnergyCount < GameDataManager.GameData.MaxEnergyCount)
        {
            GameDataManager.GameData.IsGrowingEnergy = true;
        }
        lb_energy.text = string.Format("{0}/{1}",
            GameDataManager.GameData.TotalEnergyCount.ToString(), 
            GameDataManager.GameData.MaxEnergyCount.ToString());
        // This text is only a placeholder, since the label is hidden at once and Update rewrites
        // and shows it while a refill is pending.
        lb_energy_time.text = System.DateTime.Now.ToString("mm:ss");
        lb_energy_time.gameObject.SetActive(false);
        lb_shine.Visible = false;
    }

    /// <summary>
    /// 按鈕事件
    /// </summary>
    /// <param name="i"></param>
    public void OnClick(int i)
    {
        // While the shine animation runs, buttons 0–6 are ignored without even a click sound; 7
        // stays live so it can cancel the shine.
        if (i <= 6 && IsEnergyShineMove == true)
        {
            return;
        }
        AudioManager.Init.PlayBtnClick();
        switch (i)
        {
            case 0:        //toSelectLevel
                // Stops the HurryupCut coroutine held in VB.Init, if there is one, before closing
                // the panel and loading the level scene.
                if (VB.Init.HurryupCut != null)
                {
                    StopCoroutine(VB.Init.HurryupCut);
                }
                VB.Init.ChangePopScene(SceneCategory.PauseScene, false);
                Application.LoadLevel(SceneCategory.LevelScene.ToString());
                break;
            case 1:        //AddEnergy
                VB.Init.CartCategory = GoodCategory.Energy;
                Application.LoadLevelAdditive(SceneCategory.CartScene.ToString());
                break;
            case 2:        //Sound
                GameDataManager.GameData.IsSoundOpen = !GameDataManager.GameData.IsSoundOpen;
                GameHelper.Init.SetToggleButton(
                    btn_sound, sound, null, sound_off, null,
                    GameDataManager.GameData.IsSoundOpen);
                break;
            case 3:        //Music
                GameDataManager.GameData.IsMusicOpen = !GameDataManager.GameData.IsMusicOpen;
                GameHelper.Init.SetToggleButton(
                    btn_music, music, null, music_off, null,
                    GameDataManager.GameData.IsMusicOpen);
                break;
            // Cases 4 and 5 act only when the mode actually changes, so clicking the already
            // active mode does nothing. Each switch also raises IsCheckButtonSlide and redraws
            // both mode buttons.
            case 4:        //Point
                if (GameDataManager.GameData.IsButtonMove == false)
                {
                    GameDataManager.GameData.IsButtonMove = true;
                    GameDataManager.GameData.IsCheckButtonSlide = true;
                    GameHelper.Init.SetToggleButton(
                        btn_button, button, null, button_off, null,
                        GameDataManager.GameData.IsButtonMove);
                    GameHelper.Init.SetToggleButton(
                        btn_slide, slide, null, slide_off, null,
                        !GameDataManager.GameData.IsButtonMove);
                }
                break;
            case 5:        //Slide
                if (GameDataManager.GameData.IsButtonMove == true)
                {
                    GameDataManager.GameData.IsButtonMove = false;
                    GameDataManager.GameData.IsCheckButtonSlide = true;
                    GameHelper.Init.SetToggleButton(
                        btn_button, button, null, button_off, null,
                        GameDataManager.GameData.IsButtonMove);
                    GameHelper.Init.SetToggleButton(
                        btn_slide, slide, null, slide_off, null,
                        !GameDataManager.GameData.IsButtonMove);
                }
                break;
            case 6:        //Restart
                // Passes false to CheckRestartState. This panel does not change RestartType
                // itself; it acts only on the CanRestart or NeedEnergy values that Update later
                // reads.
                GameHelper.Init.CheckRestartState(false);
                break;
            case 7:        //Resume
                // During the shine flight, Resume only flags IsUndoPlay, and the panel stays open.
                // Update does the cancel and the refund on the next frame.
                if (IsEnergyShineMove == true)
                {
                    IsUndoPlay = true;
                }
                else
                {
                    if (IsUndoPlay == true && GameDataManager.GameData.TotalEnergyCount
                        < GameDataManager.GameData.MaxEnergyCount)
                    {
                        GameDataManager.GameData.TotalEnergyCount++;
                    }
                    // With no flight running, Resume closes the panel through VB.Init and
                    // deactivates this object, which stops Update from running.
                    VB.Init.ChangePopScene(SceneCategory.PauseScene, false);
                    this.gameObject.SetActive(false);
                }
                break;
            case 8:
                break;
            default:
                break;
        }
    }
}
