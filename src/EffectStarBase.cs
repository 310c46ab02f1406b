/*
 * Sets up a star particle effect when it starts: it resets the scale and offsets the left and
 * right variants 30 units inward. It takes the next colour from a palette that all stars share,
 * then destroys the object five seconds later.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 星星特效
/// </summary>
public class EffectStarBase : MonoBehaviour
{
    public RectTransform rect { get; set; }
    
    // 星星的颜色
    static readonly Color[] StarColor = new Color[]{ new Color(106 / 255f, 172 / 255f, 253 / 255f), new Color(1, 184 / 255f, 82 / 255f), new Color(249 / 255f, 238 / 255f, 66 / 255f), new Color(66 / 255f, 249 / 255f, 212 / 255f), new Color(1, 36 / 255f, 247 / 255f) };
    /// <summary>
    /// Every instance shares this index, so successive stars step through StarColor in turn; it is
    /// advanced before it is used, so the first star gets StarColor[1], and after StarColor[4] it
    /// wraps back to StarColor[0].
    /// </summary>
    static int index = 0;
    /// <summary>
    /// 初始化
    /// </summary>
    void Start()
    {
        transform.localScale = Vector3.one;
        rect = GetComponent<RectTransform>();
        // 调整位置
        if (name == "effect_star_left(Clone)")
        {
            rect.anchoredPosition = new Vector3(30, 0);
        }
        else if (name == "effect_star_right(Clone)")
        {
            rect.anchoredPosition = new Vector3(-30, 0);
        }
        else
        {
            rect.anchoredPosition3D = Vector3.zero;
        }

        if (index < StarColor.Length - 1)
        {
            index++;
        }
        else
        {
            index = 0;
        }

        // 设置颜色
        this.particleSystem.startColor = StarColor[index];
        // 五秒后进行销毁
        StartCoroutine(DestroyMe());
    }

    /// <summary>
    /// 进行销毁
    /// </summary>
    IEnumerator DestroyMe()
    {
        yield return new WaitForSeconds(5f);
        Destroy(gameObject);
    }
}
