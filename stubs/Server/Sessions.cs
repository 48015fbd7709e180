// Stand-in for the game's server (not available): challenges, the live-match look-up and six-round matches (category and mini-game offers, questions, turns, scoring, Elo, STATISTICS).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public partial class GameServer
    {
        class Rnd { public int Index, Cat; public List<Q> Qs; public Dictionary<int, Dictionary<int, string>> Ans = new Dictionary<int, Dictionary<int, string>>(); public HashSet<int> Played = new HashSet<int>(); public Dictionary<int, int> Pts = new Dictionary<int, int>(); }
        class Offer { public int Round; public List<int> Cats; public Dictionary<int, List<Q>> Qs; }
        class Game
        {
            public int Id, I, J, CR, NPT, Lrt;
            public string Status = "PendingAgreement", Filter;
            public double? Result; // I's score: 1 won, 0.5 draw, 0 lost
            public Dictionary<int, bool> Gave = new Dictionary<int, bool>();
            public Dictionary<int, int> Delta = new Dictionary<int, int>();
            public List<Rnd> Rounds = new List<Rnd>();
            public Dictionary<int, Offer> Offers = new Dictionary<int, Offer>();
            public int Other(int v) => v == I ? J : I;
            public bool Active => Status == "PendingAgreement" || Status == "Running";
            // The challenged player (J) picks the even rounds, the challenger (I) the odd ones.
            public int Picker(int r) => r % 2 == 0 ? J : I;
        }
        readonly Dictionary<int, Game> _games = new Dictionary<int, Game>();
        readonly List<int> _reportedQuestions = new List<int>();
        int _nextGameId = 1;
        const int QuestionsPerRound = 3, TimeoutSeconds = 14 * 24 * 3600;
        /// <summary>The mini games a round may be (MiniGameLibrary's keys), under ids below the categories' ids.</summary>
        static readonly Dictionary<int, string> MiniGames = new Dictionary<int, string> { { -1, "CatchBottles" }, { -2, "Balance" } };
        static string Name(int c) => c < 0 ? MiniGames[c] : Cats[c];
        static readonly string[] ClientStatus = { "Unknown", "Timeout", "Rejected", "WaitingForAgreement", "WaitingForOpponentsTurn", "UsersTurn", "UserGaveUp", "OpponentGaveUp", "Won", "Lost", "Draw" };

        void RegisterSessions()
        {
            _methods["challengeuser"] = r => Challenge(r, false);
            _methods["challengeuserwithfilter"] = r => Challenge(r, false);
            _methods["challengeanyuser"] = r => Challenge(r, true);
            _methods["challengeanyuserwithfilter"] = r => Challenge(r, true);
            _methods["getallsessions"] = r =>
            {
                Expire();
                var v = r.Caller; var emptied = int.TryParse(v.Get("PLAYERPREFS", "EmptiedSessionList"), out var e) ? e : int.MinValue;
                return Ok(new { Sessions = _games.Values.Where(g => (g.I == v.Id || g.J == v.Id) && (g.Active || g.Lrt > emptied)).Select(g => View(g, v)).ToList() });
            };
            _methods["getsessionupdate"] = r => { Expire(); var g = Mine(r); return g == null ? Err(-1, "Failed") : Ok(View(g, r.Caller)); };
            _methods["replychallengerequest"] = r =>
            {
                var g = Mine(r);
                if (g == null) return Err(-1, "Failed");
                if (g.Status == "PendingAgreement" && r.Caller.Id == g.J)
                {
                    g.Status = B(r.J, "Reply") ? "Running" : "Rejected";
                    g.NPT = g.J; g.Lrt = Now;
                }
                return Ok(View(g, r.Caller));
            };
            _methods["updatesession"] = r => { if (T(r.J, "GameSession") is JObject s) Merge(s, r.Caller); return Ok(new { }); };
            _methods["updatesessions"] = r => { foreach (var s in (T(r.J, "GameSessions") as JArray ?? new JArray()).OfType<JObject>()) Merge(s, r.Caller); return Ok(new { }); };
            _methods["forfeitmatch"] = r =>
            {
                var g = Mine(r);
                if (g == null || !g.Active) return Ok();
                g.Gave[r.Caller.Id] = true;
                if (g.Status == "Running") End(g, r.Caller.Id); else { g.Status = "Ended"; g.Lrt = Now; }
                return Ok();
            };
            _methods["reportError"] = r => { _reportedQuestions.Add(I(r.J, "QuestionId")); return Ok(); };
            _methods["StartInstantMatch"] = r =>
            {
                var op = Shuffle(Users.Values.Where(u => u != r.Caller && _logins.ContainsValue(u.Id) && !Busy(r.Caller, u.Id))).FirstOrDefault();
                return op == null ? Err(-1, "Failed") : Ok(new { OpponentId = op.Id });
            };
            _methods["getUsersInRadius"] = r =>
            {
                var me = r.Caller;
                var z = ZipParam(r, me);
                if (z == null) return Err(110, "InvalidZipcode");
                double radius = Dbl(r.J, "Radius");
                int max = I(r.J, "MaxPlayers") > 0 ? I(r.J, "MaxPlayers") : 200;
                var near = Placed(x => x.u != me).Select(x => (x.u, x.z, d: Km(z.Lat, z.Lon, x.z.Lat, x.z.Lon))).Where(x => x.d <= radius).OrderBy(x => x.d).Take(max);
                return Ok(new { MyLatitude = z.Lat, MyLongitude = z.Lon, Players = near.Select(x => UJ(x.u, new { Distance = x.d, x.u.LoginTime, Latitude = x.z.Lat, Longitude = x.z.Lon, Location = x.z.City })).ToList() });
            };
        }

        Game Mine(Req r) => _games.TryGetValue(I(r.J, "SessionId", -1), out var g) && (g.I == r.Caller.Id || g.J == r.Caller.Id) ? g : null;

        void Expire() { foreach (var g in _games.Values.Where(g => g.Active && Now - g.Lrt > TimeoutSeconds)) { g.Status = "TimedOut"; g.Lrt = Now; } }

        bool Busy(User me, int o) => _games.Values.Any(g => g.Active && (g.I == me.Id && g.J == o || g.J == me.Id && g.I == o));

        Reply Challenge(Req r, bool any)
        {
            var me = r.Caller;
            User op;
            if (any) op = Shuffle(Users.Values.Where(u => u != me && !Busy(me, u.Id))).FirstOrDefault();
            else
            {
                op = U(I(r.J, "OpponentId", -1));
                if (op != null && op != me && Busy(me, op.Id)) return Err(6000, "SessionAlreadyRunning");
            }
            if (op == null || op == me) return Err(6001, "OpponentNotFound");
            var g = new Game { Id = _nextGameId++, I = me.Id, J = op.Id, NPT = op.Id, Filter = S(r.J, "Filter"), Lrt = Now };
            _games[g.Id] = g;
            return Ok(new { Id = g.Id, g.Status, LastResponseTime = g.Lrt.ToString(), ChallengerId = g.I, OpponentId = g.J, NextPlayersTurn = g.NPT });
        }

        // ---- the match as seen by one player ----
        static int Points(Rnd rd, int uid) => rd.Cat < 0 ? rd.Pts.GetValueOrDefault(uid) : rd.Ans.TryGetValue(uid, out var a) ? rd.Qs.Sum(q => a.TryGetValue(q.Id, out var m) && (Mask(m) & ~q.Mask) == 0 ? Bits(Mask(m) & q.Mask) : 0) : 0;
        int Total(Game g, int uid) => g.Rounds.Sum(rd => Points(rd, uid));
        object QJ(Q q, int index) => new { q.Id, q.Text, AnswerA = q.A, AnswerB = q.B, AnswerC = q.C, AnswerD = q.D, AnswerMask = MaskString(q.Mask), Index = index, DataPath = q.Picture == null ? null : Url + "Pictures/" + q.Picture, Source = (string)null, Url = (string)null };
        static string MaskString(int m) => string.Join("|", "ABCD".Where((c, i) => (m >> i & 1) == 1));

        object View(Game g, User v)
        {
            int o = g.Other(v.Id);
            User ou = U(o), iu = U(g.I);
            var off = CurrentOffer(g, v.Id);
            object Answers(Rnd rd, int uid) => rd.Ans.TryGetValue(uid, out var a) ? a.Select(kv => new { QuestionId = kv.Key.ToString(), AnswerMask = kv.Value }).ToList() : null;
            return new
            {
                SessionId = g.Id, CurrentRound = g.CR, g.Status, IsMyTurn = g.Status == "Running" && g.NPT == v.Id,
                MyId = v.Id, MyName = v.Name, MyRank = RankOf(v), MyAvatarJson = Inventory(v),
                OpponentId = o, OpponentName = ou?.Name, OpponentRank = ou == null ? 0 : RankOf(ou), OpponentsAvatarJson = ou == null ? null : Inventory(ou),
                NextPlayersTurn = g.NPT, UserHasGivenUp = g.Gave.ContainsKey(v.Id), OpponentHasGivenUp = g.Gave.ContainsKey(o),
                InitiatedChallenge = v.Id == g.I, ChallengerName = iu?.Name, LastResponseTime = g.Lrt,
                MyDeltaElo = g.Delta.TryGetValue(v.Id, out var de) ? de : 0, NewMessagesCount = NewMsgs(v, o),
                BeerQuizRounds = g.Rounds.Select(rd => new
                {
                    rd.Index, Category = Name(rd.Cat), IsMiniGame = rd.Cat < 0, IsOver = rd.Played.Contains(v.Id) && rd.Played.Contains(o), MiniGameType = "",
                    UserHasPlayed = rd.Played.Contains(v.Id), OpponentHasPlayed = rd.Played.Contains(o),
                    UserPoints = Points(rd, v.Id), OpponentPoints = Points(rd, o),
                    UsersAnswers = Answers(rd, v.Id), OpponentsAnswers = Answers(rd, o),
                    Questions = rd.Qs.Select(QJ).ToList()
                }).ToList(),
                PotentialCategories = off?.Cats.Select(c => new { Name = Name(c), Type = c < 0 ? 1 : 0 }).ToList(),
                PotentialQuestions = off?.Cats.ToDictionary(Name, c => off.Qs[c].Select(QJ).ToList())
            };
        }

        /// <summary>The offer for the next round v picks (kept until v uses it), or null when v picks nothing more.</summary>
        Offer CurrentOffer(Game g, int v)
        {
            if (!g.Active) return null;
            int t = Enumerable.Range(g.CR, Math.Max(0, 6 - g.CR)).Where(r => g.Picker(r) == v && r >= g.Rounds.Count).DefaultIfEmpty(-1).First();
            if (t < 0) return null;
            if (g.Offers.TryGetValue(v, out var o) && o.Round == t) return o;
            var have = Bank.Select(q => q.Cat).Distinct().Where(Cats.ContainsKey).ToList();
            var owned = have.Where(c => c < 11 || U(v).Regions.Contains(c)).ToList();
            var wanted = (g.Filter ?? "").Split(',', ';', '|', ' ').Select(s => int.TryParse(s, out var id) ? id : Cats.FirstOrDefault(kv => Eq(kv.Value, s)).Key).Where(have.Contains);
            var used = new HashSet<int>(g.Rounds.SelectMany(rd => rd.Qs).Select(q => q.Id));
            // Categories whose questions this match has not used yet come first.
            IEnumerable<int> Fresh(IEnumerable<int> cs) => Shuffle(cs).OrderBy(c => g.Rounds.Count(rd => rd.Cat == c));
            // Two question categories and a mini game.
            var cats = Fresh(wanted).Concat(Fresh(owned)).Concat(Fresh(have)).Distinct().Take(2).Append(Shuffle(MiniGames.Keys)[0]).ToList();
            o = new Offer { Round = t, Cats = cats, Qs = cats.ToDictionary(c => c, c => Shuffle(Bank.Where(q => q.Cat == c)).OrderBy(q => used.Contains(q.Id)).Take(QuestionsPerRound).ToList()) };
            return g.Offers[v] = o;
        }

        /// <summary>updatesession(s): takes v's new round, v's answers and v's legal turn moves from the posted client session.</summary>
        void Merge(JObject p, User v)
        {
            if (!_games.TryGetValue(I(p, "Id", -1), out var g) || (g.I != v.Id && g.J != v.Id) || g.Status != "Running") return;
            int o = g.Other(v.Id);
            int pcr = I(p, "CurrentRound"), pnpt = I(p, "NextPlayersTurn");
            var ps = S(p, "Status");
            int pst = int.TryParse(ps, out var n) ? n : Array.FindIndex(ClientStatus, x => Eq(x, ps));
            bool changed = false, step = true;
            // Rounds and turn moves alternate, so a post that holds several moves (e.g. after an offline spell) is taken whole.
            while (step)
            {
                step = false;
                foreach (var rt in (T(p, "Rounds") as JArray ?? new JArray()).OfType<JObject>())
                {
                    int i = I(rt, "Index", -1);
                    if (i == g.Rounds.Count && i == g.CR && g.NPT == v.Id && g.Picker(i) == v.Id)
                    {
                        var cat = Cats.Concat(MiniGames).FirstOrDefault(kv => kv.Value == S(rt, "Category")).Key;
                        var ids = (T(rt, "Questions") as JArray ?? new JArray()).OfType<JObject>().Select(q => I(q, "Id")).ToList();
                        var qs = ids.Select(id => Bank.FirstOrDefault(q => q.Id == id && q.Cat == cat)).Where(q => q != null).ToList();
                        if (qs.Count == 0 && g.Offers.TryGetValue(v.Id, out var off) && off.Qs.TryGetValue(cat, out var oq)) qs = oq;
                        if (qs.Count == 0 && cat >= 0) continue;
                        g.Rounds.Add(new Rnd { Index = i, Cat = cat, Qs = qs });
                        g.Offers.Remove(v.Id);
                        step = true;
                    }
                    if (i < 0 || i >= g.Rounds.Count) continue;
                    var rd = g.Rounds[i];
                    if (B(rt, "UserHasPlayed") && rd.Played.Add(v.Id)) step = true;
                    // A mini game's points are v's to post until v's turn moves past the round.
                    if (rd.Cat < 0 && i == g.CR && g.NPT == v.Id && rd.Pts.GetValueOrDefault(v.Id, -1) != I(rt, "UsersPoints")) { rd.Pts[v.Id] = I(rt, "UsersPoints"); step = true; }
                    if (!(T(rt, "UsersAnswers") is JObject ua)) continue;
                    if (!rd.Ans.TryGetValue(v.Id, out var mine)) rd.Ans[v.Id] = mine = new Dictionary<int, string>();
                    foreach (var a in ua.Properties())
                        if (int.TryParse(a.Name, out var qid) && rd.Qs.Any(q => q.Id == qid) && !mine.ContainsKey(qid)) { mine[qid] = a.Value.Type == JTokenType.Null ? "" : a.Value.ToString(); step = true; }
                }
                while (g.Status == "Running" && g.NPT == v.Id && g.CR < g.Rounds.Count && g.Rounds[g.CR].Played.Contains(v.Id))
                {
                    if (g.CR == 5 && v.Id == g.J && pst >= 8 && pst <= 10) End(g, -1);
                    else if (pcr > g.CR && g.CR < 5 && g.Rounds[g.CR].Played.Contains(o)) g.CR++;
                    else if (pcr == g.CR && pnpt == o) g.NPT = o;
                    else break;
                    step = true;
                }
                changed |= step;
            }
            if (changed) g.Lrt = Now;
        }

        /// <summary>Ends a match (by score, or lost by forfeiter), applies Elo and writes both players' STATISTICS.</summary>
        void End(Game g, int forfeiter)
        {
            int pi = Total(g, g.I), pj = Total(g, g.J);
            double si = forfeiter >= 0 ? (forfeiter == g.I ? 0 : 1) : pi > pj ? 1 : pi < pj ? 0 : 0.5;
            User a = U(g.I), b = U(g.J);
            double ea = 1 / (1 + Math.Pow(10, (b.Elo - a.Elo) / 400.0));
            int da = (int)Math.Round(32 * (si - ea)), db = (int)Math.Round(32 * ((1 - si) - (1 - ea)));
            a.Elo += da; b.Elo += db;
            g.Delta[a.Id] = da; g.Delta[b.Id] = db;
            g.Result = si; g.Status = "Ended"; g.Lrt = Now;
            Stats(g, a, si); Stats(g, b, 1 - si);
        }

        void Stats(Game g, User u, double s)
        {
            const string G = "STATISTICS";
            u.Add(G, "TotalMatches", 1);
            u.Add(G, "Won", s == 1 ? 1 : 0); u.Add(G, "Lost", s == 0 ? 1 : 0); u.Add(G, "Drawn", s == 0.5 ? 1 : 0);
            bool perfect = g.Rounds.Count == 6;
            foreach (var rd in g.Rounds)
            {
                if (!rd.Played.Contains(u.Id)) { perfect = false; continue; }
                rd.Ans.TryGetValue(u.Id, out var a);
                foreach (var q in rd.Qs)
                {
                    bool right = a != null && a.TryGetValue(q.Id, out var m) && Mask(m) == q.Mask;
                    u.Add(G, rd.Cat + "_MaxCorrect", 1);
                    u.Add(G, rd.Cat + "_TotalCorrect", right ? 1 : 0);
                    perfect &= right;
                }
            }
            u.Add(G, "PerfectMatches", perfect ? 1 : 0);
        }
    }
}
