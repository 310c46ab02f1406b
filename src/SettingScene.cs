/*
 * Runs the settings pop-up. Init finds the four toggle buttons and loads an on and an off sprite
 * for each; Toggle then opens the pop-up and paints every button from the saved flags, so Init
 * must run before Toggle. Sound and music each follow their own flag, while the button and slide
 * controls are two views of the single IsButtonMove flag, the slide button always being given its
 * negation. OnClick maps numbered buttons to closing, the toggles, the help scene, more games,
 * feedback and the rating pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingScene : MonoBehaviour {
    Button btn_sound, btn_music, btn_button, btn_slide;
    public GameObject go_Rating { get; set; }
    public RatingScene RatingScene { get; set; }

    Sprite sound, sound_off;
    Sprite music, music_off;
    Sprite button, button_off;
    Sprite slide, slide_off;
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Toggle() {
        // Paired with the false call made when button 0 closes the pop-up.
        VB.Init.ChangePopScene(SceneCategory.SettingScene, true);

        GameHelper.Init.SetToggleButton(btn_sound, sound, null, sound_off, null, GameDataManager.GameData.IsSoundOpen);
        GameHelper.Init.SetToggleButton(btn_music, music, null, music_off, null, GameDataManager.GameData.IsMusicOpen);
        GameHelper.Init.SetToggleButton(btn_button, button, null, button_off, null, GameDataManager.GameData.IsButtonMove);
        GameHelper.Init.SetToggleButton(btn_slide, slide, null, slide_off, null, !GameDataManager.GameData.IsButtonMove);
    }
    public void Init() {
        // The null checks let Init run again without repeating the lookups, though the sprites are
        // reloaded each time.
        if (btn_sound == null) {
            btn_sound = transform.Find("im_bg/btn_sound").GetComponent<Button>();
        }
        if (btn_music == null) {
            btn_music = transform.Find("im_bg/btn_music").GetComponent<Button>();
        }
        if (btn_button == null) {
            btn_button = transform.Find("im_bg/btn_button").GetComponent<Button>();
        }
        if (btn_slide == null) {
            btn_slide = transform.Find("im_bg/btn_slide").GetComponent<Button>();
        }

        sound = Resources.Load<Sprite>("Textures/Setting/btn/btn_sound_on");
        sound_off = Resources.Load<Sprite>("Textures/Setting/btn/btn_sound_off");
        music = Resources.Load<Sprite>("Textures/Setting/btn/btn_music_on");
        music_off = Resources.Load<Sprite>("Textures/Setting/btn/btn_music_off");
        button = Resources.Load<Sprite>("Textures/Setting/btn/btn_button_on");
        button_off = Resources.Load<Sprite>("Textures/Setting/btn/btn_button");
        slide = Resources.Load<Sprite>("Textures/Setting/btn/btn_slile_on");
        slide_off = Resources.Load<Sprite>("Textures/Setting/btn/btn_slile");
    }
    #region Public
    public void OnClick(int i) {
        AudioManager.Init.PlayBtnClick();
        switch (i) {
            case 0:
                VB.Init.ChangePopScene(SceneCategory.SettingScene, false);
                // Deactivating rather than destroying keeps the cached buttons and sprites for the
                // next Toggle.
                gameObject.SetActive(false);
                break;
            case 2:
                GameDataManager.GameData.IsSoundOpen = !GameDataManager.GameData.IsSoundOpen;
                GameHelper.Init.SetToggleButton(btn_sound, sound, null, sound_off, null, GameDataManager.GameData.IsSoundOpen);
                break;
            case 3:
                GameDataManager.GameData.IsMusicOpen = !GameDataManager.GameData.IsMusicOpen;
                GameHelper.Init.SetToggleButton(btn_music, music, null, music_off, null, GameDataManager.GameData.IsMusicOpen);
                break;
            case 4:
                // Choosing the control mode that is already active changes nothing; a real switch
                // also sets IsCheckButtonSlide and repaints both buttons so they stay opposite.
                if (!GameDataManager.GameData.IsButtonMove) {
                    GameDataManager.GameData.IsButtonMove = true;
                    GameDataManager.GameData.IsCheckButtonSlide = true;
                    GameHelper.Init.SetToggleButton(btn_button, button, null, button_off, null, GameDataManager.GameData.IsButtonMove);
                    GameHelper.Init.SetToggleButton(btn_slide, slide, null, slide_off, null, !GameDataManager.GameData.IsButtonMove);
                }
                break;
            case 5:
                if (GameDataManager.GameData.IsButtonMove) {
                    GameDataManager.GameData.IsButtonMove = false;
                    GameDataManager.GameData.IsCheckButtonSlide = true;
                    GameHelper.Init.SetToggleButton(btn_button, button, null, button_off, null, GameDataManager.GameData.IsButtonMove);
                    GameHelper.Init.SetToggleButton(btn_slide, slide, null, slide_off, null, !GameDataManager.GameData.IsButtonMove);
                }
                break;
            case 6:
                // LoadLevel replaces the loaded scenes rather than adding to them, unlike the
                // additive shop load.
                Application.LoadLevel(SceneCategory.HelpScene.ToString());
                break;
            case 7:
                GameHelper.Init.OpenMoregameURL();
                break;
            case 8:
                GameHelper.Init.Feedback();
                break;
            case 9:
                // The rating pop-up is only shown when both references were assigned from outside;
                // ChangeState(0) runs before activation, so RatingScene.Init must already have
                // cached its bonus image.
                if (go_Rating != null && RatingScene != null) {
                    RatingScene.ChangeState(0);
                    go_Rating.SetActive(true);
                }
                break;
        }
    }
    #endregion
}
