/*
 * GameData holds the player's persistent progress and settings, and GameDataManager keeps one copy
 * alive across scenes, stored as serialized text under a single PlayerPrefs key. On first Awake
 * the manager builds defaults, stamps them with the device identifier, then loads; stored data
 * replaces the defaults only when its key matches this device. Saving writes the whole object at
 * once, on quit or when a caller asks. GameData's constructor reads VB.Init, so the config files
 * VB loads must be available before the first GameData is made.
 */
using System.Xml.Serialization;

public class GameData
{
    /// <summary>
    /// Compared with the device identifier on load; a stored copy whose key differs is ignored and
    /// the fresh defaults are kept.
    /// </summary>
    public string MyKey;
    public bool IsMusicOpen;
    public bool IsSoundOpen;
    public bool IsVibrateOpen;
    public bool IsParticleOpen;
    public bool IsButtonMove;

    public bool IsFirstPlayShowTips;
    public bool IsSecondPlayShowTips;
    public bool IsThirdPlayShowTips;

    public bool IsFourthPlayShowTips;
    public bool IsFifthPlayShowTips;
    public bool IsSixthPlayShowTips;
    public bool IsFirstShowPuzzlesTips;
    public bool IsFirstShowSnatchTips;
    public bool IsFirstShowLevelPuzzlesTips;
    public bool IsFirstEnergyStayMinutes;
    public bool IsFirstPlayShowHelps;

    public int LaunchCount;
    public bool RateScreenShown;
    public bool IsRateUs;
    public System.DateTime BeginTapTime;
    public bool IsTapMovePCC;
    public int GetEnergyIndex;
    public bool IsGetPuzzzlesInRound;

    public bool IsUpdate1;


    public bool[] UnLockLevel;
    public bool[] IsCheckUnlockLevel;

    public int[] LevelPuzzlesIndex;

    public bool[] UnLockMission;

    public bool[] UnLockBonus;

    public int DeltaProbability;
    public int RefreshProbability;


    public int TotalPassCount;
    public int TotalUseMagnetCount;
    public int TotalUseHintCount;
    public int TotalUseSnatchCount;
    public int TotalSaveMeCount;
    public int BuyHeartCount;
    public int TotalHeartCount;
    public int DoubleHearts;
    public int MaxBuyHintAmount;
    public int TotalHintCount;
    public int MaxBuyMagnetAmount;
    public int TotalMagnetCount;
    public int MaxBuySnatchAmount;
    public int TotalSnatchCount;

    public bool IsCheckAllMissionUnlock;
    public bool IsCheckAllSceneUnlock;

    public int[] TheHighestLevel;
    public int[] TheHighestScore;
    public int CMUnlockSceneIndex;

    public int TotalEnergyCount;
    public int MaxEnergyCount;
    public int MaxBuyEnergyAmount;
    public System.DateTime BeginGrowingEnergyTime;
    public bool IsGrowingEnergy;

    public int BuyCoinCount;
    public int TotalCoinCount;
    public int TotalPassStageCount;

    public bool IsCouponGetCoin;
    public bool IsCouponGetHeart;
    public System.DateTime BeginCouponTime;

    public int CurrentNewRecordLevel;

    public System.DateTime BeginPopupAdGiftTime;
    public bool IsPopupAdGift;
    public System.DateTime BeginPopupCouponTime;
    public bool IsPopupCoupon;
    /// <summary>
    /// Sets first-run defaults, for example 500 coins, 5 each of hearts, hints, magnets and
    /// snatches, and energy at 10 of a maximum 10.
    /// </summary>
    public GameData()
    {
        IsMusicOpen = true;
        IsSoundOpen = true;
        IsButtonMove = false;
        IsVibrateOpen = true;
        IsParticleOpen = true;
        IsFirstPlayShowHelps = false;
        IsFirstPlayShowTips = true;
        IsSecondPlayShowTips = true;
        IsThirdPlayShowTips = true;
        IsFourthPlayShowTips = true;
        IsFifthPlayShowTips = true;
        IsSixthPlayShowTips = true;
        IsFirstShowSnatchTips = true;

        IsFirstShowPuzzlesTips = true;
        IsFirstShowLevelPuzzlesTips = true;

        IsFirstEnergyStayMinutes = true;

        GetEnergyIndex = Config.FirstPlayEnergyIndex;

        IsGetPuzzzlesInRound = true;


        // Places the tap timestamp 26 years before the current time.
        BeginTapTime = System.DateTime.Now.AddYears(-26);
        LaunchCount = 0;


        DeltaProbability = 0;
        RefreshProbability = 0;

        DoubleHearts = 1;

        TotalHeartCount = 5;
        TotalHintCount = 5;
        TotalMagnetCount = 5;
        TotalSnatchCount = 5;

        TotalPassStageCount = 0;
        TotalCoinCount = 500;
        MaxEnergyCount = TotalEnergyCount = 10;

        IsUpdate1 = true;

        BeginPopupAdGiftTime = System.DateTime.Now;
        BeginPopupCouponTime = System.DateTime.Now;
        IsPopupAdGift = false;

        // Five slots with only the first unlocked; the check flags below follow the same pattern.
        UnLockLevel = new bool[5];
        UnLockLevel[0] = true;

        IsCheckUnlockLevel = new bool[5];
        IsCheckUnlockLevel[0] = true;

        LevelPuzzlesIndex = new int[4];
        TheHighestLevel = new int[5];
        TheHighestScore = new int[5];
        // These sizes come from loaded config: one flag per mission item of the current language
        // entry and one per bonus count. VB.Init is therefore built here if no code has touched it
        // yet.
        UnLockMission = new bool[VB.Init.MissionDataList.Current.MissionItem.Count];
        UnLockBonus = new bool[VB.Init.DifficultyData.BonusCount];
    }

    public bool IsNeedStoreData { get; set; }

    public string FocusScreen { get; set; }
    public bool IsCheckButtonSlide { get; set; }

    public bool IsntFallDownWall { get; set; }

    public bool IsPrintScreen { get; set; }

}

public class GameDataManager : UnityEngine.MonoBehaviour
{
    public static GameData GameData;
    public static GameDataManager Init;
    /// <summary>
    /// PlayerPrefs key under which the whole serialized GameData is stored.
    /// </summary>
    private string fileName = "CityJump";
    private XmlHelper<GameData> serializer = new XmlHelper<GameData>();
    private void Awake()
    {
        // The first instance survives scene loads and becomes the singleton; later copies destroy
        // themselves, so loading and the launch count happen once per run.
        if (Init == null)
        {
            DontDestroyOnLoad(gameObject);
            Init = this;
            GameData = new GameData();
            GameData.MyKey = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            LoadData();
            // Incremented after loading, so it adds to the stored value; the new count is only
            // persisted by the next SaveData.
            GameData.LaunchCount++;
        }
        else if (Init != this)
        {
            Destroy(gameObject);
        }
    }

    public void LoadData()
    {
        if (UnityEngine.PlayerPrefs.HasKey(fileName))
        {
            string str = UnityEngine.PlayerPrefs.GetString(fileName);
            // Puts back a leading '<' because SaveData stores the text with its first two
            // characters removed; these two steps must change together.
            str = "<" + str;
            GameData data = serializer.DeserializeObjectToString(str);
            if (data.MyKey == GameData.MyKey)
            {
                GameData = data;
            }
        }
        else
        {
            // No stored key yet, so the defaults are written at once and the next launch finds
            // data.
            if (GameData != null)
            {
                SaveData();
            }
        }
    }

    public void SaveData()
    {
        string str = serializer.SerializeObjectToString(GameData);
        // Drops the first two characters before storing; LoadData adds a single '<' back.
        str = str.Substring(2, str.Length - 2);
        UnityEngine.PlayerPrefs.SetString(fileName, str);
        // Writes PlayerPrefs to disk now rather than waiting for the engine to do so.
        UnityEngine.PlayerPrefs.Save();
    }

    /// <summary>
    /// This and GetOldGameData only save when asked; neither of them replaces GameData.
    /// </summary>
    public void SetNewGameData(bool isSave)
    {
        if (isSave)
        {
            SaveData();
        }
    }

    public void GetOldGameData(bool isSave)
    {
        if (isSave)
        {
            SaveData();
        }
    }

    /// <summary>
    /// Saves on quit, so any changes made since the last SaveData are written before the
    /// application closes.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveData();
    }

}
