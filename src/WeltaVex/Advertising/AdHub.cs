/*
 * Runs the ad layer as a Unity component: it loads an ad strategy, picks a provider for each
 * request by weighted random draw, and tracks each ad from request to display. Settings come from
 * local storage, then a remote XML download that can replace them later, and built-in defaults if
 * nothing was stored. Each request goes into _requestingAds. A load moves the ad into _servingAds,
 * one per category, and disposes the ad it replaces. A failure marks that provider as failed for
 * the category and calls Request again, so the next provider or its alternate is tried until none
 * is left.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using WeltaVex.Advertising.Models;
using WeltaVex.Advertising.Provider;
using WeltaVex.Tracking;
using UnityEngine;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;

namespace WeltaVex.Advertising
{
    public class AdHub : MonoBehaviour
    {
        #region fields

        /// <summary>
        /// Template for the settings download when the device country code is CN. The four slots
        /// are the API key, AdHub.Version, the app version and the current tick count.
        /// </summary>
        private const string AdSettingsCnUrl =
            "http://settings-cn.example:8080/AdvertiseXml/xml.action?xmlFileName={0}&v={1}&v2={2}&t={3}";

        /// <summary>
        /// Same four-slot template, used for every other country code.
        /// </summary>
        private const string AdSettingsUrl =
            "http://settings.example:8080/AdvertiseXml/xml.action?xmlFileName={0}&v={1}&v2={2}&t={3}";

        /// <summary>
        /// Folder name given to Storage. The cached settings are kept there under SettingsFileName.
        /// </summary>
        private const string AdDirectory = "__AEAd";
        private const string SettingsFileName = "AEAdSettings";
        /// <summary>
        /// Shared by the provider draw and the fullscreen roll.
        /// </summary>
        private static readonly System.Random Rand = new System.Random();

        /// <summary>
        /// Counts how many times in a row each provider has been skipped. Request compares it with
        /// the provider's Skip value. The constructor sets an entry of 0 for each name in
        /// SupportedProviders.All.
        /// </summary>
        private static readonly Dictionary<string, int> Skiped = new Dictionary<string, int>(); 

        /// <summary>
        /// Static, but replaced each time an AdHub is constructed.
        /// </summary>
        internal static Storage Storage;

        /// <summary>
        /// Ads that have been requested but have not yet loaded, failed or timed out.
        /// CheckRequesting allows only one per category. Access is guarded by locking the list
        /// itself.
        /// </summary>
        private List<BaseAd> _requestingAds;
        /// <summary>
        /// Ads currently loaded, with at most one per category because OnLoaded swaps out the old
        /// one. Also guarded by locking the list.
        /// </summary>
        private List<BaseAd> _servingAds;
        /// <summary>
        /// Provider names that failed for each category during the current round of requests. Each
        /// public Request* method clears its category's list before starting a new round.
        /// </summary>
        private Dictionary<AdCategory, List<string>> _failedProviders;

        private bool _initialized;

        /// <summary>
        /// The last weighted draw. It is kept between calls so that a retry can reuse it instead of
        /// drawing again (see GetNextProvider).
        /// </summary>
        private double _randProbability;

        private string _currentCultureName = "en-US"; 
        /// <summary>
        /// Time accumulated since the last banner refresh. Update compares it with
        /// _currentInterval.
        /// </summary>
        private TimeSpan _elapsedTimeAfterLatestRefresh;
        private string _apiKey = "default";

        private AdCultureDescriptor _currentCulture;
        private static AdSettings _settings;
        private static bool _remoteSettingsFetched;
        /// <summary>
        /// Normal banner refresh period. InitTimeValue overwrites it from the settings.
        /// </summary>
        private TimeSpan _interval = TimeSpan.FromSeconds(45);
        /// <summary>
        /// Period used after the provider chain for a banner or triangle runs out.
        /// </summary>
        private TimeSpan _intervalAfterFailed = TimeSpan.FromSeconds(20);
        /// <summary>
        /// The period Update actually waits for. It is switched between _interval and
        /// _intervalAfterFailed.
        /// </summary>
        private TimeSpan _currentInterval = TimeSpan.FromSeconds(45);

        /// <summary>
        /// A request still in _requestingAds after this long is dropped by Update and reported as a
        /// timeout.
        /// </summary>
        private readonly TimeSpan _maxWaitingTime = TimeSpan.FromSeconds(90);

        /// <summary>
        /// Provider used by the last request that was not skipped. The skip rule compares against
        /// it.
        /// </summary>
        private string _lastProviderName;

        private string _currentProviderName;

        /// <summary>
        /// Position and size fields are applied to each new AE banner or triangle ad, and to a
        /// serving ad when they are changed.
        /// </summary>
        private Vector2 _bannerPosition;

        private Vector2 _bannerSize;

        private Vector2 _trianglePosition;

        private Vector2 _triangleSize;

        /// <summary>
        /// Close-wait times for the three fullscreen placements. InitTimeValue fills them from the
        /// Common settings.
        /// </summary>
        private TimeSpan _closeWaitForF = TimeSpan.FromSeconds(5);
        private TimeSpan _closeWaitForOF = TimeSpan.FromSeconds(5);
        private TimeSpan _closeWaitForCF = TimeSpan.FromSeconds(5);

        private TimeSpan _countdownCloseWait;

        private bool _showCountDown;

        private AdHub()
        {
            // Unity creates the component through AddComponent in Initialize, and that runs this
            // constructor.
            Storage = new Storage(AdDirectory);
            _requestingAds = new List<BaseAd>();
            _servingAds = new List<BaseAd>();
            _failedProviders = new Dictionary<AdCategory, List<string>>
                               {
                                   {AdCategory.Banner, new List<string>()},
                                   {AdCategory.Fullscreen, new List<string>()},
                                   {AdCategory.Triangle, new List<string>()},
                               };

            foreach (var p in AdProvider.SupportedProviders.All)
            {
                Skiped[p] = 0;
            }
            AutoRefresh = true;
            Enabled = true;
            _triangleSize = new Vector2(165, 225);
            // Each offset is half the spare screen space. On a 1080x1920 screen the triangle gets
            // x = (1080-165)/-2 = -457.5 and y = (1920-225)/2 = 847.5.
            _trianglePosition = new Vector2((Screen.width - _triangleSize.x) / -2f, (Screen.height - _triangleSize.y) / 2f);
            _bannerSize = new Vector2(480, 80);
            // On a 1080x1920 screen the banner gets y = (1920-80)/-2 = -920, with x at 0.
            _bannerPosition = new Vector2(0, (Screen.height - _bannerSize.y) / -2f);
        }

        #endregion fields

        #region properties

        public static string Version
        {
            get { return "1.0.0.0"; }
        }

        /// <summary>
        /// Set only by Initialize. A second call to Initialize returns early while this is
        /// non-null.
        /// </summary>
        public static AdHub Current { get; private set; }

        public bool AutoRefresh { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// True only when a banner has loaded into _servingAds and that ad reports itself as
        /// visible. A pending request counts as false.
        /// </summary>
        public bool BannerAdVisible
        {
            get
            {
                BaseAd ad;
                lock (_servingAds)
                {
                    ad = _servingAds.FirstOrDefault(x => x.Category == AdCategory.Banner);
                }
                return ad != null && ad.Visible;
            }
        }

        public bool TriangleAdVisible
        {
            get
            {
                BaseAd ad;
                lock (_servingAds)
                {
                    ad = _servingAds.FirstOrDefault(x => x.Category == AdCategory.Triangle);
                }
                return ad != null && ad.Visible;
            }
        }

        public bool FullscreenAdVisible
        {
            get
            {
                BaseAd ad;
                lock (_servingAds)
                {
                    ad = _servingAds.FirstOrDefault(x => x.Category == AdCategory.Fullscreen);
                }
                return ad != null && ad.Visible;
            }
        }
        #endregion properties

        #region events

        /// <summary>
        /// Public delegate fields, invoked only after a null check. Log receives the timestamped
        /// messages from OnLog.
        /// </summary>
        public AELogHandler Log;
        public ClickedHandler Clicked;
        public LoadedHandler Loaded;
        public ErrorHandler ErrorOccurred;
        /// <summary>
        /// Called for a banner or fullscreen request whose chosen provider is not AEAd. The handler
        /// then loads the ad itself and reports a failure through CustomRequestFailed.
        /// </summary>
        public CustomRequestHandler CustomRequest;
        #endregion events

        #region public methods
        /// <summary>
        /// Sets up the single AdHub. It does nothing for a null or empty key, or when Current
        /// already exists. The component is attached to a canvas object that DontDestroyOnLoad
        /// keeps across scene loads.
        /// </summary>
        public static void Initialize(string apiKey)
        {
            if (string.IsNullOrEmpty(apiKey))
            {
                return;
            }

            if (Current != null)
            {
                return;
            }
            var obj = GameObject.Find("WeltaVexCanvas");
            if (obj == null)
            {
                // Creates the canvas from the Resources prefab when the scene has none. Its
                // FullscreenClose child starts inactive.
                obj = (GameObject)Instantiate(Resources.Load<GameObject>("Ad/WeltaVexCanvas"), Vector3.zero, Quaternion.identity);
                obj.name = "WeltaVexCanvas";
                obj.transform.FindChild("FullscreenClose").gameObject.SetActive(false);
                DontDestroyOnLoad(obj);
            }
            Current = obj.AddComponent<AdHub>();
            // The key and culture are set here, right after AddComponent. Unity runs Start later,
            // before the first Update, so LoadAdSettings sees them.
            Current._currentCultureName = CultureInfo.CurrentCulture.Name;
            Current._apiKey = apiKey;
            WeltaVex.Tracking.Tracker.Initialize(apiKey);
            // UI clicks need an EventSystem, so a prefab one is created only when the scene lacks
            // one.
            var ev = FindObjectOfType<EventSystem>();
            if (ev == null)
            {
                Instantiate(Resources.Load<GameObject>("Ad/WeltaVexEventSystem"), Vector3.zero, Quaternion.identity);
            }
        }

        #endregion public method

        #region behavior methods


        /// <summary>
        /// Loads the strategy once, which also sets _initialized, and then calls the tracker's
        /// install step.
        /// </summary>
        private void Start()
        {
            if (_initialized) return;

            LoadAdSettings();

            WeltaVex.Tracking.Tracker.Install();
        }

        private void Update()
        {
            if (!Enabled)
            {
                return;
            }
			
            // Subtracting the interval keeps any overshoot. With a 45s interval and 45.3s elapsed,
            // 0.3s carries into the next period. RequestBannerAd usually resets the counter to
            // zero anyway, unless a banner request is already pending.
            _elapsedTimeAfterLatestRefresh += TimeSpan.FromSeconds(Time.deltaTime);
            if (AutoRefresh && _elapsedTimeAfterLatestRefresh >= _currentInterval)
            {
                _elapsedTimeAfterLatestRefresh -= _currentInterval;
                RequestBannerAd();
            }
            BaseAd current;
            // Removes at most one expired request per frame. Several expired at once are dropped
            // over several frames.
            lock (_requestingAds)
            {
                current = _requestingAds.FirstOrDefault(x => DateTime.UtcNow.Subtract(x.RequestTime) > _maxWaitingTime);
                if (current != null)
                {
                    _requestingAds.Remove(current);
                }
            }
            // Unlike OnErrorOccurred, this raises the event directly. The provider is not marked
            // as failed, no retry is made, and the ad's handlers stay attached.
            if(current != null && ErrorOccurred != null)
            {
                ErrorOccurred(current, new AdExceptionArgs(current.Provider.Name, current.Category, current.Placement.Id, new Exception("You ad request is timeout.")));
            }
        }

        #endregion behavior methods

        #region public methods

        /// <summary>
        /// Returns true when a fullscreen request is already pending. Otherwise it returns the
        /// result of the probability roll, where false means nothing was requested. It starts a new
        /// round by clearing the fullscreen failure list.
        /// </summary>
        public bool RequestFullScreenAD()
        {
            if (CheckRequesting(AdCategory.Fullscreen))
            {
                return true;
            }
            _failedProviders[AdCategory.Fullscreen].Clear();
            return RequestFullScreenAD(AdPlacement.PreDefinedIds.Fullscreen);
        }

        /// <summary>
        /// Same flow as RequestFullScreenAD, but uses the launch placement and so
        /// OFullScreenProbability.
        /// </summary>
        public bool RequestLaunchAD()
        {
            if (CheckRequesting(AdCategory.Fullscreen))
            {
                return true;
            }
            _failedProviders[AdCategory.Fullscreen].Clear();
            return RequestFullScreenAD(AdPlacement.PreDefinedIds.LaunchFullscreen);
        }

        /// <summary>
        /// Same flow again, for the quit placement and CFullScreenProbability.
        /// </summary>
        public bool RequestQuitAD()
        {
            if (CheckRequesting(AdCategory.Fullscreen))
            {
                return true;
            }
            _failedProviders[AdCategory.Fullscreen].Clear();
            return RequestFullScreenAD(AdPlacement.PreDefinedIds.QuitFullscreen);
        }

        /// <summary>
        /// Starts a new triangle round unless one is pending. There is no probability roll for
        /// triangles.
        /// </summary>
        public void RequestTriangleAd()
        {
            if (CheckRequesting(AdCategory.Triangle))
            {
                return;
            }
            _failedProviders[AdCategory.Triangle].Clear();
            Request(AdPlacement.PreDefinedIds.Triangle);
        }

        public void HideTriangleAd()
        {
            BaseAd ad;
            lock (_servingAds)
            {
                ad = _servingAds.FirstOrDefault(x => x.Category == AdCategory.Triangle);
            }
            if (ad != null)
            {
                ad.Hide();
            }
        }

        public void ShowTriangleAd()
        {
            BaseAd ad;
            lock (_servingAds)
            {
                ad = _servingAds.FirstOrDefault(x => x.Category == AdCategory.Triangle);
            }
            if (ad != null)
            {
                ad.Show();
            }
        }

        /// <summary>
        /// Takes the ad out of _servingAds under the lock, then disposes it outside the lock along
        /// with its renderer. Does nothing if no triangle is serving.
        /// </summary>
        public void RemoveTriangleAd()
        {
            BaseAd ad;
            lock (_servingAds)
            {
                ad = _servingAds.FirstOrDefault(x => x.Category == AdCategory.Triangle);
                if (ad != null)
                {
                    _servingAds.Remove(ad);
                }
            }
            DisposeAd(ref ad, true);
        }

        /// <summary>
        /// The stored position also applies to triangles created later. A serving ad is only moved,
        /// keeping its size.
        /// </summary>
        public void SetTrianglePosition(float x, float y)
        {
            _trianglePosition = new Vector2(x, y);
            BaseAd ad;
            lock (_servingAds)
            {
                ad = _servingAds.FirstOrDefault(a => a.Category == AdCategory.Triangle);
            }
            if (ad != null)
            {
                ad.ResizeTo(_trianglePosition);
            }
        }

        /// <summary>
        /// Passes the current position along with the size, because this ResizeTo overload takes
        /// both.
        /// </summary>
        public void SetTriangleSize(float width, float height)
        {
            _triangleSize = new Vector2(width, height);
            BaseAd ad;
            lock (_servingAds)
            {
                ad = _servingAds.FirstOrDefault(a => a.Category == AdCategory.Triangle);
            }
            if (ad != null)
            {
                ad.ResizeTo(_trianglePosition, _triangleSize);
            }
        }

        /// <summary>
        /// Resetting the counter means a manual request also restarts the auto-refresh period.
        /// </summary>
        public void RequestBannerAd()
        {
            if (CheckRequesting(AdCategory.Banner))
            {
                return;
            }
            _elapsedTimeAfterLatestRefresh = TimeSpan.Zero;
            _failedProviders[AdCategory.Banner].Clear();
            Request(AdPlacement.PreDefinedIds.Banner);
        }

        /// <summary>
        /// Hide and Show only toggle the serving banner. A banner still loading is not affected.
        /// </summary>
        public void HideBannerAd()
        {
            BaseAd ad;
            lock (_servingAds)
            {
                ad = _servingAds.FirstOrDefault(x => x.Category == AdCategory.Banner);
            }
            if (ad != null)
            {
                ad.Hide();
            }
        }

        public void ShowBannerAd()
        {
            BaseAd ad;
            lock (_servingAds)
            {
                ad = _servingAds.FirstOrDefault(x => x.Category == AdCategory.Banner);
            }
            if (ad != null)
            {
                ad.Show();
            }
        }

        public void RemoveBannerAd()
        {
            BaseAd ad;
            lock (_servingAds)
            {
                ad = _servingAds.FirstOrDefault(x => x.Category == AdCategory.Banner);
                if (ad != null)
                {
                    _servingAds.Remove(ad);
                }
            }
            DisposeAd(ref ad, true);
        }

        /// <summary>
        /// Like the triangle setters, this stores the value for future banners and moves the
        /// current one.
        /// </summary>
        public void SetBannerPosition(float x, float y)
        {
            _bannerPosition = new Vector2(x, y);
            BaseAd ad;
            lock (_servingAds)
            {
                ad = _servingAds.FirstOrDefault(a => a.Category == AdCategory.Banner);
            }
            if (ad != null)
            {
                ad.ResizeTo(_bannerPosition);
            }
        }

        public void SetBannerSize(float width, float height)
        {
            _bannerSize = new Vector2(width, height);
            BaseAd ad;
            lock (_servingAds)
            {
                ad = _servingAds.FirstOrDefault(a => a.Category == AdCategory.Banner);
            }
            if (ad != null)
            {
                ad.ResizeTo(_bannerPosition, _bannerSize);
            }
        }

        /// <summary>
        /// Lets a CustomRequest handler report a failure. The sender is null, so OnErrorOccurred
        /// marks the provider as failed and moves on to the next provider for that placement. A
        /// null provider is ignored.
        /// </summary>
        public void CustomRequestFailed(AdProvider provider, AdCategory category, string placement, Exception exception)
        {
            if (provider == null) return;
            OnErrorOccurred(null, new AdExceptionArgs(provider.Name, category, placement, exception));
        }

        #endregion public method

        #region private methods

        private void OnLog(string message)
        {
            if (Log != null)
            {
                Log(message);
            }
        }

        /// <summary>
        /// Failure path: log, mark the provider as failed, stop tracking the ad, notify listeners,
        /// detach the ad, then retry the same placement. The retry skips failed providers, so the
        /// chain ends once GetNextProvider returns null.
        /// </summary>
        private void OnErrorOccurred(BaseAd sender, AdExceptionArgs args)
        {
            OnLog(string.Format("{0}: {3} ad being loaded failed from {1}, the reason is {2}.",
                                DateTime.Now.ToLongTimeString(), args.Provider, args.Exception.Message, args.Category));

            _failedProviders[args.Category].Add(args.Provider);

            lock (_requestingAds)
            {
                if (sender != null && _requestingAds.Contains(sender))
                {
                    _requestingAds.Remove(sender);
                }
            }
            try
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(sender, args);
                }
            }
            finally
            {
                // Inside finally, so the handlers are detached even if an ErrorOccurred listener
                // throws. The ad's game object is not destroyed here.
                DisposeAd(ref sender);
            }
            // Reached only if listeners did not throw. The placement from the args decides the
            // category again inside Request.
            Request(args.Placement);
        }
        /// <summary>
        /// Success path: the new ad replaces any serving ad of its category and leaves
        /// _requestingAds. The replaced ad is looked up before the Loaded event fires.
        /// </summary>
        private void OnLoaded(BaseAd ad)
        {
            OnLog(string.Format("{0}: {2} Ad being successfully loaded from {1}.", 
                DateTime.Now.ToLongTimeString(), ad.Provider.Name, ad.Category));
            BaseAd replacedAd;
            lock (_servingAds)
            {
                replacedAd = _servingAds.FirstOrDefault(x => x.Category == ad.Category);
            }
            try
            {
                if (Loaded != null)
                {
                    Loaded(ad);
                }
                lock (_servingAds)
                {
                    if (replacedAd != null)
                    {
                        _servingAds.Remove(replacedAd);
                    }
                    _servingAds.Add(ad);
                }
                lock (_requestingAds)
                {
                    if (_requestingAds.Contains(ad))
                    {
                        _requestingAds.Remove(ad);
                    }
                }
            }
            finally
            {
                // The replaced ad only loses its handlers here (disposeGameObject is false), and
                // this runs even if a Loaded listener throws.
                DisposeAd(ref replacedAd);
            }
        }

        /// <summary>
        /// True when an ad of this category is still waiting, which makes every public request
        /// method a no-op for that category.
        /// </summary>
        private bool CheckRequesting(AdCategory category)
        {
            BaseAd ad;
            lock (_requestingAds)
            {
                ad = _requestingAds.FirstOrDefault(x => x.Category == category);
            }
            if (ad != null)
            {
                OnLog(string.Format("{0}: {1}", DateTime.Now.ToLongTimeString(), "Current category is requesting."));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Order matters. Cached settings are applied first and the remote download starts next;
        /// its reply arrives later and may replace _settings. Defaults are used only when nothing
        /// was cached. _initialized is set only after _settings is non-null, which Request relies
        /// on.
        /// </summary>
        private void LoadAdSettings()
        {
            _settings = Storage.Get<AdSettings>(SettingsFileName);
            if (_settings != null)
            {
                OnLog(string.Format("{0}: {1}", DateTime.Now.ToLongTimeString(), "Strategy from storage is working now."));
            }
            InitTimeValue();
            // The static flag is set inside the download callback, so later instances skip the
            // download once any reply has arrived.
            if (!_remoteSettingsFetched)
            {
                FetchAdSettingsFile();
            }

            if (_settings == null)
            {
                GetDefaultSettings();
            }
            _initialized = true;

            if (AutoRefresh)
            {
                RequestBannerAd();
            }
        }

        /// <summary>
        /// Built-in strategy: only the AEAd provider at 100% for the default culture, 30% chance
        /// for each fullscreen kind, and a 60s refresh.
        /// </summary>
        private void GetDefaultSettings()
        {
            _settings = new AdSettings();
            _settings.Common = new AdCommon
                {
                    Interval = 60,
                    IntervalAfterFailed = 60,
                    FullScreenWait = 5,
                    OFullScreenWait = 5,
                    CFullScreenWait = 5,
                    FullScreenCloseRect = 42
                };

            _settings.CultureDescriptors = new[] 
            { 
                new AdCultureDescriptor
                { 
                    AdProbabilities = new[]
                    {
                            new AdProbability{AdType = AdProvider.SupportedProviders.AEAd, Probability = 100}
                    }, 
                    CultureName = AdSettings.DefaultCulture, 
                    FullScreenProbability = 30, 
                    OFullScreenProbability = 30, 
                    CFullScreenProbability = 30, 
                    PubCenterToEnUs = true
                }
            };
            // A key such as bl123 gives an id of 123. Any other key gives 0.
            var id = 0;
            if (!string.IsNullOrEmpty(_apiKey) && _apiKey.StartsWith("bl"))
            {
                id = Convert.ToInt32(_apiKey.Substring(2, _apiKey.Length - 2));
            }
            _settings.Providers = new[] 
            { 
                new AdProvider
                { 
                    Name = AdProvider.SupportedProviders.AEAd, 
                    Server = string.Format("http://ad-api.example/AdvertiseInterface/Request?a={0}", id),
                    AdPlacements = new[]
                    {
                            new AdPlacement { Id = AdPlacement.PreDefinedIds.Banner, Width = 480, Height = 80 },

                            new AdPlacement { Id = AdPlacement.PreDefinedIds.Fullscreen, Width = 480, Height = 800 },

                            new AdPlacement { Id = AdPlacement.PreDefinedIds.QuitFullscreen, Width = 480, Height = 800 },

                            new AdPlacement { Id = AdPlacement.PreDefinedIds.LaunchFullscreen, Width = 480, Height = 800 },

                            new AdPlacement { Id = AdPlacement.PreDefinedIds.Triangle, Width = 165, Height = 225 }
                    }
                }
            };
            InitTimeValue();
            OnLog(string.Format("{0}: {1}", DateTime.Now.ToLongTimeString(), "Strategy from install package is working now."));
        }

        /// <summary>
        /// Downloads the strategy with this app's key. If that fails, it tries once more with the
        /// key "default". A parsed result replaces _settings, is saved to storage and re-applies
        /// the timers. A null result or a parse error leaves the current settings in place.
        /// </summary>
        private void FetchAdSettingsFile()
        {
            // The tick count differs on each call, so each request URL differs.
            var url = string.Format(EnvironmentInfo.TwoLetterISOCountryCode == "CN" ? AdSettingsCnUrl : AdSettingsUrl, _apiKey,
                                    AdHub.Version, EnvironmentInfo.AppVersion, DateTime.Now.Ticks);
            Http.DownloadAsync(new Uri(url), (error, www, userState) =>
                {
                    // Set on any reply, even a failed one, so the download is not started again by
                    // a later LoadAdSettings.
                    _remoteSettingsFetched = true;
                    if (error != null)
                    {
                        url = string.Format(EnvironmentInfo.TwoLetterISOCountryCode == "CN" ? AdSettingsCnUrl : AdSettingsUrl,
                                            "default", AdHub.Version, EnvironmentInfo.AppVersion, DateTime.Now.Ticks);
                        Http.DownloadAsync(new Uri(url), (error1, www1, userState1) =>
                            {
                                if (error1 == null)
                                {
                                    using (TextReader reader = new StringReader(www1.text))
                                    {
                                        try
                                        {
                                            var xmlSerializer = new XmlSerializer(typeof(AdSettings));
                                            var settingsNew = (AdSettings)xmlSerializer.Deserialize(reader);
                                            if (settingsNew == null)
                                            {
                                                return;
                                            }
                                            _settings = settingsNew;
                                            SaveSettings(settingsNew);
                                            InitTimeValue();
                                            OnLog(string.Format("{0}: {1}", DateTime.Now.ToLongTimeString(),
                                                                "Default Strategy from remote server is working now."));
                                        }
                                        catch (Exception)
                                        {
                                            OnLog(string.Format("{0}: {1}", DateTime.Now.ToLongTimeString(),
                                                                "Update default strategy from remote server is failed."));
                                        }
                                    }
                                }
                                else
                                {
                                    OnLog(string.Format("{0}: {1}", DateTime.Now.ToLongTimeString(),
                                                        "Update default strategy from remote server is failed."));
                                }
                            });
                    }
                    else
                    {
                        using (TextReader reader = new StringReader(www.text))
                        {
                            try
                            {
                                var xmlSerializer = new XmlSerializer(typeof(AdSettings));
                                var settingsNew = (AdSettings)xmlSerializer.Deserialize(reader);
                                if (settingsNew == null)
                                {
                                    return;
                                }
                                _settings = settingsNew;
                                SaveSettings(settingsNew);
                                InitTimeValue();
                                OnLog(string.Format("{0}: {1}", DateTime.Now.ToLongTimeString(),
                                                    "Strategy from remote server is working now."));
                            }
                            catch (Exception)
                            {
                                OnLog(string.Format("{0}: {1}", DateTime.Now.ToLongTimeString(),
                                                    "Update strategy from remote server is failed."));
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// Only positive values override. A zero or missing field keeps the earlier value, which
        /// starts at 45s/20s/5s. Setting the interval also resets _currentInterval, which ends any
        /// failure back-off.
        /// </summary>
        private void InitTimeValue()
        {
            if (_settings != null && _settings.Common != null)
            {
                if (_settings.Common.Interval > 0)
                {
                    _currentInterval = _interval = TimeSpan.FromSeconds(_settings.Common.Interval);
                }
                if (_settings.Common.IntervalAfterFailed > 0)
                {
                    _intervalAfterFailed = TimeSpan.FromSeconds(_settings.Common.IntervalAfterFailed);
                }
                if (_settings.Common.FullScreenWait > 0)
                {
                    _closeWaitForF = TimeSpan.FromSeconds(_settings.Common.FullScreenWait);
                }
                if (_settings.Common.OFullScreenWait > 0)
                {
                    _closeWaitForOF = TimeSpan.FromSeconds(_settings.Common.OFullScreenWait);
                }
                if (_settings.Common.CFullScreenWait > 0)
                {
                    _closeWaitForCF = TimeSpan.FromSeconds(_settings.Common.CFullScreenWait);
                }
            }
        }

        /// <summary>
        /// Storage failures are swallowed. With a debugger attached they break into it instead.
        /// </summary>
        private void SaveSettings(AdSettings settings)
        {
            try
            {
                Storage.Set(SettingsFileName, settings);
                Storage.Save();
            }
            catch
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }
        }

        /// <summary>
        /// Looks for an exact culture name match, then falls back to the default culture's entry.
        /// It returns null when there are no descriptors or no default entry. An empty culture name
        /// is treated as the default culture.
        /// </summary>
        private AdCultureDescriptor GetAdDescriptorBasedOnRegionCulture()
        {
            if (_settings == null || _settings.CultureDescriptors == null || _settings.CultureDescriptors.Length == 0)
            {
                return null;
            }
            var cultureLongName = _currentCultureName;
            if (string.IsNullOrEmpty(cultureLongName))
            {
                cultureLongName = AdSettings.DefaultCulture;
            }
            var descriptor = _settings.CultureDescriptors.FirstOrDefault(x => x.CultureName == cultureLongName);
            if (descriptor != null)
            {
                return descriptor;
            }
            return _settings.CultureDescriptors.FirstOrDefault(x => x.CultureName == AdSettings.DefaultCulture);
        }

        /// <summary>
        /// Weighted pick among the supported providers of the current culture. An unsupported
        /// provider's weight is added to the next supported one. With A unsupported at 20, B at 50
        /// and C at 30, the list is B 70, C 30.
        /// </summary>
        private string GetNextProvider(AdCategory category)
        {
            _currentCulture = GetAdDescriptorBasedOnRegionCulture();
            if (_currentCulture == null || _currentCulture.AdProbabilities == null)
            {
                return CheckDefaultProvider(category);
            }

            AdProbability[] providers = _currentCulture.AdProbabilities.ToArray();
            var probabilities = new List<AdProbability>();

            var needMore = false;
            var moreProbability = 0d;
            // Weight from unsupported entries after the last supported one is never added to any
            // provider.
            for (var i = 0; i < providers.Length; ++i)
            {
                if (AdProvider.SupportedProviders.Contains(providers[i].AdType))
                {
                    var entry = new AdProbability();
                    if (needMore)
                    {
                        entry.Probability = providers[i].Probability + moreProbability;
                        needMore = false;
                        moreProbability = 0;
                    }
                    else
                    {
                        entry.Probability = providers[i].Probability;
                    }
                    entry.AdType = providers[i].AdType;
                    entry.AlternateAdType = providers[i].AlternateAdType;
                    probabilities.Add(entry);
                }
                else
                {
                    needMore = true;
                    moreProbability += providers[i].Probability;
                }
            }

            if (probabilities.Count == 0)
            {
                return CheckDefaultProvider(category);
            }

            // A new draw in [0, total) is taken only while the banner failure list is empty.
            // Otherwise the previous draw is reused, so the same slot is chosen and
            // IfNeedAlternateProvider moves off it.
            if (_failedProviders[AdCategory.Banner].Count == 0)
            {
                var total = probabilities.Sum(x => x.Probability);
                _randProbability = Rand.NextDouble() * total;
            }
            var current = 0d;
            // Cumulative scan. With B 70 and C 30, a draw of 70 or less picks B and a larger one
            // picks C.
            foreach (var provider in probabilities)
            {
                current += provider.Probability;
                if (_randProbability <= current)
                {
                    return IfNeedAlternateProvider(provider.AdType, category);
                }
            }
            return null;
        }

        /// <summary>
        /// Follows the AlternateAdType chain from the chosen provider until it finds one not failed
        /// for this category. It falls back to the default provider when an entry has no alternate.
        /// </summary>
        private string IfNeedAlternateProvider(string currentProvider, AdCategory category)
        {
            if (_currentCulture == null)
            {
                _currentCulture = GetAdDescriptorBasedOnRegionCulture();
            }
            if (_currentCulture == null)
            {
                return CheckDefaultProvider(category);
            }
            if (!_failedProviders[category].Contains(currentProvider))
            {
                return currentProvider;
            }
            var adType = _currentCulture.AdProbabilities.FirstOrDefault(x => x.AdType == currentProvider);
            if (adType == null || string.IsNullOrEmpty(adType.AlternateAdType))
            {
                return CheckDefaultProvider(category);
            }
            return IfNeedAlternateProvider(adType.AlternateAdType, category);
        }

        /// <summary>
        /// Returns null once the default provider has also failed for the category. That null ends
        /// the retry chain in Request.
        /// </summary>
        private string CheckDefaultProvider(AdCategory category)
        {
            return _failedProviders[category].Contains(AdProvider.SupportedProviders.Default) ? null : AdProvider.SupportedProviders.Default;
        }

        /// <summary>
        /// Finds the provider by name, then its placement by id. Returns null if either is missing.
        /// </summary>
        private AdPlacement GetPlacement(string provider, string placement)
        {
            if (_settings.Providers == null || _settings.Providers.Length == 0)
            {
                return null;
            }
            var obj = _settings.Providers.FirstOrDefault(t => t.Name == provider);
            if (obj == null || obj.AdPlacements == null || obj.AdPlacements.Length == 0)
            {
                return null;
            }
            return obj.AdPlacements.FirstOrDefault(p => p.Id == placement);
        }

        /// <summary>
        /// _currentCulture is cached from the last lookup and is only looked up again while it is
        /// null.
        /// </summary>
        private bool RequestFullScreenAD(string placement)
        {
            if (_currentCulture == null)
            {
                _currentCulture = GetAdDescriptorBasedOnRegionCulture();
            }
            if (_currentCulture == null)
            {
                return false;
            }
            // roll is in the range 0 to 99, so a probability of 30 shows the ad about 30% of the
            // time, 0 never shows it and 100 or more always shows it. A false result means no
            // request was made.
            var roll = Rand.Next(100);
            // Every case below overwrites this starting value.
            var probability = 30;
            switch (placement)
            {
                case AdPlacement.PreDefinedIds.LaunchFullscreen:
                    probability = _currentCulture.OFullScreenProbability;
                    break;
                case AdPlacement.PreDefinedIds.QuitFullscreen:
                    probability = _currentCulture.CFullScreenProbability;
                    break;
                default:
                    probability = _currentCulture.FullScreenProbability;
                    break;
            }
            if (roll >= probability)
            {
                return false;
            }
            Request(placement);
            return true;
        }

        /// <summary>
        /// Used when a fullscreen request cannot go ahead. Any fullscreen ad still serving is
        /// removed and its renderer destroyed.
        /// </summary>
        private void RemoveFullScreenAD()
        {
            BaseAd ad;
            lock (_servingAds)
            {
                ad = _servingAds.FirstOrDefault(x => x.Category == AdCategory.Fullscreen);
                if (ad != null)
                {
                    _servingAds.Remove(ad);
                }
            }
            DisposeAd(ref ad, true);
        }

        /// <summary>
        /// Central request path. It maps the placement to a category, where unknown ids count as
        /// banner, and checks state. It picks a provider, applies the skip rule, builds the ad and
        /// starts it.
        /// </summary>
        private void Request(string placement)
        {
            AdCategory category = AdCategory.Banner;
            switch (placement)
            {
                case AdPlacement.PreDefinedIds.Fullscreen:
                case AdPlacement.PreDefinedIds.QuitFullscreen:
                case AdPlacement.PreDefinedIds.LaunchFullscreen:
                    category = AdCategory.Fullscreen;
                    break;
                case AdPlacement.PreDefinedIds.Triangle:
                    category = AdCategory.Triangle;
                    break;
            }

            if (!_initialized)
            {
                OnLog(string.Format("{0}: {1}", DateTime.Now.ToLongTimeString(), "Ad component is not initialized."));
                if (category == AdCategory.Fullscreen)
                {
                    RemoveFullScreenAD();
                }
                return;
            }

            // Safe only because _initialized is set after _settings is assigned. This check must
            // stay after the one above.
            if (_settings.Providers == null || _settings.Providers.Length == 0)
            {
                OnLog(string.Format("{0}: {1}", DateTime.Now.ToLongTimeString(), "No ad provider settings."));
                if (category == AdCategory.Fullscreen)
                {
                    RemoveFullScreenAD();
                }
                return;
            }

            if (!Enabled)
            {
                OnLog(string.Format("{0}: {1}", DateTime.Now.ToLongTimeString(), "Ad component is disabled."));
                return;
            }
            // A null provider means every candidate has failed this round. Banner and triangle
            // then wait _intervalAfterFailed before the next refresh.
            _currentProviderName = GetNextProvider(category);
            if (_currentProviderName == null)
            {
                if (category == AdCategory.Fullscreen)
                {
                    RemoveFullScreenAD();
                }
                else
                {
                    _elapsedTimeAfterLatestRefresh = TimeSpan.Zero;
                    _currentInterval = _intervalAfterFailed;
                }
                return;
            }
            // A chosen name with no matching provider entry is treated as a failure. That marks it
            // and retries with the next candidate.
            var provider = _settings.Providers != null ? _settings.Providers.FirstOrDefault(t => t.Name == _currentProviderName) : null;
            if (provider == null)
            {
                OnErrorOccurred(null, new AdExceptionArgs(_currentProviderName, category, placement,
                                                          new Exception(string.Format("The ad provider {0} has not be set.",
                                                              _currentProviderName))));
                return;
            }

            // Skip rule for picking the same provider twice in a row. With Skip = 2, the second
            // and third picks are skipped (count 1, then 2) and the fourth goes through and resets
            // the count. Skipping also restarts the normal interval.
            if (_lastProviderName == provider.Name && provider.Skip > Skiped[provider.Name])
            {
                Skiped[provider.Name]++;
                OnLog(string.Format("{0}: Ad provider {1} is skiped.", DateTime.Now.ToLongTimeString(), provider.Name));
                _elapsedTimeAfterLatestRefresh = TimeSpan.Zero;
                _currentInterval = _interval;
                return;
            }
            _lastProviderName = provider.Name;
            Skiped[provider.Name] = 0;
            OnLog(string.Format("{0}: {1} ad being requested from {2}.", DateTime.Now.ToLongTimeString(), category, provider.Name));

            // A placement missing for this provider goes through the failure path, so another
            // provider is tried.
            var pd = GetPlacement(provider.Name, placement);
            if (pd == null)
            {
                OnErrorOccurred(null, new AdExceptionArgs(provider.Name, category, placement, new Exception(string.Format("The placement {0} is invalid.", placement))));
                return;
            }

            OnLog(string.Format("{0}: Current ad size is {1}x{2}.", DateTime.Now.ToLongTimeString(), pd.Width, pd.Height));

            BaseAd ad = null;
            switch (category)
            {
                case AdCategory.Banner:
                    switch (provider.Name)
                    {
                        case AdProvider.SupportedProviders.AEAd:
                            ad = new AEBannerAd();
                            ad.ResizeTo(_bannerPosition, _bannerSize);
                            break;

                        // Non-AEAd banner and fullscreen ads are handed to CustomRequest and are
                        // not tracked in _requestingAds, so no timeout applies to them.
                        default:
                            if (CustomRequest != null)
                            {
                                CustomRequest(provider, category, placement);
                            }
                            return;
                    }
                    break;
                case AdCategory.Fullscreen:
                    switch (provider.Name)
                    {
                        case AdProvider.SupportedProviders.AEAd:
                            ad = new AEFullscreenAd();
                            break;

                        default:
                            if (CustomRequest != null)
                            {
                                CustomRequest(provider, category, placement);
                            }
                            return;
                    }
                    break;
                case AdCategory.Triangle:
                    switch (provider.Name)
                    {
                        case AdProvider.SupportedProviders.AEAd:
                            ad = new AETriangleAd();
                            ad.ResizeTo(_trianglePosition, _triangleSize);
                            break;

                        // A non-AEAd triangle leaves ad null and is reported below as not
                        // supported.
                        default:
                            break;
                    }
                    break;
            }

            if (ad == null)
            {
                OnErrorOccurred(null, new AdExceptionArgs(provider.Name, category, placement, new Exception(string.Format("{0} is not supported.", provider.Name))));
                return;
            }
            ad.Provider = provider;
            ad.Category = category;
            ad.Placement = pd;

            // Handlers are attached and the ad is tracked before Request runs, so a result raised
            // during Request still finds the ad in the list.
            ad.Loaded += OnLoaded;
            ad.ErrorOccurred += OnErrorOccurred;
            lock (_requestingAds)
            {
                _requestingAds.Add(ad);
            }
            ad.Request();
        }

        /// <summary>
        /// Detaches this hub's handlers and nulls the caller's variable. Only with
        /// disposeGameObject does it also destroy the renderer object and call Dispose.
        /// </summary>
        private void DisposeAd(ref BaseAd ad, bool disposeGameObject = false)
        {
            if (ad == null) return;
            ad.Loaded -= OnLoaded;
            ad.ErrorOccurred -= OnErrorOccurred;
            if (disposeGameObject)
            {
                if (ad.AdRenderer != null)
                {
                    Destroy(ad.AdRenderer);
                }
                ad.Dispose();
            }
            ad = null;
        }
        #endregion miscellaneous private methods
    }
}
