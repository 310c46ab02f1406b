/*
 * Drives the ad hub from Unity. Start initializes the hub, loads ad settings from AdConfig.xml and
 * keeps a single controller alive across scenes. The hub's custom requests arrive in
 * OnCustomRequest, which records them and either hands Admob banners and fullscreen ads to the
 * native side or flags a banner recheck. Update runs about every half second, reacts to newly
 * loaded scenes, and on each VB.Init.IsPopSceneChange flag decides whether the hub banner, the
 * native banner or neither is shown, based on which popups are open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ADController : MonoBehaviour
{
	/// <summary>
	/// Set by the first controller's Start; any later controller destroys itself.
	/// </summary>
	public static ADController Init;
	public static AdDataList adDataList;

	/// <summary>
	/// Set in Start to the last adDataList entry whose IsFull is true, because the loop does not
	/// stop at a match; stays null if no entry has IsFull set.
	/// </summary>
	public static AdData adFull;

	/// <summary>
	/// Starts as SplashScene, so the first Update that sees a different loaded scene runs the scene
	/// setup.
	/// </summary>
	SceneCategory CurrentSceneName = SceneCategory.SplashScene;


	/// <summary>
	/// These hold the last states requested through SetBannerActive and SetTriangleActive; RunCheck
	/// hides hub ads that are visible while these are false.
	/// </summary>
	private bool isBanner = false;
	private bool isTriangle = false;

	public bool IsFullActive {
		get {
			return WeltaVex.Advertising.AdHub.Current.FullscreenAdVisible;
		}
	}
	/// <summary>
	/// These hold the most recent custom request, so CustomRequestFailed can report a failure for
	/// that same provider, category and placement.
	/// </summary>
	WeltaVex.Advertising.Models.AdCategory _lastCategory;
	WeltaVex.Advertising.Models.AdProvider _lastProvider;
	string _lastPlacement;
	void Start ()
	{
		WeltaVex.Advertising.AdHub.Initialize ("YOUR_ADHUB_APP_ID");
		// The banner gets the full screen width and a tenth of the screen height, for example 108
		// on a screen 1080 pixels high.
		WeltaVex.Advertising.AdHub.Current.SetBannerSize (Screen.width, Screen.height * 0.1f);

		WeltaVex.Advertising.AdHub.Current.Log += OnLog;
		WeltaVex.Advertising.AdHub.Current.CustomRequest += OnCustomRequest;

		XmlHelper<AdDataList> xmlhelper = new XmlHelper<AdDataList> ();

		adDataList = xmlhelper.ReadData ("AdConfig.xml");

		for (int i = 0; i < adDataList.AdData.Count; i++) {
			if (adDataList.AdData [i].IsFull) {
				adFull = adDataList.AdData [i];
			}
		}

		if (Init == null) {
			DontDestroyOnLoad (gameObject);

			Init = this;
		} else if (Init != this) {
			Destroy (gameObject);
		}
	}

	// A destroyed controller, such as a duplicate, stops taking the ad hub's calls.
	void OnDestroy ()
	{
		WeltaVex.Advertising.AdHub.Current.Log -= OnLog;
		WeltaVex.Advertising.AdHub.Current.CustomRequest -= OnCustomRequest;
	}


	void OnLog (string message)
	{	
	}

	void OnCustomRequest (WeltaVex.Advertising.Models.AdProvider provider, WeltaVex.Advertising.Models.AdCategory category, string placement)
	{
		_lastCategory = category;
		_lastProvider = provider;
		_lastPlacement = placement;

		switch (category) {
		case WeltaVex.Advertising.Models.AdCategory.Triangle:
			break;
		case WeltaVex.Advertising.Models.AdCategory.Banner:
			// An Admob banner is shown natively instead of by the hub; raising IsPopSceneChange
			// makes the next Update choose the banner source again.
			IsAdmobVisible=(provider.Name==WeltaVex.Advertising.Models.AdProvider.SupportedProviders.Admob);
				
			VB.Init.IsPopSceneChange = true;
			break;
		case WeltaVex.Advertising.Models.AdCategory.Fullscreen:
			switch (provider.Name) {
			case WeltaVex.Advertising.Models.AdProvider.SupportedProviders.Admob:
				
				// Only fullscreen Admob ads are handed to the native side; other providers get no
				// action here.
				GameHelper.Init.JavaCall ("showFullScreenAds");

				break;
			}
			break;
		}
	}

	public void CustomRequestFailed(string message){
		// Clearing the flag makes the next banner check fall back to the hub banner, and the hub
		// is then told that the last recorded request failed.
		IsAdmobVisible=false;
		VB.Init.IsPopSceneChange = true;
		WeltaVex.Advertising.AdHub.Current.CustomRequestFailed(_lastProvider,_lastCategory,_lastPlacement,new Exception(message));
	}

	float delayCheck = 0;

	bool IsAdmobVisible =false;
	bool IsHideAdmob = false;

	void Update ()
	{
		// The work below runs only once at least half a second has built up, and then the timer
		// restarts from zero.
		delayCheck += Time.deltaTime;
		if (delayCheck < 0.5f)
			return;

		delayCheck = 0;

		if (Application.loadedLevelName != CurrentSceneName.ToString ()) {
			// The loaded scene name must match a SceneCategory member name exactly, otherwise
			// Enum.Parse throws ArgumentException.
			CurrentSceneName = (SceneCategory)Enum.Parse (typeof(SceneCategory), Application.loadedLevelName);
			switch (CurrentSceneName) {
			case SceneCategory.LevelScene:
			case SceneCategory.MenuScene:
				// Menu and level screens keep the hub banner on with auto refresh. The play scene
				// turns refresh off and only forces a recheck, so its banner depends on the popup
				// state.
				WeltaVex.Advertising.AdHub.Current.AutoRefresh=true;

				SetBannerActive (true);

				break;
			case SceneCategory.PlayScene:
				WeltaVex.Advertising.AdHub.Current.AutoRefresh=false;
					
				VB.Init.IsPopSceneChange = true;				

				break;
			}
		}

		if (VB.Init.IsPopSceneChange) {
			VB.Init.IsPopSceneChange = false;

			bool showBanner = true;

			int closedPopupCount = 0;
			foreach (KeyValuePair<SceneCategory,bool> kp in VB.Init.IsPopScene) {
				if (kp.Value) {


					// An open shop or mission popup hides every banner. Breaking early leaves
					// closedPopupCount incomplete, which has no effect because showBanner is
					// already false.
					if (kp.Key == SceneCategory.ShopScene || kp.Key == SceneCategory.MissionScene) {
						showBanner = false;
						break;
					}
				}
				if (!kp.Value)
					closedPopupCount++;
			}

			// closedPopupCount counts closed popups, so equality with Count means none are open.
			if (CurrentSceneName == SceneCategory.PlayScene && closedPopupCount == VB.Init.IsPopScene.Count)
				showBanner = false;
			

			// Example: in PlayScene with three tracked popups that are all closed,
			// closedPopupCount is 3, which equals Count, so the banner is hidden.
			if (!showBanner) {
				SetBannerActive (false);
				GameHelper.Init.JavaCall ("hideBannerAds");

			} else {
				// Only one banner shows at a time: the native Admob banner if the last banner
				// request came from Admob, otherwise the hub banner.
				if (IsAdmobVisible) {

					SetBannerActive (false);
					GameHelper.Init.JavaCall ("showBannerAds");
				} else {
					SetBannerActive (true);
					GameHelper.Init.JavaCall ("hideBannerAds");
				}
			}
		}
	}


	/// <summary>
	/// Brings the hub in line with isBanner and isTriangle by hiding ads only, never showing them.
	/// </summary>
	void RunCheck ()
	{
		if (!isBanner && WeltaVex.Advertising.AdHub.Current.BannerAdVisible) {
			SetBannerActive (false);
		}
		if (!isTriangle && WeltaVex.Advertising.AdHub.Current.TriangleAdVisible) {

			SetTriangleActive (false);
		}
	}

	public void SetBannerActivePlatform (string isbanner)
	{
		bool isActive = false;
		// A string that does not parse leaves isActive false, so the banner is hidden.
		bool.TryParse (isbanner, out isActive);
		SetBannerActive (isActive);
	}

	public void AdmobVisible (string message)
	{
		bool visible = false;
		bool.TryParse (message, out visible);

	}
		
		
	public void SetTriangleActive (bool istriangle)
	{		
		isTriangle = istriangle;
		if (istriangle) {

			WeltaVex.Advertising.AdHub.Current.RequestTriangleAd ();
			WeltaVex.Advertising.AdHub.Current.ShowTriangleAd ();
		} else {

			WeltaVex.Advertising.AdHub.Current.HideTriangleAd ();
		}

	}

	public void SetBannerActive (bool isbanner)
	{
		isBanner = isbanner;
		if (isbanner) {
			WeltaVex.Advertising.AdHub.Current.ShowBannerAd ();
		} else {
			WeltaVex.Advertising.AdHub.Current.HideBannerAd ();
		}

	}


	public void RefreshBannerAd ()
	{
		// A new banner is requested only while one is visible, so a hidden banner is not reloaded.
		if (WeltaVex.Advertising.AdHub.Current.BannerAdVisible) {
			WeltaVex.Advertising.AdHub.Current.RequestBannerAd ();
		}

	}


	public void RefreshFullAd (int id)
	{
		// An id of 0 requests the launch ad, 1 a fullscreen ad and 2 the quit ad; any other id
		// does nothing.
		if (id == 0) {
			WeltaVex.Advertising.AdHub.Current.RequestLaunchAD ();
		} else if (id == 1) {
			WeltaVex.Advertising.AdHub.Current.RequestFullScreenAD ();
		} else if (id == 2) {
			WeltaVex.Advertising.AdHub.Current.RequestQuitAD ();
		}

	}


}
