/*
 * Drives the first-play hint overlay. It clones hand and picture sprites from two templates,
 * parents them under this object, and runs a state machine that shows, places and animates them.
 * Init must run first to build the hands and the fixed pictures. ChangeState then sets up a state,
 * for most states by moving the left hand, toggling pictures and giving LeftHandAccelerate a new
 * three-point path, while SetProperty does the extra setup that Snatch and Puzzles need. Update
 * moves the left hand each frame, counts time and by itself moves from Giftbox to Slide and from
 * WallFall and Nice to None.
 */
using UnityEngine;
using System.Collections.Generic;

/****
 * 引导管理
 * 
 * 用来管理新手游戏时的一些操作提示
 *****/

public enum TipsState
{
    Giftbox,//打开礼物盒
    Slide,//向下扣动
    Button,//点击创建
    Door,//点击1级门
    WallFall,//墙壁下落时操作提示
    Tap,//怎样目标
    Magnet,//吸铁石
    Hint,//提示
    Energy,//体力
    Puzzles,//点击全屏大图
    Snatch,//抢夺
    Nice,//post-effect
    JustHand,//单独小手出现
    /// <summary>
    /// None hides the whole overlay in ChangeState, and Update does nothing for it.
    /// </summary>
    None
}
/// <summary>
/// A single component owns every hint sprite, and all pictures and hands are its children, so
/// hiding this GameObject hides them all together.
/// </summary>
public class TipsManager : MonoBehaviour
{
    /// <summary>
    /// Giftbox waits this many seconds before moving to Slide, and WallFall waits this long before
    /// moving to None; Nice uses its own fixed 1 second instead.
    /// </summary>
    public const float DelayTime = 3f;
    /// <summary>
    /// Init builds the two hands, the button, giftbox, escape and pulldown. ChangeState or
    /// SetProperty creates the others on first use, so they may still be null, or destroyed, when a
    /// state that hides them runs.
    /// </summary>
    private SpriteBase tips_lefthand, tips_righthand, tips_button, tips_giftbox, tips_escape, tips_pulldown, tips_tap, tips_magnet, tips_hint, tips_snatch,
        tips_energy, tips_buy_energy, tips_puzzles, tips_nice;
    /// <summary>
    /// Update moves the left hand with LeftHandAccelerate. Each state gives it a start point, an
    /// offset point and the start again, then resets it, so the hand travels out to the offset and
    /// back.
    /// </summary>
    private UniformlyAcceleratedLinearMove LeftHandAccelerate, RightHandAccelerate;
    /// <summary>
    /// These are the templates cloned with Instantiate: MainSprite for every picture and MainHand
    /// for every hand.
    /// </summary>
    public SpriteBase MainSprite, MainHand;

    /// <summary>
    /// Selects the branch that Update runs each frame. ChangeState and SetProperty set it along
    /// with their sprite and path setup, so assigning it directly skips that setup.
    /// </summary>
    public TipsState TipsState { get; set; }
    /// <summary>
    /// Seconds counted by Update for the current state. ChangeState and SetProperty reset it to 0
    /// for most states, but only Giftbox, WallFall and Nice act on it in this class.
    /// </summary>
    public float CurrentDelayTime { get; private set; }
    /// <summary>
    /// Anchor for the hand in Tap, JustHand and Puzzles. The Vector2 is copied into the path when
    /// the state is entered, so set it before calling ChangeState or SetProperty; later changes do
    /// not move a path that is already running.
    /// </summary>
    public Vector2 BestPosition { get; set; }

    /// <summary>
    /// Shows or hides the whole overlay by activating its GameObject. While it is inactive Unity
    /// skips Update, so timers and hand motion pause.
    /// </summary>
    public bool Visible
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }
    void Awake()
    {
        // Registers this instance on VB.Init so other code can reach it there.
        VB.Init.TipsManager = this;
    }
	void Start () 
    {
	
	}
    /// <summary>
    /// Must run before ChangeState with Giftbox, Slide, Button, Door or WallFall, because those
    /// cases use the hands and the four pictures built here without null checks. All sprites start
    /// hidden. Language-specific textures load from a folder named by VB.Init.LanguageString, and
    /// positions switch on VB.Init.IfZh_CN.
    /// </summary>
    public void Init()
    {
        tips_lefthand = Instantiate(MainHand);
        tips_lefthand.transform.SetParent(this.transform);
        tips_lefthand.Texture = Resources.Load<Sprite>("Textures/Play/Tips/hand");
        tips_lefthand.Position = new Vector2(210, 300);
        tips_lefthand.Scale = 1.0f;
        // States that need another direction set Rotation themselves: 0 for Door, Energy and
        // JustHand, and -90 for WallFall, Magnet, Hint and Snatch.
        tips_lefthand.Rotation = 180f;
        tips_lefthand.Visible = false;

        tips_righthand = Instantiate(MainHand);
        tips_righthand.transform.SetParent(transform);
        tips_righthand.Texture = Resources.Load<Sprite>("Textures/Play/Tips/hand");
        // x is 210 + 159 = 369, the same x that Button's Update gives the right hand: the left
        // hand at 154 plus 215.
        tips_righthand.Position = new Vector2(210 + 159, 250);
        tips_righthand.Rotation = 180;
        tips_righthand.Scale = 1.0f;
        tips_righthand.Visible = false;

        tips_button = Instantiate(MainSprite);
        tips_button.transform.SetParent(this.transform);
        tips_button.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/Tips/{0}/button", VB.Init.LanguageString));
        tips_button.Position = VB.Init.IfZh_CN ? new Vector2(36, 395) : new Vector2(96, 447);
        tips_button.Scale = 1.0f;
        tips_button.Visible = false;

        tips_giftbox = Instantiate(MainSprite);
        tips_giftbox.transform.SetParent(this.transform);
        tips_giftbox.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/Tips/{0}/giftbox", VB.Init.LanguageString));
        tips_giftbox.Position = VB.Init.IfZh_CN ? new Vector2(6, 430) : new Vector2(50, 480);
        tips_giftbox.Scale = 1.0f;
        tips_giftbox.Visible = false;

        tips_escape = Instantiate(MainSprite);
        tips_escape.transform.SetParent(this.transform);
        tips_escape.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/Tips/{0}/escape", VB.Init.LanguageString));
        tips_escape.Position = VB.Init.IfZh_CN ? new Vector2(120, 420) : new Vector2(110, 420);
        tips_escape.Scale = 1.0f;
        tips_escape.Visible = false;

        tips_pulldown = Instantiate(MainSprite);
        tips_pulldown.transform.SetParent(this.transform);
        tips_pulldown.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/Tips/{0}/pulldown", VB.Init.LanguageString));
        tips_pulldown.Position = VB.Init.IfZh_CN ? new Vector2(120, 470) : new Vector2(110, 490);
        tips_pulldown.Scale = 1.0f;
        tips_pulldown.Visible = false;

        // Only timing is set here: two entries of 20 updates, and two flags with only the second
        // true. Vector3s is left unset, and each ChangeState case supplies it before Reset.
        LeftHandAccelerate = new UniformlyAcceleratedLinearMove()
        {
            IsAccelerated = new List<bool>() { false, true },
            UpdateCount = new List<int>() { 20, 20 }
        };
    }
    /// <summary>
    /// For every state, shows the overlay, restarts the timer and hides Nice; only Snatch and
    /// Puzzles also get a rebuilt hand and picture. ChangeState has empty branches for these two,
    /// so SetProperty is what gives them their sprites and path.
    /// </summary>
    public void SetProperty(TipsState tipsState,bool isPlayScene = true)
    {
        Visible = true;
        CurrentDelayTime = 0;

        this.TipsState = tipsState;
        //Nice
        if (SpriteBase.IsValid(tips_nice))
        {
            tips_nice.Visible = false;
        }

        if (tipsState == TipsState.Snatch)
        {
            // The existing left hand is replaced rather than edited. The replacement keeps the
            // hand_down texture, and later states reuse it as it is unless it has been destroyed.
            if (tips_lefthand != null)
            {
                Destroy(tips_lefthand.gameObject);
            }
            tips_lefthand = Instantiate(MainHand);
            tips_lefthand.transform.SetParent(this.transform);
            tips_lefthand.Texture = Resources.Load<Sprite>("Textures/Play/Tips/hand_down");
            tips_lefthand.Position = new Vector2(260, 70);
            tips_lefthand.Scale = 1.0f;
            tips_lefthand.Rotation = -90;

            // Like the hand, an earlier snatch picture is destroyed first.
            if (tips_snatch != null)
            {
                Destroy(tips_snatch.gameObject);
            }
            tips_snatch = Instantiate(MainSprite);
            tips_snatch.transform.SetParent(this.transform);
            tips_snatch.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/Tips/{0}/snatch", VB.Init.LanguageString));
            tips_snatch.Position = new Vector2(0, 200);
            tips_snatch.Scale = 1.0f;

            // This builds a fresh mover with the path (260,70) → (200,70) → (260,70), 60 units
            // left and back. Each Vector2 widens to a Vector3 with z = 0.
            LeftHandAccelerate = new UniformlyAcceleratedLinearMove()
            {
                IsAccelerated = new List<bool>() { false, true },
                UpdateCount = new List<int>() { 20, 20 },
                Vector3s = new List<Vector3>() { tips_lefthand.Position, tips_lefthand.Position - new Vector2(60, 0), tips_lefthand.Position }
            };
        }
        else if (tipsState == TipsState.Puzzles)
        {
            if (tips_lefthand != null)
            {
                Destroy(tips_lefthand.gameObject);
            }
            tips_lefthand = Instantiate(MainHand);
            tips_lefthand.transform.SetParent(this.transform);
            tips_lefthand.Texture = Resources.Load<Sprite>("Textures/Play/Tips/hand");
            // The Puzzles hand sits at BestPosition. Its rotation is set to 180 only in the play
            // scene; otherwise it keeps the rotation of the MainHand clone.
            tips_lefthand.Position = this.BestPosition;
            tips_lefthand.Scale = 1.0f;

            tips_puzzles = Instantiate(MainSprite);
            tips_puzzles.transform.SetParent(this.transform);
            tips_puzzles.Scale = 1.0f;
            // When isPlayScene is true, the puzzles picture and its positions are used; when
            // false, level_puzzles is used with its own positions.
            if (isPlayScene)
            {
                tips_puzzles.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/Tips/{0}/puzzles", VB.Init.LanguageString));
                tips_lefthand.Rotation = 180;
                tips_puzzles.Position = VB.Init.IfZh_CN ? new Vector2(40.0f, 450.0f) : new Vector2(80f, 480f);
            }
            else
            {
                tips_puzzles.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/Tips/{0}/level_puzzles", VB.Init.LanguageString));
                tips_puzzles.Position = VB.Init.IfZh_CN ? new Vector2(98f, 320.0f) : new Vector2(25.0f, 325.0f);
            }
            // The path runs from BestPosition 50 units down the y axis and back, for example
            // (100,400) → (100,350) → (100,400). It is built after the hand is placed, so it
            // starts where the hand is.
            LeftHandAccelerate = new UniformlyAcceleratedLinearMove()
            {
                UpdateCount = new List<int>() { 20, 20 },
                Vector3s = new List<Vector3>() { tips_lefthand.Position, tips_lefthand.Position - new Vector2(0, 50), tips_lefthand.Position },
                IsAccelerated = new List<bool>() { false, true }
            };
        }
    }
    /// <summary>
    /// Destroys each given sprite's GameObject and hides the overlay; with no arguments it only
    /// hides. Destroy takes effect at the end of the frame. After that, the fields compare equal to
    /// null, so ChangeState's lazy null checks clone fresh sprites for those fields.
    /// </summary>
    public void RemoveChild(params SpriteBase[] sb)
    {
        foreach (var item in sb)
        {
            Destroy(item.gameObject);
        }
        Visible = false;
    }
    /// <summary>
    /// For most states, places the left hand, toggles pictures and gives LeftHandAccelerate a new
    /// path, then resets it. TipsState is updated only after the switch, and the overlay is made
    /// visible for any state except None.
    /// </summary>
    public void ChangeState(TipsState tipsState)
    {
        switch (tipsState)
        {
            case TipsState.Giftbox:
                // The Giftbox path is (210,300) → (210,260) → (210,300), 40 units down and back.
                tips_lefthand.Position = new Vector2(210, 300);
                tips_lefthand.Visible = true;
                tips_giftbox.Visible = true;

                LeftHandAccelerate.Vector3s = new List<Vector3>() { tips_lefthand.Position, tips_lefthand.Position - new Vector2(0, 40), tips_lefthand.Position };
                LeftHandAccelerate.Reset();
                // Restarting the timer here starts the 3 s countdown that Update uses to move on
                // to Slide.
                CurrentDelayTime = 0;
                break;
            // Slide hides the giftbox picture and shows the button picture, and the hand moves
            // from (300,190) to (230,190) and back. The timer is not reset, and Update does not
            // count time in this state.
            case TipsState.Slide:
                tips_lefthand.Position = new Vector2(300, 190);
                tips_lefthand.Visible = true;
                tips_button.Visible = true;
                tips_giftbox.Visible = false;

                LeftHandAccelerate.Vector3s = new List<Vector3>() { tips_lefthand.Position, tips_lefthand.Position - new Vector2(70, 0), tips_lefthand.Position };
                LeftHandAccelerate.Reset();
                break;
            // Update keeps the right hand 215 units to the right of the left hand, so with the
            // left hand at (154,230) the right hand starts at (369,230). The left hand's
            // visibility is left as it was.
            case TipsState.Button:
                tips_lefthand.Position = new Vector2(154, 230);
                tips_righthand.Visible = true;
                tips_button.Visible = true;

                LeftHandAccelerate.Vector3s = new List<Vector3>() { tips_lefthand.Position, tips_lefthand.Position - new Vector2(0, 40), tips_lefthand.Position };
                LeftHandAccelerate.Reset();
                CurrentDelayTime = 0;
                break;
            case TipsState.Door:
                // The hand's x comes from the first-stage door's entry in Config.DoorPositionX
                // minus 24, and its y is 510. With an entry of 300, the path is (276,510) →
                // (276,480) → (276,510).
                Vector2 tmpPosition = new Vector2(Config.DoorPositionX[VB.Init.FirstStageDoorIndex] - 24, 510);
                LeftHandAccelerate.Vector3s = new List<Vector3>() { tmpPosition, tmpPosition - new Vector2(0, 30), tmpPosition };
                LeftHandAccelerate.Reset();
                // Unlike the 180 set in Init, the door hand points at rotation 0; Door also swaps
                // the right hand and button picture for the escape picture.
                tips_lefthand.Rotation = 0;
                tips_lefthand.Position = tmpPosition;
                tips_escape.Visible = true;
                tips_righthand.Visible = false;
                tips_button.Visible = false;
                break;
            // The hand starts at (200,550), turned -90, and travels 300 units down to (200,250)
            // and back. Update returns to None after DelayTime.
            case TipsState.WallFall:
                tips_lefthand.Position = new Vector2(200, 550);
                tips_lefthand.Rotation = -90;

                tips_righthand.Visible = false;
                tips_button.Visible = false;
                tips_escape.Visible = false;
                tips_pulldown.Visible = true;

                LeftHandAccelerate.Vector3s = new List<Vector3>() { tips_lefthand.Position, tips_lefthand.Position - new Vector2(0, 300), tips_lefthand.Position };
                LeftHandAccelerate.Reset();
                CurrentDelayTime = 0;
                break;
            case TipsState.Tap:
                // Tap hides both energy pictures when they exist, so it can follow Energy without
                // leaving them on screen.
                if (tips_energy != null)
                {
                    tips_energy.Visible = false;
                }
                if (tips_buy_energy != null)
                {
                    tips_buy_energy.Visible = false;
                }
                // Tap creates a new picture on every entry; the earlier one is destroyed first.
                if (tips_tap != null)
                {
                    Destroy(tips_tap.gameObject);
                }
                tips_tap = Instantiate(MainSprite);
                tips_tap.transform.SetParent(this.transform);
                tips_tap.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/Tips/{0}/pizza0", VB.Init.LanguageString));
                tips_tap.Scale = 1.0f;
                tips_tap.Position = VB.Init.IfZh_CN ? new Vector2(25, 360) : new Vector2(68, 390);

                // The hand is cloned only if it is missing or destroyed. An existing hand keeps
                // its texture and rotation, and its visibility is not changed here.
                if (tips_lefthand == null)
                {
                    tips_lefthand = Instantiate(MainHand);
                    tips_lefthand.transform.SetParent(this.transform);
                    tips_lefthand.Texture = Resources.Load<Sprite>("Textures/Play/Tips/hand");
                    tips_lefthand.Scale = 1f;
                }
                tips_lefthand.Position = this.BestPosition;

                if (LeftHandAccelerate == null)
                {
                    LeftHandAccelerate = new UniformlyAcceleratedLinearMove()
                    {
                        IsAccelerated = new List<bool>() { false, true },
                        UpdateCount = new List<int>() { 20, 20 }
                    };
                }
                // The path uses BestPosition directly: 60 units down and back.
                LeftHandAccelerate.Vector3s = new List<Vector3> { this.BestPosition, this.BestPosition - new Vector2(0, 60), this.BestPosition };
                LeftHandAccelerate.Reset();
                CurrentDelayTime = 0;
                break;
            case TipsState.Magnet:
                // The Magnet picture is created once and reused on later entries, so its position
                // of (85,220) is fixed at first use.
                if (tips_magnet == null)
                {
                    tips_magnet = Instantiate(MainSprite);
                    tips_magnet.transform.SetParent(this.transform);
                    tips_magnet.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/Tips/{0}/magnet", VB.Init.LanguageString));
                    tips_magnet.Scale = 1f;
                    tips_magnet.Position = new Vector2(85, 220);
                }
                if (tips_lefthand == null)
                {
                    tips_lefthand = Instantiate(MainHand);
                    tips_lefthand.transform.SetParent(this.transform);
                    tips_lefthand.Texture = Resources.Load<Sprite>("Textures/Play/Tips/hand");
                    tips_lefthand.Scale = 1f;
                }
                tips_lefthand.Visible = true;
                // The hand, turned -90, moves 60 units right from (130,70) to (190,70) and back.
                // The pulldown picture left over from WallFall is hidden.
                tips_lefthand.Position = new Vector2(130, 70);
                tips_lefthand.Rotation = -90;

                if (tips_pulldown != null)
                {
                    tips_pulldown.Visible = false;
                }
                if (LeftHandAccelerate == null)
                {
                    LeftHandAccelerate = new UniformlyAcceleratedLinearMove()
                    {
                        IsAccelerated = new List<bool>() { false, true },
                        UpdateCount = new List<int>() { 20, 20 }
                    };
                }
                LeftHandAccelerate.Vector3s = new List<Vector3>() { tips_lefthand.Position, tips_lefthand.Position + new Vector2(60, 0), tips_lefthand.Position };
                LeftHandAccelerate.Reset();
                CurrentDelayTime = 0;
                break;
            case TipsState.Hint:
                // Hint follows Magnet's pattern: its picture is created once, and the hand at
                // (270,70), turned -90, moves 60 units right to (330,70) and back. The Magnet and
                // Nice pictures are hidden.
                if (tips_hint == null)
                {
                    tips_hint = Instantiate(MainSprite);
                    tips_hint.transform.SetParent(this.transform);
                    tips_hint.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/Tips/{0}/hint", VB.Init.LanguageString));
                    tips_hint.Scale = 1f;
                    tips_hint.Position = VB.Init.IfZh_CN ? new Vector2(145, 200) : new Vector2(215, 225);
                }
                if (tips_lefthand == null)
                {
                    tips_lefthand = Instantiate(MainHand);
                    tips_lefthand.transform.SetParent(this.transform);
                    tips_lefthand.Texture = Resources.Load<Sprite>("Textures/Play/Tips/hand");
                    tips_lefthand.Scale = 1f;
                }
                tips_lefthand.Position = new Vector2(270, 70);
                tips_lefthand.Rotation = -90;
                tips_lefthand.Visible = true;

                if (SpriteBase.IsValid(tips_magnet))
                {
                    tips_magnet.Visible = false;
                }
                if (SpriteBase.IsValid(tips_nice))
                {
                    tips_nice.Visible = false;
                }

                if (LeftHandAccelerate == null)
                {
                    LeftHandAccelerate = new UniformlyAcceleratedLinearMove()
                    {
                        IsAccelerated = new List<bool>() { false, true },
                        UpdateCount = new List<int>() { 20, 20 }
                    };
                }
                LeftHandAccelerate.Vector3s = new List<Vector3>() { tips_lefthand.Position, tips_lefthand.Position + new Vector2(60, 0), tips_lefthand.Position };
                LeftHandAccelerate.Reset();
                CurrentDelayTime = 0;
                break;
            case TipsState.Energy:
                // Energy positions its pictures and hand relative to Config.ScreenHeightR. The
                // upright hand sits at (10, ScreenHeightR - 110) and moves 35 units down and back,
                // and the Hint picture is hidden.
                if (tips_energy == null)
                {
                    tips_energy = Instantiate(MainSprite);
                    tips_energy.transform.SetParent(this.transform);
                    tips_energy.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/Tips/{0}/energy", VB.Init.LanguageString));
                    tips_energy.Scale = 1f;
                    tips_energy.Position = VB.Init.IfZh_CN ? new Vector2(60, Config.ScreenHeightR - 390) : new Vector2(35f, Config.ScreenHeightR - 350);
                }
                if (tips_buy_energy == null)
                {
                    tips_buy_energy = Instantiate(MainSprite);
                    tips_buy_energy.transform.SetParent(this.transform);
                    tips_buy_energy.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/Tips/{0}/buy_energy", VB.Init.LanguageString));
                    tips_buy_energy.Scale = 1f;
                    tips_buy_energy.Position = VB.Init.IfZh_CN ? new Vector2(20, Config.ScreenHeightR - 210) : new Vector2(100, Config.ScreenHeightR - 130);
                }
                if (tips_lefthand == null)
                {
                    tips_lefthand = Instantiate(MainHand);
                    tips_lefthand.transform.SetParent(this.transform);
                    tips_lefthand.Texture = Resources.Load<Sprite>("Textures/Play/Tips/hand");
                    tips_lefthand.Scale = 1f;
                }
                tips_lefthand.Visible = true;
                tips_lefthand.Position = new Vector2(10, Config.ScreenHeightR - 110);
                tips_lefthand.Rotation = 0;

                if (tips_hint != null)
                {
                    tips_hint.Visible = false;
                }
                if (LeftHandAccelerate == null)
                {
                    LeftHandAccelerate = new UniformlyAcceleratedLinearMove()
                    {
                        IsAccelerated = new List<bool>() { false, true },
                        UpdateCount = new List<int>() { 20, 20 }
                    };
                }
                LeftHandAccelerate.Vector3s = new List<Vector3>() { tips_lefthand.Position, tips_lefthand.Position - new Vector2(0, 35), tips_lefthand.Position };
                LeftHandAccelerate.Reset();
                CurrentDelayTime = 0;
                break;
            // Puzzles and Snatch do nothing here because their sprites and path come from
            // SetProperty. The overlay is still shown and TipsState is still updated below.
            case TipsState.Puzzles:

                break;
            case TipsState.Snatch:



                break;
            case TipsState.Nice:
                // Nice is created centred (Origin 0.5, 0.5) at half the screen width and y =
                // ScreenHeightR / 2 + 50. Each entry restarts its fade-in from opacity 0 and scale
                // 1.2, which Update animates. The hand is hidden and is not moved in this state.
                if (tips_nice == null)
                {
                    tips_nice = Instantiate(MainSprite);
                    tips_nice.transform.SetParent(this.transform);
                    tips_nice.Texture = Resources.Load<Sprite>(string.Format("Textures/Play/Tips/{0}/nice", VB.Init.LanguageString));
                    tips_nice.Position = new Vector2(Config.ScreenWidthR / 2.0f, Config.ScreenHeightR / 2.0f + 50);
                    tips_nice.Origin = new Vector2(0.5f, 0.5f);
                    tips_nice.Scale = 1.0f;
                }
                if (SpriteBase.IsValid(tips_lefthand))
                {
                    tips_lefthand.Visible = false;
                }
                tips_nice.Opacity = 0f;
                tips_nice.Scale = 1.2f;
                tips_nice.Visible = true;

                CurrentDelayTime = 0f;
                break;
            case TipsState.JustHand:
                // JustHand builds a new mover instead of calling Reset, with a path from
                // BestPosition 50 units down and back. It hides the Nice, Magnet and Tap pictures.
                // Update counts time but never leaves this state on its own.
                LeftHandAccelerate = new UniformlyAcceleratedLinearMove()
                {
                    UpdateCount = new List<int>() { 20, 20 },
                    Vector3s = new List<Vector3>() { BestPosition, BestPosition - new Vector2(0, 50), BestPosition },
                    IsAccelerated = new List<bool>() { false, true }
                };
                if (tips_lefthand == null)
                {
                    tips_lefthand = Instantiate(MainHand);
                    tips_lefthand.transform.SetParent(this.transform);
                    tips_lefthand.Texture = Resources.Load<Sprite>("Textures/Play/Tips/hand");
                    tips_lefthand.Scale = 1f;
                }
                tips_lefthand.Rotation = 0;
                tips_lefthand.Visible = true;
                tips_lefthand.Position = BestPosition;

                if (SpriteBase.IsValid(tips_nice))
                {
                    tips_nice.Visible = false;
                }
                if (SpriteBase.IsValid(tips_magnet))
                {
                    tips_magnet.Visible = false;
                }
                if (SpriteBase.IsValid(tips_tap))
                {
                    tips_tap.Visible = false;
                }

                CurrentDelayTime = 0;
                break;
            case TipsState.None:
                // None hides the hand and pulldown only while IsFirstPlayShowTips is set. It
                // always clears IsntFallDownWall in GameData and deactivates the overlay, which
                // stops Update.
                if (GameDataManager.GameData.IsFirstPlayShowTips)
                {
                    if (tips_lefthand != null && tips_lefthand.Visible) tips_lefthand.Visible = false;
                    if (tips_pulldown != null && tips_pulldown.Visible) tips_pulldown.Visible = false;
                }//用过以后标志为 false    
                GameDataManager.GameData.IsntFallDownWall = false;//第一次玩警告一次！！

                Visible = false;
                break;
            default:
                break;
        }
        // None's Visible = false has to stand, so visibility is turned on only for other states.
        // Entering any other state shows the overlay again, even after RemoveChild hid it.
        if (tipsState != TipsState.None)
        {
            this.Visible = true;
        }
        // TipsState is set last, so during the switch it still holds the previous state. When
        // Update calls this method from one of its cases, the new state takes effect from the next
        // frame.
        this.TipsState = tipsState;
    }

    // Update is called once per frame
    void Update()
    {

        // While any of these six pop-up scenes is open, Update returns at once, so hand motion and
        // every timer pause until the pop-up closes.
        if (VB.Init.IsPopScene[SceneCategory.PauseScene]
            || VB.Init.IsPopScene[SceneCategory.SaveMeScene]
            || VB.Init.IsPopScene[SceneCategory.ShopScene]
            || VB.Init.IsPopScene[SceneCategory.CartScene]
            || VB.Init.IsPopScene[SceneCategory.MissionScene]
            || VB.Init.IsPopScene[SceneCategory.FinishScene]
            ) return;

        // Each frame moves the left hand one step along the path set by the last ChangeState or
        // SetProperty. It does this by passing the hand's current position to
        // AlwaysAcceleratedMove and storing the result.
        switch (TipsState)
        {
            case TipsState.Giftbox:
                tips_lefthand.Position = LeftHandAccelerate.AlwaysAcceleratedMove(tips_lefthand.Position);

                CurrentDelayTime += Time.deltaTime;

                // After 3 s in Giftbox, the overlay moves on to Slide. Slide has no timer, so it
                // stays until ChangeState is called again.
                if (CurrentDelayTime > TipsManager.DelayTime)
                {
                    this.ChangeState(TipsState.Slide);
                }
                break;
            case TipsState.Slide:
                tips_lefthand.Position = LeftHandAccelerate.AlwaysAcceleratedMove(tips_lefthand.Position);
                break;
            case TipsState.Button:
                tips_lefthand.Position = LeftHandAccelerate.AlwaysAcceleratedMove(tips_lefthand.Position);
                // The right hand repeats the left hand's motion at a fixed 215 units to its right.
                tips_righthand.Position = tips_lefthand.Position + new Vector2(215, 0);
                break;
            case TipsState.Door:
                tips_lefthand.Position = LeftHandAccelerate.AlwaysAcceleratedMove(tips_lefthand.Position);
                // Door, Tap and JustHand count time but do not change state here; the count stays
                // readable through CurrentDelayTime.
                CurrentDelayTime += Time.deltaTime;
                break;
            case TipsState.WallFall:
                CurrentDelayTime += Time.deltaTime;
                // WallFall ends itself after DelayTime. The move below still runs in this frame,
                // even though None has just hidden the overlay.
                if (CurrentDelayTime > TipsManager.DelayTime)
                {
                    this.ChangeState(TipsState.None);
                }
                tips_lefthand.Position = LeftHandAccelerate.AlwaysAcceleratedMove(tips_lefthand.Position);
                break;
            case TipsState.Tap:
                CurrentDelayTime += Time.deltaTime;

                tips_lefthand.Position = LeftHandAccelerate.AlwaysAcceleratedMove(tips_lefthand.Position);
                break;
            case TipsState.Magnet:
                tips_lefthand.Position = LeftHandAccelerate.AlwaysAcceleratedMove(tips_lefthand.Position);
                break;
            case TipsState.Hint:
                tips_lefthand.Position = LeftHandAccelerate.AlwaysAcceleratedMove(tips_lefthand.Position);
                break;
            case TipsState.Energy:
                tips_lefthand.Position = LeftHandAccelerate.AlwaysAcceleratedMove(tips_lefthand.Position);
                break;
            case TipsState.Puzzles:
                tips_lefthand.Position = LeftHandAccelerate.AlwaysAcceleratedMove(tips_lefthand.Position);
                break;
            case TipsState.Snatch:
                tips_lefthand.Position = LeftHandAccelerate.AlwaysAcceleratedMove(tips_lefthand.Position);
                break;
            case TipsState.Nice:
                // Per-frame steps, not scaled by Time.deltaTime, so the pop-in speed depends on
                // frame rate; the scale stops at its normal size, 1.
                tips_nice.Scale = Mathf.Max(tips_nice.Scale - 0.01f, 1f);
                tips_nice.Opacity += 0.1f;
                CurrentDelayTime += Time.deltaTime;

                // Nice uses a fixed 1 second rather than DelayTime; at 60 frames per second about
                // 60 frames pass, so scale falls from 1.2 to 1 in 20 frames while opacity keeps
                // climbing past 1 after ten frames.
                if (CurrentDelayTime > 1f)
                {
                    // Returning to None hides the overlay. tips_nice keeps its last scale and
                    // opacity until the next Nice entry resets them.
                    this.ChangeState(TipsState.None);
                }
                break;
            case TipsState.JustHand:
                CurrentDelayTime += Time.deltaTime;
                tips_lefthand.Position = LeftHandAccelerate.AlwaysAcceleratedMove(tips_lefthand.Position);
                break;
            case TipsState.None:
                break;
            default:
                break;
        }
    }
}
