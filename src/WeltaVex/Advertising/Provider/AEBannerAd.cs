/*
 * Fetches and shows a banner ad from a provider server over HTTP. Request checks the settings,
 * builds a query URL from placement, device and environment data, and starts an async download.
 * ParseAd then reads the XML reply, takes the click and image URLs of the first request element,
 * and downloads the image to display it. Success is signalled through Loaded. Bad settings,
 * download errors, no-ad replies, parse errors and display errors are each reported through
 * ErrorOccurred, and only when a handler is attached.
 */
using System;
using System.Xml.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using WeltaVex.Advertising.Models;

namespace WeltaVex.Advertising.Provider
{
    internal class AEBannerAd : BaseAd
    {
        /// <summary>
        /// Click and image URL taken from one &lt;request&gt; element; a missing child element
        /// gives an empty string.
        /// </summary>
        internal class AdResponse
        {
            public string ClickUrl { get; set; }

            public string ImageUrl { get; set; }
        }

        public AEBannerAd()
        {
            this.PlainText = string.Empty;
        }

        internal override void Request()
        {
            // Requires an absolute Server URI and a non-empty placement Id. If either check fails,
            // the error is reported and the method returns before any download and before
            // base.Request.
            if (this.Provider.Server == null || !Http.IsAbsoluteUri(this.Provider.Server) || string.IsNullOrEmpty(this.Placement.Id))
            {
                if (this.ErrorOccurred != null)
                {
                    this.ErrorOccurred(this, new AdExceptionArgs(this.Provider.Name, this.Category, this.Placement.Id, new Exception("There are some arguments missing, please check your ad settings.")));
                }
                return;
            }
            UriBuilder uriBuilder = new UriBuilder(this.Provider.Server);
            // m becomes "test" or "live" from IsTest, and n is 0 on Wi-Fi and 1 otherwise. The t
            // value is "t" followed by the current tick count, so two requests never share a URL.
            // For example, a test placement on Wi-Fi sends m=test&n=0.
            string query = string.Format("wh={0}&p={1}&o={2}&m={3}&c={4}&l={5}&w={6}&h={7}&n={8}&v={9}&v2={10}&t=t{11}", new object[]
            {
                this.Placement.Id,
                EnvironmentInfo.Platform,
                Device.DeviceId,
                this.Provider.IsTest ? "test" : "live",
                EnvironmentInfo.TwoLetterISOCountryCode,
                EnvironmentInfo.TwoLetterISOLanguageName,
                this.Placement.Width,
                this.Placement.Height,
                Device.IsWiFi ? 0 : 1,
                AdHub.Version,
                EnvironmentInfo.AppVersion,

                DateTime.Now.Ticks
            });
            // Keeps any query already present in the configured server URL and appends ours after
            // it. UriBuilder.Query returns the query with a leading '?', and assigning it back adds
            // another, so the '?' is stripped first to avoid "??".
            if (!string.IsNullOrEmpty(uriBuilder.Query))
            {
                // For example, a server query "?k=1" gives "k=1&wh=...". Without the '?' removal
                // the assigned query would begin with "??".
                query = uriBuilder.Query + "&" + query;
                if (query.StartsWith("?"))
                {
                    query = query.Substring(1);
                }
            }
            uriBuilder.Query = query;
            // The callback runs only when the download finishes; a successful body goes to ParseAd
            // and a failure goes to ErrorOccurred.
            Http.DownloadAsync(uriBuilder.Uri, delegate(Exception error, WWW www, object state)
            {
                if (error == null)
                {
                    ParseAd(www.text);
                    return;
                }
                if (this.ErrorOccurred != null)
                {
                    this.ErrorOccurred(this, new AdExceptionArgs(this.Provider.Name, this.Category, this.Placement.Id, error));
                }
            });
            // Runs as soon as the download has started, before any response arrives.
            base.Request();
        }
        private void ParseAd(string adData)
        {

            // An empty body or either marker string counts as "no ad", and no XML parsing is
            // attempted.
            if (string.IsNullOrEmpty(adData) || adData.Contains("<error>") || adData.Contains("<request type=\"noAd\">"))
            {
                if (this.ErrorOccurred != null)
                {
                    this.ErrorOccurred(this, new AdExceptionArgs(this.Provider.Name, this.Category, this.Placement.Id, new Exception("No ad available.")));
                }
            }
            else
            {
                try
                {
                    XDocument xDocument = XDocument.Parse(adData);
                    // Collects request elements at any depth, but only the first one is used.
                    List<AEBannerAd.AdResponse> list = (from item in xDocument.Descendants("request")
                                                        select new AEBannerAd.AdResponse
                                                        {
                                                            ClickUrl = ((item.Element("clickurl") == null) ? string.Empty : item.Element("clickurl").Value),
                                                            ImageUrl = ((item.Element("imageurl") == null) ? string.Empty : item.Element("imageurl").Value)
                                                        }).ToList<AEBannerAd.AdResponse>();
                    if (list.Count > 0)
                    {
                        // If the clickurl or imageurl element is missing, the empty string makes
                        // new Uri throw. The outer catch then reports that as an error.
                        this.ClickUrl = new Uri(list[0].ClickUrl);
                        this.Image = new Uri(list[0].ImageUrl);
                        // Second download for the image itself. Loaded fires only after Display
                        // returns without throwing.
                        Http.DownloadAsync(new Uri(list[0].ImageUrl), delegate(Exception error, WWW www, object state)
                        {
                            if (error == null)
                            {
                                try
                                {
                                    this.Display(www);
                                    if (this.Loaded != null)
                                    {
                                        this.Loaded(this);
                                    }
                                    return;
                                }
                                catch (Exception ex)
                                {
                                    if (this.ErrorOccurred != null)
                                    {
                                        this.ErrorOccurred(this, new AdExceptionArgs(this.Provider.Name, this.Category, this.Placement.Id, ex));
                                    }
                                    return;
                                }
                            }
                            // Reached only when the image download failed.
                            if (this.ErrorOccurred != null)
                            {
                                this.ErrorOccurred(this, new AdExceptionArgs(this.Provider.Name, this.Category, this.Placement.Id, error));
                            }
                        });
                    }
                    else if (this.ErrorOccurred != null)
                    {
                        this.ErrorOccurred(this, new AdExceptionArgs(this.Provider.Name, this.Category, this.Placement.Id, new Exception("No ad available.")));
                    }
                }
                catch (Exception ex)
                {
                    // Catches XML parse errors and bad URLs from this method. Errors inside the
                    // image callback happen later and are handled there instead.
                    if (this.ErrorOccurred != null)
                    {
                        this.ErrorOccurred(this, new AdExceptionArgs(this.Provider.Name, this.Category, this.Placement.Id, ex));
                    }
                }
            }
        }
    }
}
