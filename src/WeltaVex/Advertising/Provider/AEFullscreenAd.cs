/*
 * Fetches a fullscreen image ad, shows it over the whole screen and wires a close button that
 * hides it. Request checks the settings, builds a query URL and downloads XML, which ParseAd reads
 * for click and image URLs before downloading the image. Display hands the image to the base
 * class, which draws it and calls the full-screen ResizeTo override, then brings the close button
 * forward. Failures go to ErrorOccurred; Loaded fires only after Display succeeds.
 */
using WeltaVex.Advertising.Models;
using LitJson;
using System;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace WeltaVex.Advertising.Provider
{
    internal class AEFullscreenAd : BaseAd
    {
        /// <summary>
        /// Set by Display and used by OnCloseClick, so a close click needs a prior Display.
        /// </summary>
        private GameObject _close;

        public AEFullscreenAd()
        {
            PlainText = string.Empty;
        }

        internal override void Request()
        {
            // A missing or relative server, or an empty placement id, ends here with an error, no
            // download and no RequestTime stamp.
            if (Provider.Server == null || !Http.IsAbsoluteUri(Provider.Server) || string.IsNullOrEmpty(Placement.Id))
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, new AdExceptionArgs(Provider.Name, Category, Placement.Id, new Exception("There are some arguments missing, please check your ad settings.")));
                }

                return;
            }

            var address = Provider.Server;
            // The fullscreen server wins only when it is set and absolute.
            if (Provider.FullscreenServer != null && Http.IsAbsoluteUri(Provider.FullscreenServer))
            {
                address = Provider.FullscreenServer;
            }

            var uriBuilder = new UriBuilder(address);
            // The network flag n is 0 on Wi-Fi and 1 otherwise; the trailing tick count makes each
            // URL differ; a 1280x720 screen gives w=1280&h=720.
            var query = string.Format("wh={0}&p={1}&o={2}&m={3}&c={4}&l={5}&w={6}&h={7}&n={8}&v={9}&v2={10}&t=t{11}",
                Placement.Id, EnvironmentInfo.Platform, Device.DeviceId, Provider.IsTest ? "test" : "live", EnvironmentInfo.TwoLetterISOCountryCode, EnvironmentInfo.TwoLetterISOLanguageName,
                Screen.width, Screen.height, Device.IsWiFi ? 0 : 1, AdHub.Version, EnvironmentInfo.AppVersion, DateTime.Now.Ticks);
            // UriBuilder.Query returns an existing query with its leading '?', so the server's own
            // parameters stay in front and the '?' is dropped before assigning back.
            if (!string.IsNullOrEmpty(uriBuilder.Query))
            {
                query = uriBuilder.Query + "&" + query;
                if (query.StartsWith("?"))
                {
                    query = query.Substring(1);
                }
            }

            uriBuilder.Query = query;

            Http.DownloadAsync(uriBuilder.Uri, (error, www, state) =>
            {
                if (error == null)
                {
                    ParseAd(www.text);
                }
                else if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, new AdExceptionArgs(Provider.Name, Category, Placement.Id, error));
                }
            });

            // Stamps RequestTime; reached only when the download was started.
            base.Request();
        }

        /// <summary>
        /// Stores the origin and full screen size as Position and Size; base.Display calls this
        /// overload, so every displayed fullscreen ad fills the screen.
        /// </summary>
        public override void ResizeTo()
        {
            base.ResizeTo(Vector2.zero, new Vector2(Screen.width, Screen.height));
        }

        protected override void Display(WWW www)
        {
            base.Display(www);

            // If no FullscreenClose child exists, the null reference throws and ParseAd's image
            // callback reports it without raising Loaded.
            var closedBtn = AdRenderer.transform.parent.FindChild("FullscreenClose");
            // Reattaching moves the button to the end of its siblings, so it draws over the ad
            // image.
            closedBtn.SetParent(null);
            closedBtn.SetParent(AdRenderer.transform.parent);
            // Half the screen less 21 pixels per axis from the parent's origin: on 1280x720, (619,
            // 339).
            closedBtn.localPosition = new Vector2((Screen.width - 42) / 2f, (Screen.height - 42) / 2f);
            _close = closedBtn.gameObject;
            _close.SetActive(true);

            var btnComp = _close.GetComponent<UnityEngine.UI.Button>();
            // Clearing first keeps repeated displays from stacking handlers.
            btnComp.onClick.RemoveAllListeners();
            btnComp.onClick.AddListener(OnCloseClick);
        }

        private void OnCloseClick()
        {
            // Show can bring the ad back, but the button returns only with the next Display.
            _close.SetActive(false);
            Hide();
        }

        private void ParseAd(string adData)
        {
            // These markers count as no ad, without parsing.
            if (string.IsNullOrEmpty(adData)==true || adData.Contains("<error>")==true || adData.Contains("<request type=\"noAd\">")==true)
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, new AdExceptionArgs(Provider.Name, Category, Placement.Id, new Exception("No ad available.")));
                }

                return;
            }

            try
            {
                var xAd = XDocument.Parse(adData);
                // A missing clickurl or imageurl becomes an empty string; only the first response
                // is used.
                var parsed = from item in xAd.Descendants("request")
                    select new AEBannerAd.AdResponse
                    {
                        ClickUrl = item.Element("clickurl") == null ? string.Empty : item.Element("clickurl").Value,
                        ImageUrl = item.Element("imageurl") == null ? string.Empty : item.Element("imageurl").Value
                    };

                var response = parsed.ToList();

                if (response.Count > 0)
                {
                    // An empty or relative URL makes the Uri constructor throw into the outer
                    // catch.
                    ClickUrl = new Uri(response[0].ClickUrl);
                    Image = new Uri(response[0].ImageUrl);

                    Http.DownloadAsync(new Uri(response[0].ImageUrl), (error, www, state) =>
                    {
                        if (error == null)
                        {
                            try
                            {
                                Display(www);
                                if (Loaded != null)
                                {
                                    Loaded(this);
                                }
                            }
                            catch (Exception ex)
                            {
                                if (ErrorOccurred != null)
                                {
                                    ErrorOccurred(this, new AdExceptionArgs(Provider.Name, Category, Placement.Id, ex));
                                }
                            }
                        }
                        else if (ErrorOccurred != null)
                        {
                            ErrorOccurred(this, new AdExceptionArgs(Provider.Name, Category, Placement.Id, error));
                        }
                    });
                }
                else if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, new AdExceptionArgs(Provider.Name, Category, Placement.Id, new Exception("No ad available.")));
                }
            }
            catch (Exception ex)
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, new AdExceptionArgs(Provider.Name, Category, Placement.Id, ex));
                }
            }
        }
    }
}
