// Stands in for the Unity engine: WWW and WWWForm over real HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient _http = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };
        volatile bool _done;
        byte[] _bytes = new byte[0];
        string _error;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            var req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (form != null)
            {
                req.Content = new ByteArrayContent(form.Data);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            Task.Run(() => Send(req));
        }

        async Task Send(HttpRequestMessage req)
        {
            try
            {
                using var resp = await _http.SendAsync(req);
                _bytes = await resp.Content.ReadAsByteArrayAsync();
                if (!resp.IsSuccessStatusCode) _error = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
            }
            catch (Exception e) { _error = e.InnerException?.Message ?? e.Message; }
            finally { _done = true; }
        }

        public bool isDone => _done;
        /// <summary>
        /// Only 0 or 1 here, with no partial progress as in Unity.
        /// </summary>
        public float progress => _done ? 1f : 0f;
        public string error => _done ? _error : null;
        public byte[] bytes => _done ? _bytes : new byte[0];
        public string text => _done ? new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true).ReadToEnd() : "";
        public override bool keepWaiting => !_done;
        /// <summary>
        /// Does nothing, unlike Unity, where Dispose aborts a pending request.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<string> _fields = new List<string>();
        public void AddField(string fieldName, string value) => _fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value ?? ""));
        internal byte[] Data => Encoding.UTF8.GetBytes(string.Join("&", _fields));
    }
}
