/*
 * Runs the in-game cart popup, where coins buy hints, magnets, snatches or energy, or where a
 * player short of coins is sent on to buy them. Start registers the popup as open with VB.Init.
 * LayerShow prepares the coins or props panel, LayerChange switches panels or closes the cart, and
 * BuyState records which panel is up so Exit can play the right animator trigger. OnClick adjusts
 * the quantity, checks free energy room with IsBuyEnergyValid, deducts coins, credits the goods
 * and saves. Update watches for a finished coin purchase and then calls Exit.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class CartScene : MonoBehaviour
{
	public AlertBase AlertBase;

	/// <summary>
	/// LayerShow indexes this list by category (0 hint, 1 magnet, 2 snatch, 3 energy), so it needs
	/// at least four entries.
	/// </summary>
	public List<Sprite> GoodSprite;
	Text lb_coin;
	Text lb_buycount;
	Text lb_buycost;
	Image im_props;

	Animator am_Cart;

	/// <summary>
	/// CostPrice is recomputed as CostCount times CostUnitPrice each time the count changes.
	/// </summary>
	int CostPrice;
	int CostCount;
	int CostUnitPrice;
	BuyState BuyState;

	/// <summary>
	/// Holds the energy warning currently shown, if any; each new warning replaces it instead of
	/// stacking.
	/// </summary>
	AlertBase Alert;

	void Start ()
	{
		am_Cart = transform.GetComponent<Animator> ();
		lb_coin = transform.Find ("im_coin_box/lb_amount").GetComponent<Text> ();
		lb_coin.text = GameDataManager.GameData.TotalCoinCount.ToString ();

		// Marks the cart as an open popup; LayerChange(2) clears the mark before destroying the
		// object.
		VB.Init.ChangePopScene (SceneCategory.CartScene, true);
	}
	void Update ()
	{
		if (VB.Init.IsIAPCoin) {
			// The flag is cleared here, so the label refresh and Exit run once per coin purchase.
			VB.Init.IsIAPCoin = false;
			if (VB.Init.CartCategory == GoodCategory.Coin)
				VB.Init.IsGameInnerIAP = true;

			lb_coin.text = GameDataManager.GameData.TotalCoinCount.ToString ();

			Exit (true);
		}

	}

	void LayerShow ()
	{
		// Fall is the entry state, and Exit does nothing until LayerChange moves it to BuyProps or
		// BuyCoins.
		BuyState = BuyState.Fall;

		if (VB.Init.CartCategory == GoodCategory.Coin) {
			am_Cart.SetTrigger ("IsCoin");
		} else {
			// These labels are looked up only here, so the quantity buttons in OnClick rely on
			// LayerShow having run for a props cart.
			im_props = transform.Find ("bg_cart/im_props").GetComponent<Image> ();
			lb_buycount = transform.Find ("bg_cart/im_input/lb_amount").GetComponent<Text> ();
			lb_buycost = transform.Find ("bg_cart/im_kuang/lb_cost").GetComponent<Text> ();
			am_Cart.SetTrigger ("IsProps");

			// The quantity starts at one. A category outside the four cases keeps the previous
			// CostUnitPrice (0 at first) and the current sprite.
			CostCount = 1;
			switch (VB.Init.CartCategory) {
			case GoodCategory.Hint:
				CostUnitPrice = Config.HintPriceByCoinCost;
				im_props.sprite = GoodSprite [0];
				break;
			case GoodCategory.Magnet:
				CostUnitPrice = Config.MagnetPriceByCoinCost;
				im_props.sprite = GoodSprite [1];
				break;
			case GoodCategory.Snatch:
				CostUnitPrice = Config.SnatchPriceByCoinCost;
				im_props.sprite = GoodSprite [2];
				break;
			case GoodCategory.Energy:
				CostUnitPrice = Config.EnergyBodyPriceByCoinCost;
				im_props.sprite = GoodSprite [3];
				break;
			}

			CostPrice = CostCount * CostUnitPrice;


			im_props.SetNativeSize ();

			lb_buycount.text = CostCount.ToString ();
			lb_buycost.text = CostPrice.ToString ();
		}
	}
	void LayerChange (int i)
	{
		// 0 marks the props panel, 1 the coins panel, and 2 closes the cart.
		switch (i) {
		case 0:
			BuyState = BuyState.BuyProps;
			break;
		case 1:
			BuyState = BuyState.BuyCoins;
			break;
		case 2:
			VB.Init.ChangePopScene (SceneCategory.CartScene, false);

			Destroy (gameObject);
			break;

		}
	}
	void Exit (bool force)
	{
		// Leaving the coins panel returns to the props panel unless the cart was opened for coins.
		if (BuyState == BuyState.BuyProps) {
			am_Cart.SetTrigger ("IsHideByProps");
		} else if (BuyState == BuyState.BuyCoins) {
			if (VB.Init.CartCategory == GoodCategory.Coin) {
				am_Cart.SetTrigger ("IsHideByCoins");
			} else {
				am_Cart.SetTrigger ("IsToProps");
				BuyState = BuyState.BuyProps;
			}
		}
	}

	/// <summary>
	/// Credits the energy regenerated since BeginGrowingEnergyTime into TotalEnergyCount, moving
	/// BeginGrowingEnergyTime past it so it is credited once, then checks the requested amount
	/// against the remaining free room. At one per 2 minutes, 9 minutes gives 4; with max 10 and
	/// total 8 that is capped to 2.
	/// </summary>
	bool IsBuyEnergyValid (int buycount)
	{
		if (VB.Init.CartCategory == GoodCategory.Energy) {

			// The cast truncates, so a partly grown unit is not credited, and its minutes stay
			// counted from the moved start time.
			int growCount = (int)((System.DateTime.Now - GameDataManager.GameData.BeginGrowingEnergyTime).TotalMinutes / Config.EnergyGrowingTime);
			int freeRoom = GameDataManager.GameData.MaxEnergyCount - GameDataManager.GameData.TotalEnergyCount;
			
			if (growCount > freeRoom)
				growCount = freeRoom;
			GameDataManager.GameData.TotalEnergyCount += growCount;
			GameDataManager.GameData.BeginGrowingEnergyTime = GameDataManager.GameData.BeginGrowingEnergyTime.AddMinutes (Config.EnergyGrowingTime * growCount);

			if (buycount > GameDataManager.GameData.MaxEnergyCount - GameDataManager.GameData.TotalEnergyCount) {
				// Any earlier alert is destroyed first, so only one warning is on screen.
				if (Alert != null) {
					Destroy (Alert.gameObject);
					Alert = null;
				}
				Alert = Instantiate (AlertBase);				
				Alert.transform.SetParent (transform);					
				Alert.Init (GameHelper.Init.GetText (0),  GameHelper.Init.GetText (1));
				

				return false;
			}
		}

		return true;
	}

	public void OnClick (int i)
	{

		AudioManager.Init.PlayBtnClick ();
		switch (i) {
		case 0:
			// LoadLevelAdditive opens the shop on top of the cart without unloading the cart.
			VB.Init.IsShowHeart = false;

			Application.LoadLevelAdditive (SceneCategory.ShopScene.ToString ());
			break;
		case 1:
			Exit (true);
			break;
		case 2:
			if (!IsBuyEnergyValid (CostCount - 1))// 剩余体力
				return;

			if (CostCount == 1) {
				return;
			}
			CostCount--;
			CostPrice = CostCount * CostUnitPrice;

			lb_buycount.text = CostCount.ToString ();
			lb_buycost.text = CostPrice.ToString ();
			break;
		case 3:

			if (!IsBuyEnergyValid (CostCount + 1))// 剩余体力
				return;
				

			// Example for energy: with max 10, total 8 and a count of 2, pressing plus checks 3
			// against a room of 2, shows the alert and leaves the count at 2.
			if (CostCount == 999) {
				return;
			}
			CostCount++;
			CostPrice = CostCount * CostUnitPrice;

			lb_buycount.text = CostCount.ToString ();
			lb_buycost.text = CostPrice.ToString ();
			break;
		case 4:
			if (GameDataManager.GameData.TotalCoinCount >= CostPrice) {
				// A shortage of energy room returns before coins are deducted, though regenerated
				// energy has already been credited.
				if (!IsBuyEnergyValid (CostCount)) {// 剩余体力
					return;
				}
					
				GameDataManager.GameData.TotalCoinCount -= CostPrice;



				// Each category adds the quantity to its total, raises the recorded largest single
				// purchase when this one is bigger, and shows a confirmation built from text ids 2
				// and 3 with the count and an item name in the player's language.
				AlertBase albase = null;
				switch (VB.Init.CartCategory) {
				case GoodCategory.Hint:
					GameDataManager.GameData.TotalHintCount += CostCount;
					VB.Init.IsGameInnerIAP = true;

					if (GameDataManager.GameData.MaxBuyHintAmount < CostCount) {
						GameDataManager.GameData.MaxBuyHintAmount = CostCount;
					}
			 
					albase = Instantiate (AlertBase);

					albase.transform.SetParent (transform);
					albase.Init (GameHelper.Init.GetText (2), GameHelper.Init.GetText (3, CostCount, VB.Init.IfZh_CN ? "提示" : "hints"));

					break;
				case GoodCategory.Magnet:
					GameDataManager.GameData.TotalMagnetCount += CostCount;
					VB.Init.IsGameInnerIAP = true;

					if (GameDataManager.GameData.MaxBuyMagnetAmount < CostCount) {
						GameDataManager.GameData.MaxBuyMagnetAmount = CostCount;
					}

					albase = Instantiate (AlertBase);

					albase.transform.SetParent (transform);
					albase.Init (GameHelper.Init.GetText (2), GameHelper.Init.GetText (3,CostCount, VB.Init.IfZh_CN ? "磁铁" : "magnets"));

					break;
				case GoodCategory.Snatch:
					GameDataManager.GameData.TotalSnatchCount +=CostCount;
					VB.Init.IsGameInnerIAP = true;

					if (GameDataManager.GameData.MaxBuySnatchAmount < CostCount) {
						GameDataManager.GameData.MaxBuySnatchAmount = CostCount;
					}
					albase = Instantiate (AlertBase);

					albase.transform.SetParent (transform);
					albase.Init (GameHelper.Init.GetText (2), GameHelper.Init.GetText (3,CostCount, VB.Init.IfZh_CN ? "抢位" : "snatch"));

					break;
				case GoodCategory.Energy:
					GameDataManager.GameData.TotalEnergyCount += CostCount;

					if (GameDataManager.GameData.MaxBuyEnergyAmount < CostCount) {
						GameDataManager.GameData.MaxBuyEnergyAmount = CostCount;
					}
					albase = Instantiate (AlertBase);

					albase.transform.SetParent (transform);
					albase.Init (GameHelper.Init.GetText (2), GameHelper.Init.GetText (3,CostCount, VB.Init.IfZh_CN ? "体力" : "energy "));

					break;
				}

				// Saving once after the switch writes the coin deduction and the credit together.
				GameDataManager.Init.SaveData ();

				lb_coin.text = GameDataManager.GameData.TotalCoinCount.ToString ();
			} else {
				// With too few coins, the animator moves to the coins panel and BuyState becomes
				// BuyCoins, so a later Exit returns to the props panel.
				am_Cart.SetTrigger ("IsToCoins");
				BuyState = BuyState.BuyCoins;
			}
			break;
		}
	}

}
