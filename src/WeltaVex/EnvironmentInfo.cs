/*
 * Reports the runtime environment as plain strings: language and country codes, a culture name,
 * app version and platform. Language and country both come from one table mapping Unity's system
 * language to a culture name such as "ja-JP", split at the hyphen. App version and platform are
 * worked out on first read and cached in static fields for the rest of the run, while Country and
 * Currency return a fixed string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WeltaVex
{
    public class EnvironmentInfo
    {
        #region Fields

        /// <summary>
        /// Store app version because not all version of UnityEngine would have dive into native code.
        /// </summary>
        private static string _appVersion;

        /// <summary>
        /// Store platform string, because of iOS performance issue.
        /// </summary>
        private static string _platform;

        #endregion

        #region Properties
        /// <summary>
        /// Gets current device in which language.
        /// </summary>
        public static string TwoLetterISOLanguageName
        {
            get
            {
                // Takes the part before the hyphen: Japanese maps to "ja-JP" and gives "ja". A
                // system language absent from the table makes the indexer throw
                // KeyNotFoundException.
                return LanguageDict[Application.systemLanguage].Split('-')[0];
            }
        }

        /// <summary>
        /// Gets current device in which language.
        /// </summary>
        public static string LanguageName
        {
            get
            {
                // Returns the whole culture name, e.g. "zh-TW" for ChineseTraditional, and throws
                // the same way for a language not in the table.
                return LanguageDict[Application.systemLanguage];
            }
        }


        /// <summary>
        /// Each value needs a hyphen with text on both sides, since the language and country
        /// getters read parts 0 and 1. Chinese and ChineseSimplified share "zh-CN"; SerboCroatian
        /// and Unknown share "un-UN", giving "un" and "UN".
        /// </summary>
        private static readonly Dictionary<SystemLanguage, string> LanguageDict = new Dictionary<SystemLanguage, string>
        {
            { SystemLanguage.Afrikaans, "af-ZA" },
            { SystemLanguage.Arabic, "ar-EG" },
            { SystemLanguage.Basque, "eu-ES" },
            { SystemLanguage.Belarusian, "be-BY" },
            { SystemLanguage.Bulgarian, "bg-BG" },
            { SystemLanguage.Catalan, "ca-ES" },
            { SystemLanguage.Chinese, "zh-CN" },
            { SystemLanguage.Czech, "cs-CZ" },
            { SystemLanguage.Danish, "da-DK" },
            { SystemLanguage.Dutch, "nl-NL" },
            { SystemLanguage.English, "en-US" },
            { SystemLanguage.Estonian, "et-EE" },
            { SystemLanguage.Faroese, "fo-FO" },
            { SystemLanguage.Finnish, "fi-FI" },
            { SystemLanguage.French, "fr-FR" },
            { SystemLanguage.German, "de-DE" },
            { SystemLanguage.Greek, "el-GR" },
            { SystemLanguage.Hebrew, "he-IL" },
            { SystemLanguage.Hungarian, "hu-HU" },
            { SystemLanguage.Icelandic, "is-IS" },
            { SystemLanguage.Indonesian, "id-ID" },
            { SystemLanguage.Italian, "it-IT" },
            { SystemLanguage.Japanese, "ja-JP" },
            { SystemLanguage.Korean, "ko-KR" },
            { SystemLanguage.Latvian, "lv-LV" },
            { SystemLanguage.Lithuanian, "lt-LT" },
            { SystemLanguage.Norwegian, "nb-NO" },
            { SystemLanguage.Polish, "pl-PL" },
            { SystemLanguage.Portuguese, "pt-PT" },
            { SystemLanguage.Romanian, "ro-RO" },
            { SystemLanguage.Russian, "ru-RU" },
            { SystemLanguage.SerboCroatian, "un-UN" },
            { SystemLanguage.Slovak, "sk-SK" },
            { SystemLanguage.Slovenian, "sl-SI" },
            { SystemLanguage.Spanish, "es-ES" },
            { SystemLanguage.Swedish, "sv-SE" },
            { SystemLanguage.Thai, "th-TH" },
            { SystemLanguage.Turkish, "tr-TR" },
            { SystemLanguage.Ukrainian, "uk-UA" },
            { SystemLanguage.Vietnamese, "vi-VN" },
            { SystemLanguage.ChineseSimplified, "zh-CN" },
            { SystemLanguage.ChineseTraditional, "zh-TW" },
            { SystemLanguage.Hindi, "hi-IN" },
            { SystemLanguage.Unknown, "un-UN" }
        };

        /// <summary>
        /// Gets/Sets App Version.
        /// </summary>
        public static string AppVersion
        {
            get
            {
                // Loaded once; later reads return the cached value, the fallback included.
                if (_appVersion == null)
                {
                    // Because not all version of UnityEngine would have an API to get application version
                    var textAsset = Resources.Load<TextAsset>("AppVersion");
                    _appVersion = textAsset != null ? textAsset.text : "1.0.0.0";
                }
                return _appVersion;
            }
        }

        /// <summary>
        /// Gets platform where sample is running.
        /// </summary>
        public static string Platform
        {
            get
            {
                // Every branch below sets a non-empty name, so the switch runs only on the first
                // read.
                if (!string.IsNullOrEmpty(_platform))
                {
                    return _platform;
                }
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        _platform = "Android";
                        break;
                    case RuntimePlatform.IPhonePlayer:
                        _platform = "iPhone";
                        break;
                    // All three Windows Store player variants report the same name.
                    case RuntimePlatform.MetroPlayerARM:
                    case RuntimePlatform.MetroPlayerX64:
                    case RuntimePlatform.MetroPlayerX86:
                        _platform = "Win8";
                        break;
                    case RuntimePlatform.WP8Player:
                        _platform = "WP8";
                        break;
                    // Any other runtime, the editor included, reports "Other".
                    default:
                        _platform = "Other";
                        break;
                }
                return _platform;
            }
        }

        /// <summary>
        /// Gets the two-letter code defined in ISO 3166 for the country/region of the current.
        /// </summary>
        public static string TwoLetterISOCountryCode
        {
            get
            {
                // Takes the part after the hyphen, so it follows the system language, not the
                // device's region: English gives "US" wherever the device is.
                return LanguageDict[Application.systemLanguage].Split('-')[1];
            }
        }

        public static string Country
        {
            get
            {
                // A fixed string, not a detected value.
                return "U3D";
            }
        }

        public static string Currency
        {
            get
            {
                // Like Country, the same fixed string on every call.
                return "U3D";
            }
        }
        #endregion
    }
}
