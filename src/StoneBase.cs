/*
 * Places a stone effect when it starts, at (0, -200, 300) for the clone named
 * "effect_stone(Clone)" and at the origin otherwise. It destroys the object five seconds later.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 石头特效
/// </summary>
public class StoneBase : MonoBehaviour
{
    /// <summary>
    /// 初始化
    /// </summary>
    void Start()
    {
        transform.localScale = Vector3.one;
        RectTransform rect = GetComponent<RectTransform>();
        
        // 调整位置
        if (name == "effect_stone(Clone)")
        {
            rect.anchoredPosition3D = new Vector3(0, -200, 300);
        }
        else
        {
            rect.anchoredPosition3D = Vector3.zero;
        }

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
