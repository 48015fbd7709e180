// Stand-in for the game's server (not available): accounts, key-value store, notifications and promo codes.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public partial class GameServer
    {
        int _nextUserId = 1;

        void RegisterAccounts()
        {
            _methods["register"] = Register;
            _methods["login"] = Login;
            _methods["UpgradeAccount"] = r => { var u = U(I(r.J, "UserId", -1)); if (u == null) return Err(100, "PlayerNotFound"); u.Premium = true; return Ok(UJ(u)); };
            _methods["GetUserData"] = r => { var u = U(I(r.J, "UserId", -1)); return u == null ? Err(100, "PlayerNotFound") : Ok(UJ(u)); };
            _methods["ChangePassword"] = r =>
            {
                var u = r.Caller;
                if (u.FbId != null || u.Password != S(r.J, "OldPassword")) return Err(100, "PlayerNotFound");
                if (string.IsNullOrEmpty(S(r.J, "NewPassword"))) return Err(-1, "Failed");
                u.Password = S(r.J, "NewPassword");
                return Ok();
            };
            _methods["ChangeZipcode"] = r =>
            {
                var country = S(r.J, "Country") ?? r.Caller.Country;
                var z = FindZip(country, S(r.J, "Zipcode"));
                if (z == null) return Err(110, "InvalidZipcode");
                r.Caller.Country = z.Country; r.Caller.Zipcode = S(r.J, "Zipcode").Trim();
                return Ok(new { r.Caller.Zipcode, r.Caller.Country });
            };
            _methods["SendNewPaswdLink"] = r => Users.Values.Any(u => Eq(u.Email, S(r.J, "Email"))) ? Ok() : Err(100, "PlayerNotFound");

            _methods["addkeyvalue"] = r => { var g = S(r.J, "Group"); var k = S(r.J, "Key"); return Ok(new { Group = g, Key = k, Value = r.Caller.Add(g, k, I(r.J, "Value")).ToString() }); };
            _methods["GetKeyValue"] = r => { var g = S(r.J, "Group"); var k = S(r.J, "Key"); return Ok(new { Group = g, Key = k, Value = r.Caller.Get(g, k) }); };
            _methods["SetKeyValue"] = r =>
            {
                var g = S(r.J, "Group"); var k = S(r.J, "Key"); var v = S(r.J, "Value");
                if (k == null) return Err(-1, "Failed");
                if (B(r.J, "Override") || r.Caller.Get(g, k) == null) r.Caller.Group(g)[k] = v;
                return Ok(new { Group = g, Key = k, Value = r.Caller.Get(g, k) });
            };
            _methods["getallkeyvalues"] = r => Ok(new { Pairs = r.Caller.Group(S(r.J, "Group")) });
            _methods["getallkeyvaluesofuser"] = r => { var u = U(I(r.J, "UserId", -1)); return u == null ? Err(100, "PlayerNotFound") : Ok(new { Pairs = u.Group(S(r.J, "Group")) }); };

            _methods["RegisterForNotification"] = r => { if (!string.IsNullOrEmpty(S(r.J, "DeviceId"))) r.Caller.Devices.Add(S(r.J, "Os") + ":" + S(r.J, "DeviceId")); return Ok(); };
            // Names the device, so it needs no session: the client unregisters after its logout.
            _methods["UnregisterForNotification"] = r => { foreach (var u in Users.Values) u.Devices.Remove(S(r.J, "Os") + ":" + S(r.J, "DeviceId")); return Ok(); };

            _methods["UsePromoCode"] = r =>
            {
                var u = U(I(r.J, "ReceiverId", -1)) ?? r.Caller;
                var code = (S(r.J, "Code") ?? "").Trim();
                if (!Promos.TryGetValue(code, out var ids)) return Ok(new { PromoCodeResponse = -1, UnlockedProductIds = new string[0] });
                if (!u.Promos.Add(code)) return Ok(new { PromoCodeResponse = 1, UnlockedProductIds = new string[0] });
                foreach (var id in ids) u.Group("IAP")[id] = "1";
                return Ok(new { PromoCodeResponse = 0, UnlockedProductIds = ids });
            };
        }

        bool VersionOk(string v) => Version.TryParse(v, out var cv) && cv >= Version.Parse(MinClientVersion);

        User FindIdent(string ident, bool fb) => string.IsNullOrEmpty(ident) ? null : Users.Values.FirstOrDefault(u => fb ? u.FbId == ident : Eq(u.Email, ident) || Eq(u.Name, ident));

        Reply Register(Req r)
        {
            bool fb = I(r.J, "AuthMethod") == 1;
            string name = S(r.J, "PlayerName")?.Trim(), pwd = S(r.J, "Password") ?? r.Password ?? "";
            string ident = fb ? S(r.J, "Id") ?? r.PlayerId : S(r.J, "Email") ?? r.PlayerId;
            if (!VersionOk(S(r.J, "ClientVersion"))) return Err(112, "NewerVersionRequired");
            if (fb && string.IsNullOrWhiteSpace(ident) || string.IsNullOrWhiteSpace(name) || !fb && pwd == "") return Err(-1, "Failed");
            var known = FindIdent(ident, fb);
            // A repeated identical request (client retry after a timeout) logs in instead of failing.
            if (known != null) return known.Name == name && (fb || known.Password == pwd) ? LoginReply(known) : Err(102, "PlayerAlreadyRegistered");
            if (Users.Values.Any(u => Eq(u.Name, name))) return Err(101, "NameAlreadyTaken");
            var z = FindZip(S(r.J, "Country"), S(r.J, "Zipcode"));
            if (z == null) return Err(110, "InvalidZipcode");
            var nu = new User { Id = _nextUserId++, Name = name, Password = fb ? null : pwd, Country = z.Country, Zipcode = S(r.J, "Zipcode").Trim(), Language = S(r.J, "DeviceLanguage") };
            if (fb) nu.FbId = ident; else if (!string.IsNullOrWhiteSpace(ident)) nu.Email = ident;
            Users[nu.Id] = nu;
            return LoginReply(nu);
        }

        Reply Login(Req r)
        {
            bool fb = I(r.J, "AuthMethod") == 1;
            if (!VersionOk(S(r.J, "ClientVersion"))) return Err(112, "NewerVersionRequired");
            var u = FindIdent(S(r.J, "PlayerId") ?? r.PlayerId, fb);
            if (u == null || !fb && u.Password != (S(r.J, "Password") ?? r.Password)) return Err(100, "PlayerNotFound");
            return LoginReply(u);
        }

        Reply LoginReply(User u)
        {
            var sid = Guid.NewGuid().ToString("N");
            _logins[sid] = u.Id;
            u.LoginTime = Now;
            return Ok(new { Email = u.Ident, SessionId = sid, u.Name, Password = (string)null, UserId = u.Id, u.Zipcode, u.Country, Rank = RankOf(u), HasPremiumAccount = u.Premium, u.Elo });
        }
    }
}
