/*
 * Runs the rate-us pop-up. Init lazily caches the Animator and the bonus image for the current
 * language, and ChangeState takes numeric codes: 0 opens it and shows the bonus image only while
 * the reward is unclaimed, 1 closes and deactivates it, 2 marks the show animation finished, 3
 * plays the wall-fall sound. ChangeState(0) reads im_bonus, so Init has to run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatingScene : MonoBehaviour {
    public AudioClip au_wallfall;
    Image im_bonus;
    Animator am;
    RatingState RatingState;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }

    public void Init() {
        if (am == null) {
            am = transform.GetComponent<Animator>();
        }
        if (im_bonus == null) {
            if (VB.Init.IfZh_CN) {
                im_bonus = transform.Find("go_wall/im_top/im_bonus_cn").GetComponent<Image>();
            } else {
                im_bonus = transform.Find("go_wall/im_top/im_bonus_en").GetComponent<Image>();
            }
        }
    }

    public void ChangeState(int i) {
        if (i == 0) {
            VB.Init.ChangePopScene(SceneCategory.RatingScene, true);
            RatingState = RatingState.Showing;
            if (!GameDataManager.GameData.IsRateUs) {
                im_bonus.gameObject.SetActive(true);
            } else {
                im_bonus.gameObject.SetActive(false);
            }
        } else if (i == 1) {
            VB.Init.ChangePopScene(SceneCategory.RatingScene, false);
            this.gameObject.SetActive(false);
        } else if (i == 2) {
            RatingState = RatingState.ShowComplete;
        } else if (i == 3) {
            AudioManager.Init.PlayOneShot(au_wallfall);
        }
    }
    #region Public Method
    public void OnClick(int i) {
        AudioManager.Init.PlayBtnClick();
        switch (i) {
            case 0:
                // Until ChangeState(2) has marked the show as complete, closing uses IsDisappear
                // instead of IsHide.
                if (RatingState == RatingState.Showing) {
                    am.SetTrigger("IsDisappear");
                } else {
                    am.SetTrigger("IsHide");
                }
                break;
            case 1:
                // The IsRateUs flag grants the bonus hearts and coins at most once; later presses
                // still hide the pop-up and open the review.
                if (!GameDataManager.GameData.IsRateUs) {
                    GameDataManager.GameData.IsRateUs = true;
                    GameDataManager.GameData.TotalHeartCount += Config.RatingBonusHearts;
                    GameDataManager.GameData.TotalCoinCount += Config.RatingBonusCoins;
                    GameDataManager.Init.SaveData();
                }
                am.SetTrigger("IsHide");
                GameHelper.Init.Review();
                break;
        }
    }
    #endregion
}
