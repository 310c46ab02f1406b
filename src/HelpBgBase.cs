/*
 * Plays a help background's disappear animation after a delay passed to Init. Init must be called
 * for anything to happen, since it also fetches the Animator that the coroutine uses.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 帮助背景框
/// </summary>
public class HelpBgBase : MonoBehaviour
{
    private Animator am;

    void Start()
    {
    }

    void Update()
    {
    }

    public void Init(float delayTime)
    {
        am = GetComponent<Animator>();
        StartCoroutine(Disappear(delayTime));
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    IEnumerator Disappear(float delaytime)
    {
        yield return new WaitForSeconds(delaytime);
        am.SetTrigger("IsDisappear");
    }

    /// <summary>
    /// 销毁自己
    /// </summary>
    private void DestoryMe()
    {
        Destroy(gameObject);
    }
}
