/*
 * Runs the quit-confirmation pop-up, which also shows one randomly chosen full-screen ad. Init
 * must run before Refresh, since Refresh writes the ad sprite into the button image that Init
 * finds; FullRdm then remembers the chosen ad so that button 2 opens that same ad's link.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitScene : MonoBehaviour {
    Animator am_cvs;
    Image btn_ad_im;
    int FullRdm;
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }

    public void Init() {
        am_cvs = transform.GetComponent<Animator>();
        btn_ad_im = transform.Find("im_mask/im_bg/btn_feature").GetComponent<Image>();
    }
    /// <summary>
    /// 调用时刷新
    /// </summary>
    public void Refresh() {
        VB.Init.ChangePopScene(SceneCategory.QuitScene, true);
        // Integer Random.Range excludes its maximum, so with 3 ads and a RandomMultiple of 10 the
        // value is 0 to 29, and integer division gives index 0, 1 or 2.
        FullRdm = UnityEngine.Random.Range(0, ADController.adFull.AdItem.Count*Config.RandomMultiple) / Config.RandomMultiple;

        btn_ad_im.sprite = Resources.Load(ADController.adFull.AdItem[FullRdm].Image, typeof(Sprite)) as Sprite;
        ADController.Init.RefreshFullAd(2);
    }

    #region Private Method
    void DestoryMe() {
        VB.Init.ChangePopScene(SceneCategory.QuitScene, false);
        gameObject.SetActive(false);
    }
    #endregion

    #region Public Method
    public void OnClick(int i) {
        AudioManager.Init.PlayBtnClick();
        switch (i) {
            case 0:
                am_cvs.SetTrigger("IsDisappear");
                break;
            case 1:
                GameDataManager.Init.SaveData();
                Application.Quit();
                break;
            case 2:
                Application.OpenURL(ADController.adFull.AdItem[FullRdm].Link);
                break;
        }
    }
    #endregion
}
