/*
 * Offers the player a way to continue after a failed run, in two steps. SetProperty, called after
 * Init, charges a rising heart price and shows the heart panel; paying revives, while declining
 * leads Finish either straight to GameState.FallHair or, when puzzle pieces collected this round
 * would otherwise be lost, to a second panel where coins keep those pieces. Every exit goes
 * through SetMaskHide, which waits, hides the mask, deactivates both panels and this object, and
 * only then switches PlayScene to the next state. When the player cannot pay, the shop scene is
 * loaded additively, and Update keeps the totals in step with purchases made there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SavemeScene : MonoBehaviour {
    public AlertBase AlertBase;
    GameObject lb_desc_cn, lb_desc_full_cn, lb_desc_en, lb_desc_full_en;
    Animator an_mask, an_saveme, an_savecoin;
    Text lb_heart, lb_coin, lb_cost_heart, lb_cost_coin;
    SaveState SaveState;

    /// <summary>
    /// These guards stop a second click during the hide animation from charging the player twice.
    /// </summary>
    bool IsSavePuzzles, IsSaveMe;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        // Runs every frame so that hearts or coins bought in the additively loaded shop show up
        // here at once.
        ResetLabel();
    }

    #region Public
    public void Init() {
        an_mask = transform.Find("im_mask").GetComponent<Animator>();
        an_saveme = transform.Find("go_saveme").GetComponent<Animator>();
        an_savecoin = transform.Find("go_savecoin").GetComponent<Animator>();
        lb_desc_cn = transform.Find("go_saveme/im_heart_bg/lb_desc_cn").gameObject;
        lb_desc_full_cn = transform.Find("go_saveme/im_heart_bg/lb_desc_full_cn").gameObject;
        lb_desc_en = transform.Find("go_saveme/im_heart_bg/lb_desc_en").gameObject;
        lb_desc_full_en = transform.Find("go_saveme/im_heart_bg/lb_desc_full_en").gameObject;
        lb_heart = transform.Find("go_saveme/im_heart/lb_amount").GetComponent<Text>();
        lb_coin = transform.Find("go_savecoin/im_coin_box/lb_amount").GetComponent<Text>();
        lb_cost_heart = transform.Find("go_saveme/im_heart_bg/lb_cost").GetComponent<Text>();
        lb_cost_coin = transform.Find("go_savecoin/im_coin_bg/lb_cost").GetComponent<Text>();
    }

    public void SetProperty() {
        VB.Init.ChangePopScene(SceneCategory.SaveMeScene, true);
        VB.Init.SaveMeCount++;
        // The heart price doubles with each save in a run and is capped: SaveMeCount 1, 2, 3, 4
        // gives 1, 2, 4, then 8 clamped to 4.
        VB.Init.CostHeartCount = (int)Mathf.Pow(2, VB.Init.SaveMeCount - 1);
        if (VB.Init.CostHeartCount > 4) {
            VB.Init.CostHeartCount = 4;
        }
        VB.Init.CostCoinCount = Config.CostCoinCountPerRound;
        lb_heart.text = GameDataManager.GameData.TotalHeartCount.ToString();
        lb_coin.text = GameDataManager.GameData.TotalCoinCount.ToString();
        lb_cost_heart.text = VB.Init.CostHeartCount.ToString();
        lb_cost_coin.text = VB.Init.CostCoinCount.ToString();
        IsSavePuzzles = false;
        IsSaveMe = false;

        int c_count = VB.Init.CurrentSavePuzzlesCount;
        // A city index past the end of LevelPuzzlesIndex counts as not over; otherwise the city is
        // over when stored plus current pieces reach LevelPuzzlesCount, which picks the short
        // description instead of the full one.
        bool isCityPuzzleOver = VB.Init.CityIndex >= GameDataManager.GameData.LevelPuzzlesIndex.Length ? false : GameDataManager.GameData.LevelPuzzlesIndex[VB.Init.CityIndex] + c_count >= Config.LevelPuzzlesCount;
        if (VB.Init.IfZh_CN) {
            if (isCityPuzzleOver) {
                lb_desc_cn.SetActive(true);
                lb_desc_full_cn.SetActive(false);
            } else {
                lb_desc_cn.SetActive(false);
                lb_desc_full_cn.SetActive(true);
            }
        } else {
            if (isCityPuzzleOver) {
                lb_desc_en.SetActive(true);
                lb_desc_full_en.SetActive(false);
            } else {
                lb_desc_en.SetActive(false);
                lb_desc_full_en.SetActive(true);
            }
        }
        an_saveme.gameObject.SetActive(false);
        an_savecoin.gameObject.SetActive(false);
        // The mask appears at once and the heart panel only after the 0.3 second delay in
        // SetSavemeActive.
        an_mask.gameObject.SetActive(true);
        StartCoroutine(SetSavemeActive());

        SaveState = SaveState.HeartSave;
    }
    IEnumerator SetSavemeActive() {
        yield return new WaitForSeconds(0.3f);
        an_saveme.gameObject.SetActive(true);
    }

    /// <summary>
    /// In total 0.9 seconds pass before PlayScene.ChangeStateTo runs, leaving time for the panel
    /// and mask hide animations.
    /// </summary>
    IEnumerator SetMaskHide(GameState gameState) {
        yield return new WaitForSeconds(0.4f);
        an_mask.SetTrigger("IsHide");
        yield return new WaitForSeconds(0.5f);
        an_saveme.gameObject.SetActive(false);
        an_savecoin.gameObject.SetActive(false);
        an_mask.gameObject.SetActive(false);
        gameObject.SetActive(false);
        VB.Init.ChangePopScene(SceneCategory.SaveMeScene, false);
        PlayScene.ChangeStateTo(gameState);
    }

    IEnumerator DelayHide(float delayTime) {
        yield return new WaitForSeconds(delayTime);

        an_savecoin.SetTrigger("IsHide");
        StartCoroutine(SetMaskHide(GameState.FallHair));
    }

    #region PublicMethod
    public void OnClick(int i) {
        AudioManager.Init.PlayBtnClick();
        switch (i) {
            case 0:
                Finish(true);
                break;
            case 1:
                // Without enough hearts, the shop opens on its heart tab through IsShowHeart and
                // nothing is charged.
                if (VB.Init.CostHeartCount <= GameDataManager.GameData.TotalHeartCount) {
                    if (IsSaveMe)
                        return;

                    IsSaveMe = true;
                    GameDataManager.GameData.TotalHeartCount -= VB.Init.CostHeartCount;
                    GameDataManager.GameData.TotalSaveMeCount++;
                    VB.Init.TotalSaveMePerRound++;
                    lb_heart.text = GameDataManager.GameData.TotalHeartCount.ToString();
                    an_saveme.SetTrigger("IsHide");
                    StartCoroutine(SetMaskHide(GameState.Revive));
                } else {
                    VB.Init.IsShowHeart = true;
                    Application.LoadLevelAdditive(SceneCategory.ShopScene.ToString());
                }
                break;
            case 2:
                if (VB.Init.CostCoinCount <= GameDataManager.GameData.TotalCoinCount) {
                    if (IsSavePuzzles)
                        return;

                    IsSavePuzzles = true;

                    GameDataManager.GameData.TotalCoinCount -= VB.Init.CostCoinCount;
                    VB.Init.TotalCoinSavePerRound++;
                    lb_coin.text = GameDataManager.GameData.TotalCoinCount.ToString();
                    Finish(false);
                } else {
                    VB.Init.IsShowHeart = false;
                    Application.LoadLevelAdditive(SceneCategory.ShopScene.ToString());
                }
                break;
            case 3:
                VB.Init.IsShowHeart = false;
                Application.LoadLevelAdditive(SceneCategory.ShopScene.ToString());
                break;
        }
    }
    #endregion

    /// <summary>
    /// Text is only reassigned when the displayed value differs from the saved total.
    /// </summary>
    void ResetLabel() {
        if (lb_heart.text != GameDataManager.GameData.TotalHeartCount.ToString()) {
            lb_heart.text = GameDataManager.GameData.TotalHeartCount.ToString();
        }
        if (lb_coin.text != GameDataManager.GameData.TotalCoinCount.ToString()) {
            lb_coin.text = GameDataManager.GameData.TotalCoinCount.ToString();
        }
    }

    /// <summary>
    /// 完成保存 
    /// params : 直接关闭场景重新开始
    /// </summary>
    void Finish(bool is_reset_data) {
        // Case 0 calls this with true from either panel and case 2 with false from the coin panel;
        // SaveState decides which panel is being answered.
        int c_count = VB.Init.CurrentSavePuzzlesCount;
        if (SaveState == SaveState.HeartSave) {
            // With no pieces collected this round there is nothing to keep, so the heart panel
            // closes straight to FallHair.
            if (c_count != 0) {
                // Example with LevelPuzzlesCount 10: stored 8 plus 2 collected reaches 10, so the
                // city is completed for free and the next one unlocked; stored 7 plus 2 gives 9,
                // and the coin panel is offered instead.
                if (GameDataManager.GameData.LevelPuzzlesIndex[VB.Init.CityIndex] + c_count >= Config.LevelPuzzlesCount) {
                    GameDataManager.GameData.UnLockLevel[VB.Init.CityIndex + 1] = true;
                    GameDataManager.GameData.LevelPuzzlesIndex[VB.Init.CityIndex] = Config.LevelPuzzlesCount;
                    an_saveme.SetTrigger("IsHide");
                    StartCoroutine(SetMaskHide(GameState.FallHair));
                } else {
                    SaveState = SaveState.CoinSave;
                    an_saveme.SetTrigger("IsHide");
                    an_savecoin.gameObject.SetActive(true);
                }
            } else {
                an_saveme.SetTrigger("IsHide");
                StartCoroutine(SetMaskHide(GameState.FallHair));
            }
        } else {
            float hideDelay = 0;
            // Declining (true) or having no pieces leaves the saved progress unchanged and hides
            // at once.
            if (!is_reset_data && c_count != 0) {
                GameDataManager.GameData.LevelPuzzlesIndex[VB.Init.CityIndex] += c_count;
                if (GameDataManager.GameData.LevelPuzzlesIndex[VB.Init.CityIndex] >= Config.LevelPuzzlesCount) {
                    GameDataManager.GameData.UnLockLevel[VB.Init.CityIndex + 1] = true;
                }
                var alert = Instantiate(AlertBase);
                alert.transform.SetParent(transform);
                alert.transform.localScale = Vector3.one;
                alert.Init(GameHelper.Init.GetText(2), GameHelper.Init.GetText(4, c_count));
                // Two seconds leave the alert visible before the coin panel hides.
                hideDelay = 2;
            }
            StartCoroutine(DelayHide(hideDelay));
        }
    }
    #endregion
}
