/*
 * Runs the shop, which is opened as its own scene. Start calls ChangePopScene with true, gives
 * every button named btn the language-specific buy sprite and pressed sprite, and sets btn_toggle
 * and the heart and coin masks to the tab chosen by VB.Init.IsShowHeart. Update polls IsIAPDouble
 * to react to a double-hearts purchase, and the OnCoins, OnHeart and OnDoubleHeart handlers pass
 * product IDs to IAPHelper.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopScene : MonoBehaviour {
    public AlertBase alertBase;
    Sprite sp_coin, sp_heart;
    Sprite sp_buy, sp_buy_prs;
    Button btn_toggle;
    GameObject go_mask_heart;
    GameObject go_mask_coin;
    Animator am;
    // Use this for initialization
    void Start() {
        VB.Init.ChangePopScene(SceneCategory.ShopScene, true);

        // GameObject.Find searches every loaded scene and returns only active objects, so both
        // masks must be active when the shop starts.
        go_mask_heart = GameObject.Find("go_mask_heart");
        go_mask_coin = GameObject.Find("go_mask_coin");
        // The shop's btn_toggle exists once looked up, for the button loop below.
        GameObject.Find("btn_toggle").GetComponent<Button>();

        sp_buy = Resources.Load<Sprite>(string.Format("Textures/Shop/btn/{0}/btn_buy", VB.Init.LanguageString));
        sp_buy_prs = Resources.Load<Sprite>(string.Format("Textures/Shop/btn/{0}/btn_buy_on", VB.Init.LanguageString));
        // FindObjectsOfType returns active Buttons in all loaded scenes, which are matched here
        // only by name.
        Button[] btns = FindObjectsOfType<Button>();
        foreach (var btn in btns) {
            if (btn.name == "btn") {
                btn.image.sprite = sp_buy;
                SpriteState ss = new SpriteState();
                ss.pressedSprite = sp_buy_prs;
                btn.spriteState = ss;
            } else if (btn.name == "btn_toggle") {
                sp_coin = Resources.Load<Sprite>(string.Format("Textures/Shop/btn/{0}/btn_cion", VB.Init.LanguageString));
                sp_heart = Resources.Load<Sprite>(string.Format("Textures/Shop/btn/{0}/btn_hearts", VB.Init.LanguageString));
                if (VB.Init.IsShowHeart) {
                    btn.image.sprite = sp_heart;
                    go_mask_heart.SetActive(true);
                    go_mask_coin.SetActive(false);
                } else {
                    btn.image.sprite = sp_coin;
                    go_mask_heart.SetActive(false);
                    go_mask_coin.SetActive(true);
                }
                btn_toggle = btn;
            }
        }

        am = transform.GetComponent<Animator>();
        // DoubleHearts of 2 is the same value GotDoubleHeart stores, so an earlier purchase fires
        // IsRemoved as the shop opens.
        if (GameDataManager.GameData.DoubleHearts == 2) {
            am.SetTrigger("IsRemoved");
        }
    }

    // Update is called once per frame
    void Update() {
        if (VB.Init.IsIAPDouble) {
            // The flag is cleared before the alert is created, so one purchase produces one alert.
            VB.Init.IsIAPDouble = false;
            var alert = Instantiate(alertBase);
            alert.transform.SetParent(transform);
            alert.Init(GameHelper.Init.GetText(2), GameHelper.Init.GetText(5));
            GotDoubleHeart();
        }
    }
    public void GotDoubleHeart() {
        GameDataManager.GameData.DoubleHearts = 2;
        am.SetTrigger("IsDoubleHeart");
    }
    #region Public
    public void OnClick(int i) {
        AudioManager.Init.PlayBtnClick();
        switch (i) {
            case 0:
                VB.Init.ChangePopScene(SceneCategory.ShopScene, false);
                Destroy(gameObject);
                break;
            case 1:
                // The tab choice is stored in VB.Init.IsShowHeart, so the next time the shop opens
                // it starts on the same tab unless that value is set again first.
                VB.Init.IsShowHeart = !VB.Init.IsShowHeart;
                if (VB.Init.IsShowHeart) {
                    btn_toggle.image.sprite = sp_heart;
                    go_mask_heart.SetActive(true);
                    go_mask_coin.SetActive(false);
                } else {
                    btn_toggle.image.sprite = sp_coin;
                    go_mask_heart.SetActive(false);
                    go_mask_coin.SetActive(true);
                }
                break;
            case 2:
                break;
            case 3:
                break;
        }
    }

    public void OnCoins(int i) {
        // i must be a valid index into IAPHelper.CoinsID; OnHeart has the same rule for HeartID.
        IAPHelper.Init.Buy(IAPHelper.CoinsID[i]);
    }
    public void OnHeart(int i) {
        IAPHelper.Init.Buy(IAPHelper.HeartID[i]);
    }

    public void OnDoubleHeart() {
        IAPHelper.Init.Buy(IAPHelper.DoubleHeart);
    }
    #endregion
}
