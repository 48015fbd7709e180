// Stand-in for the game's server (not available): ranks, mini-game scores and regional/map statistics, computed from players' Elo, places and STATISTICS.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public partial class GameServer
    {
        static readonly string[] StatKeys = { "TotalMatches", "Won", "Lost", "Drawn" };

        void RegisterRanking()
        {
            _methods["getworldrank"] = r => { var u = Who(r); return Ok(new { MaxRank = Users.Count, MyRank = RankOf(u) }); };
            _methods["getstaterank"] = r => Local(r, true, false);
            _methods["getrankbyzipcode"] = r => Local(r, false, false);
            _methods["getstaterankinglist"] = r => Local(r, true, true);
            _methods["getcityrankinglist"] = r => Local(r, false, true);
            _methods["getworldrankinglist"] = r => Ok(Ranked(Users.Values).Take(Count(r.J)).Select((u, i) => UJ(u, null, i + 1)).ToList());

            _methods["updateScore"] = r =>
            {
                var u = Who(r); var game = S(r.J, "Game") ?? "";
                u.Scores[game] = Math.Max(u.Scores.TryGetValue(game, out var s) ? s : int.MinValue, I(r.J, "Score"));
                var list = Highscores(game);
                return Ok(new { MaxRank = list.Count, MyRank = list.FindIndex(x => x.u == u) + 1 });
            };
            _methods["GetMiniGameHighscores"] = r =>
            {
                var game = S(r.J, "Game") ?? "";
                return Ok(Highscores(game).Take(10).Select((x, i) => new { Game = game, Score = x.s, x.u.Name, InventoryJson = Inventory(x.u), Rank = i + 1 }).ToList());
            };
            _methods["getUserScores"] = r => Ok(new { Scores = Who(r).Scores.Select(kv => new { Game = kv.Key, Score = kv.Value }).ToList() });

            _methods["GetRegionalStats"] = r =>
            {
                var t = T(r.J, "FederalState");
                var states = (t is JArray a ? a.Select(x => (string)x) : new[] { S(r.J, "FederalState") }).Where(s => !string.IsNullOrEmpty(s)).Select(Norm).ToList();
                var us = Placed(u => states.Count == 0 || states.Contains(Norm(u.z.State)));
                int n = Count(r.J, "Amount");
                var cities = us.GroupBy(x => x.z.City).ToList();
                Dictionary<string, int> Top(Func<IEnumerable<User>, int> f) => cities.Select(c => (c.Key, v: f(c.Select(x => x.u)))).OrderByDescending(c => c.v).Take(n).ToDictionary(c => c.Key, c => c.v);
                return Ok(new
                {
                    TopDistricts = Top(g => (int)g.Average(u => u.Elo)),
                    MostWon = Top(g => g.Sum(u => u.Int("STATISTICS", "Won"))),
                    MostLost = Top(g => g.Sum(u => u.Int("STATISTICS", "Lost"))),
                    MostDrawn = Top(g => g.Sum(u => u.Int("STATISTICS", "Drawn"))),
                    MostMatches = Top(g => g.Sum(u => u.Int("STATISTICS", "TotalMatches"))),
                    CategoryStats = CatTotals(us.Select(x => x.u)).ToDictionary(c => c.Key.ToString(), c => new { MaxCorrect = c.Value.max, TotalCorrect = c.Value.total }),
                    TopPlayers = cities.Select(c => Ranked(c.Select(x => x.u))[0]).OrderByDescending(u => u.Elo).Take(n).ToDictionary(u => ZipOf(u).City, u => UJ(u))
                });
            };
            _methods["getPvpStats"] = r =>
            {
                var me = Who(r);
                var done = _games.Values.Where(g => g.Result != null && (g.I == me.Id || g.J == me.Id)).ToList();
                return Ok(done.GroupBy(g => g.Other(me.Id)).Where(x => U(x.Key) != null).Select(x =>
                {
                    var mine = x.Select(g => g.I == me.Id ? g.Result.Value : 1 - g.Result.Value).ToList();
                    return UJ(U(x.Key), new { Won = mine.Count(s => s == 1), Lost = mine.Count(s => s == 0), Drawn = mine.Count(s => s == 0.5) });
                }).ToList());
            };
            _methods["GetRegionalMapStats"] = r =>
            {
                var st = Norm(S(r.J, "FederalState"));
                return Ok(MapStats(Who(r), Placed(u => string.IsNullOrEmpty(st) || Norm(u.z.State) == st), Count(r.J, "Amount")));
            };
            _methods["GetCountryMapStats"] = r =>
            {
                var c = S(r.J, "Country") ?? "";
                var codes = B(r.J, "IsGroup") && Groups.TryGetValue(c, out var g) ? g : Countries.Where(kv => Eq(kv.Key, c) || Norm(kv.Value) == Norm(c)).Select(kv => kv.Key).ToArray();
                return Ok(MapStats(Who(r), Placed(u => codes.Contains(u.z.Country)), 10));
            };
            _methods["GetWorldMapStats"] = r => Ok(MapStats(Who(r), Placed(u => true), 10));
            _methods["GetStatsInVicinity"] = r =>
            {
                var me = Who(r);
                var z = ZipParam(r, me, S(r.J, "Country"));
                if (z == null) return Err(110, "InvalidZipcode");
                var f = T(r.J, "Filter") as JObject;
                return Ok(MapStats(me, Placed(u => Km(z.Lat, z.Lon, u.z.Lat, u.z.Lon) <= 100 && (f == null || u.u.Get(S(f, "Group"), S(f, "Key")) == S(f, "Value"))), 10));
            };
        }

        static int Count(JObject j, string k = "Count") { var n = I(j, k); return n > 0 ? n : 10; }

        List<(User u, Zip z)> Placed(Func<(User u, Zip z), bool> where) => Users.Values.Select(u => (u, z: ZipOf(u))).Where(x => x.z != null).Where(where).ToList();

        List<(User u, int s)> Highscores(string game) => Users.Values.Where(u => u.Scores.ContainsKey(game)).Select(u => (u, s: u.Scores[game])).OrderByDescending(x => x.s).ThenBy(x => x.u.Id).ToList();

        /// <summary>getstaterank / getrankbyzipcode and their ranking lists: players of the same state or city as the zipcode.</summary>
        Reply Local(Req r, bool state, bool list)
        {
            var me = Who(r);
            var z = ZipParam(r, me);
            if (z == null) return Err(110, "InvalidZipcode");
            var us = Ranked(Placed(x => x.z.Country == z.Country && (state ? x.z.State == z.State : x.z.City == z.City)).Select(x => x.u));
            var d = new JObject { ["MaxRank"] = us.Count, ["MyRank"] = us.IndexOf(me) + 1, [state ? "FederalState" : "City"] = state ? z.State : z.City };
            if (list) d["Users"] = new JArray(us.Take(Count(r.J)).Select((u, i) => UJ(u, null, i + 1)));
            return Ok(d);
        }

        Dictionary<int, (int max, int total)> CatTotals(IEnumerable<User> us) =>
            Cats.Keys.Select(c => (c, max: us.Sum(u => u.Int("STATISTICS", c + "_MaxCorrect")), total: us.Sum(u => u.Int("STATISTICS", c + "_TotalCorrect"))))
                .Where(x => x.max > 0).ToDictionary(x => x.c, x => (x.max, x.total));

        object MapStats(User me, List<(User u, Zip z)> us, int n)
        {
            var mz = ZipOf(me);
            JObject Player(User u, Zip z) => UJ(u, new { Latitude = z?.Lat ?? 0, Longitude = z?.Lon ?? 0, District = z?.City });
            var cities = us.GroupBy(x => x.z.City).Select(g => new
            {
                City = g.Key, g.First().z,
                Users = g.Select(x => x.u).ToList(),
                Elo = (int)g.Average(x => x.u.Elo),
                St = StatKeys.Select(k => g.Sum(x => x.u.Int("STATISTICS", k))).ToArray()
            }).ToList();
            var best = cities.OrderByDescending(c => c.Elo).Select((c, i) => new { c.City, c.Elo, Won = c.St[1], Lost = c.St[2], Drawn = c.St[3], Total = c.St[0], Rank = i + 1, Latitude = c.z.Lat, Longitude = c.z.Lon }).ToList();
            return new
            {
                BestPlayers = new { BestPlayers = Ranked(us.Select(x => x.u)).Take(n).Select(u => Player(u, ZipOf(u))).ToList(), MyInfo = Player(me, mz) },
                MostMatches = cities.OrderByDescending(c => c.St[0]).ToDictionary(c => c.City, c => new { Total = c.St[0], Won = c.St[1], Lost = c.St[2], Drawn = c.St[3], Latitude = c.z.Lat, Longitude = c.z.Lon }),
                CategoryStats = CatTotals(us.Select(x => x.u)).ToDictionary(c => c.Key.ToString(), c => cities.Select(city => new { city.City, city.z, t = CatTotals(city.Users) })
                    .Where(x => x.t.ContainsKey(c.Key)).OrderByDescending(x => (double)x.t[c.Key].total / x.t[c.Key].max)
                    .Select(x => new { MaxCorrect = x.t[c.Key].max, TotalCorrect = x.t[c.Key].total, Location = x.City, Longitude = x.z.Lon, Latitude = x.z.Lat }).ToList()),
                BestCities = new { TopCities = best.Take(n).ToList(), MyCity = best.FirstOrDefault(c => c.City == mz?.City) }
            };
        }
    }
}
