/*
 * Moves two on-screen characters, the PCC and an optional NPC, through frame-by-frame state
 * machines: rise, fly sideways, fall onto a wall slot, then settle into a pose or step to a
 * neighbouring slot. MyUpdate reads the current states from VB.Init each call and advances the
 * active moves. ChangeState and ChangeNPCState are the single places where a state is entered;
 * they set animations through ChangeUsProperty and prepare the next path. CheckWallHeight picks
 * the neighbouring slot and builds the step deltas that MyUpdate consumes. StandHaveDoorPosition
 * snaps a character onto a slot and either reports whether it is a doorway or picks the matching
 * pose. Start must run before any of this, because every path dereferences the character scripts
 * it stores on VB.Init.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 人物
/// </summary>
public class CharacterManager : MonoBehaviour
{
    /// <summary>
    /// Found by name in Start and used there only to look up the PCC and NPC children.
    /// </summary>
    private Transform cvs_Main;
    private Transform go_back;

    /// <summary>
    /// 人物坐标信息
    /// </summary>
    private DifficultyDataItem DifficultyDataItem;

    /// <summary>
    /// 宝物掉落点Y
    /// </summary>
    public int LandingCenterPosY
    {
        // Converts the wall bottom height at the centre landing slot through GetOffsetPosY.
        // LandingPosY reads it when a falling character's x is within 5 of FlyCenterEndPosition.x.
        get { return GetOffsetPosY(VB.Init.WallBottomHeight[Config.CenterLandIndex]); }
    }
    /// <summary>
    /// 宝物掉落点Y
    /// </summary>
    public int LandingLeftPosY
    {
        // Same conversion for the left landing slot. LandingPosY uses it for any x more than 5
        // left of centre.
        get { return GetOffsetPosY(VB.Init.WallBottomHeight[Config.LeftLandIndex]); }
    }
    /// <summary>
    /// 宝物掉落点Y
    /// </summary>
    public int LandingRightPosY
    {
        // Same conversion for the right landing slot. LandingPosY uses it for any x more than 5
        // right of centre.
        get { return GetOffsetPosY(VB.Init.WallBottomHeight[Config.RightLandIndex]); }
    }

    /// <summary>
    /// 上一次P的位置
    /// </summary>
    public Vector2 PrePCCPosition { get; set; }
    /// <summary>
    /// 是否初始化影子
    /// </summary>
    public bool IsInitShadow { get; set; }

    /// <summary>
    /// PCC是否往左移动
    /// </summary>
    public bool IsPCCMoveToLeft { get; set; }

    /// <summary>
    /// 是否出汗
    /// </summary>
    public bool IsSweat { get; set; }

    /// <summary>
    /// 往左或者往右移动
    /// </summary>
    public List<int> MoveCount { get; set; }
    /// <summary>
    /// 检查NPC被赶出
    /// </summary>
    public bool IsCheckDrivenOut { get; set; }

    /// <summary>
    /// PCC下落移动
    /// </summary>
    private UniformlyAcceleratedLinearMove PCCDownMove;
    /// <summary>
    /// PCC起飞移动
    /// </summary>
    private UniformlyAcceleratedLinearMove PCCUpMove;
    /// <summary>
    /// PCC水平移动
    /// </summary>
    private UniformlyAcceleratedLinearMove PCCHorizontalMove;
    /// <summary>
    /// NPC下落移动
    /// </summary>
    private UniformlyAcceleratedLinearMove NPCDownMove;
    /// <summary>
    /// NPC起飞移动
    /// </summary>
    private UniformlyAcceleratedLinearMove NPCUpMove;
    /// <summary>
    /// NPC水平移动
    /// </summary>
    private UniformlyAcceleratedLinearMove NPCHorizontalMove;

    /// <summary>
    /// 多个门
    /// </summary>
    private bool IsMultipleDoor;

    /// <summary>
    /// 显示影子
    /// </summary>
    private bool IsShowShadow;
    /// <summary>
    /// Number of frames since the current shadow trail started. PlayPCCShadow uses it both in the
    /// opacity formula and as the last shadow index updated in a frame.
    /// </summary>
    private int ShadowUpdateCount;
    /// <summary>
    /// PCC位置改变的坐标
    /// </summary>
    private Vector2 PCCMoveToPosition;
    /// <summary>
    /// PCC增量
    /// </summary>
    private List<Vector2> PCCMoveDeltaPosition;
    /// <summary>
    /// PCC增量坐标下标
    /// </summary>
    private int PCCMoveDeltaIndex;
    /// <summary>
    /// PCC遇到门
    /// </summary>
    private bool IsPCCGetDoor;
    /// <summary>
    /// PCC门的下标
    /// </summary>
    private int PCCGetDoorIndex;
    /// <summary>
    /// PCC停下来的门下标
    /// </summary>
    private int PCCMoveGridIndex;

    /// <summary>
    /// 是否新的NPC
    /// </summary>
    private bool IsNewNPC;
    /// <summary>
    /// NPC状态间隔时间
    /// </summary>
    private float DelayTimeChangeNPCState;
    /// <summary>
    /// NPC往左移动
    /// </summary>
    private bool IsNPCMoveToLeft;
    /// <summary>
    /// NPC位置改变的坐标
    /// </summary>
    private Vector2 NPCMoveToPosition;
    /// <summary>
    /// NPC增量
    /// </summary>
    private List<Vector2> NPCMoveDeltaPosition;
    /// <summary>
    /// NPC增量坐标下标
    /// </summary>
    private int NPCMoveDeltaIndex;
    /// <summary>
    /// NPC移动多少格
    /// </summary>
    private int NPCMoveCount;
    /// <summary>
    /// NPC移动多少格总和
    /// </summary>
    private int NPCMoveSum;
    /// <summary>
    /// NPC有N
    /// </summary>
    private bool IsNPCSmart;
    /// <summary>
    /// NPC遇到门
    /// </summary>
    private bool IsNPCGetDoor;
    /// <summary>
    /// NPC门的下标
    /// </summary>
    private int NPCTargetDoorIndex;
    /// <summary>
    /// NPC停下来的门下标
    /// </summary>
    private int NPCMoveGridIndex;

    /// <summary>
    /// 初始化组件
    /// </summary>
    private void Start()
    {
        // Start takes the difficulty table from VB.Init. ResetProperty can later replace it, and
        // every per-level lookup indexes its arrays with VB.Init.CurrentLevel.
        this.DifficultyDataItem = VB.Init.DifficultyDataItem;
        this.cvs_Main = GameObject.Find("cvs_Main").transform;
        // Both character scripts are stored on VB.Init, and the state machines reach them only
        // from there. So MyUpdate, ChangeState and ChangeNPCState all need Start to have run
        // first.
        VB.Init.PCCScript = cvs_Main.Find("PCC").GetComponent<CharacterBase>();
        VB.Init.NPCScript = cvs_Main.Find("NPC").GetComponent<CharacterBase>();
        // The NPC starts hidden. Only ProduceNPC makes it visible again, and only after a
        // successful appearance roll.
        VB.Init.NPCScript.Visible = false;
    }

    /// <summary>
    /// 设置每帧一次的状态值
    /// </summary>
    public void MyUpdate()
    {
        // Only GameState.Play does any work. Ready breaks at once, and any other state matches no
        // case, so characters freeze outside Play.
        switch (VB.Init.CurrentState)
        {
            case GameState.Ready:
                break;
            case GameState.Play:
                // PCC state machine. Each case either advances the current move one step or hands
                // over to the next state through ChangeState, which ignores a request for the
                // state already current.
                switch (VB.Init.CurrentPCCState)
                {
                    case CharacterState.Up:
                        // AcceleratedMove is given the current position and its result becomes the
                        // new position. Once IsMoveFinish is set, the PCC enters Fly, which builds
                        // the horizontal path.
                        if (!this.PCCUpMove.IsMoveFinish)
                        {
                            VB.Init.PCCScript.Position = this.PCCUpMove.AcceleratedMove(VB.Init.PCCScript.Position);
                        }
                        else
                        {
                            this.ChangeState(CharacterState.Fly);
                        }
                        break;
                    case CharacterState.Fly:
                        // In the first stage, the TogetherReady wall state cuts the flight short
                        // by entering Down. The horizontal step below still runs this frame. If
                        // that move has already finished, its own ChangeState(Down) returns early
                        // because the state is already Down.
                        if (VB.Init.IsFirstStage && VB.Init.CurrentWallState == WallState.TogetherReady)
                        {
                            this.ChangeState(CharacterState.Down);
                        }
                        if (!this.PCCHorizontalMove.IsMoveFinish)
                        {
                            VB.Init.PCCScript.Position = this.PCCHorizontalMove.AcceleratedMove(VB.Init.PCCScript.Position);
                        }
                        else
                        {
                            this.ChangeState(CharacterState.Down);
                        }
                        break;
                    case CharacterState.Down:
                        if (!this.PCCDownMove.IsMoveFinish)
                        {
                            VB.Init.PCCScript.Position = this.PCCDownMove.AcceleratedMove(VB.Init.PCCScript.Position);
                        }
                        else
                        {
                            // The fall may end slightly off the landing line, so y is forced to
                            // LandingPosY before Shake. When the NPC is visible, Shake then snaps
                            // the PCC onto a slot.
                            VB.Init.PCCScript.Position = new Vector2(VB.Init.PCCScript.Position.x, this.LandingPosY(VB.Init.PCCScript.Position));
                            this.ChangeState(CharacterState.Shake);
                        }
                        break;
                    case CharacterState.Crouch:
                    case CharacterState.Lie:
                    case CharacterState.Roll:
                    case CharacterState.Stand:
                        // The four resting poses wait until the wall reports TogetherOpen and
                        // IsChangePCCState is set, then launch upward. ChangeState(Up) already
                        // forwards Up to the NPC. So the call inside returns at once when the NPC
                        // state is already Up, and it only acts when the first attempt left the
                        // NPC in another state.
                        if (VB.Init.CurrentWallState == WallState.TogetherOpen && VB.Init.IsChangePCCState)
                        {
                            this.ChangeState(CharacterState.Up);
                            if (VB.Init.NPCScript.Visible && !this.IsNewNPC)
                            {
                                this.ChangeNPCState(CharacterState.Up);
                            }
                        }
                        break;
                    case CharacterState.Shake:
                    case CharacterState.Dead:
                        //多人世界，PCC瞬移，抢夺点击，NPC变方向
                        if (VB.Init.NPCScript.Visible && !this.IsMultipleDoor && IsNPCGetDoor)
                        {
                            // Single-door mode with the NPC already on its target. If the target
                            // is one slot left of the PCC, or equals PCCMoveGridIndex + 9, every
                            // queued -1 entry is zeroed. Example: PCC on slot 4 and target 3
                            // cancels left steps, so the PCC cannot be sent onto the NPC's door.
                            if (this.NPCTargetDoorIndex == this.PCCMoveGridIndex - 1 || this.NPCTargetDoorIndex == (this.PCCMoveGridIndex + 10 - 1))
                            {
                                for (int i = 0; i < this.MoveCount.Count; i++)
                                {
                                    if (this.MoveCount[i] == -1)
                                    {
                                        this.MoveCount[i] = 0;
                                    }
                                }
                            }
                            else if (this.NPCTargetDoorIndex == this.PCCMoveGridIndex + 1 || this.NPCTargetDoorIndex == (this.PCCMoveGridIndex - 10 + 1))
                            {
                                for (int i = 0; i < this.MoveCount.Count; i++)
                                {
                                    if (this.MoveCount[i] == 1)
                                    {
                                        this.MoveCount[i] = 0;
                                    }
                                }
                            }
                        }
                        //赶出PCC
                        if (VB.Init.NPCScript.Visible && !IsCheckDrivenOut && !this.IsMultipleDoor && this.NPCMoveGridIndex == this.PCCMoveGridIndex && IsNPCGetDoor && IsPCCGetDoor)
                        {
                            this.IsCheckDrivenOut = true;
                            int rdm = UnityEngine.Random.Range(0, 100);
                            int drivenOutPby = VB.Init.IsBump ? this.DifficultyDataItem.BumpNPCDrivenOutPby[VB.Init.CurrentLevel] : this.DifficultyDataItem.NPCDrivenOutPby[VB.Init.CurrentLevel];
                            // Random.Range(0, 100) gives 0 to 99, so the table value works as a
                            // percentage. Example: drivenOutPby 30 with rdm 12 moves the NPC on in
                            // its own direction. With rdm 57 the PCC is pushed instead, in its
                            // current direction.
                            if (rdm < drivenOutPby)
                            {
                                this.CheckWallHeight(VB.Init.NPCScript, VB.Init.NPCScript.Other, this.IsNPCMoveToLeft, false);
                            }
                            else
                            {
                                this.CheckWallHeight(VB.Init.PCCScript, VB.Init.PCCScript.Other, this.IsPCCMoveToLeft, true);
                            }
                        }
                        //瞬移
                        if (this.MoveCount != null)
                        {
                            for (int i = 0; i < this.MoveCount.Count; i++)
                            {
                                if (this.MoveCount[i] == 1)
                                {
                                    this.IsPCCMoveToLeft = false;
                                    this.CheckWallHeight(VB.Init.PCCScript, VB.Init.PCCScript.Other, this.IsPCCMoveToLeft, true);
                                }
                                else if (this.MoveCount[i] == -1)
                                {
                                    this.IsPCCMoveToLeft = true;
                                    this.CheckWallHeight(VB.Init.PCCScript, VB.Init.PCCScript.Other, this.IsPCCMoveToLeft, true);
                                }
                                this.MoveCount[i] = 0;
                            }
                        }
                        break;
                    case CharacterState.Move:
                    case CharacterState.UpJump:
                    case CharacterState.DownJump:
                    case CharacterState.UpWalk:
                    case CharacterState.DownWalk:
                        // Step toward PCCMoveToPosition by one entry of PCCMoveDeltaPosition per
                        // frame. The index stops at the last entry, so the smallest step repeats
                        // until the target is reached or passed. Example: x 240 toward 192 gives
                        // deltas 24, 16 and 8, so x goes 216, 200, 192. The next frame snaps to
                        // the target and enters Shake.
                        if (this.IsPCCMoveToLeft)
                        {
                            if (VB.Init.PCCScript.Position.x > this.PCCMoveToPosition.x)
                            {
                                // Each delta is (start - target) scaled, so subtracting it moves
                                // toward the target in either direction, and y changes along with
                                // x.
                                VB.Init.PCCScript.Position -= this.PCCMoveDeltaPosition[this.PCCMoveDeltaIndex];
                                if(this.PCCMoveDeltaIndex < this.PCCMoveDeltaPosition.Count - 1)
                                {
                                    this.PCCMoveDeltaIndex++;
                                }
                            }
                            else
                            {
                                VB.Init.PCCScript.Position = this.PCCMoveToPosition;
                                this.ChangeState(CharacterState.Shake);
                            }
                        }
                        else
                        {
                            // Rightward move. The loop ends once x is no longer below the target,
                            // and a final overshoot is corrected by the snap below.
                            if (VB.Init.PCCScript.Position.x < this.PCCMoveToPosition.x)
                            {
                                VB.Init.PCCScript.Position -= this.PCCMoveDeltaPosition[this.PCCMoveDeltaIndex];
                                if (this.PCCMoveDeltaIndex < this.PCCMoveDeltaPosition.Count - 1)
                                {
                                    this.PCCMoveDeltaIndex++;
                                }
                            }
                            else
                            {
                                VB.Init.PCCScript.Position = this.PCCMoveToPosition;
                                this.ChangeState(CharacterState.Shake);
                            }
                        }
                        // While the second body Other is shown, it sits at x 480 or -480. The sign
                        // depends on which side of FlyCenterEndPosition.x the PCC is on and on the
                        // sign of its localScale.x. A localScale.x of exactly 0 leaves it where it
                        // was.
                        if (VB.Init.PCCScript.Other.Visible)
                        {
                            if (VB.Init.PCCScript.Position.x < Config.FlyCenterEndPosition.x)
                            {
                                if(VB.Init.PCCScript.transform.localScale.x > 0)
                                {
                                    VB.Init.PCCScript.Other.Position = new Vector2(480, 0);
                                }
                                else if(VB.Init.PCCScript.transform.localScale.x < 0)
                                {
                                    VB.Init.PCCScript.Other.Position = new Vector2(-480, 0);
                                }
                            }
                            else
                            {
                                if (VB.Init.PCCScript.transform.localScale.x > 0)
                                {
                                    VB.Init.PCCScript.Other.Position = new Vector2(-480, 0);
                                }
                                else if (VB.Init.PCCScript.transform.localScale.x < 0)
                                {
                                    VB.Init.PCCScript.Other.Position = new Vector2(480, 0);
                                }
                            }
                        }
                        break;
                }
                // The NPC machine runs only when the difficulty has an NPC.
                // DelayTimeChangeNPCState counts seconds since the last NPC state change, because
                // ChangeNPCState resets it to 0.
                if (this.DifficultyDataItem.HaveNPC)
                {
                    this.DelayTimeChangeNPCState += Time.deltaTime;
                    switch (VB.Init.CurrentNPCState)
                    {
                        case CharacterState.Up:
                            if (!this.NPCUpMove.IsMoveFinish)
                            {
                                VB.Init.NPCScript.Position = this.NPCUpMove.AcceleratedMove(VB.Init.NPCScript.Position);
                            }
                            else
                            {
                                this.ChangeNPCState(CharacterState.Fly);
                            }
                            break;
                        case CharacterState.Fly:
                            // A freshly spawned NPC has no horizontal path. It hovers in Fly until
                            // the PCC enters Down, then descends with it. An NPC carried over from
                            // earlier follows its own horizontal move first.
                            if (this.IsNewNPC)
                            {
                                if( VB.Init.CurrentPCCState == CharacterState.Down)
                                {
                                    this.ChangeNPCState(CharacterState.Down);
                                }
                            }
                            else
                            {
                                if (!this.NPCHorizontalMove.IsMoveFinish)
                                {
                                    VB.Init.NPCScript.Position = this.NPCHorizontalMove.AcceleratedMove(VB.Init.NPCScript.Position);
                                }
                                else
                                {
                                    this.ChangeNPCState(CharacterState.Down);
                                }
                            }
                            break;
                        case CharacterState.Down:
                            if (!this.NPCDownMove.IsMoveFinish)
                            {
                                VB.Init.NPCScript.Position = this.NPCDownMove.AcceleratedMove(VB.Init.NPCScript.Position);
                            }
                            else
                            {
                                // As for the PCC, y is forced to the landing line before Shake.
                                // ChangeNPCState(Shake) then decides IsNPCGetDoor.
                                VB.Init.NPCScript.Position = new Vector2(VB.Init.NPCScript.Position.x, this.LandingPosY(VB.Init.NPCScript.Position));
                                this.ChangeNPCState(CharacterState.Shake);
                            }
                            break;
                        case CharacterState.Stand:
                            break;
                        case CharacterState.Lie:
                            break;
                        case CharacterState.Roll:
                            break;
                        case CharacterState.Crouch:
                            break;
                        case CharacterState.Shake:
                        case CharacterState.Dead:
                            // While IsSecondCheckDodge is set, the NPC does not act. Otherwise it
                            // waits the per-level time in its slot before doing anything. Example:
                            // waitTime 1.5 means it acts on the first frame after 1.5 s have
                            // accumulated.
                            if (!VB.Init.IsSecondCheckDodge)
                            {
                                float waitTime = VB.Init.IsBump ? this.DifficultyDataItem.BumpNPCWaitTimeInDoor[VB.Init.CurrentLevel] : this.DifficultyDataItem.NPCWaitTimeInDoor[VB.Init.CurrentLevel];
                                if (this.DelayTimeChangeNPCState > waitTime)
                                {
                                    //多人世界，在PCC与NPC之间闪躲
                                    if (this.IsMultipleDoor)
                                    {
                                        // Multi-door mode. If the PCC holds the door the NPC is
                                        // aiming for, the NPC drops its door flag and retargets.
                                        // ProduceNPCSmartMove skips PCCGetDoorIndex when choosing,
                                        // so the new target is a different door.
                                        if(this.IsPCCGetDoor && this.NPCTargetDoorIndex == this.PCCGetDoorIndex)
                                        {
                                            this.IsNPCGetDoor = false;
                                            this.ProduceNPCSmartMove();
                                        }
                                    }
                                    else
                                    {
                                        // Single-door mode. While the PCC is on a slot directly
                                        // beside the NPC, this break leaves the switch, so the NPC
                                        // does not move. The test is repeated on every later
                                        // frame.
                                        if (this.IsPCCGetDoor && (this.PCCMoveGridIndex == this.NPCMoveGridIndex - 1 || this.PCCMoveGridIndex == this.NPCMoveGridIndex + 1))
                                        {
                                            break;
                                        }
                                    }
                                    //NPC移动
                                    if (!this.IsNPCGetDoor)
                                    {
                                        this.CheckWallHeight(VB.Init.NPCScript, VB.Init.NPCScript.Other, this.IsNPCMoveToLeft, false);
                                    }
                                    else if(!IsNPCSmart)
                                    {
                                        this.CheckWallHeight(VB.Init.NPCScript, VB.Init.NPCScript.Other, this.IsNPCMoveToLeft, false);
                                    }
                                }
                            }
                            break;
                        case CharacterState.Move:
                        case CharacterState.UpJump:
                        case CharacterState.DownJump:
                        case CharacterState.UpWalk:
                        case CharacterState.DownWalk:
                            // Same stepping as the PCC. The delta list here has NPCMoveCount
                            // entries of shrinking size, built in CheckWallHeight.
                            if (this.IsNPCMoveToLeft)
                            {
                                if (VB.Init.NPCScript.Position.x > this.NPCMoveToPosition.x)
                                {
                                    VB.Init.NPCScript.Position -= this.NPCMoveDeltaPosition[this.NPCMoveDeltaIndex];
                                    if (this.NPCMoveDeltaIndex < this.NPCMoveDeltaPosition.Count - 1)
                                    {
                                        this.NPCMoveDeltaIndex++;
                                    }
                                }
                                else
                                {
                                    VB.Init.NPCScript.Position = this.NPCMoveToPosition;
                                    this.ChangeNPCState(CharacterState.Shake);
                                }
                            }
                            else
                            {
                                if (VB.Init.NPCScript.Position.x < this.NPCMoveToPosition.x)
                                {
                                    VB.Init.NPCScript.Position -= this.NPCMoveDeltaPosition[this.NPCMoveDeltaIndex];
                                    if (this.NPCMoveDeltaIndex < this.NPCMoveDeltaPosition.Count - 1)
                                    {
                                        this.NPCMoveDeltaIndex++;
                                    }
                                }
                                else
                                {
                                    VB.Init.NPCScript.Position = this.NPCMoveToPosition;
                                    this.ChangeNPCState(CharacterState.Shake);
                                }
                            }
                            if (VB.Init.NPCScript.Other.Visible)
                            {
                                if (VB.Init.NPCScript.Position.x < Config.FlyCenterEndPosition.x)
                                {
                                    if (VB.Init.NPCScript.transform.localScale.x > 0)
                                    {
                                        VB.Init.NPCScript.Other.Position = new Vector2(480, 0);
                                    }
                                    else if (VB.Init.NPCScript.transform.localScale.x < 0)
                                    {
                                        VB.Init.NPCScript.Other.Position = new Vector2(-480, 0);
                                    }
                                }
                                else
                                {
                                    if (VB.Init.NPCScript.transform.localScale.x > 0)
                                    {
                                        VB.Init.NPCScript.Other.Position = new Vector2(-480, 0);
                                    }
                                    else if (VB.Init.NPCScript.transform.localScale.x < 0)
                                    {
                                        VB.Init.NPCScript.Other.Position = new Vector2(480, 0);
                                    }
                                }
                            }
                            break;
                    }
                }
                // The shadow trail is advanced once per Play frame, after both state machines have
                // moved their characters.
                this.PlayPCCShadow();
                break;
        }
    }

    /// <summary>
    /// 改变角色状态
    /// </summary>
    /// <param name="state"></param>
    public void ChangeState(CharacterState state)
    {
        // Re-entering the current state is a no-op. So side effects such as the
        // StandHaveDoorPosition call in Shake, or the roll counter, only happen on a real change.
        if (VB.Init.CurrentPCCState == state)
        {
            return;
        }
        VB.Init.CurrentPCCState = state;
        // Only the PCC animator triggers are cleared, so the trigger set by ChangeUsProperty is
        // the only one pending.
        this.ResetTrigger(true, false);
        switch (VB.Init.CurrentPCCState)
        {
            case CharacterState.Up:
                if (VB.Init.PCCScript.Other.Visible)
                {
                    VB.Init.PCCScript.Other.Visible = false;
                }
                if (!VB.Init.PCCScript.Visible)
                {
                    VB.Init.PCCScript.Visible = true;
                }
                // A new round starts here. The dodge and tap flags are cleared, MoveCount starts
                // empty, and sweat is reset. The PCC and any leftover NPC are then sent up
                // together.
                VB.Init.IsSecondCheckDodge = false;
                VB.Init.IsFirstCheckDodge = false;
                VB.Init.IsTapMovePCCValid = false;
                this.MoveCount = new List<int>();
                this.IsSweat = false;
                this.ChangeUsProperty(state, VB.Init.PCCScript, false, false);
                this.ChangeNPCState(state);
                // Produce must come before Reset, since it may create the move object. The path is
                // a two-point vertical line from the current position to FlyCenterEndPosition.y,
                // keeping x.
                this.ProducePCCUpMove();
                this.PCCUpMove.Reset();
                this.PCCUpMove.Vector3s = new List<Vector3>
                {
                    VB.Init.PCCScript.Position,
                    new Vector3(VB.Init.PCCScript.Position.x, Config.FlyCenterEndPosition.y)
                };
                break;
            case CharacterState.Fly:
                VB.Init.IsTapMovePCCValid = false;
                VB.Init.IsSecondCheckDodge = false;
                VB.Init.IsFirstCheckDodge = false;
                // MoveCount is reused when it exists, so steps queued during Up are dropped on
                // entering Fly.
                if (this.MoveCount == null)
                {
                    this.MoveCount = new List<int>();
                }
                else
                {
                    this.MoveCount.Clear();
                }
                this.ChangeUsProperty(state, VB.Init.PCCScript, false, false);
                // The PCC flies away from a visible NPC: an NPC further right sends it to
                // FlyLeftEndPosition, and otherwise to FlyRightEndPosition. With no NPC visible it
                // heads for the centre.
                if (VB.Init.NPCScript.Visible)
                {
                    if (VB.Init.NPCScript.Position.x > VB.Init.PCCScript.Position.x)
                    {
                        this.ProducePCCHorizontalMove();
                        this.PCCHorizontalMove.Reset();
                        this.PCCHorizontalMove.Vector3s = new List<Vector3>
                        {
                            VB.Init.PCCScript.Position,
                            Config.FlyLeftEndPosition
                        };
                    }
                    else
                    {
                        this.ProducePCCHorizontalMove();
                        this.PCCHorizontalMove.Reset();
                        this.PCCHorizontalMove.Vector3s = new List<Vector3>
                        {
                            VB.Init.PCCScript.Position,
                            Config.FlyRightEndPosition
                        };
                    }
                }
                else
                {
                    this.ProducePCCHorizontalMove();
                    this.PCCHorizontalMove.Reset();
                    this.PCCHorizontalMove.Vector3s = new List<Vector3>
                    {
                        VB.Init.PCCScript.Position,
                        Config.FlyCenterEndPosition
                    };
                }
                break;
            case CharacterState.Down:
                this.ChangeUsProperty(state, VB.Init.PCCScript, false, false);
                // Door flags are cleared before landing, so the checks after landing start fresh.
                // The landing y comes from LandingPosY of the x the PCC has when the fall begins.
                this.IsPCCGetDoor = false;
                this.PCCGetDoorIndex = 0;
                this.ProducePCCDownMove();
                this.PCCDownMove.Reset();
                this.PCCDownMove.Vector3s = new List<Vector3>
                {
                    VB.Init.PCCScript.Position,
                    new Vector3(VB.Init.PCCScript.Position.x, this.LandingPosY(VB.Init.PCCScript.Position))
                };
                break;
            case CharacterState.Stand:
                VB.Init.IsTapMovePCCValid = false;
                this.ChangeUsProperty(state, VB.Init.PCCScript, false, false);
                break;
            case CharacterState.Lie:
                VB.Init.IsTapMovePCCValid = false;
                this.ChangeUsProperty(state, VB.Init.PCCScript, false, this.IsSweat);
                break;
            case CharacterState.Roll:
                this.ChangeUsProperty(state, VB.Init.PCCScript, false, this.IsSweat);
                VB.Init.IsTapMovePCCValid = false;
                // Counts entries into Roll. Because same-state calls return early, repeated Roll
                // requests without another state between them count once.
                VB.Init.TotalRollDownPerRound++;
                break;
            case CharacterState.Crouch:
                this.ChangeUsProperty(state, VB.Init.PCCScript, false, this.IsSweat);
                VB.Init.IsTapMovePCCValid = false;
                break;
            case CharacterState.Shake:
            case CharacterState.Dead:
                // Landing enables tap moves. With a visible NPC, the PCC is snapped to a slot and
                // only queried for a door, without changing pose. If that leaves a door it held
                // while the NPC is off its door and smart, the NPC retargets and the drive-out
                // roll is re-armed.
                VB.Init.IsTapMovePCCValid = true;
                this.ChangeUsProperty(state, VB.Init.PCCScript, false, false);
                if (VB.Init.NPCScript.Visible)
                {
                    bool oldIsPCCGetDoor = this.IsPCCGetDoor;
                    this.IsPCCGetDoor = this.StandHaveDoorPosition(VB.Init.PCCScript, true, false);
                    if (oldIsPCCGetDoor && !this.IsPCCGetDoor &&  !IsNPCGetDoor && IsNPCSmart)
                    {
                        IsCheckDrivenOut = false;
                        this.PCCGetDoorIndex = 0;
                        this.ProduceNPCSmartMove();
                    }
                }
                break;
            case CharacterState.Move:
            case CharacterState.UpJump:
            case CharacterState.DownJump:
            case CharacterState.UpWalk:
            case CharacterState.DownWalk:
                // Moving states face the character by IsPCCMoveToLeft, which CheckWallHeight
                // callers set beforehand.
                this.ChangeUsProperty(state, VB.Init.PCCScript, this.IsPCCMoveToLeft, false);
                break;
        }
    }
    /// <summary>
    /// 改变npc角色状态
    /// </summary>
    /// <param name="state"></param>
    public void ChangeNPCState(CharacterState state)
    {
        // No-op when the difficulty has no NPC or the state is unchanged. Every real change
        // restarts the wait timer that the Shake/Dead case measures against.
        if (!this.DifficultyDataItem.HaveNPC)
        {
            return;
        }
        if (VB.Init.CurrentNPCState == state)
        {
            return;
        }
        VB.Init.CurrentNPCState = state;
        this.ResetTrigger(false, true);
        this.DelayTimeChangeNPCState = 0f;
        switch (state)
        {
            case CharacterState.Up:
                // If no NPC may appear, the state is set to None rather than Up. A later
                // ChangeNPCState(Up) then passes the same-state check and tries again.
                if (!this.ProduceNPC())
                {
                    VB.Init.CurrentNPCState = CharacterState.None;
                    return;
                }
                // A newly spawned NPC skips the rise. Its state is set straight to Fly without
                // running the Fly case below, so it gets no horizontal path and waits in MyUpdate
                // for the PCC to start falling.
                if (this.IsNewNPC)
                {
                    VB.Init.CurrentNPCState = CharacterState.Fly;
                    this.ChangeUsProperty(CharacterState.Fly, VB.Init.NPCScript, false, false);
                }
                else
                {
                    this.ChangeUsProperty(state, VB.Init.NPCScript, false, false);
                    this.ProduceNPCUpMove();
                    this.NPCUpMove.Reset();
                    this.NPCUpMove.Vector3s = new List<Vector3>
                    {
                        VB.Init.NPCScript.Position,
                        new Vector3(VB.Init.NPCScript.Position.x, Config.FlyCenterEndPosition.y)
                    };
                }
                if (VB.Init.NPCScript.Other.Visible)
                {
                    VB.Init.NPCScript.Other.Visible = false;
                }
                break;
            case CharacterState.Fly:
                this.ChangeUsProperty(state, VB.Init.NPCScript, false, false);
                // The NPC flies toward the side it is already on. An NPC right of the PCC goes to
                // FlyRightEndPosition, and otherwise to FlyLeftEndPosition.
                if (VB.Init.NPCScript.Position.x > VB.Init.PCCScript.Position.x)
                {
                    this.ProduceNPCHorizontalMove();
                    this.NPCHorizontalMove.Reset();
                    this.NPCHorizontalMove.Vector3s = new List<Vector3>
                    {
                        VB.Init.NPCScript.Position,
                        Config.FlyRightEndPosition
                    };
                }
                else
                {
                    this.ProduceNPCHorizontalMove();
                    this.NPCHorizontalMove.Reset();
                    this.NPCHorizontalMove.Vector3s = new List<Vector3>
                    {
                        VB.Init.NPCScript.Position,
                        Config.FlyLeftEndPosition
                    };
                }
                break;
            case CharacterState.Down:
                this.ChangeUsProperty(state, VB.Init.NPCScript, false, false);
                // Landing starts a new chase. The NPC is no longer new, door and drive-out flags
                // reset, and smartness is rolled as a percentage. The tint marks the result: red
                // when smart, Config.GreenYellow when not.
                this.IsNewNPC = false;
                this.IsNPCGetDoor = false;
                this.IsCheckDrivenOut = false;
                int pby = VB.Init.IsBump ? this.DifficultyDataItem.BumpNPCSmartPby[VB.Init.CurrentLevel] : this.DifficultyDataItem.NPCSmartPby[VB.Init.CurrentLevel];
                this.IsNPCSmart = UnityEngine.Random.Range(0, 100) < pby;
                if (this.IsNPCSmart)
                {
                    VB.Init.NPCScript.TintColor = Color.red;
                    VB.Init.NPCScript.Other.TintColor = Color.red;
                }
                else
                {
                    VB.Init.NPCScript.TintColor = Config.GreenYellow;
                    VB.Init.NPCScript.Other.TintColor = Config.GreenYellow;
                }
                // The target door and direction are chosen before the fall, so they are ready when
                // the NPC lands and its Shake check compares against NPCTargetDoorIndex.
                this.ProduceNPCSmartMove();
                this.ProduceNPCDownMove();
                this.NPCDownMove.Reset();
                this.NPCDownMove.Vector3s = new List<Vector3>
                {
                    VB.Init.NPCScript.Position,
                    new Vector3(VB.Init.NPCScript.Position.x, this.LandingPosY(VB.Init.NPCScript.Position))
                };
                break;
            case CharacterState.Stand:
                this.ChangeUsProperty(state, VB.Init.NPCScript, false, false);
                break;
            case CharacterState.Lie:
                this.ChangeUsProperty(state, VB.Init.NPCScript, false, false);
                break;
            case CharacterState.Roll:
                this.ChangeUsProperty(state, VB.Init.NPCScript, false, false);
                break;
            case CharacterState.Crouch:
                this.ChangeUsProperty(state, VB.Init.NPCScript, false, false);
                break;
            case CharacterState.Shake:
                // Snaps the NPC onto a slot. IsNPCGetDoor is true only when that slot has a
                // doorway and is the NPC's own target.
                this.IsNPCGetDoor = this.StandHaveDoorPosition(VB.Init.NPCScript, false, false);
                this.ChangeUsProperty(state, VB.Init.NPCScript, false, false);
                break;
            case CharacterState.Move:
                this.ChangeUsProperty(state, VB.Init.NPCScript, this.IsNPCMoveToLeft, false);
                break;
            case CharacterState.UpJump:
                this.ChangeUsProperty(state, VB.Init.NPCScript, this.IsNPCMoveToLeft, false);
                break;
            case CharacterState.DownJump:
                this.ChangeUsProperty(state, VB.Init.NPCScript, this.IsNPCMoveToLeft, false);
                break;
            case CharacterState.UpWalk:
                this.ChangeUsProperty(state, VB.Init.NPCScript, this.IsNPCMoveToLeft, false);
                break;
            case CharacterState.DownWalk:
                this.ChangeUsProperty(state, VB.Init.NPCScript, this.IsNPCMoveToLeft, false);
                break;
            case CharacterState.Dead:
                this.IsNPCGetDoor = this.StandHaveDoorPosition(VB.Init.NPCScript, false, false);
                this.ChangeUsProperty(state, VB.Init.NPCScript, false, false);
                break;
        }
    }

    /// <summary>
    /// 重来
    /// </summary>
    public void Restart()
    {
        // Restart only hides the NPC and sets its state to None. PCC state and the difficulty
        // values are left unchanged here.
        this.RemoveNPC();
    }

    /// <summary>
    /// 重置trigger
    /// </summary>
    public void ResetTrigger(bool ispcc = true, bool isnpc = true)
    {
        // For each selected character that is visible, every trigger name in CharacterTriggerList
        // except None is reset on its animator. Hidden characters are skipped. Called without
        // arguments, it clears both.
        if (ispcc)
        {
            if (VB.Init.PCCScript.Visible)
            {
                for (int i = 0; i < VB.Init.CharacterTriggerList.Count; i++)
                {
                    if (VB.Init.CharacterTriggerList[i] != TriggerState.None)
                    {
                        VB.Init.PCCScript.CharacterAnimator.ResetTrigger(VB.Init.CharacterTriggerList[i].ToString());
                    }
                }
            }
        }
        if (isnpc)
        {
            if (VB.Init.NPCScript.Visible)
            {
                for (int i = 0; i < VB.Init.CharacterTriggerList.Count; i++)
                {
                    if (VB.Init.CharacterTriggerList[i] != TriggerState.None)
                    {
                        VB.Init.NPCScript.CharacterAnimator.ResetTrigger(VB.Init.CharacterTriggerList[i].ToString());
                    }
                }
            }
        }
    }
    /// <summary>
    /// 重置人物参数
    /// </summary>
    /// <param name="difficultyDataItem"></param>
    public void ResetProperty(DifficultyDataItem difficultyDataItem)
    {
        // Takes the new difficulty table, clears triggers on both characters, and restores PCC
        // opacity. The NPC and both second bodies are hidden, while the PCC itself keeps its
        // visibility.
        this.DifficultyDataItem = difficultyDataItem;
        this.ResetTrigger();
        VB.Init.PCCScript.Opacity = 1f;
        VB.Init.PCCScript.Other.Visible = false;
        VB.Init.NPCScript.Visible = false;
        VB.Init.NPCScript.Other.Visible = false;
    }

    /// <summary>
    /// 站着是否是门的位置
    /// </summary>
    /// <param name="us"></param>
    /// <returns></returns>
    public bool StandHaveDoorPosition(CharacterBase us, bool is_pcc = true, bool is_change_state = true)
    {
        // A null character counts as passing. Otherwise the result is false whenever no slot
        // matches, or a slot without a doorway is found.
        bool isPass = true;
        if (us == null)
        {
            return isPass;
        }

        int standPosX = 0;
        bool isToLeft = is_pcc ? IsPCCMoveToLeft : IsNPCMoveToLeft;
        // Looks for the slot that covers the character's span, from x - HalfWidth to x +
        // HalfWidth. Scanning runs from the left when moving left and from the right otherwise.
        // Example with slots at 0, 48 and 96, HalfWidth 24 and GridWidth 48: x 60 resolves to 48
        // from either side.
        if (isToLeft)
        {
            for (int i = 0; i < Config.DoorPositionX.Count; i++)
            {
                int val = Config.DoorPositionX[i];
                if (val >= us.Position.x - Config.HalfWidth)
                {
                    if (val + Config.GridWidth >= us.Position.x + Config.HalfWidth)
                    {
                        standPosX = val;
                        break;
                    }
                }
            }
        }
        else
        {
            for (int i = Config.DoorPositionX.Count - 1; i >= 0; i--)
            {
                int val = Config.DoorPositionX[i];

                if (val <= us.Position.x + Config.HalfWidth)
                {
                    if (val - Config.GridWidth <= us.Position.x - Config.HalfWidth)
                    {
                        standPosX = val;
                        break;
                    }
                }
            }
        }

        // With no match, standPosX stays 0. IndexOf then finds a slot at x 0 if one exists, or
        // gives -1 and the character is left where it is.
        int index = Config.DoorPositionX.IndexOf(standPosX);
        if (index == -1)
        {
            isPass = false;
        }
        else
        {
            // Snaps the character to the slot's x and to the offset wall height of that slot.
            us.Position = new Vector2(standPosX, GetOffsetPosY(VB.Init.WallBottomHeight[index]));
            // PCCGetDoorIndex is recorded only in multi-door mode and only for a doorway. The grid
            // index is recorded for any slot.
            if (is_pcc && this.IsMultipleDoor && VB.Init.WallDoorways[index] != DoorwayCategory.None)
            {
                this.PCCGetDoorIndex = index;
            }
            if (is_pcc)
            {
                this.PCCMoveGridIndex = index;
            }
            else
            {
                this.NPCMoveGridIndex = index;
            }
            // Query mode changes no state and only judges the slot. A slot without a doorway
            // fails, and for the NPC, a doorway other than its target fails too.
            if (!is_change_state)
            {
                if (VB.Init.WallDoorways[index] == DoorwayCategory.None)
                {
                    isPass = false;
                }
                else if (!is_pcc && index != this.NPCTargetDoorIndex)
                {
                    isPass = false;
                }
            }
            else
            {
                // Pose mode maps the doorway type to a pose: Door60 to Stand, Door45 to Crouch,
                // Door40 to Lie and Door35 to Roll. A slot without a doorway means Dead and a
                // false result.
                if (is_pcc)
                {
                    switch (VB.Init.WallDoorways[index])
                    {
                        case DoorwayCategory.None:
                            this.ChangeState(CharacterState.Dead);
                            isPass = false;
                            break;
                        case DoorwayCategory.Door60:
                            this.ChangeState(CharacterState.Stand);
                            break;
                        case DoorwayCategory.Door45:
                            this.ChangeState(CharacterState.Crouch);
                            break;
                        case DoorwayCategory.Door40:
                            this.ChangeState(CharacterState.Lie);
                            break;
                        case DoorwayCategory.Door35:
                            this.ChangeState(CharacterState.Roll);
                            break;
                    }
                }
                else
                {
                    switch (VB.Init.WallDoorways[index])
                    {
                        case DoorwayCategory.None:
                            this.ChangeNPCState(CharacterState.Dead);
                            isPass = false;
                            break;
                        case DoorwayCategory.Door60:
                            this.ChangeNPCState(CharacterState.Stand);
                            break;
                        case DoorwayCategory.Door45:
                            this.ChangeNPCState(CharacterState.Crouch);
                            break;
                        case DoorwayCategory.Door40:
                            this.ChangeNPCState(CharacterState.Lie);
                            break;
                        case DoorwayCategory.Door35:
                            this.ChangeNPCState(CharacterState.Roll);
                            break;
                    }
                }
            }
        }
        return isPass;
    }

    /// <summary>
    /// NPC是否抢PCC的门
    /// </summary>
    /// <param name="isChange"></param>
    /// <returns></returns>
    public bool UseSnatchGetDoor(bool isChange)
    {
        // Only applies in single-door mode with the NPC active, on its door, and IsFirstCheckDodge
        // not set. With isChange false it is a pure test. With isChange true both characters step
        // the same way, and IsCheckDrivenOut is set so the drive-out roll is skipped.
        if (VB.Init.NPCScript.gameObject.activeSelf && !this.IsMultipleDoor && this.IsNPCGetDoor && !VB.Init.IsFirstCheckDodge)
        {
            // Target one slot left of the PCC, or PCCMoveGridIndex + 9. Both characters are sent
            // left, each through CheckWallHeight.
            if (this.NPCTargetDoorIndex == this.PCCMoveGridIndex - 1 || this.NPCTargetDoorIndex == (this.PCCMoveGridIndex + 10 - 1))
            {
                if (isChange)
                {
                    this.IsPCCMoveToLeft = true;
                    this.IsNPCMoveToLeft = true;
                    this.IsCheckDrivenOut = true;
                    this.CheckWallHeight(VB.Init.PCCScript, VB.Init.PCCScript.Other, this.IsPCCMoveToLeft, true);
                    this.CheckWallHeight(VB.Init.NPCScript, VB.Init.NPCScript.Other, this.IsNPCMoveToLeft, false);
                }
                return true;
            }
            else if (this.NPCTargetDoorIndex == this.PCCMoveGridIndex + 1 || this.NPCTargetDoorIndex == (this.PCCMoveGridIndex - 10 + 1))
            {
                if (isChange)
                {
                    this.IsPCCMoveToLeft = false;
                    this.IsNPCMoveToLeft = false;
                    this.IsCheckDrivenOut = true;
                    this.CheckWallHeight(VB.Init.PCCScript, VB.Init.PCCScript.Other, this.IsPCCMoveToLeft, true);
                    this.CheckWallHeight(VB.Init.NPCScript, VB.Init.NPCScript.Other, this.IsNPCMoveToLeft, false);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 移除NPC
    /// </summary>
    public void RemoveNPC()
    {
        // Acts only on a visible NPC. Setting the state to None lets the next round's
        // ChangeNPCState(Up) pass the same-state check.
        if (VB.Init.NPCScript.Visible)
        {
            if (VB.Init.NPCScript.Other.Visible)
            {
                VB.Init.NPCScript.Other.Visible = false;
            }
            VB.Init.NPCScript.Visible = false;
            VB.Init.CurrentNPCState = CharacterState.None;
        }
    }

    /// <summary>
    /// 获得偏移量y
    /// </summary>
    /// <returns></returns>
    public int GetOffsetPosY(int bottomWallHeight)
    {
        // In CalcHeight mode the height is divided by ScaleFactor, truncated, then offset plus 1.
        // Example: height 100, ScaleFactor 2 and offset 10 give 50 + 10 + 1 = 61. In the other
        // mode the same inputs give 110.
        if (Config.SizeType == SizeType.CalcHeight)
        {
            return (int)(bottomWallHeight / Config.ScaleFactor) + Config.OffsetWallHeight + 1;
        }
        else
        {
            return bottomWallHeight + Config.OffsetWallHeight;
        }
    }

    /// <summary>
    /// 掉落位置
    /// </summary>
    private int LandingPosY(Vector2 pos)
    {
        // Picks one of three landing heights from x alone. Within 5 of the centre x the centre
        // height is used; example: centre + 3 lands on the centre height, while centre + 5 lands
        // on the right.
        if (Mathf.Abs(pos.x - Config.FlyCenterEndPosition.x) < 5)
        {
            return this.LandingCenterPosY;
        }
        else if (pos.x > Config.FlyCenterEndPosition.x)
        {
            return this.LandingRightPosY;
        }
        else
        {
            return this.LandingLeftPosY;
        }
    }

    /// <summary>
    /// 检查墙位置和战士处理
    /// </summary>
    /// <param name="us"></param>
    /// <param name="is_to_left"></param>
    /// <param name="is_pcc"></param>
    private void CheckWallHeight(CharacterBase us, CharacterBase us_other, bool is_to_left, bool is_pcc)
    {
        int targetPosX = 0;
        if (is_to_left)
        {
            // Moving left from x 0 wraps the character to x 480, at the height of the last wall
            // slot, and shows Other at 480. At x 48, Other is shown at -480. Anywhere else Other
            // is hidden.
            if (us.Position.x == 0)
            {
                us.Position = new Vector2(480, this.GetOffsetPosY(VB.Init.WallBottomHeight[VB.Init.WallBottomHeight.Count - 1]));
                us_other.Visible = true;
                us_other.Position = new Vector2(480, 0);
            }
            else if (us.Position.x == 48)
            {
                us_other.Visible = true;
                us_other.Position = new Vector2(-480, 0);
            }
            else
            {
                us_other.Visible = false;
            }
            // Picks the slot that contains x - 2, so a character standing on a slot start targets
            // the previous slot. Example with slots every 48 and GridWidth 48: x 96 gives 94,
            // which lies in the slot at 48.
            for (int i = 0; i < Config.DoorPositionX.Count; i++)
            {
                int val = Config.DoorPositionX[i];
                if (val <= us.Position.x - 2)
                {
                    if (val + Config.GridWidth >= us.Position.x - 2)
                    {
                        targetPosX = val;
                        break;
                    }
                }
            }
        }
        else
        {
            // Mirror of the left case. From x 480 the character wraps to 0 at the first slot's
            // height, and x 432 shows Other at -480.
            if (us.Position.x == 480)
            {
                us.Position = new Vector2(0, this.GetOffsetPosY(VB.Init.WallBottomHeight[0]));
                us_other.Visible = true;
                us_other.Position = new Vector2(480, 0);
            }
            else if (us.Position.x == 432)
            {
                us_other.Visible = true;
                us_other.Position = new Vector2(-480, 0);
            }
            else
            {
                us_other.Visible = false;
            }
            // Scans from the right for the slot whose range reaches x + 2. Example with slots
            // every 48 and GridWidth 48: x 96 gives 98, and the slot at 144 matches because 144 -
            // 48 <= 98 and 144 >= 98.
            for (int i = Config.DoorPositionX.Count - 1; i >= 0; i--)
            {
                int val = Config.DoorPositionX[i];

                if (val - Config.GridWidth <= us.Position.x + 2)
                {
                    if (val >= us.Position.x + 2)
                    {
                        targetPosX = val;
                        break;
                    }
                }
            }
        }
        // If no slot matched, targetPosX stays 0 and the index is that of x 0. If 0 is not a door
        // position, the index is -1 and the wall height lookup below will throw.
        int index = Config.DoorPositionX.IndexOf(targetPosX);
        int doorPosY = this.GetOffsetPosY(VB.Init.WallBottomHeight[index]);

        if (is_pcc)
        {
            this.PCCMoveToPosition = new Vector2(targetPosX, doorPosY);
            // Three steps of 3/6, 2/6 and 1/6 of the distance add up to the whole distance, so the
            // PCC arrives in three frames, fast then slow. MyUpdate repeats the last step if
            // rounding leaves it short.
            this.PCCMoveDeltaPosition = new List<Vector2>
            {
                (us.Position - this.PCCMoveToPosition) / 6 * 3,
                (us.Position - this.PCCMoveToPosition) / 6 * 2,
                (us.Position - this.PCCMoveToPosition) / 6
            };
            this.PCCMoveDeltaIndex = 0;
            // cha is target y minus current y. Above 25 gives DownJump, 6 to 24 DownWalk, -24 to
            // -6 UpWalk, and below -25 UpJump. Everything else is a plain Move, including -5 to 5
            // and exactly 25 or -25. Example: 40 gives DownJump.
            int cha = (doorPosY - (int)us.Position.y);
            if (cha > 25)
            {
                this.ChangeState(CharacterState.DownJump);
            }
            else if (cha < 25 && cha > 5)
            {
                this.ChangeState(CharacterState.DownWalk);
            }
            else if (cha < -5 && cha > -25)
            {
                this.ChangeState(CharacterState.UpWalk);
            }
            else if (cha < -25)
            {
                this.ChangeState(CharacterState.UpJump);
            }
            else
            {
                this.ChangeState(CharacterState.Move);
            }
        }
        else
        {
            this.NPCMoveToPosition = new Vector2(targetPosX, doorPosY);
            this.NPCMoveDeltaPosition = new List<Vector2>();
            // The NPC step count is re-read from the table when it is still 0 or CurrentStage is
            // 0, and otherwise kept from the last move. NPCMoveSum is the triangular number of the
            // count.
            if (this.NPCMoveCount == 0 || VB.Init.CurrentStage == 0)
            {
                this.NPCMoveCount = VB.Init.IsBump ? this.DifficultyDataItem.BumpNPCMoveSpeed[VB.Init.CurrentLevel] : this.DifficultyDataItem.NPCMoveSpeed[VB.Init.CurrentLevel];
                this.NPCMoveSum = NPCMoveCount * (NPCMoveCount + 1) / 2;
            }
            // Step i is distance times (count - i) / sum, so the steps shrink and add up to the
            // whole distance. Example: count 4 gives sum 10 and steps of 4/10, 3/10, 2/10 and
            // 1/10.
            for (int i = 0; i < NPCMoveCount; i++)
            {
                this.NPCMoveDeltaPosition.Add((us.Position - this.NPCMoveToPosition) / NPCMoveSum * (NPCMoveCount - i));
            }
            this.NPCMoveDeltaIndex = 0;
            // Same height thresholds as for the PCC, applied to the NPC's own states.
            int cha = (doorPosY - (int)us.Position.y);
            if (cha > 25)
            {
                this.ChangeNPCState(CharacterState.DownJump);
            }
            else if (cha < 25 && cha > 5)
            {
                this.ChangeNPCState(CharacterState.DownWalk);
            }
            else if (cha < -5 && cha > -25)
            {
                this.ChangeNPCState(CharacterState.UpWalk);
            }
            else if (cha < -25)
            {
                this.ChangeNPCState(CharacterState.UpJump);
            }
            else
            {
                this.ChangeNPCState(CharacterState.Move);
            }
        }
    }

    /// <summary>
    /// 改变某个角色状态
    /// </summary>
    private void ChangeUsProperty(CharacterState state, CharacterBase us, bool isToLeft, bool isSweat)
    {
        // Sets the animator trigger, the facing and the StateName used for the animation path. A
        // state with no case, such as None, leaves stateStr empty, and StateName ends in a bare
        // "character_".
        string stateStr = string.Empty;
        switch (state)
        {
            case CharacterState.Up:
                stateStr = "fly_up";
                us.SetTriggerState(TriggerState.IsFlyUp);
                us.transform.localScale = new Vector3(1, 1, 1);
                break;
            case CharacterState.Fly:
                stateStr = "fly";
                us.SetTriggerState(TriggerState.IsFly);
                break;
            case CharacterState.Down:
                stateStr = "fly_down";
                us.SetTriggerState(TriggerState.IsFlyDown);
                break;
            case CharacterState.Stand:
                stateStr = "stand";
                us.ResetMoveTrigger();
                us.SetTriggerState(TriggerState.IsStand);
                us.transform.localScale = new Vector3(1, 1, 1);
                break;
            case CharacterState.Lie:
                us.ResetMoveTrigger();
                if (isSweat)
                {
                    stateStr = "lie_sweat";
                    us.SetTriggerState(TriggerState.IsLieSweat);
                }
                else
                {
                    stateStr = "lie";
                    us.SetTriggerState(TriggerState.IsLie);
                }
                // Lie, Roll and Crouch pick a random facing each time they are entered, so the
                // pose is mirrored about half the time.
                if (RandomHelper.Init.RdmBoolean())
                {
                    us.transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    us.transform.localScale = new Vector3(-1, 1, 1);
                }
                break;
            case CharacterState.Roll:
                us.ResetMoveTrigger();
                if (isSweat)
                {
                    stateStr = "roll_sweat";
                    us.SetTriggerState(TriggerState.IsRollSweat);
                }
                else
                {
                    stateStr = "roll";
                    us.SetTriggerState(TriggerState.IsRoll);
                }
                if (RandomHelper.Init.RdmBoolean())
                {
                    us.transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    us.transform.localScale = new Vector3(-1, 1, 1);
                }
                break;
            case CharacterState.Crouch:
                us.ResetMoveTrigger();
                if (isSweat)
                {
                    stateStr = "crouch_sweat";
                    us.SetTriggerState(TriggerState.IsCrouchSweat);
                }
                else
                {
                    stateStr = "crouch";
                    us.SetTriggerState(TriggerState.IsCrouch);
                }
                if (RandomHelper.Init.RdmBoolean())
                {
                    us.transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    us.transform.localScale = new Vector3(-1, 1, 1);
                }
                break;
            case CharacterState.Shake:
                stateStr = "shake";
                us.SetTriggerState(TriggerState.IsShake);
                us.transform.localScale = new Vector3(1, 1, 1);
                break;
            case CharacterState.Move:
                stateStr = "move";
                us.SetTriggerState(TriggerState.IsMove);
                if (isToLeft)
                {
                    us.transform.localScale = new Vector3(-1, 1, 1);
                }
                else
                {
                    us.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            case CharacterState.UpJump:
                stateStr = "up_jump";
                us.SetTriggerState(TriggerState.IsUpJump);
                if (isToLeft)
                {
                    us.transform.localScale = new Vector3(-1, 1, 1);
                }
                else
                {
                    us.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            // DownJump uses the opposite scale sign to the other moving states: moving left gives
            // +1 and moving right gives -1.
            case CharacterState.DownJump:
                stateStr = "down_jump";
                us.SetTriggerState(TriggerState.IsDownJump);
                if (isToLeft)
                {
                    us.transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    us.transform.localScale = new Vector3(-1, 1, 1);
                }
                break;
            case CharacterState.UpWalk:
                stateStr = "up_walk";
                us.SetTriggerState(TriggerState.IsUpWalk);
                if (isToLeft)
                {
                    us.transform.localScale = new Vector3(-1, 1, 1);
                }
                else
                {
                    us.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            case CharacterState.DownWalk:
                stateStr = "down_walk";
                us.SetTriggerState(TriggerState.IsDownWalk);
                if (isToLeft)
                {
                    us.transform.localScale = new Vector3(-1, 1, 1);
                }
                else
                {
                    us.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            // Dead reuses the Lie trigger and animation name, but faces by isToLeft. Every caller
            // in this class passes false, which gives scale +1.
            case CharacterState.Dead:
                stateStr = "lie";
                us.SetTriggerState(TriggerState.IsLie);
                if (isToLeft)
                {
                    us.transform.localScale = new Vector3(-1, 1, 1);
                }
                else
                {
                    us.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
        }
        us.StateName = string.Format("Base Layer.character_{0}", stateStr.ToLower());
    }
    /// <summary>
    /// 制作PCC下落
    /// </summary>
    private void ProducePCCDownMove()
    {
        // The move object is created on first use. From CurrentStage 2 onward an existing object
        // keeps its UpdateCount. Before that, UpdateCount is refreshed from the current level on
        // every call.
        if (VB.Init.CurrentStage > 1 && this.PCCDownMove != null)
        {
            return;
        }
        if (this.PCCDownMove == null)
        {
            this.PCCDownMove = new UniformlyAcceleratedLinearMove();
        }
        this.PCCDownMove.UpdateCount = new List<int>
        {
            this.DifficultyDataItem.CharaterDownMove[VB.Init.CurrentLevel]
        };
    }
    /// <summary>
    /// 制作PCC起飞
    /// </summary>
    private void ProducePCCUpMove()
    {
        if (VB.Init.CurrentStage > 1 && this.PCCUpMove != null)
        {
            return;
        }
        // The rising move is built with IsAccelerated true. The horizontal moves below use false,
        // and the falling moves leave it unset.
        if (this.PCCUpMove == null)
        {
            this.PCCUpMove = new UniformlyAcceleratedLinearMove
            {
                IsAccelerated = new List<bool>
                {
                    true
                }
            };
        }
        this.PCCUpMove.UpdateCount = new List<int>
        {
            this.DifficultyDataItem.CharaterUpMove[VB.Init.CurrentLevel]
        };
    }
    /// <summary>
    /// 制作PCC水平
    /// </summary>
    private void ProducePCCHorizontalMove()
    {
        if (VB.Init.CurrentStage > 1 && this.PCCHorizontalMove != null)
        {
            return;
        }
        if (this.PCCHorizontalMove == null)
        {
            this.PCCHorizontalMove = new UniformlyAcceleratedLinearMove
            {
                IsAccelerated = new List<bool>
                {
                    false
                }
            };
        }
        this.PCCHorizontalMove.UpdateCount = new List<int>
        {
            this.DifficultyDataItem.CharaterHorizontalMove[VB.Init.CurrentLevel]
        };
    }
    /// <summary>
    /// 制作NPC
    /// </summary>
    private bool ProduceNPC()
    {
        // No NPC appears while any of the six tip flags is set, or during the first stage. An NPC
        // object that is already active counts as success without a new roll and without marking
        // it as new.
        if (GameDataManager.GameData.IsFirstPlayShowTips ||
            GameDataManager.GameData.IsSecondPlayShowTips ||
            GameDataManager.GameData.IsThirdPlayShowTips ||
            GameDataManager.GameData.IsFourthPlayShowTips ||
            GameDataManager.GameData.IsFifthPlayShowTips ||
            GameDataManager.GameData.IsSixthPlayShowTips)
        {
            return false;
        }
        if (VB.Init.IsFirstStage)
        {
            return false;
        }
        if (VB.Init.NPCScript.gameObject.activeSelf)
        {
            return true;
        }
        bool isPass = false;
        int rdm = UnityEngine.Random.Range(0, 100);
        int appearPby = VB.Init.IsBump ? this.DifficultyDataItem.BumpNPCAppearPby[VB.Init.CurrentLevel] : this.DifficultyDataItem.NPCAppearPby[VB.Init.CurrentLevel];
        // The appearance roll is a percentage check. A spawned NPC starts on the side away from
        // the PCC, or on a random side when the PCC is within 5 of centre, and is tinted red until
        // its Down state retints it.
        if (rdm < appearPby)
        {
            VB.Init.NPCScript.Visible = true;
            VB.Init.NPCScript.TintColor = Color.red;
            if (Mathf.Abs(VB.Init.PCCScript.Position.x - Config.FlyCenterEndPosition.x) < 5)
            {
                VB.Init.NPCScript.Position = RandomHelper.Init.RdmBoolean() ? Config.FlyLeftEndPosition : Config.FlyRightEndPosition;
            }
            else if (VB.Init.PCCScript.Position.x > Config.FlyCenterEndPosition.x)
            {
                VB.Init.NPCScript.Position = Config.FlyLeftEndPosition;
            }
            else
            {
                VB.Init.NPCScript.Position = Config.FlyRightEndPosition;
            }
            this.IsNewNPC = true;
            isPass = true;
        }
        return isPass;
    }
    /// <summary>
    /// 制作NPC下落
    /// </summary>
    private void ProduceNPCDownMove()
    {
        if (VB.Init.CurrentStage > 1 && this.NPCDownMove != null)
        {
            return;
        }
        if (this.NPCDownMove == null)
        {
            this.NPCDownMove = new UniformlyAcceleratedLinearMove();
        }
        this.NPCDownMove.UpdateCount = new List<int>
        {
            this.DifficultyDataItem.CharaterDownMove[VB.Init.CurrentLevel]
        };
    }
    /// <summary>
    /// 制作NPC起飞
    /// </summary>
    private void ProduceNPCUpMove()
    {
        if (VB.Init.CurrentStage > 1 && this.NPCUpMove != null)
        {
            return;
        }
        if (this.NPCUpMove == null)
        {
            this.NPCUpMove = new UniformlyAcceleratedLinearMove
            {
                IsAccelerated = new List<bool>
                {
                    true
                }
            };
        }
        this.NPCUpMove.UpdateCount = new List<int>
        {
            this.DifficultyDataItem.CharaterUpMove[VB.Init.CurrentLevel]
        };
    }
    /// <summary>
    /// 制作NPC水平
    /// </summary>
    private void ProduceNPCHorizontalMove()
    {
        if (VB.Init.CurrentStage > 1 && this.NPCHorizontalMove != null)
        {
            return;
        }
        if (this.NPCHorizontalMove == null)
        {
            this.NPCHorizontalMove = new UniformlyAcceleratedLinearMove
            {
                IsAccelerated = new List<bool>
                {
                    false
                }
            };
        }
        this.NPCHorizontalMove.UpdateCount = new List<int>
        {
            this.DifficultyDataItem.CharaterHorizontalMove[VB.Init.CurrentLevel]
        };
    }
    /// <summary>
    /// 制作智能移动
    /// </summary>
    private void ProduceNPCSmartMove()
    {
        //多人世界，智能追逐
        if (this.IsNPCSmart)
        {
            // A smart NPC first counts doorways. Exactly one means single-door mode aimed at that
            // door. Zero or several means multi-door mode, where the nearest doorway is chosen.
            int doorCount = 0;
            foreach (DoorwayCategory item in VB.Init.WallDoorways)
            {
                if (item != DoorwayCategory.None)
                {
                    doorCount++;
                }
            }
            if (doorCount == 1)
            {
                this.IsMultipleDoor = false;
                for (int i = 0; i < VB.Init.WallDoorways.Count; i++)
                {
                    if (VB.Init.WallDoorways[i] != DoorwayCategory.None)
                    {
                        this.NPCTargetDoorIndex = i;
                        break;
                    }
                }
                // The NPC heads left when it is right of the target door's x, and otherwise right,
                // including when it stands exactly on it.
                if (VB.Init.NPCScript.Position.x > Config.DoorPositionX[this.NPCTargetDoorIndex])
                {
                    this.IsNPCMoveToLeft = true;
                }
                else
                {
                    this.IsNPCMoveToLeft = false;
                }
            }
            else
            {
                this.IsMultipleDoor = true;
                this.NPCTargetDoorIndex = 0;
                // Starting at 480 with a strict comparison, the lowest index wins a tie. A door at
                // 480 or more away is never picked. If nothing qualifies, the target stays 0.
                float minLen = 480;
                for (int i = 0; i < VB.Init.WallDoorways.Count; i++)
                {
                    // The door the PCC currently holds is excluded, so in multi-door mode the NPC
                    // does not aim at it.
                    if (VB.Init.WallDoorways[i] != DoorwayCategory.None && !(this.IsPCCGetDoor && i == this.PCCGetDoorIndex))
                    {
                        if (Mathf.Abs(Config.DoorPositionX[i] - VB.Init.NPCScript.Position.x) < minLen)
                        {
                            minLen = Mathf.Abs(Config.DoorPositionX[i] - VB.Init.NPCScript.Position.x);
                            this.NPCTargetDoorIndex = i;
                        }
                    }
                }
                if (VB.Init.NPCScript.Position.x > Config.DoorPositionX[this.NPCTargetDoorIndex])
                {
                    this.IsNPCMoveToLeft = true;
                }
                else
                {
                    this.IsNPCMoveToLeft = false;
                }
            }
        }
        else
        {
            //多人世界，固定追逐
            this.IsMultipleDoor = false;
            // A non-smart NPC aims at the first doorway but picks its direction at random, not
            // toward the door. With no doorway at all, the target keeps its previous value.
            for (int i = 0; i < VB.Init.WallDoorways.Count; i++)
            {
                if (VB.Init.WallDoorways[i] != DoorwayCategory.None)
                {
                    this.NPCTargetDoorIndex = i;
                    break;
                }
            }
            this.IsNPCMoveToLeft = RandomHelper.Init.RdmBoolean();
        }
    }

    /// <summary>
    /// PCC影子
    /// </summary>
    private void PlayPCCShadow()
    {
        // IsInitShadow is a one-shot request set from outside and cleared here. A horizontal jump
        // of 50 or less from PrePCCPosition shows no trail.
        if (this.IsInitShadow)
        {
            this.IsInitShadow = false;
            if (Mathf.Abs(this.PrePCCPosition.x - VB.Init.PCCScript.Position.x) <= 50)
            {
                return;
            }
            this.IsShowShadow = true;
            Vector2 disvec = this.PrePCCPosition - VB.Init.PCCScript.Position;
            Vector2 stepvec = disvec / Config.ShadowCount;
            this.ShadowUpdateCount = 0;
            for (int i = 0; i < VB.Init.PCCScript.Shadow.Length; i++)
            {
                VB.Init.PCCScript.Shadow[i].Visible = true;
                VB.Init.PCCScript.Shadow[i].Opacity = 0;
                // Shadows are laid out along the offset from the current position back to
                // PrePCCPosition in ShadowCount equal steps. Shadow 0 sits at the full offset, and
                // each later one sits one step nearer.
                VB.Init.PCCScript.Shadow[i].Position = disvec - stepvec * i;
            }
        }
        if (this.IsShowShadow)
        {
            for (int i = 0; i < VB.Init.PCCScript.Shadow.Length; i++)
            {
                // Shadow i is updated only once ShadowUpdateCount reaches i, and its opacity is (6
                // - count + i) / 10. So each shadow starts at 0.6 and drops 0.1 per frame.
                // Example: at count 2, shadows 0 to 2 read 0.4, 0.5 and 0.6.
                VB.Init.PCCScript.Shadow[i].Opacity = (6 - this.ShadowUpdateCount + i) / 10f;

                if (this.ShadowUpdateCount == i)
                {
                    break;
                }
            }
            this.ShadowUpdateCount++;

            // Opacity keeps falling below zero, so a shadow counts as faded once it reaches 0.001
            // or less. The trail ends and every shadow is hidden when the faded count equals
            // Config.ShadowCount.
            int fadedShadowCount = 0;
            foreach (CharacterBase item in VB.Init.PCCScript.Shadow)
            {
                if (item.Opacity <= 0.001f)
                {
                    fadedShadowCount++;
                }
            }
            if (fadedShadowCount == Config.ShadowCount)
            {
                for (int i = 0; i < VB.Init.PCCScript.Shadow.Length; i++)
                {
                    VB.Init.PCCScript.Shadow[i].Visible = false;
                }
                this.IsShowShadow = false;
            }
        }

    }
}
