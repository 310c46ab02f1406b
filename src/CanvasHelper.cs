/*
 * Fits a canvas to the device screen on start. The first instance records the screen size in
 * Config and stores a ScaleType from Config.WidthAspect against Config.HeightAspect.
 * Config.IsCalcScale guards this so later instances reuse the result. It can set the
 * CanvasScaler's reference resolution to that pixel size, then multiplies the listed sizes, scales
 * and hinge anchors by Config.SizeFactor.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 本类用于动态设置CanvasScaler类的长宽比，从而实现UI适应到任意屏幕像素
/// </summary>
public class CanvasHelper : MonoBehaviour {

	//以下RectTrans,RectScale,HingeJoints的数组元素用于将界面主要部件等比放大，确保放大时部件之间的间隔比例不变
	/// <summary>
	/// 在Inspector面板中，可关联需要动态设置长宽的RectTransform组件，其大小将动态设置
	/// </summary>
	public RectTransform[] RectTrans;
	/// <summary>
	/// 在Inspector面板中，可关联需要动态设置大小的RectTransform组件，其大小将动态设置
	/// </summary>
	public RectTransform[] RectScale;
	/// <summary>
	/// 在Inspector面板中，可关联需要动态设置锚点的HingeJoint组件，其锚点将动态设置
	/// </summary>
	public HingeJoint[] HingeJoints;
	/// <summary>
	/// Inspector面板中表面是否设置动态设置相应的长宽比
	/// </summary>
	public bool IsSetScaler;

	// Use this for initialization
	void Start () {
		if (!Config.IsCalcScale) {
			Config.ScreenWidthS = Screen.width;
			Config.ScreenHeightS = Screen.height;
			if(Config.WidthAspect == Config.HeightAspect)
			{
				Config.ScaleType = ScaleType.None;
			}
			else if(Config.WidthAspect > Config.HeightAspect)
			{
				Config.ScaleType = ScaleType.CalcWidth;
			}
			else
			{
				Config.ScaleType = ScaleType.CalcHeight;
			}
			Config.IsCalcScale = true;
		}
		if (IsSetScaler) {
			CanvasScaler cs = GetComponent<CanvasScaler> ();
			// Requires a CanvasScaler on the same GameObject when IsSetScaler is on.
			cs.referenceResolution = 
				new Vector2 (Config.ScreenWidthS, Config.ScreenHeightS);
		}

		// The arrays themselves must not be null, since Length is read; null entries are skipped.
		// Example: sizeDelta (200, 100) with factor 1.5 becomes (300, 150), changing both axes at
		// once.
		for(int i = 0; i < RectTrans.Length; i ++)
		{
			if(RectTrans[i] != null)
			{
				RectTrans[i].sizeDelta *= Config.SizeFactor;
			}
		}
		
		for (int i = 0; i < RectScale.Length; i++) {
			if(RectScale[i] != null)
			{
				RectScale[i].localScale = RectScale[i].localScale * Config.SizeFactor;
			}
		}

		for (int i = 0; i < HingeJoints.Length; i++) {
			if(HingeJoints[i] != null)
			{
				HingeJoints[i].anchor = HingeJoints[i].anchor *
					Config.SizeFactor;
			}
		}
	}

	// Update is called once per frame
	void Update () {}
}
