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
        static readonly HttpClient _http = new HttpClient(new HttpClientHandler { UseProxy = false, AutomaticDecompression = DecompressionMethods.All }) { Timeout = TimeSpan.FromSeconds(60) };
        volatile bool _done;
        byte[] _bytes = new byte[0];
        string _error;
        Texture2D _texture;
        public string url { get; }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                req.Content = new ByteArrayContent(postData);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (var h in headers)
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
            Task.Run(() => Send(req));
        }

        async Task Send(HttpRequestMessage req)
        {
            try
            {
                using var resp = await _http.SendAsync(req);
                _bytes = await resp.Content.ReadAsByteArrayAsync();
                foreach (var h in resp.Headers.Concat(resp.Content.Headers)) responseHeaders[h.Key] = string.Join(",", h.Value);
                responseHeaders["STATUS"] = $"HTTP/1.1 {(int)resp.StatusCode} {resp.ReasonPhrase}";
                if (!resp.IsSuccessStatusCode) _error = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
            }
            catch (Exception e) { _error = e.InnerException?.Message ?? e.Message; }
            finally { _done = true; }
        }

        public bool isDone => _done;
        public float progress => _done ? 1f : 0f;
        public float uploadProgress => _done ? 1f : 0f;
        public int bytesDownloaded => _done ? _bytes.Length : 0;
        public string error => _done ? _error : null;
        public byte[] bytes => _done ? _bytes : new byte[0];
        public string text => _done ? new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true).ReadToEnd() : "";
        public Texture2D texture
        {
            get
            {
                if (_texture == null) { _texture = new Texture2D(2, 2); _texture.LoadImage(bytes); }
                return _texture;
            }
        }
        public AudioClip GetAudioClip(bool threeD = false) => new AudioClip { name = url };
        public override bool keepWaiting => !_done;
        public void Dispose() { }
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        public static string EscapeURL(string s, Encoding e) => WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);
        public static string UnEscapeURL(string s, Encoding e) => WebUtility.UrlDecode(s);
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
        public void AddField(string fieldName, string value) => _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, string value, Encoding e) => AddField(fieldName, value);
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) => AddField(fieldName, Convert.ToBase64String(contents));
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value))));
    }
}
