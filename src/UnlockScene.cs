using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// City unlock popup, opened over the level strip (LevelScene) or the results (FinishScene) as
/// VB.Init.UnlcokCategory says. It tells which city was unlocked; closing it over the level strip
/// shows that city unlocked and slides the strip to it, and over the results marks the city's
/// reveal as pending for the next level strip.
/// </summary>
public class UnlockScene : MonoBehaviour
{
    void Start()
    {
        VB.Init.ChangePopScene(SceneCategory.UnlockScene, true);
        transform.Find("lb_desc").GetComponent<Text>().text = GameHelper.Init.GetText(6, VB.Init.GetCityNickname(VB.Init.NextCity));
    }

    public void OnClick(int i)
    {
        AudioManager.Init.PlayBtnClick();
        switch (i)
        {
            case (int)MenuCategory.CLOSE:
                VB.Init.ChangePopScene(SceneCategory.UnlockScene, false);
                if (VB.Init.UnlcokCategory == SceneCategory.LevelScene)
                {
                    VB.Init.CityIndex++;
                    VB.Init.LevelScene.SetCityBg(VB.Init.CityIndex);
                    VB.Init.LevelScene.SetLayerAutoMove(true);
                }
                else
                {
                    VB.Init.IsShowPuzzles[VB.Init.CityIndex + 1] = true;
                }
                Destroy(gameObject);
                break;
            default:
                break;
        }
    }
}
