using UnityEngine;

/// <summary>
/// The game's start: creates the persistent managers that the first scene (SplashScene) carries.
/// </summary>
public static class GameStart
{
    [RuntimeInitializeOnLoadMethod]
    private static void CreateManagers()
    {
        new GameObject("GameDataManager").AddComponent<GameDataManager>();
        new GameObject("AudioManager").AddComponent<AudioManager>();
        new GameObject("IAPHelper").AddComponent<IAPHelper>();
        new GameObject("GameServicesManager").AddComponent<GameServicesManager>();
        new GameObject("ADController").AddComponent<ADController>();
    }
}
