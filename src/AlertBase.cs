/*
 * Displays a short pop-up: Title and Info are copied into the child labels lb_title and lb_info,
 * and the Animator's IsHide trigger fires once, after three seconds or on button 0. Init(title,
 * info) can run right after Instantiate; Start then runs Init() again, which re-applies the stored
 * text and restarts the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertBase : MonoBehaviour {
    Text lb_title;
    Text lb_info;
    Animator am;

    public string Title { get; set; }
    public string Info { get; set; }
    // Use this for initialization
    void Start() {
        Init();
    }
    void Init() {
        transform.localScale = Vector3.one;
        lb_title = transform.Find("lb_title").GetComponent<Text>();
        lb_info = transform.Find("lb_info").GetComponent<Text>();
        am = transform.GetComponent<Animator>();
        lb_title.text = Title;
        lb_info.text = Info;
        DelayTime = 0;
    }
    public void Init(string _title, string _info) {
        Title = _title;
        Info = _info;
        Init();
    }

    bool IsHiding;
    float DelayTime;
    // Update is called once per frame
    void Update() {
        if (!IsHiding) {
            // Unscaled time keeps the countdown running even when Time.timeScale is 0.
            DelayTime += Time.unscaledDeltaTime;
            if (DelayTime >= 3) {
                IsHiding = true;
                am.SetTrigger("IsHide");
            }
        }


    }

    #region OnClick
    public void OnClick(int i) {
        AudioManager.Init.PlayBtnClick();
        switch (i) {
            case 0:
                if (!IsHiding) {
                    IsHiding = true;
                    am.SetTrigger("IsHide");
                }
                break;
            case 1:
                Destroy(gameObject);
                break;
        }
    } 
    #endregion
}
