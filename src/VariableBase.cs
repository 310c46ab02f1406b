/*
 * Wraps the UI wall pieces and keeps the game's shared runtime state. WallDataList finds one base
 * child per grid cell under a parent, along with each cell's border children, and wraps each one
 * in a WallData that caches its Image and RectTransform. VB is a lazily built singleton: it resets
 * the per-round values, picks English or Chinese from the system language, loads the difficulty,
 * mission and tips XML from Resources and selects the entry for that language. It then holds the
 * current city, states, flags and counters that the rest of the game reads and writes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WallDataList
{
    /// <summary>
    /// Init walks the hierarchy right away, so the children must already exist when this is called.
    /// </summary>
    public WallDataList(GameObject _gameObject)
    {
        gameObject = _gameObject;
        Init();
    }
    public const string BaseName = "im_wall_";
    public const string BorderMiddleName = "im_border_middle";
    public const string BorderLeftName = "im_border_left";
    public const string BorderInnerName = "im_border_inner";
    public const string BorderLeftInnerName = "im_border_left_inner";
    /// <summary>
    /// Grid index i expects a child named im_wall_ followed by i, holding a border middle child
    /// that in turn holds the inner piece and, from index 1 on, the two left pieces.
    /// </summary>
    private void Init()
    {
        // transform is set only here and the loop below uses it, so the object passed in must not
        // be null.
        if (gameObject != null)
        {
            transform = gameObject.transform;
            rectTrans = gameObject.GetComponent<RectTransform>();
        }

        Base = new WallData[Config.GridCount];
        BorderMiddle = new WallData[Config.GridCount];
        BorderLeft = new WallData[Config.GridCount];
        BorderInner = new WallData[Config.GridCount];
        BorderLeftInner = new WallData[Config.GridCount];

        for (int i = 0; i < Config.GridCount; i++)
        {
            Base[i] = new WallData(transform.Find(BaseName + i), i);
            BorderMiddle[i] = new WallData(Base[i].transform.Find(BorderMiddleName), i);
            BorderInner[i] = new WallData(BorderMiddle[i].transform.Find(BorderInnerName), i);
            // Index 0 gets no left border pieces, so BorderLeft[0] and BorderLeftInner[0] stay
            // null.
            if(i > 0)
            {
                BorderLeft[i] = new WallData(BorderMiddle[i].transform.Find(BorderLeftName), i);
                BorderLeftInner[i] = new WallData(BorderMiddle[i].transform.Find(BorderLeftInnerName), i);
            }
        }
    }

    public GameObject gameObject { get; set; }
    public Transform transform { get; set; }
    public RectTransform rectTrans { get; set; }

    #region 属性

    /// <summary>
    /// anchoredPosition is a Vector2, so reads give a z of 0 and writes drop z.
    /// </summary>
    public Vector3 Position
    {
        get { return rectTrans.anchoredPosition; }
        set { rectTrans.anchoredPosition = value; }
    }

    public WallData[] Base { get; set; }

    public WallData[] BorderMiddle { get; set; }

    public WallData[] BorderLeft { get; set; }

    public WallData[] BorderInner { get; set; }

    public WallData[] BorderLeftInner { get; set; }


    #endregion
}

public class WallData
{
    /// <summary>
    /// The transform must be non-null, because the object, Image and RectTransform are all read
    /// from it; GetComponent leaves image null if the piece has no Image.
    /// </summary>
    public WallData(Transform _transform, int _index)
    {
        transform = _transform;
        Index = _index;
        gameObject = transform.gameObject;
        image = transform.GetComponent<UnityEngine.UI.Image>(); 
        rectTrans = transform.GetComponent<RectTransform>();
    }

    public WallData(GameObject _gameObject, int _index)
    {
        gameObject = _gameObject;
        Index = _index;
        transform = gameObject.transform;
        image = gameObject.GetComponent<UnityEngine.UI.Image>();
        rectTrans = gameObject.GetComponent<RectTransform>();
    }


    #region 属性

    public int Index { get; set; }
    public GameObject gameObject { get; set; }
    public Transform transform { get; set; }
    public UnityEngine.UI.Image image { get; set; }
    public RectTransform rectTrans { get; set; }


    /// <summary>
    /// Same Vector2 conversion as WallDataList.Position: z is 0 on reads and dropped on writes.
    /// </summary>
    public Vector3 Position
    {
        get { return rectTrans.anchoredPosition; }
        set { rectTrans.anchoredPosition = value; }
    }
    public Vector2 Size
    {
        get { return rectTrans.sizeDelta; }
        set { rectTrans.sizeDelta = value; }
    }



    #endregion
}

public class VB
{
    private static VB _init;

    /// <summary>
    /// Built on first access in a fixed order: Reset, language choice, then the difficulty, mission
    /// and tips loads, the pop-scene map and the trigger list.
    /// </summary>
    public static VB Init
    {
        get
        {
            if (_init == null)
            {
                _init = new VB();
                _init.Reset();
                // This is 1 for any Chinese system language and 0 otherwise; it selects the
                // mission and tips entries and the language string.
                _init.LanguageIndex = _init.IfZh_CN ? 1 : 0;
                // Resources.Load returns null for a missing asset, so a missing file fails here at
                // ToString.
                string data_string = Resources.Load("DataConfig/DifficultyDataList").ToString();
                XmlHelper<DifficultyDataList> difficultyDataListXmlHelp = new XmlHelper<DifficultyDataList>();
                _init.DifficultyDataList = difficultyDataListXmlHelp.DeserializeObjectToString(data_string);

                data_string = Resources.Load("DataConfig/MissionDataList").ToString();
                XmlHelper<MissionDataList> missionDataListXmlHelp = new XmlHelper<MissionDataList>();
                _init.MissionDataList = missionDataListXmlHelp.DeserializeObjectToString(data_string);
                // The mission and tips lists need at least LanguageIndex + 1 entries; with Chinese
                // that means at least two.
                _init.MissionDataList.Current = _init.MissionDataList.MissionData[_init.LanguageIndex];


                data_string = Resources.Load("DataConfig/TipsDataList").ToString();
                XmlHelper<TipsDataList> tipsDataListXmlHelp = new XmlHelper<TipsDataList>();
                _init.TipsDataList = tipsDataListXmlHelp.DeserializeObjectToString(data_string);
                _init.TipsDataList.Current = _init.TipsDataList.TipsData[_init.LanguageIndex];

                // Every listed scene starts as not popped; the indexer write in ChangePopScene
                // also adds any scene missing from this map.
                _init.IsPopScene = new Dictionary<SceneCategory, bool>()
{
    {SceneCategory.CartScene, false},
    {SceneCategory.CouponScene, false},
    {SceneCategory.FinishScene, false},
    {SceneCategory.GiftScene, false},
    {SceneCategory.HelpScene, false},
    {SceneCategory.LevelScene, false},
    {SceneCategory.LoadingScene, false},
    {SceneCategory.MenuScene, false},
    {SceneCategory.MissionScene, false},
    {SceneCategory.PauseScene, false},
    {SceneCategory.PlayScene, false},
    {SceneCategory.QuitScene, false},
    {SceneCategory.RatingScene, false},
    {SceneCategory.SaveMeScene, false},
    {SceneCategory.SettingScene, false},
    {SceneCategory.ShopScene, false},
    {SceneCategory.SplashScene, false},
    {SceneCategory.UnlockScene, false},
};

                // Five flags, all false.
                _init.IsShowPuzzles = new bool[5];

                _init.CharacterTriggerList = ExtensionHelper.Init.GetValues<TriggerState>();
            }
            return _init;
        }
    }



    /// <summary>
    /// Clears only per-round counters, round flags and states; settings, per-time purchase flags
    /// and loaded config are kept. The mission indices become -1, not 0.
    /// </summary>
    public void Reset()
    {
        TotalScorePerRound = 0;
        TotalStagePerRound = 0;
        TotalRollDownPerRound = 0;
        TotalSaveMePerRound = 0;
        TotalCoinSavePerRound = 0;
        TotalHeartPerRound = 0;
        TotalScoreBonusPerRound = 0;
        TotalUseHintPerRound = 0;
        TotalUseMagnetPerRound = 0;
        FirstMissionIndex = -1;
        SecondMissionIndex = -1;
        TotalSnatchPerRound = 0;

        IsMagnetRunning = false;
        IsShowHighestEffect = false;

        IsFirstStage = true;

 
        CurrentLevel = 0;

        CurrentStage = 0;

        SaveMeCount = 0;

        CurrentSavePuzzlesCount = 0;

        IsShowPuzzlesByCount = false;

        IsEnergyValid = false;

        // The current and latest states both start as Ready, so right after a reset the previous
        // state equals the current one.
        GameState _gameState = GameState.Ready;
        LatestState = _gameState;
        CurrentState = _gameState;
        CurrentWallState = WallState.None;
        CurrentPCCState = CurrentNPCState =  CharacterState.None;
        CurrentEffectType = EffectType.None;
        // Dropping the reference does not stop a coroutine that is running; only StopCoroutine
        // does that.
        HurryupCut = null;
    }


    /// <summary>
    /// Chooses the Chinese or English table from the system language read at call time, not from
    /// LanguageIndex; cities not listed return an empty string.
    /// </summary>
    public string GetCityNickname(CityCategory cityCate)
    {
        if (IfZh_CN)
        {
            switch (cityCate)
            {
                case CityCategory.NewYork:
                    return "纽约街头";
                case CityCategory.Paris:
                    return "巴黎浪漫";
                case CityCategory.Beijing:
                    return "北京东韵";
                case CityCategory.India:
                    return "印度迷情";
                case CityCategory.Egypt:
                    return "上古埃及";
                default:
                    return string.Empty;
            }
        }
        else
        {
            switch (cityCate)
            {
                case CityCategory.NewYork:
                    return "New York Street";
                case CityCategory.Paris:
                    return "Romantic Paris";
                case CityCategory.Beijing:
                    return "Oriental Beijing";
                case CityCategory.India:
                    return "India Rush";
                case CityCategory.Egypt:
                    return "Ancient Egypt";
                default:
                    return string.Empty;
            }
        }
    }

    public void ChangePopScene(SceneCategory scene,bool ispop)
    {
        // The change flag is raised on every call, even when the stored value stays the same.
        IsPopSceneChange = true;
        IsPopScene[scene] = ispop;
    }

    #region 属性

    public CityCategory City { get; set; }
    public string CityName { get { return City.ToString(); } }

    public string CityNickname { get { return GetCityNickname(City); } }

    public int CityIndex { get { return (int)City; } set { City = (CityCategory)value; } }

    /// <summary>
    /// Advances one city by index and wraps after index 4; for example, index 2 gives 3 and index 4
    /// gives NewYork.
    /// </summary>
    public CityCategory NextCity { get { return CityIndex < 4 ? (CityCategory)(CityIndex + 1) : CityCategory.NewYork; } }

    public DifficultyDataList DifficultyDataList { get; private set; }
    /// <summary>
    /// Always the first difficulty entry; DifficultyDataItem then picks that entry's item at the
    /// city's index.
    /// </summary>
    public DifficultyData DifficultyData { get { return DifficultyDataList.DifficultyData[0]; } }
    public DifficultyDataItem DifficultyDataItem
    {
        get
        {
            return DifficultyDataList.DifficultyData[0].DifficultyDataItem[CityIndex];
        }
    }

    public MissionDataList MissionDataList { get; private set; }

    public TipsDataList TipsDataList { get; private set; }


    public WallDataList WallTop { get; set; }

    public WallDataList WallBottom { get; set; }

    public CharacterBase PCCScript { get; set; }

    public CharacterBase NPCScript { get; set; }

    public TipsManager TipsManager { get; set; }

    public List<int> WallBottomHeight { get; set; }
    public List<int> WallTopHeight { get; set; }

    public List<DoorwayCategory> WallDoorways { get; set; }

    public int LanguageIndex { get; private set; }
    public string LanguageString
    {
        // Only index 1 maps to zh-CN; every other index gives en-US.
        get { return LanguageIndex == 1 ? "zh-CN" : "en-US"; }
    }
    public bool IfZh_CN
    {
        // Read on every access, so it follows the current system language rather than the one seen
        // at startup.
        get
        {
            if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified
                || Application.systemLanguage == SystemLanguage.ChineseTraditional)
                return true;
            return false;
        }
    }

    public GameState CurrentState { get; set; }

    public GameState LatestState { get; set; }

    /// <summary>
    /// 游戏是否暂停
    /// 标記游戏是否已经暂停.
    /// 如果为 true，则表示游戏暂停
    /// </summary>
    public bool Pause { get; set; }

    /// <summary>
    /// 游戏是否重新开始
    /// 标記游戏是否重新开始.
    /// 如果为 true，则表示游戏重新开始
    /// </summary>
    public bool Restart { get; set; }

    public bool Finish { get; set; }

    public bool IsShowRate { get; set; }
    public bool IsShowHeart { get; set; }

    public int FirstStageDoorIndex { get; set; }

    public bool IsChangePCCState { get; set; }
    public WallState CurrentWallState { get; set; }

    public CharacterState CurrentPCCState { get; set; }
    public CharacterState CurrentNPCState { get; set; }
    public List<TriggerState> CharacterTriggerList { get; set; }
    public bool IsFirstCheckDodge { get; set; }
    public bool IsSecondCheckDodge { get; set; }

    public int CostHeartCount { get; set; }
    public int CostCoinCount { get; set; }

    public bool IsTapMovePCCValid { get; set; }

    public bool IsBump { get; set; }

    /// <summary>
    /// Is Pop Scene This Time
    /// 是否弹出场景
    /// </summary>
    public Dictionary<SceneCategory, bool> IsPopScene { get; set; }

    public bool IsPopSceneChange { get; set; }

    public bool IsStartHeartValueEffect { get; set; }
    public int HeartEffectValue { get; set; }
    public int TapIndex { get; set; }

    public bool IsTap { get; set; }

    public bool[] IsShowPuzzles { get; set; }

    public SceneCategory UnlcokCategory { get; set; }
    public bool IsCheckUnlock { get; set; }

    public LevelScene LevelScene { get; set; }
    public RestartType RestartType { get; set; }

    public bool IsEnergyFullShare { get; set; }

    public int EnergyFullCount { get; set; }


    #endregion

    #region 属性 Get/Set(Per Round)

    public int TotalScorePerRound { get; set; }

    public int TotalStagePerRound { get; set; }

    public int TotalRollDownPerRound { get; set; }

    public int TotalSaveMePerRound { get; set; }

    public int TotalCoinSavePerRound { get; set; }

    public int TotalHeartPerRound { get; set; }

    public int TotalScoreBonusPerRound { get; set; }

    public int TotalUseHintPerRound { get; set; }

    public int TotalUseMagnetPerRound { get; set; }

    public int FirstMissionIndex { get; set; }

    public int SecondMissionIndex { get; set; }

    public int TotalSnatchPerRound { get; set; }

    #endregion

    #region 属性 Get/Set(Per Time)

    public bool IsUploadFlurry { get; set; }
    public bool SaveMe { get; set; }

    public bool IsGoToStore { get; set; }
    public bool IsIAPCoin { get; set; }
    public bool IsIAPUnlock { get; set; }
    public bool IsIAPHeart { get; set; }
    public bool IsIAPDouble { get; set; }
    public bool IsIAPGift { get; set; }

    /// <summary>
    /// Is IAP in Inner PopWin
    /// </summary>
    public bool IsGameInnerIAP { get; set; }

    public GoodCategory CartCategory { get; set; }

    public bool IsFirstStage { get; set; }

    public int CurrentLevel { get; set; }

    public int CurrentStage { get; set; }

    public int SaveMeCount { get; set; }

    public int CurrentSavePuzzlesCount { get; set; }

    public bool IsShowPuzzlesByCount { get; set; }

    public bool IsEnergyValid { get; set; }


    public bool IsMagnetRunning { get; set; }

    public bool IsShowHighestEffect { get; set; }

    public EffectType CurrentEffectType { get; set; }

    /// <summary>
    /// Reset sets this to null without stopping the coroutine it refers to.
    /// </summary>
    public Coroutine HurryupCut { get; set; }




    #endregion

}
