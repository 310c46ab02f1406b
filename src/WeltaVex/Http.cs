using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WeltaVex.Advertising;

namespace WeltaVex
{
    /// <summary>
    /// Called on the main thread when a download ends; error is null on success. The callers pass
    /// no state, so state is null.
    /// </summary>
    public delegate void DownloadCompleted(Exception error, WWW www, object state);

    /// <summary>
    /// HTTP requests over WWW. The wait runs as a coroutine on AdHub.Current, so the callback runs
    /// on the main thread.
    /// </summary>
    public static class Http
    {
        public static bool IsAbsoluteUri(string uri)
        {
            Uri result;
            // On Unix a path such as "/x" parses as an absolute file URI, so it is ruled out here.
            return !uri.StartsWith("/") && Uri.TryCreate(uri, UriKind.Absolute, out result);
        }

        public static void DownloadAsync(Uri uri, DownloadCompleted completed)
        {
            AdHub.Current.StartCoroutine(Wait(new WWW(uri.AbsoluteUri), completed));
        }

        /// <summary>
        /// Posts the form fields.
        /// </summary>
        public static void DownloadAsync(Uri uri, Dictionary<string, string> form, DownloadCompleted completed)
        {
            var data = new WWWForm();
            foreach (var pair in form)
            {
                data.AddField(pair.Key, pair.Value ?? string.Empty);
            }
            AdHub.Current.StartCoroutine(Wait(new WWW(uri.AbsoluteUri, data), completed));
        }

        private static IEnumerator Wait(WWW www, DownloadCompleted completed)
        {
            yield return www;
            if (completed == null)
            {
                yield break;
            }
            var error = string.IsNullOrEmpty(www.error) ? null : new Exception(www.error);
            completed(error, www, null);
        }
    }
}
