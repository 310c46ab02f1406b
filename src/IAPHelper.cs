/*
 * A persistent MonoBehaviour that bridges in-app purchases to the Android side. Buy sends a
 * product ID and an order ID through GameHelper.JavaCall. When a result arrives,
 * ProcessPurchaseFinished parses the JSON into StoreData and grants the matching goods in
 * GameDataManager.GameData. It raises the VB.Init flags that other screens read, and then saves.
 */
using UnityEngine;
using LitJson;


public class IAPHelper : MonoBehaviour {
    public static IAPHelper Init;

    public static readonly string[] CoinsID = {
        "com.melrarel.citydodge.coins.220"
		,"com.melrarel.citydodge.coins.850"
		,"com.melrarel.citydodge.coins.3000"
		,"com.melrarel.citydodge.coins.7000"
		,"com.melrarel.citydodge.coins.20000"
		,"com.melrarel.citydodge.coins.50000"
	};

    public static readonly string[] HeartID = {
		"com.melrarel.citydodge.heart.8"
		,"com.melrarel.citydodge.heart.22"
		,"com.melrarel.citydodge.heart.50"
		,"com.melrarel.citydodge.heart.120"
		,"com.melrarel.citydodge.heart.400"
		,"com.melrarel.citydodge.heart.1000"
	};

    /// <summary>
    /// Entry 0 is empty, so unlock product indices line up with level indices starting at 1.
    /// </summary>
    public static readonly string[] UnlockID = {
        string.Empty,
        "com.melrarel.citydodge.unlock.1"
        ,"com.melrarel.citydodge.unlock.2"
        ,"com.melrarel.citydodge.unlock.3"
        ,"com.melrarel.citydodge.unlock.4"
    };

    public static readonly string DoubleHeart = "com.melrarel.citydodge.heart.double";

    public static readonly string GiftPackage = "com.melrarel.citydodge.giftpackage";

    // Use this for initialization
    void Start()
    {
        // Init is set in Start, not Awake, so it is still null during other objects' Awake. A
        // duplicate created by reloading a scene destroys itself and keeps the first instance.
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

    public void Buy(string goodsID)
    {
        // The order ID is a random float between 0 and 1000 turned into text. It is not guaranteed
        // to be unique.
        string orderId = UnityEngine.Random.Range(0.0f, 1000.0f).ToString();
        GameHelper.Init.JavaCall("purchaseProduct", goodsID, orderId);
    }

    public void ProcessPurchaseFinished(string json)
    {
        StoreData info = JsonMapper.ToObject<StoreData>(json);
        if (info.pid == GiftPackage)
        {
            GameDataManager.GameData.TotalHeartCount += 3;
            GameDataManager.GameData.TotalHintCount += 3;
            GameDataManager.GameData.TotalMagnetCount += 3;
            GameDataManager.GameData.TotalSnatchCount += 3;
            // If energy is full when the maximum rises, current energy also goes up by one, so the
            // player stays full.
            if (GameDataManager.GameData.TotalEnergyCount == GameDataManager.GameData.MaxEnergyCount)
            {
                GameDataManager.GameData.TotalEnergyCount++;
            }
            GameDataManager.GameData.MaxEnergyCount++;
            VB.Init.IsIAPGift = true;
        }
        else if (info.pid == DoubleHeart)
        {
            GameDataManager.GameData.DoubleHearts = 2;
            VB.Init.IsIAPDouble = true;
        }
        else
        {
            // The substring check picks the category, and an exact match against the table
            // confirms the product. Goods are granted only when an exact match is found.
            if (info.pid.Contains("coins"))
            {
                for (int i = 0; i < CoinsID.Length; i++)
                {
                    if (CoinsID[i] == info.pid)
                    {
                        // The granted count comes from the amount field, not from the product
                        // table. int.Parse throws if amount is not a plain integer.
                        int count = int.Parse(info.amount);
                        GameDataManager.GameData.TotalCoinCount += count;
                        GameDataManager.GameData.BuyCoinCount += count;
                        VB.Init.IsIAPCoin = true;
                        break;
                    }
                }
            }
            else if (info.pid.Contains("heart"))
            {
                for (int i = 0; i < HeartID.Length; i++)
                {
                    if (HeartID[i] == info.pid)
                    {
                        int count = int.Parse(info.amount);
                        GameDataManager.GameData.TotalHeartCount += count;
                        GameDataManager.GameData.BuyHeartCount += count;
                        VB.Init.IsIAPHeart = true;
                        break;
                    }
                }
            }
            else if (info.pid.Contains("unlock"))
            {
                for (int i = 0; i < UnlockID.Length; i++)
                {
                    if (UnlockID[i] == info.pid)
                    {
                        // For unlock products, amount holds the level index that gets unlocked. It
                        // also becomes the current city.
                        int levelSceneIndex = int.Parse(info.amount);
                        GameDataManager.GameData.UnLockLevel[levelSceneIndex] = true;
                        GameDataManager.GameData.IsCheckUnlockLevel[levelSceneIndex] = true;
                        VB.Init.CityIndex = levelSceneIndex;
                        VB.Init.IsCheckUnlock = true;
                        VB.Init.IsIAPUnlock = true;
                        break;
                    }
                }
            }
        }
        // The save runs on every call, even when the product ID matched nothing.
        GameDataManager.Init.SaveData();
    }
}

/// <summary>
/// LitJson fills these fields by matching JSON keys to field names, so renaming a field breaks the
/// mapping.
/// </summary>
public class StoreData
{
    public string pid;
    public string pld;
    public string amount;
}
