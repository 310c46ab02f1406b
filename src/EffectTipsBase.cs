/*
 * Shows a tip image that drops in and later rises away. Start picks the sprite from the current
 * effect type and language and fires "IsDown". Update counts time only while none of the six
 * pop-up scenes is open, so a pause freezes the countdown. After three unpaused seconds it fires
 * "IsUp".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 特效提示
/// </summary>
public class EffectTipsBase : MonoBehaviour
{
    public Animator am { get; set; }

    public Image im { get; set; }

    public RectTransform rect { get; set; }

    private float delayTime;

    /// <summary>
    /// 开始
    /// </summary>
    private void Start()
    {
        transform.localScale = Vector3.one;
        am = GetComponent<Animator>();
        im = GetComponent<Image>();
        rect = GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(0, 50);
        // 设置动画内容
        if (VB.Init.CurrentEffectType == EffectType.Electric)
        {
            im.sprite = Resources.Load<Sprite>(string.Format("Textures/Play/Effect/{0}/speedup", VB.Init.LanguageString));
        }
        else if (VB.Init.CurrentEffectType == EffectType.Star)
        {
            im.sprite = Resources.Load<Sprite>(string.Format("Textures/Play/Effect/{0}/newrecord", VB.Init.LanguageString));
        }

        // Resizes the image to the loaded sprite; when the effect type is neither Electric nor
        // Star, the sprite already on the Image is kept.
        im.SetNativeSize();
        am.SetTrigger("IsDown");
    }

    /// <summary>
    /// 进行销毁
    /// </summary>
    private void Update()
    {
        if (!VB.Init.IsPopScene[SceneCategory.PauseScene]
                && !VB.Init.IsPopScene[SceneCategory.SaveMeScene]
                && !VB.Init.IsPopScene[SceneCategory.ShopScene]
                && !VB.Init.IsPopScene[SceneCategory.CartScene]
                && !VB.Init.IsPopScene[SceneCategory.MissionScene]
                && !VB.Init.IsPopScene[SceneCategory.FinishScene])
        {
            delayTime += Time.deltaTime;
            if (delayTime > 3f)
            {
                am.SetTrigger("IsUp");
                // Pushes the counter well below the threshold so "IsUp" is not re-triggered every
                // frame; it could fire again only after 13 more unpaused seconds.
                delayTime = -10;
            }
        }
    }

    /// <summary>
    /// Removes the whole game object, taking its Animator and Image with it.
    /// </summary>
    private void DestoryMe()
    {
        Destroy(gameObject);
    }
}
