/*
 * Reports an app install to a tracking endpoint once, then reports an activation on every later
 * call to Install. Initialize should run first so the stored key is sent with each request.
 * Install reads a flag from a static Storage. If the flag is set, it calls Activate. Otherwise it
 * posts install data, and its callback sets and saves the flag only when the response parses and
 * reaches the save step. Both requests send the same seven fields, and the device's country code
 * picks which URL constant is used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using WeltaVex;
using UnityEngine;



namespace WeltaVex.Tracking
{
    public class Tracker
    {
        public const string InstallUrl =
            "http://tracking-api.example/advertiseinterface/Install";
        

        public const string InstallUrlCn =
            "http://tracking-api.example/advertiseinterface/Install";
        private const string AdDirectory = "__AETracking";
        private static string _apiKey;
        private const string Installed = "__I";

        public const string ActiveUrl =
            "http://tracking-api.example/advertiseinterface/Active";

        public const string ActiveUrlCn =
            "http://tracking-api.example/advertiseinterface/Active";

        /// <summary>
        /// Shared by every call; the flag it holds is what sends Install down the activation path
        /// instead of the install path.
        /// </summary>
        private static readonly Storage Storage = new Storage(AdDirectory);

        public static string Version { get { return "1.0.0.1"; }  }

        public static void Initialize(string apiKey)
        {
            // Kept in a static field and read at request time, so calling Install before this
            // sends a null key.
            _apiKey = apiKey;
        }

        public static void Install()
        {
            // Only the install callback below sets this flag, so until one install response has
            // been recorded, every call repeats the install request.
            if (Storage.Get<bool>(Installed))
            {
                Activate();
                return;
            }

            var callback = new DownloadCompleted((error, www, state) =>
            {
                // On a download error the flag stays unset, so the next Install call sends the
                // install request again.
                if (error != null) //如果出错则状态为失败
                {
                    return;
                }
                try
                {
                    var result = JsonHelper.ToObjects<Dictionary<string, string>>(www.text);
                    if (result == null||result["ERROR"]!=null)
                    {
                        return;
                    }
                    
                    // Save follows Set so the flag is written out to Storage, not just changed in
                    // memory.
                    Storage.Set(Installed, true);
                    Storage.Save();
                }
                catch
                {
                    // Any exception from parsing or the lookup is swallowed and the flag stays
                    // unset; execution pauses only when a debugger is attached.
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                }
            });
            // A country code of exactly "CN" selects the Cn constant; any other value, including
            // null, selects the default.
            var url = EnvironmentInfo.TwoLetterISOCountryCode == "CN"
                ? InstallUrlCn : InstallUrl;

            var data = new Dictionary<string, string>
            {
                {"a", _apiKey},
                {"o", Device.DeviceId},
                {"p", EnvironmentInfo.Platform},
                {"c", EnvironmentInfo.TwoLetterISOCountryCode},
                {"l", EnvironmentInfo.LanguageName},
                {"v", Version},
                {"v2", EnvironmentInfo.AppVersion},
            };
            Http.DownloadAsync(new Uri(url), data, callback);
        }

        private static void Activate()
        {
            var url = EnvironmentInfo.TwoLetterISOCountryCode == "CN"
                ? ActiveUrlCn : ActiveUrl;
            var data = new Dictionary<string, string>
            {
                {"a", _apiKey},
                {"o", Device.DeviceId},
                {"p", EnvironmentInfo.Platform},
                {"c", EnvironmentInfo.TwoLetterISOCountryCode},
                {"l", EnvironmentInfo.LanguageName},
                {"v", Version},
                {"v2", EnvironmentInfo.AppVersion}
            };
            // Passing no callback means the response is ignored and nothing is stored, so
            // activations are sent again on each call.
            Http.DownloadAsync(new Uri(url), data, null);
        }
    }
}
