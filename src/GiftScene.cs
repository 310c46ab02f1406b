/*
 * Runs the gift offer popup, which is opened additively over the result panel. Start marks
 * GiftScene as popped in VB.Init, which pauses FinishScene's animation. DestoryMe clears that mark
 * and then destroys the popup, either after the close animation or after a purchase alert.
 */
using UnityEngine;
using System.Collections;

public class GiftScene : MonoBehaviour {

	public AlertBase alertBase;
	Animator an_mask;
	Animator an_bg;

	void Start () {
		an_mask = transform.Find("im_mask").GetComponent<Animator>();
		an_bg = transform.Find ("im_bg").GetComponent<Animator> ();
		VB.Init.ChangePopScene (SceneCategory.GiftScene, true);
	}

	void Update () {
		if (VB.Init.IsIAPGift) {
			// Cleared at once so the purchase alert is created only once.
			VB.Init.IsIAPGift = false;
			AlertBase ab = Instantiate (alertBase);
			ab.transform.SetParent(transform);
			ab.Init (GameHelper.Init.GetText ((int)IndividualCategory.Button_Purchase), 
			                 GameHelper.Init.GetText (
				(int)IndividualCategory.Gift_PurchaseSuccessfully));
			StartCoroutine(DestoryMe(6f));
		}
	}

	public void OnClick (int i) {
		AudioManager.Init.PlayBtnClick ();//播放点击声音
		switch (i) {
		case 0:
			an_mask.SetTrigger("IsHide");
			an_bg.SetTrigger("IsHide");
			// Half a second lets the IsHide triggers play before removal.
			StartCoroutine(DestoryMe(0.5f));
			break;
		case 1:
			IAPHelper.Init.Buy(IAPHelper.GiftPackage);
			break;
		default:
			break;
		}
	}

	private IEnumerator DestoryMe(float time)
	{
		yield return new WaitForSeconds(time);
		//设置公共参数
		VB.Init.ChangePopScene (SceneCategory.GiftScene, false);
		//删除场景
		Destroy (gameObject);
	}
}
