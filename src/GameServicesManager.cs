/*
 * Signs the player into Google Play Games, reports each scene change to native code, and submits
 * or shows leaderboards. Start activates the platform and begins authentication before the
 * singleton check, so every instance does this even if it is then destroyed; IsSuccess holds the
 * sign-in result once the callback runs. Update polls the loaded scene twice a second of real time
 * and forwards new names through GameHelper.JavaCall.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameServicesManager : MonoBehaviour{

    public static GameServicesManager Init;
    public bool IsSuccess = false;
    private SceneCategory CurrentSceneName;
    private float delayTime = 0;
    // Use this for initialization
    void Start ()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();

        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool success)=> {
            if (success)
            {
                print("successfully authonicated");
            }
            else
            {
                print("fail to authonicate");
            }
            IsSuccess = success;
            return;
        });

        if (Init == null)
        {
            DontDestroyOnLoad(gameObject);
            Init = this;
        }
        else if (Init != this)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        delayTime += Time.unscaledDeltaTime;
        if (delayTime < 0.5f)
            return;
        delayTime = 0;
        // CurrentSceneName starts at the enum's default value, so the first scene that differs
        // from it is reported; Enum.Parse throws if the scene name is not a SceneCategory member.
        if (Application.loadedLevelName != CurrentSceneName.ToString())
        {
            CurrentSceneName =  (SceneCategory)Enum.Parse(typeof(SceneCategory), Application.loadedLevelName);
            GameHelper.Init.JavaCall("HintScene", CurrentSceneName.ToString());
            if (CurrentSceneName == SceneCategory.PlayScene)
            {
                // In the play scene the current city is sent as a second hint after the scene
                // name.
                GameHelper.Init.JavaCall("HintScene", VB.Init.City.ToString());
            }
        }
    }

    private void WithInvitation()
    {

    }

    private void WithMatch()
    {

    }

    public void SubmitScore(int mode,int score)
    {
        // mode indexes Config.BoardID, and the outcome of the report is only printed.
        string boardID = Config.BoardID[mode];
        Social.ReportScore(score, boardID, (bool success) => {
            if (success)
            {
                print("successfully reported");
            }
            else
            {
                print("Something... wrong on report score");
            }
        });
    }

    public void ShowBoardUI(int mode = -1)
    {
        // With -1 the list of all leaderboards opens; any other value opens the board for that
        // mode.
        if(mode==-1)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(Config.BoardID[mode]);
        }
    }

}
