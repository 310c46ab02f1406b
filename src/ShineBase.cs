/*
 * Drops a light sprite down the screen. Init gives it a random size and horizontal spot on the y =
 * 0 line. Update waits DelayTime, then moves it down by Speed units per second, freezing both
 * timer and movement while any pop-up scene is open. It destroys the sprite once it is 200 units
 * below one screen height.
 */
using UnityEngine;

/// <summary>
/// 光效
/// </summary>
public class ShineBase : MonoBehaviour
{
    private float DelayTime;

    private float Speed;

    private float CurrentTime;

    public RectTransform RectTrans { get; set; }

    public Vector2 Position { get { return RectTrans.anchoredPosition; } set { RectTrans.anchoredPosition = value; } }

    // Use this for initialization
    private void Start()
    {
        RectTrans = transform.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (!VB.Init.IsPopScene[SceneCategory.PauseScene]
            && !VB.Init.IsPopScene[SceneCategory.SaveMeScene]
            && !VB.Init.IsPopScene[SceneCategory.ShopScene]
            && !VB.Init.IsPopScene[SceneCategory.CartScene]
            && !VB.Init.IsPopScene[SceneCategory.MissionScene]
            && !VB.Init.IsPopScene[SceneCategory.FinishScene])
        {
            CurrentTime += Time.deltaTime;
            if (CurrentTime >= DelayTime)
            {
                Position = Position - new Vector2(0, Speed * Time.deltaTime);
                // For example, with a screen height of 1080 the object is destroyed once y drops
                // below -1280.
                if (Position.y < -Screen.height - 200)
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    public void Init(float delayTime, float speed)
    {
        float scale = Random.Range(0.3f, 1.3f);
        this.transform.localScale = new Vector3(scale, scale, scale);
        // Fetched here as well, because Init can run before Start has.
        RectTrans = transform.GetComponent<RectTransform>();
        // Screen.width / 2 is integer division, and this integer Random.Range excludes its
        // maximum: a width of 1080 gives x from -510 to 509.
        Position = new Vector2(Random.Range(-Screen.width / 2 + 30, Screen.width / 2 - 30), 0f);
        DelayTime = delayTime;
        Speed = speed;
        CurrentTime = 0;
    }
}
