// Stand-in for the game's server (not available): HTTP transport, request parsing, reply envelope, shared state and data files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public partial class GameServer : IDisposable
    {
        public int Port { get; private set; }
        /// <summary>The webservice address the client uses.</summary>
        public string Url => $"http://127.0.0.1:{Port}/ws/";
        /// <summary>The map-tile address; any file name below it is served as a blank file.</summary>
        public string MapUrl => $"http://127.0.0.1:{Port}/ws/Maps/";
        byte[] _picture; // blank.png, served as every question picture (below Url + "Pictures/")
        public string MinClientVersion = "1.0";
        /// <summary>Answers this many next requests with an empty body, unhandled (as a failing server does).</summary>
        public int EmptyReplies;
        /// <summary>Answers these methods with a "Failed" error carrying no data (as a failing server does).</summary>
        public readonly HashSet<string> Failing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Ends every login session, as the server's session timeout does.</summary>
        public void EndSessions() { lock (_lock) _logins.Clear(); }
        /// <summary>The requests received so far (last 10000), each as "method jsonstring".</summary>
        public string[] Calls { get { lock (_lock) return _calls.ToArray(); } }
        readonly List<string> _calls = new List<string>();

        readonly HttpListener _listener = new HttpListener();
        readonly object _lock = new object();
        readonly Dictionary<string, Func<Req, Reply>> _methods = new Dictionary<string, Func<Req, Reply>>(StringComparer.OrdinalIgnoreCase);
        readonly Random _rnd = new Random();
        Thread _thread;

        public GameServer(int port = 0, string promoFile = null)
        {
            if (port == 0) { var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); port = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop(); }
            Port = port;
            var dir = Path.GetDirectoryName(typeof(GameServer).Assembly.Location);
            LoadData(dir, promoFile ?? Path.Combine(dir, "promocodes.json"));
            RegisterAccounts(); RegisterSocial(); RegisterRanking(); RegisterSessions(); RegisterShop();
            _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = _listener.GetContext(); } catch { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
                }
            }) { IsBackground = true, Name = "GameServer" };
            _thread.Start();
        }

        public void Dispose()
        {
            try { _listener.Stop(); _listener.Close(); } catch { }
        }

        class Req { public string Method, Json, SessionId, PlayerId, Password; public JObject J; public User Caller; }
        class Reply { public int Code; public string Status; public object Data; }
        static Reply Ok(object data = null) => new Reply { Code = 0, Status = "OK", Data = data };
        static Reply Err(int code, string status, object data = null) => new Reply { Code = code, Status = status, Data = data };
        static readonly string[] Open = { "login", "register", "SendNewPaswdLink", "UnregisterForNotification" };

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                var rq = ctx.Request;
                byte[] body;
                if (rq.RawUrl.IndexOf("/Maps/", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    body = new byte[0];
                    ctx.Response.ContentType = "application/octet-stream";
                }
                else if (rq.RawUrl.IndexOf("/Pictures/", StringComparison.OrdinalIgnoreCase) >= 0) body = _picture;
                else if (EmptyReply()) body = new byte[0];
                else
                {
                    var f = rq.HttpMethod == "POST" ? ParseForm(rq) : ParseQuery(rq.RawUrl);
                    var r = new Req { Method = f.GetValueOrDefault("method") ?? "", Json = f.GetValueOrDefault("jsonstring") ?? "", SessionId = f.GetValueOrDefault("SessionId"), PlayerId = f.GetValueOrDefault("PlayerId"), Password = f.GetValueOrDefault("Password") };
                    Reply rep;
                    lock (_lock) rep = Handle(r);
                    var env = new JObject { ["code"] = rep.Code, ["servertime"] = Now, ["status"] = rep.Status, ["data"] = rep.Data == null ? JValue.CreateNull() : JToken.FromObject(rep.Data) };
                    body = Encoding.UTF8.GetBytes(env.ToString(Formatting.None));
                    ctx.Response.ContentType = "application/json; charset=utf-8";
                }
                ctx.Response.StatusCode = 200;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); try { ctx.Response.Abort(); } catch { } }
        }

        bool EmptyReply() { lock (_lock) return EmptyReplies > 0 && EmptyReplies-- > 0; }

        Reply Handle(Req r)
        {
            _calls.Add(r.Method + " " + r.Json);
            if (_calls.Count > 10000) _calls.RemoveRange(0, 5000);
            try { r.J = string.IsNullOrWhiteSpace(r.Json) ? new JObject() : JToken.Parse(r.Json) as JObject ?? new JObject(); }
            catch (JsonException) { r.J = new JObject(); }
            if (!_methods.TryGetValue(r.Method, out var h)) return Err(-1, "Failed");
            if (!Open.Contains(r.Method, StringComparer.OrdinalIgnoreCase))
            {
                if (r.SessionId == null || !_logins.TryGetValue(r.SessionId, out var uid) || !Users.TryGetValue(uid, out var u)
                    || (r.PlayerId != null && !string.Equals(r.PlayerId, u.Ident, StringComparison.OrdinalIgnoreCase)))
                    return Err(3, "PlayerNotLoggedInOrTimeout");
                r.Caller = u;
            }
            if (Failing.Contains(r.Method)) return Err(-1, "Failed");
            try { return h(r); }
            catch (Exception e) { Console.Error.WriteLine($"GameServer {r.Method}: {e}"); return Err(-1, "Failed"); }
        }

        static Dictionary<string, string> ParseQuery(string rawUrl)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int q = rawUrl.IndexOf('?');
            if (q < 0) return d;
            var s = rawUrl.Substring(q + 1);
            // jsonstring comes last and may hold unescaped '&', '=' and '+': take the rest of the line raw.
            int j = s.StartsWith("jsonstring=") ? 0 : s.IndexOf("&jsonstring=");
            if (j >= 0) { d["jsonstring"] = Unescape(s.Substring(s.IndexOf('=', j) + 1)); s = s.Substring(0, j); }
            foreach (var p in s.Split('&'))
            {
                int e = p.IndexOf('=');
                if (e > 0) d[p.Substring(0, e)] = Unescape(p.Substring(e + 1));
            }
            return d;
        }

        static string Unescape(string s) { try { return Uri.UnescapeDataString(s); } catch { return s; } }

        static Dictionary<string, string> ParseForm(HttpListenerRequest rq)
        {
            string body;
            using (var sr = new StreamReader(rq.InputStream, Encoding.UTF8)) body = sr.ReadToEnd();
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var ct = rq.ContentType ?? "";
            int b = ct.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (b >= 0)
            {
                var boundary = "--" + ct.Substring(b + 9).Trim('"', ' ');
                foreach (var part in body.Split(boundary))
                {
                    int h = part.IndexOf("\r\n\r\n");
                    int n = part.IndexOf("name=\"");
                    if (h < 0 || n < 0 || n > h) continue;
                    var name = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
                    var val = part.Substring(h + 4);
                    d[name] = val.EndsWith("\r\n") ? val.Substring(0, val.Length - 2) : val;
                }
                return d;
            }
            foreach (var p in body.Split('&'))
            {
                int e = p.IndexOf('=');
                if (e > 0) d[Unescape(p.Substring(0, e).Replace('+', ' '))] = Unescape(p.Substring(e + 1).Replace('+', ' '));
            }
            return d;
        }

        // ---- shared state ----
        class User
        {
            public int Id, Elo = 1000, LoginTime;
            public string Name, Email, FbId, Password, Country, Zipcode, Language;
            public bool Premium;
            public HashSet<int> Friends = new HashSet<int>(), Regions = new HashSet<int>();
            public HashSet<string> Devices = new HashSet<string>(), Promos = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, int> Scores = new Dictionary<string, int>();
            public Dictionary<string, Dictionary<string, string>> Kv = new Dictionary<string, Dictionary<string, string>>();
            public string Ident => FbId ?? Email ?? Name;
            public Dictionary<string, string> Group(string g) => Kv.TryGetValue(g ?? "", out var d) ? d : Kv[g ?? ""] = new Dictionary<string, string>();
            public string Get(string g, string k) => Kv.TryGetValue(g ?? "", out var d) && d.TryGetValue(k ?? "", out var v) ? v : null;
            public int Int(string g, string k) => int.TryParse(Get(g, k), out var v) ? v : 0;
            public int Add(string g, string k, int n) { var v = Int(g, k) + n; Group(g)[k ?? ""] = v.ToString(CultureInfo.InvariantCulture); return v; }
        }
        class Zip { public string Country, Code, City, State; public double Lat, Lon; }
        class Q { public int Id, Cat, Mask; public string Text, A, B, C, D, Picture; }

        readonly Dictionary<int, User> Users = new Dictionary<int, User>();
        readonly Dictionary<string, int> _logins = new Dictionary<string, int>();
        List<Zip> Zips; List<Q> Bank;
        Dictionary<string, string> Countries; Dictionary<string, string[]> Groups;
        Dictionary<string, string[]> Promos;
        static readonly Dictionary<int, string> Cats = new Dictionary<int, string>
        {
            {1,"Geschichte"},{2,"Oktoberfest"},{3,"Statistik"},{4,"Gesundheit"},{5,"Kurioses"},{6,"Brauwesen"},{7,"Kultur"},{8,"Allgemeines"},
            {11,"Biersorten"},{12,"Biermarken"},{13,"International"},{14,"Deutschland"},{15,"Brauereien"},{16,"Bayern"},{17,"BadenWuerttemberg"},
            {18,"Niedersachsen"},{19,"Bremen"},{20,"Sachsen"},{21,"Berlin"},{22,"USA"},{23,"Canada"},{24,"England"},{25,"Wales"},{26,"Scotland"},
            {27,"Ireland"},{28,"Australia"},{29,"NewZealand"},{30,"TelriRio"}
        };

        void LoadData(string dir, string promoFile)
        {
            var geo = JObject.Parse(File.ReadAllText(Path.Combine(dir, "zipcodes.json")));
            Countries = geo["Countries"].ToObject<Dictionary<string, string>>();
            Groups = new Dictionary<string, string[]>(geo["Groups"].ToObject<Dictionary<string, string[]>>(), StringComparer.OrdinalIgnoreCase);
            Zips = geo["Zipcodes"].Select(z => new Zip { Country = (string)z[0], Code = Norm((string)z[1]), City = (string)z[2], State = (string)z[3], Lat = (double)z[4], Lon = (double)z[5] }).ToList();
            Bank = JArray.Parse(File.ReadAllText(Path.Combine(dir, "questions.json"))).Select(q => new Q
            { Id = (int)q[0], Cat = (int)q[1], Text = (string)q[2], A = (string)q[3], B = (string)q[4], C = (string)q[5], D = (string)q[6], Mask = Mask((string)q[7]), Picture = (string)q.ElementAtOrDefault(8) }).ToList();
            _picture = File.ReadAllBytes(Path.Combine(dir, "blank.png"));
            Promos = new Dictionary<string, string[]>(JObject.Parse(File.ReadAllText(promoFile)).ToObject<Dictionary<string, string[]>>(), StringComparer.OrdinalIgnoreCase);
        }

        // ---- helpers ----
        static int Now => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        static JToken T(JObject j, string k) => j?.GetValue(k, StringComparison.OrdinalIgnoreCase);
        static string S(JObject j, string k)
        {
            var t = T(j, k);
            return t == null || t.Type == JTokenType.Null ? null : t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
        }
        static int I(JObject j, string k, int d = 0)
        {
            var s = S(j, k);
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v
                : double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? (int)f : d;
        }
        static double Dbl(JObject j, string k) => double.TryParse(S(j, k), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0;
        static bool B(JObject j, string k) { var t = T(j, k); return t != null && (t.Type == JTokenType.Boolean ? (bool)t : string.Equals(S(j, k), "true", StringComparison.OrdinalIgnoreCase) || S(j, k) == "1"); }
        static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        /// <summary>Lower-case letters and digits only, umlauts spelled out: "Baden-Württemberg" = "badenwuerttemberg".</summary>
        static string Norm(string s) => s == null ? null : new string(s.ToLowerInvariant().Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue").Replace("ß", "ss").Where(char.IsLetterOrDigit).ToArray());
        /// <summary>"A|C" (separators ; | , accepted) to bits A=1, B=2, C=4, D=8.</summary>
        static int Mask(string s) => (s ?? "").Split(';', '|', ',').Select(p => p.Trim().ToUpperInvariant()).Sum(p => p == "A" ? 1 : p == "B" ? 2 : p == "C" ? 4 : p == "D" ? 8 : 0);
        static int Bits(int m) => (m & 1) + (m >> 1 & 1) + (m >> 2 & 1) + (m >> 3 & 1);

        User U(int id) => Users.TryGetValue(id, out var u) ? u : null;
        User Who(Req r, string key = "UserId") => U(I(r.J, key, -1)) ?? r.Caller;
        Zip FindZip(string country, string code)
        {
            var c = Norm(code);
            return string.IsNullOrEmpty(c) ? null : Zips.FirstOrDefault(z => z.Code == c && (string.IsNullOrEmpty(country) || Eq(z.Country, country)));
        }
        /// <summary>The request's Zipcode (in the given country, else any), or the player's own when none is sent.</summary>
        Zip ZipParam(Req r, User me, string country = null)
        {
            var code = S(r.J, "Zipcode");
            return string.IsNullOrWhiteSpace(code) ? ZipOf(me) : FindZip(country ?? me.Country, code) ?? FindZip(null, code);
        }
        Zip ZipOf(User u) => FindZip(u.Country, u.Zipcode) ?? FindZip(null, u.Zipcode);
        List<User> Ranked(IEnumerable<User> us) => us.OrderByDescending(u => u.Elo).ThenBy(u => u.Id).ToList();
        int RankOf(User u) => Ranked(Users.Values).IndexOf(u) + 1;
        string Inventory(User u) => u.Get("USER_DATA", "Current_Inventory");
        /// <summary>The client's User object, plus any extra fields.</summary>
        JObject UJ(User u, object extra = null, int rank = 0)
        {
            var j = new JObject { ["Name"] = u.Name, ["UserId"] = u.Id, ["InventoryJson"] = Inventory(u), ["Rank"] = rank > 0 ? rank : RankOf(u), ["HasPremiumAccount"] = u.Premium, ["Elo"] = u.Elo };
            if (extra != null) j.Merge(JObject.FromObject(extra));
            return j;
        }
        static double Km(double la1, double lo1, double la2, double lo2)
        {
            double r = Math.PI / 180, a = Math.Pow(Math.Sin((la2 - la1) * r / 2), 2) + Math.Cos(la1 * r) * Math.Cos(la2 * r) * Math.Pow(Math.Sin((lo2 - lo1) * r / 2), 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
        List<T2> Shuffle<T2>(IEnumerable<T2> xs) => xs.OrderBy(_ => _rnd.Next()).ToList();
    }
}
