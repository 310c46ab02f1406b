/*
 * Drives a flying character's sprite and Animator, with setup done only for the two objects named
 * PCC and NPC. Start links each of them to a hidden child named "{name}_Other"; PCC also gets
 * Config.ShadowCount hidden shadow children and a hidden effect_death dust object. Each frame, a
 * visible Other copies its owner's current sprite, and an active Dust turns itself off after more
 * than a second. Animator triggers go through SetTriggerState, which records the last trigger so
 * that repeating it does nothing until ResetTrigger clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterBase : SpriteBase {

    public const string DefaultStateName = "Base Layer.character_fly";
    public const TriggerState DefaultTriggerName = TriggerState.IsFly;

    public CharacterBase Other { get; set; }
    public CharacterBase[] Shadow { get; set; }
    /// <summary>
    /// 撞击后显示的灰尘
    /// </summary>
    public GameObject Dust { get; set; }

    public Animator CharacterAnimator { get; set; }
    /// <summary>
    /// 记录当前的动画状态机的名字
    /// </summary>
    public string StateName { get; set; }
    /// <summary>
    /// 记录当前Trigger的名字
    /// </summary>
    public TriggerState TriggerName { get; set; }

    // Use this for initialization
    void Start() {
        StateName = DefaultStateName;
        TriggerName = DefaultTriggerName;
        //免得报错,双方剑与玩家尽量写一样
        if (name == "PCC" || name == "NPC") {
            CharacterAnimator = transform.GetComponent<Animator>();
            Other = transform.Find(string.Format("{0}_Other", name)).GetComponent<CharacterBase>();
            Other.Visible = false;
            if (name == "PCC") {
                this.Position = Config.FlyCenterEndPosition;
                Shadow = new CharacterBase[Config.ShadowCount];
                for (int i = 0; i < Config.ShadowCount; i++) {
                    // With a Config.ShadowCount of 3, the children looked up are PCC_Shadow0,
                    // PCC_Shadow1 and PCC_Shadow2.
                    Shadow[i] = transform.Find(string.Format("{0}_Shadow{1}", name, i)).GetComponent<CharacterBase>();
                    Shadow[i].Visible = false;
                }
                Dust = transform.Find("effect_death").gameObject;
                Dust.SetActive(false);
            }

        }
    }
    float delayTime = 0;
    void Update() {
        if (Dust != null && Dust.activeSelf) {
            delayTime += Time.deltaTime;
            if (delayTime > 1) {
                Dust.SetActive(false);
                delayTime = 0;
            }
        }
        //暂时用作给影子的图片赋值
        if (this.name == "PCC" && Other.Visible) {
            Other.Image.sprite = this.Image.sprite;
        }
        if (this.name == "NPC" && Other.Visible) {
            Other.Image.sprite = this.Image.sprite;
        }
    }
    #region 动画状态切换
    /// <summary>
    /// 设置当前Trigger的状态
    /// </summary>
    /// <param name="state"></param>
    public void SetTriggerState(TriggerState state) {
        // TriggerName starts as IsFly, so calling SetTriggerState(IsFly) right after Start sets no
        // trigger.
        if (TriggerName != state) {
            TriggerName = state;
            CharacterAnimator.SetTrigger(state.ToString());
        }
    }
    /// <summary>
    /// 重置当前的Trigger
    /// </summary>
    public void ResetTrigger(params TriggerState[] state) {
        foreach (var trigger in state) {
            CharacterAnimator.ResetTrigger(trigger.ToString());
            // A reset trigger may be set again, so SetTriggerState no longer counts it as current.
            if (TriggerName == trigger) {
                TriggerName = TriggerState.None;
            }
        }
    }
    /// <summary>
    /// 重置所有走向上下左右四个方向的触发器，这样的话在Character中要求切换状态能够切入的话只需要新设置对应走向的触发器就OK了
    /// </summary>
    public void ResetMoveTrigger() {
        ResetTrigger(TriggerState.IsMove, TriggerState.IsUpJump, TriggerState.IsDownJump, TriggerState.IsUpWalk, TriggerState.IsDownWalk);
    }
    #endregion
}
