/*
 * Keeps one music player alive across scene loads and picks looping background music by scene and
 * city. Start keeps the first instance in the static Init and destroys any later copy. Every half
 * second of unscaled time, Update compares the loaded level name with the last seen SceneCategory,
 * switches music through ChangeMusic or ChangeBGM when it differs, then syncs play or pause with
 * GameDataManager.GameData.IsMusicOpen through SetState. CurrentMusicIndex records the loaded
 * track so a repeated request does not restart it. Sound effects go through PlayOneShot, gated by
 * IsSoundOpen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Init = null;

    public AudioClip au_Menu;
    public AudioClip au_Paris;
    public AudioClip au_Beijing;
    public AudioClip au_Taj;
    public AudioClip au_Cairo;
    public AudioClip au_Splash;
    public AudioClip au_BtnClick;
    public AudioClip au_PreFinish;
    public AudioClip au_PreFinishBg;

    /// <summary>
    /// -1 means no track loaded; ChangeMusic only swaps the clip when the requested index differs
    /// from this value.
    /// </summary>
    private int CurrentMusicIndex = -1;
    private SceneCategory CurrentSceneName;
    /// <summary>
    /// Last music setting applied by the unforced SetState path; a change in the saved setting is
    /// detected by comparing against it.
    /// </summary>
    private bool IsMusicOpen;
    private float delayTime = 0f;

    #region override func
    void Start()
    {
        if (Init == null)
        {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            Init = this;
        }
        else if (Init != this)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    void Update()
    {
        // Unscaled time keeps this check running while Time.timeScale is 0.
        delayTime += UnityEngine.Time.unscaledDeltaTime;
        if (delayTime < 0.5f)
        {
            return;
        }
        delayTime = 0;

        // Enum.Parse throws if the loaded level name is not a SceneCategory member.
        if (UnityEngine.Application.loadedLevelName != CurrentSceneName.ToString())
        {
            CurrentSceneName = (SceneCategory)Enum.Parse(typeof(SceneCategory), Application.loadedLevelName);
            switch (CurrentSceneName)
            {
                case SceneCategory.HelpScene:
                case SceneCategory.LevelScene:
                case SceneCategory.MenuScene:
                    // Help, level and menu scenes share track 0, so moving between them keeps the
                    // same index and the music is not restarted.
                    ChangeMusic(0);
                    break;
                case SceneCategory.PlayScene:
                    // In the play scene the track follows the city value read from VB.Init.
                    ChangeBGM(VB.Init.City);
                    break;
                case SceneCategory.SplashScene:
                    ChangeMusic(5);
                    break;
            }
        }
        SetState();
    }
    #endregion

    #region private func
    /// <summary>
    /// Indexes 0 to 7 select a clip and start or pause it at once via SetState(true); any other
    /// index changes no clip but is still recorded.
    /// </summary>
    void ChangeMusic(int index)
    {
        if (CurrentMusicIndex != index)
        {
            UnityEngine.AudioSource audio = this.audio;
            audio.loop = true;
            switch (index)
            {
                case 0:
                    audio.clip = au_Menu;
                    SetState(true);
                    break;
                case 1:
                    audio.clip = au_Paris;
                    SetState(true);
                    break;
                case 2:
                    audio.clip = au_Beijing;
                    SetState(true);
                    break;
                case 3:
                    audio.clip = au_Taj;
                    SetState(true);
                    break;
                case 4:
                    audio.clip = au_Cairo;
                    SetState(true);
                    break;
                case 5:
                    audio.clip = au_Splash;
                    SetState(true);
                    break;
                case 6:
                    audio.clip = au_PreFinish;
                    SetState(true);
                    break;
                case 7:
                    audio.clip = au_PreFinishBg;
                    SetState(true);
                    break;
            }
            CurrentMusicIndex = index;
        }
    }
    /// <summary>
    /// With isforce the saved setting is applied immediately whatever the cached value; otherwise
    /// it acts only when the setting has toggled since the last unforced call.
    /// </summary>
    void SetState(bool isforce = false)
    {
        if (isforce)
        {
            if (GameDataManager.GameData.IsMusicOpen)
            {
                audio.Play();
            }
            else
            {
                audio.Pause();
            }
        }
        else if (IsMusicOpen != GameDataManager.GameData.IsMusicOpen)
        {
            IsMusicOpen = GameDataManager.GameData.IsMusicOpen;
            if (IsMusicOpen)
            {
                audio.Play();
            }
            else
            {
                audio.Pause();
            }
        }
    }
    #endregion

    #region public func
    public void ResetMusicIndex()
    {
        CurrentMusicIndex = -1;
    }
    /// <summary>
    /// Plays a non-looping cue: index 2 selects PreFinishBg and every other index PreFinish.
    /// CurrentMusicIndex is left as is.
    /// </summary>
    public void ChangePlay(int index)
    {
        audio.loop = false;
        if (index == 2)
        {
            audio.clip = au_PreFinishBg;
            SetState(true);
        }
        else
        {
            audio.clip = au_PreFinish;
            SetState(true);
        }
    }
    /// <summary>
    /// isforce clears CurrentMusicIndex first so the city track is reloaded and restarted even if
    /// it is already current.
    /// </summary>
    public void ChangeBGM(CityCategory city, bool isforce = false)
    {
        audio.loop = true;
        if (isforce)
        {
            CurrentMusicIndex = -1;
        }
        switch (city)
        {
            case CityCategory.NewYork:
                ChangeMusic(0);
                // NewYork reuses the menu track but records 100, so a later ChangeMusic(0), for
                // example on returning to the menu scene, sees 100 != 0 and reassigns and restarts
                // the menu clip.
                CurrentMusicIndex = 100;
                break;
            case CityCategory.Paris:
                ChangeMusic(1);
                break;
            case CityCategory.Beijing:
                ChangeMusic(2);
                break;
            case CityCategory.India:
                ChangeMusic(3);
                break;
            case CityCategory.Egypt:
                ChangeMusic(4);
                break;
        }
    }
    public void PlayOneShot(AudioClip _clip)
    {
        if (GameDataManager.GameData.IsSoundOpen)
        {
            audio.PlayOneShot(_clip);
        }
    }
    /// <summary>
    /// Coroutine: plays the clip count times, waiting one clip length between plays; a count of 0
    /// or less plays nothing. Run it with StartCoroutine.
    /// </summary>
    public IEnumerator PlayShot(AudioClip _clip, int count)
    {
        for (int i = 0; i < count; i++)
        {
            PlayOneShot(_clip);
            yield return new WaitForSeconds(_clip.length);
        }
    }
    public void PlayBtnClick()
    {
        PlayOneShot(au_BtnClick);
    }
    #endregion
}
