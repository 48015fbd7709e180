// Stand-in for the game's server (not available): regional packs and gifts for friends.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public partial class GameServer
    {
        class Gift { public int SenderId, ReceiverId; public string From, To, Product; public bool Received; }
        readonly List<Gift> _gifts = new List<Gift>();

        void RegisterShop()
        {
            _methods["BuyRegionalPack"] = r =>
            {
                var u = Who(r); var c = I(r.J, "Region", -1);
                if (!Cats.ContainsKey(c)) return Err(-1, "Failed");
                u.Regions.Add(c);
                return Ok();
            };
            _methods["BuyRegionalBundlePack"] = r =>
            {
                var u = Who(r);
                var ids = (T(r.J, "Identifiers") as JArray ?? new JArray()).Select(t => (int)t).Where(Cats.ContainsKey).ToList();
                if (ids.Count == 0) return Err(-1, "Failed");
                u.Regions.UnionWith(ids);
                return Ok();
            };
            _methods["BuyGiftForFriend"] = r =>
            {
                var to = U(I(r.J, "RecipientId", -1)); var from = U(I(r.J, "BuyerId", -1)) ?? r.Caller; var p = S(r.J, "ProductId");
                if (to == null) return Err(100, "PlayerNotFound");
                if (string.IsNullOrEmpty(p)) return Err(-1, "Failed");
                if (!_gifts.Any(x => x.SenderId == from.Id && x.ReceiverId == to.Id && x.Product == p))
                    _gifts.Add(new Gift { SenderId = from.Id, ReceiverId = to.Id, From = from.Name, To = to.Name, Product = p });
                to.Group("IAP")[p] = "1";
                // A regional pack ("Region" + category name) counts as the recipient's region.
                to.Regions.UnionWith(Cats.Where(kv => p == "Region" + kv.Value).Select(kv => kv.Key));
                return Ok();
            };
            // Gifts the receiver has not yet acknowledged (it stores Gifts/<SenderId>_<Product> when it has).
            _methods["GetAllInAppGifts"] = r => { var u = Who(r); return Ok(_gifts.Where(x => x.ReceiverId == u.Id && u.Get("Gifts", x.SenderId + "_" + x.Product) == null).ToList()); };
        }
    }
}
