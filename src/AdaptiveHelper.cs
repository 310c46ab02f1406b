/*
 * Stretches one UI element's RectTransform to fit the screen's aspect ratio. The first instance to
 * run records the screen size in Config and picks a SizeType by comparing Config.CurrentAspect
 * with Config.NormalAspect. It then sets Config.IsCalcSize so every later instance reuses that
 * choice. Each enabled flag changes one property: x is multiplied by a factor when CurrentAspect
 * is larger, and y is divided by it when CurrentAspect is smaller.
 */
using UnityEngine;

/// <summary>
/// 本类用于自适应分辨率
/// </summary>
public class AdaptiveHelper : MonoBehaviour {

	/// <summary>
	/// 是否设置缩放比例
	/// </summary>
	public bool IsSetSize;
	/// <summary>
	/// 是否设置位置
	/// </summary>
	public bool IsSetPosition;

	/// <summary>
	/// 是否设置大小
	/// </summary>
	public bool IsSetScale;

	/// <summary>
	/// Inspector面板可设置设置游戏对象的位置
	/// </summary>
	public Vector3 Position = Vector3.zero;

	/// <summary>
	/// 本地大小初始为Vector3.zero
	/// </summary>
	/// <value>The local scale.</value>
	public Vector3 LocalScale { get; set; }
	
	// Use this for initialization
	void Start () {
		// Runs once on start. Init is public and rescales from the current values, so each extra
		// call compounds the change.
		Init ();
	}

	public void Init () {
		if(!Config.IsCalcSize)
		{
			Config.ScreenWidthS = Screen.width;
			Config.ScreenHeightS = Screen.height;
			// This is an exact float equality, so only an identical aspect leaves elements
			// untouched.
			if(Config.CurrentAspect == Config.NormalAspect)
			{
				Config.SizeType = SizeType.None;
			}
			else if(Config.NormalAspect < Config.CurrentAspect)
			{
				Config.SizeType = SizeType.CalcWidth;
			}
			else
			{
				Config.SizeType = SizeType.CalcHeight;
			}
			Config.IsCalcSize = true;
		}
		if (IsSetSize) {
			RectTransform rt = GetComponent<RectTransform> ();
			Vector2 v = rt.sizeDelta;
			switch (Config.SizeType) {
				case SizeType.None:
					break;
				case SizeType.CalcWidth:
					// Example: SizeFactor 1.2 turns sizeDelta (100, 50) into (120, 50); under
					// CalcHeight, a factor of 1.25 would turn it into (100, 40).
					rt.sizeDelta = new Vector2 (v.x * Config.SizeFactor, v.y);
					break;
				case SizeType.CalcHeight:
					rt.sizeDelta = new Vector2 (v.x, v.y / Config.SizeFactor);
					break;
				default:
					break;
			}
		}
		if (IsSetPosition) {
			RectTransform rt = GetComponent<RectTransform> ();
			Vector2 v = rt.anchoredPosition;
			switch (Config.SizeType) {
				case SizeType.None:
					break;
				case SizeType.CalcWidth:
					rt.anchoredPosition = new Vector2 (v.x * Config.SizeFactor, v.y);
					break;
				case SizeType.CalcHeight:
					rt.anchoredPosition = new Vector2 (v.x, v.y / Config.SizeFactor);
					break;
				default:
					break;
			}
		}
		if (IsSetScale) {
			RectTransform rt = GetComponent<RectTransform> ();
			Vector3 v = rt.localScale;
			switch (Config.SizeType) {
				case SizeType.None:
					break;
				case SizeType.CalcWidth:
					// Local scale uses Config.ScaleFactor, not SizeFactor.
					rt.localScale = new Vector3 (v.x * Config.ScaleFactor, v.y, v.z);
					break;
				case SizeType.CalcHeight:
					rt.localScale = new Vector3 (v.x, v.y / Config.ScaleFactor, v.z);
					break;
				default:
					break;
			}
			// Records the scale after adjustment; it is only set when IsSetScale is on.
			LocalScale = rt.localScale;
		}
	}
}
