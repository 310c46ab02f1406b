/*
 * Shows the help screen. Pages change through the Animator integer To, and Escape or button 0
 * returns to the menu. A new background image is stacked into go_bg at a repeating interval,
 * chosen once between 5 and 10 seconds and also passed to each HelpBgBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpScene : MonoBehaviour {

	//帮助背景的类型计数
	private const int BgCount = 9;

	public RectTransform im_bg;
	private Transform go_bg;
	private Animator am;
	private int InitIndex;
	private float RandomInitTime;

	// Use this for initialization
	void Start () {
		go_bg = transform.Find ("go_bg");
		am = GetComponent<Animator> ();
		InitIndex = 1;
		RandomInitTime = Random.Range (5f, 10f);
		InvokeRepeating ("ChangeBg", RandomInitTime, RandomInitTime);
	}

	void Update () {
		if (Input.GetKeyUp (KeyCode.Escape)) {
			OnClick(0);
		}
	}

	private void ChangeBg()
	{
		RectTransform obj = Instantiate (im_bg);
		obj.transform.SetParent (go_bg);
		// Zero offsets make the copy's edges match its anchors inside go_bg.
		obj.offsetMin = new Vector2 (0f, 0f);
		obj.offsetMax = new Vector2 (0f, 0f);
		Image im = obj.GetComponent<Image> ();
		im.sprite = Resources.Load<Sprite> ("Textures/Help/bg/wall_" + InitIndex);
		HelpBgBase hbb = obj.GetComponent<HelpBgBase> ();
		hbb.Init (RandomInitTime);
		// BgCount / 2 is 4 in integer division, so wall_ images load in the order 1, 2, 3, 4, 0,
		// 1, and so on.
		if (InitIndex >= BgCount / 2) {
			InitIndex = 0;
		} else {
			InitIndex++;
		}
	}

	//参数i表示按钮的编号
	public void OnClick (int i) {
		AudioManager.Init.PlayBtnClick ();
		switch (i) {
		case 0://读取菜单场景
			Application.LoadLevel (SceneCategory.MenuScene.ToString ());
			break;
		case 1://上一项
			am.SetInteger ("To",am.GetInteger ("To") - 1);
			break;
		case 2://下一项
			am.SetInteger ("To",am.GetInteger ("To") + 1);
			break;
		default:
			break;
		}
	}
}
