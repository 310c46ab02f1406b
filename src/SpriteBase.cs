using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteBase : MonoBehaviour
{
    public UIType UIType;

    public RectTransform RectTrans { get; set; }

    public Image Image { get; set; }

    public Text Text { get; set; }

    /// <summary>
    /// The setter writes anchoredPosition3D from a 2D value, so z is always reset to 0.
    /// </summary>
    public Vector2 Position { get { return RectTrans.anchoredPosition; } set { RectTrans.anchoredPosition3D = value; } }

    public float Width { get { return RectTrans.sizeDelta.x; } }

    public float Height { get { return RectTrans.sizeDelta.y; } }

    // 颜色
    public Color TintColor
    {
        get
        {
            switch (UIType)
            {
                case UIType.Image:
                    return Image.color;
                case UIType.Text:
                    return Text.color;
                case UIType.None:
                default:
                    // Init sets UIType from the name when none is set, so this is not reached.
                    throw new Exception("No UIType assign!");
            }
        }

        set
        {
            switch (UIType)
            {
                case UIType.Image:
                    Image.color = value;
                    break;
                case UIType.Text:
                    Text.color = value;
                    break;
                case UIType.None:
                default:
                    break;
            }
        }
    }

    // 透明度
    public float Opacity
    {
        get
        {
            switch (UIType)
            {
                case UIType.Image:
                    return Image.color.a;
                case UIType.Text:
                    return Text.color.a;
                case UIType.None:
                default:
                    throw new Exception("No UIType assign!");
            }
        }

        set
        {
            switch (UIType)
            {
                case UIType.Image:
                    // Only the alpha channel changes; the RGB tint is kept.
                    Image.color = new Color(Image.color.r, Image.color.g, Image.color.b, value);
                    break;
                case UIType.Text:
                    Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, value);
                    break;
                case UIType.None:
                default:
                    break;
            }
        }
    }

    // 可见与否
    public bool Visible { get { return gameObject.activeSelf; } set { gameObject.SetActive(value); } }

    // 缩放大小
    public float Scale { get { return RectTrans.localScale.x; } set { RectTrans.localScale = new Vector3(value, value, 1); } }

    // 旋转角度
    public float Rotation
    {
        get
        {
            return transform.localRotation.eulerAngles.z;
        }

        set
        {
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, value));
        }
    }

    // 中心点
    public Vector2 Origin { get { return RectTrans.pivot; } set { RectTrans.pivot = value; } }

    public Sprite Texture
    {
        get
        {
            switch (UIType)
            {
                case UIType.Image:
                    return Image.sprite;
                case UIType.None:
                case UIType.Text:
                default:
                    return null;
            }
        }

        set
        {
            switch (UIType)
            {
                case UIType.Image:
                    Image.sprite = value;
                    // The rect is resized to the new sprite's native size, which overrides any
                    // sizeDelta set earlier.
                    Image.SetNativeSize();
                    break;
                case UIType.None:
                case UIType.Text:
                default:
                    break;
            }
        }
    }

    // 碰撞信息
    public Dictionary<string, bool> CollisionInfo { get; set; }

    // 初始化
    public void Init()
    {
        RectTrans = this.transform.GetComponent<RectTransform>();
        CollisionInfo = new Dictionary<string, bool>();
        // With no UIType set by the scene, it is taken from the name: lb_ labels are Text.
        if (UIType == UIType.None)
            UIType = name.StartsWith("lb_") ? UIType.Text : UIType.Image;
        switch (UIType)
        {
            case UIType.Image:
                Image = this.transform.GetComponent<Image>();
                break;
            case UIType.Text:
                Text = this.transform.GetComponent<Text>();
                break;
            case UIType.None:
            default:
                break;
        }
    }

    /// <summary>
    /// Init runs in Awake so that the components and CollisionInfo are ready before other scripts'
    /// Start or any trigger event.
    /// </summary>
    private void Awake()
    {
        Init();
    }

    // 碰撞检测函数
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // A hit is recorded only for names that have already been registered through
        // DetectCollision; other colliders are ignored.
        if (CollisionInfo != null && CollisionInfo.ContainsKey(collision.name))
        {
            CollisionInfo[collision.name] = true;
        }
    }

    public bool DetectCollision(SpriteBase other)
    {
        if (other == null)
        {
            return false;
        }

        // The first query for a name only registers it and returns false, so hits are reported
        // only from later trigger events, and keys are shared by objects with the same name.
        if (!CollisionInfo.ContainsKey(other.name))
        {
            CollisionInfo.Add(other.name, false);
        }

        return CollisionInfo[other.name];
    }

    public bool DetectCollision(SpriteBase[] others)
    {
        if (others == null)
        {
            return false;
        }

        // Returns true on the first match, so any names after it in the array are not registered
        // during that call.
        foreach (var item in others)
        {
            if (DetectCollision(item))
            {
                return true;
            }
        }

        return false;
    }

    // 清除碰撞信息
    public void ClearCollisionInfo()
    {
        // Clearing the dictionary also removes the registrations, so each name must be queried
        // again before new hits are recorded.
        CollisionInfo.Clear();
    }

    // 是否有效
    public static bool IsValid(SpriteBase sp)
    {
        return sp != null && sp.Visible;
    }
}
