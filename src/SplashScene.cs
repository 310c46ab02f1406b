/*
 * Shows the splash screen for three seconds, then loads MenuScene; Escape quits. Start caps the
 * frame rate at 30, lets AdaptiveHelper initialise, and fills shared Config values: the reference
 * screen size and a list of GridCount touch column positions.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class SplashScene : MonoBehaviour {
    private float delayChange;
    private Text lb_version;
    private Transform im_pix;

    // Use this for initialization
    void Start() {
        Application.targetFrameRate = 30;//限制帧率，更省电
        lb_version = transform.Find("lb_version").GetComponent<Text>();
        im_pix = transform.Find("im_pix");
        AdaptiveHelper helper = GetComponent<AdaptiveHelper>();
        helper.Init();
        // Twice the absolute offset of im_pix gives the full width and height.
        Config.ScreenWidthR = Mathf.Abs(im_pix.localPosition.x) * 2;
        Config.ScreenHeightR = Mathf.Abs(im_pix.localPosition.y) * 2;
        Config.TouchPositionX = new List<float>();
        Config.TouchWidth = Config.ScreenWidthS / 20;
        for (int i = 0; i < Config.GridCount; i++) {
            // Columns are two touch widths apart: with a ScreenWidthS of 720, TouchWidth is 36 and
            // the positions are 0, 72, 144 and so on.
            Config.TouchPositionX.Add(Config.TouchWidth * i * 2);
        }
    }

    // Update is called once per frame
    void Update() {
        delayChange += Time.deltaTime;
        if (delayChange > 3) {
            Application.LoadLevel(SceneCategory.MenuScene.ToString());
        }
        if (Input.GetKeyUp(KeyCode.Escape)) {
            //Call the default back button event
            Application.Quit();
        }
    }

    private void Message(string message) {
        //{"versionCode":1,"versionName":"1.0.0"}
        VersionInfo info = JsonMapper.ToObject<VersionInfo>(message);
        lb_version.text = info.versionName;
    }
}


#region 固定方法
public class VersionInfo {
    public int versionCode { get; set; }
    public string versionName { get; set; }
}
#endregion
