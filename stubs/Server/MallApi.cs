// Part of the stand-in for the game's servers: the property mall and the player's items (buy, exchange, activate, consume, send).
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed partial class Player
    {
        /// <summary>Loudspeaker uses paid for (an item consumed) and not yet broadcast.</summary>
        public int SpeakerPaid;
        /// <summary>Contest cards activated from the bag.</summary>
        public int ContestCards;

        public long Owned(int kind) { long n; return Properties.TryGetValue(kind, out n) ? n : 0; }

        public void Give(int kind, long n)
        {
            long left = Owned(kind) + n;
            if (left > 0) Properties[kind] = left; else Properties.Remove(kind);
        }

        /// <summary>Takes a paid loudspeaker use for one broadcast; false when none was paid.</summary>
        public bool TakeSpeaker()
        {
            if (SpeakerPaid <= 0) return false;
            SpeakerPaid--;
            return true;
        }
    }

    public static class MallApi
    {
        public const int Loudspeaker = 11, TicketType = 1, ContestCardType = 200;

        public static void Register(StandInServer server)
        {
            GameState st = server.State;
            var http = server.Http;
            AddKind(st, new PropertyKind { Id = 101, Name = "十元门票", Type = TicketType, Price = 10000, CanSend = true }, "可兑换10,000游戏币的门票");
            AddKind(st, new PropertyKind { Id = 102, Name = "百元门票", Type = TicketType, Price = 100000, CanSend = true }, "可兑换100,000游戏币的门票");
            AddKind(st, new PropertyKind { Id = 21, Name = "鲜花", Type = 2, Price = 1000, CanSend = true }, "牌桌上送给玩家的鲜花");

            http.Route("/json/mallbuy.do", LobbyStartApi.Auth(st, (r, p) =>
            {
                Goods g = st.Mall.FirstOrDefault(x => x.Id == r.Long("gid"));
                long amount = r.Long("amount");
                if (g == null) return Fail("商品不存在");
                if (amount < 1) return Fail("数量错误");
                if (p.Money < g.Price * amount) return Fail("金币不足");
                p.Money -= g.Price * amount;
                p.Give(g.PropertyTypeId, amount);
                return Ok(p);
            }));

            http.Route("/json/exchangeproperty.do", LobbyStartApi.Auth(st, (r, p) =>
            {
                PropertyKind k = Kind(st, r.Long("propertyid"));
                long amount = r.Long("amount");
                if (k == null || k.Type != TicketType) return Fail("该道具不能兑换");
                if (amount < 1 || p.Owned(k.Id) < amount) return Fail("道具数量不足");
                p.Give(k.Id, -amount);
                p.Money += k.Price * amount;
                return Ok(p);
            }));

            http.Route("/json/activecontestcard.do", LobbyStartApi.Auth(st, (r, p) =>
            {
                PropertyKind k = Kind(st, r.Long("propertyid"));
                if (k == null || k.Type != ContestCardType) return Fail("不是赛事卡");
                if (p.Owned(k.Id) < 1) return Fail("道具数量不足");
                p.Give(k.Id, -1);
                p.ContestCards++;
                return Ok(p);
            }));

            // The loudspeaker is paid for once per broadcast: a use already paid and not yet broadcast is not charged again.
            http.Route("/json/consumeproperty.do", LobbyStartApi.Auth(st, (r, p) =>
            {
                PropertyKind k = Kind(st, r.Long("propertyid"));
                if (k == null) return Fail("道具不存在");
                if (k.Id == Loudspeaker && p.SpeakerPaid > 0) return Ok(p);
                if (p.Owned(k.Id) < 1) return Fail("道具数量不足");
                p.Give(k.Id, -1);
                if (k.Id == Loudspeaker) p.SpeakerPaid++;
                return Ok(p);
            }));

            http.Route("/json/sendproperty.do", LobbyStartApi.Auth(st, (r, p) =>
            {
                PropertyKind k = Kind(st, r.Long("propertyid"));
                Player to = st.PlayerById(r.Long("senduserid"));
                long amount = r.Long("amount");
                if (to == null || to == p) return Fail("好友不存在");
                if (k == null || !k.CanSend) return Fail("该道具不能赠送");
                if (amount < 1 || p.Owned(k.Id) < amount) return Fail("道具数量不足");
                p.Give(k.Id, -amount);
                to.Give(k.Id, amount);
                return Ok(p);
            }));
        }

        static void AddKind(GameState st, PropertyKind k, string description)
        {
            if (Kind(st, k.Id) != null) return;
            st.PropertyKinds.Add(k);
            st.Mall.Add(new Goods { Id = k.Id, Name = k.Name, Description = description, Price = k.Price, PropertyTypeId = k.Id, PropertyType = k.Type });
        }

        static PropertyKind Kind(GameState st, long id) { return st.PropertyKinds.FirstOrDefault(k => k.Id == id); }
        static JsonObject Fail(string msg) { return new JsonObject { ["success"] = false, ["result"] = false, ["msg"] = msg }; }
        static JsonObject Ok(Player p) { return new JsonObject { ["success"] = true, ["result"] = true, ["msg"] = "", ["totalMoney"] = p.Money }; }
    }
}
