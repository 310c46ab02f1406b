/*
 * Holds a lazily created shared instance with miscellaneous game helpers. These cover Android
 * calls through the current Unity activity, button sprite toggling, localized message lookup,
 * small vector and Animator utilities, and UI hit testing. It also holds the energy regeneration
 * rules. Those read and write the shared GameDataManager.GameData and VB.Init state.
 * CheckRestartState first refreshes regenerated energy and then spends one unit, so the player's
 * stored energy is always up to date before the cost is taken.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class GameHelper
{
    private static GameHelper init = null;
    private GameHelper() { }
    
    public static GameHelper Init
    {
        get
        {
            if (init == null)
            {
                init = new GameHelper();
            }
            return init;
        }
    }

    public void OpenMoregameURL()
    {
        Application.OpenURL("http://www.moregames.example/moregames/?b=1642");
    }

    public void JavaCall(string methodName, params object[] args)
    {
        // In the Windows editor there is no Android activity, so the call is skipped silently.
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                if (jo == null)
                {
                    Debug.LogError("获得不到Java对象");
                    return;
                }
                // The method name and arguments must match a public method on the activity class.
                jo.Call(methodName, args);
            }
        }
    }

    public void Feedback()
    {
        JavaCall("Feedback", new object[] { });
    }

    public void Review()
    {
        JavaCall("Review", new object[] { });
    }

    public void Vibrate()
    {
        // Passes 100 as the only argument to the activity's Vibrate method.
        JavaCall("Vibrate", new object[] { 100 });
    }

    public SpriteState GetPressedSprite(Sprite sprite)
    {
        SpriteState spriteState = new SpriteState();
        spriteState.pressedSprite = sprite;
        return spriteState;
    }

    /// <summary>
    /// Only the pressed sprite is set in the SpriteState, so the button's highlighted and disabled
    /// states fall back to their defaults.
    /// </summary>
    public void SetToggleButton(Button btn, Sprite nor, Sprite nor_on, Sprite prs, Sprite prs_on, bool isopen)
    {
        if (isopen)
        {
            btn.image.sprite = nor;
            btn.spriteState = GetPressedSprite(nor_on);
        }
        else
        {
            btn.image.sprite = prs;
            btn.spriteState = GetPressedSprite(prs_on);
        }
    }

    public bool IsValid(GameObject go)
    {
        return go != null && go.activeSelf;
    }

    /// <summary>
    /// Unknown indices return an empty string. Indices 3, 4 and 6 read formats, so callers must
    /// pass enough arguments for them.
    /// </summary>
    public string GetText(int index, params object[] formats)
    {
        string str = string.Empty;
        switch (index)
        {
            case 0:
                str = VB.Init.IfZh_CN ? "信息" : "Information";
                break;
            case 1:
                str = VB.Init.IfZh_CN ? "购买体力个数不能超过当前最大体力上限。" : "Top to the current maximum energy limit.";
                break;
            case 2:
                str = VB.Init.IfZh_CN ? "恭喜！" : "Congratulations!";
                break;
            case 3:
                str = VB.Init.IfZh_CN ? string.Format("您已经得到了 {0} 个{1}。",formats[0],formats[1]) : string.Format( "You have got {0} {1}." , formats[0] , formats[1] );
                break;
            case 4:
                str = VB.Init.IfZh_CN ? string.Format("你保存了{0}块拼图！", formats[0]) : string.Format("You have saved {0} jigsaws!", formats[0]);
                break;
            case 5:
                str = VB.Init.IfZh_CN ? "你已经得到了双倍红心！" : "You have got double hearts!";
                break;
            case 6:
                str = VB.Init.IfZh_CN ? string.Format("您已经解锁了{0}场景！", formats[0]) : string.Format("You have unlocked the {0} scene!", formats[0]);
                break;
            case 7:
                str = VB.Init.IfZh_CN ? "你已成功购买限时超值大礼包，获得了3红心，3提示，3吸铁石，3抢位，同时体力上限值升级1点。" : "You have bought a super gift package, get 3 hearts,3 hints,3 magnets ,3 snatch and upgrade 1 energy bonus.";
                break;
            case 8:
                str = VB.Init.IfZh_CN ? "任务列表将在本局游戏结束后刷新。" : "Missions will be refreshed after the current game ends.";
                break;
        }
        return str;
    }

    public Vector3 VectorMultiply(Vector3 orig, Vector3 factor)
    {
        return new Vector3(orig.x * factor.x, orig.y * factor.y, orig.z * factor.z);
    }

    public Vector2 ToVector2(Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }

    /// <summary>
    /// Max is applied before min, so if min exceeds max on an axis, the result is min. For example,
    /// with x=5, min=8 and max=3, x becomes 3 and then 8.
    /// </summary>
    public Vector2 Clamp(Vector2 value, Vector2 min, Vector2 max)
    {
        Vector2 result;
        float x = value.x;
        x = (x > max.x) ? max.x : x;
        x = (x < min.x) ? min.x : x;
        float y = value.y;
        y = (y > max.y) ? max.y : y;
        y = (y < min.y) ? min.y : y;
        result.x = x;
        result.y = y;
        return result;
    }

    /// <summary>
    /// Reads animator layer 0 only. The integer part of normalizedTime counts completed loops, so
    /// count=1 means the state has played through once.
    /// </summary>
    public bool IsLastFrame(string stateName, Animator am, int count = 1)
    {
        AnimatorStateInfo stateInfo = am.GetCurrentAnimatorStateInfo(0);
        return stateInfo.IsName(stateName) && stateInfo.normalizedTime >= count;
    }

    public bool IsAnimatorClip(string stateName, Animator am)
    {
        return am.GetCurrentAnimatorStateInfo(0).IsName(stateName);
    }

    /// <summary>
    /// Uses unscaled real time, so the wait still ends while timeScale is 0. It checks once per
    /// frame, so it can overrun by up to one frame.
    /// </summary>
    public IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }

    public bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = screenPosition;
        // The canvas must carry a GraphicRaycaster component for the raycast below to run.
        GraphicRaycaster uiRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();
        List<RaycastResult> results = new List<RaycastResult>();
        uiRaycaster.Raycast(eventDataCurrentPosition, results);

        return results.Count > 0;
    }
    
    public void CheckEnergyCountByTimeBonus()
    {
        if (GameDataManager.GameData.IsGrowingEnergy)
        {
            // The comparison is strict, so exactly one full interval does not yet grant energy.
            if ((System.DateTime.Now - GameDataManager.GameData.BeginGrowingEnergyTime).TotalMinutes > Config.EnergyGrowingTime)
            {
                // This counts whole regeneration intervals. For example, with an interval of 10
                // and 25 minutes elapsed, count is 2.
                int count = (int)((System.DateTime.Now - GameDataManager.GameData.BeginGrowingEnergyTime).TotalMinutes / Config.EnergyGrowingTime);
                // Regeneration never fills past the current maximum.
                int can = GameDataManager.GameData.MaxEnergyCount - GameDataManager.GameData.TotalEnergyCount;
                if (count > can)
                {
                    count = can;
                }
                GameDataManager.GameData.TotalEnergyCount += count;
                if (GameDataManager.GameData.TotalEnergyCount < GameDataManager.GameData.MaxEnergyCount)
                {
                    // The start moves forward only by the intervals consumed, so the leftover time
                    // carries over. In the example, 20 of 25 minutes are consumed and 5 minutes
                    // remain toward the next unit.
                    GameDataManager.GameData.BeginGrowingEnergyTime = GameDataManager.GameData.BeginGrowingEnergyTime.AddMinutes(Config.EnergyGrowingTime * count);
                }
                else
                {
                    // Once energy is full, regeneration stops. CheckRestartState restarts it when
                    // energy is next spent.
                    GameDataManager.GameData.IsGrowingEnergy = false;
                }
            }
        }
    }

    public void CheckRestartState(bool isSave)
    {
        // Regeneration is applied first, so energy earned while away can pay for this restart.
        Init.CheckEnergyCountByTimeBonus();
        bool canRestart = false;
        if (GameDataManager.GameData.TotalEnergyCount > 0)
        {
            GameDataManager.GameData.TotalEnergyCount--;
            if (!GameDataManager.GameData.IsGrowingEnergy)
            {
                // The regeneration timer starts only on the spend that drops energy below full. If
                // it is already running, the timer keeps its progress.
                GameDataManager.GameData.BeginGrowingEnergyTime = DateTime.Now;
                GameDataManager.GameData.IsGrowingEnergy = true;
            }
            canRestart = true;
        }

        if (isSave)
        {
            int savePuzzle = VB.Init.CurrentSavePuzzlesCount;
            // If the puzzles saved this round bring the city's progress to the level total, the
            // next city unlocks and progress is capped at the total.
            if (savePuzzle != 0 && (GameDataManager.GameData.LevelPuzzlesIndex[VB.Init.CityIndex] + savePuzzle) >= Config.LevelPuzzlesCount)
            {
                GameDataManager.GameData.UnLockLevel[VB.Init.CityIndex + 1] = true;
                GameDataManager.GameData.LevelPuzzlesIndex[VB.Init.CityIndex] = Config.LevelPuzzlesCount;
            }
        }

        if (canRestart)
        {
            VB.Init.RestartType = RestartType.CanRestart;
        }
        else
        {
            VB.Init.RestartType = RestartType.NeedEnergy;
        }
    }
}
