// Stand-in for the Unity engine (not Unity's code): WWW, real HTTP through HttpClient (through the
// http_proxy setting as it is when the request is made), and WWWForm. Each request is logged, and
// its failure when it ends. A coroutine that yields a WWW resumes when the download is done; the
// frame waits for it, at most Timeout.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public sealed class WWW : IDisposable
    {
        static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(12);
        readonly Task task;
        byte[] body;
        string failure;
        bool reported;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Debug.Log(form == null ? "WWW GET " + url : "WWW POST " + url + " " + string.Join("&", form.fields.Select(f => f.Key + "=" + f.Value)));
            task = Fetch(url, form);
        }

        static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
            lock (clients)
            {
                HttpClient client;
                if (!clients.TryGetValue(proxy, out client))
                {
                    var handler = new HttpClientHandler { UseProxy = proxy != "", Proxy = proxy != "" ? new WebProxy(proxy) : null };
                    clients[proxy] = client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
                }
                return client;
            }
        }

        async Task Fetch(string url, WWWForm form)
        {
            HttpClient client = Client();
            try
            {
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(url)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                body = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                failure = e.InnerException?.Message ?? e.Message;
            }
        }

        public string url { get; private set; }

        internal bool isDone { get { return task.IsCompleted; } }

        internal void Await()
        {
            task.Wait(Timeout);
            if (task.IsCompleted && failure != null && !reported) Debug.Log("WWW failed " + url + ": " + failure);
            reported = task.IsCompleted;
        }

        public string error { get { return isDone ? failure : null; } }

        internal byte[] bytes { get { return isDone ? body ?? new byte[0] : new byte[0]; } }

        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        // The image's size is read from its PNG header; the stand-in draws nothing.
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                int w = png ? b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19] : 8;
                int h = png ? b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] : 8;
                return new Texture2D(w, h) { name = url };
            }
        }

        public void Dispose() { }
    }
}
