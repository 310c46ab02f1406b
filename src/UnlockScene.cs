using UnityEngine;

/// <summary>
/// City unlock popup. For now it only marks itself open and closes on button 0.
/// </summary>
public class UnlockScene : MonoBehaviour
{
    void Start()
    {
        VB.Init.ChangePopScene(SceneCategory.UnlockScene, true);
    }

    public void OnClick(int i)
    {
        AudioManager.Init.PlayBtnClick();
        switch (i)
        {
            case 0:
                VB.Init.ChangePopScene(SceneCategory.UnlockScene, false);
                Destroy(gameObject);
                break;
            default:
                break;
        }
    }
}
