// Part of the stand-in for the game's servers: the HTTP calls the lobby makes when it opens (user info, mail count, portraits, mall, properties, scratch awards, resources).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public static class LobbyStartApi
    {
        /// <summary>The player of the request's cid, or null.</summary>
        public static Player Me(GameState st, HttpRequest r) { return st.ByCidOrNull(r["cid"]); }

        /// <summary>Runs f for the cid's player; answers success=false when the cid is unknown.</summary>
        public static Func<HttpRequest, HttpResponse> Auth(GameState st, Func<HttpRequest, Player, JsonObject> f)
        {
            return r =>
            {
                Player p = Me(st, r);
                if (p == null) return AccountApi.Fail("请先登录");
                return HttpResponse.Json(f(r, p));
            };
        }

        /// <summary>A page of items as startIndex/pagesize ask (pagesize 0 or less = all).</summary>
        public static List<T> Page<T>(IEnumerable<T> all, HttpRequest r)
        {
            int start = (int)Math.Max(0, r.Long("startIndex")), size = (int)r.Long("pagesize");
            var q = all.Skip(start);
            return (size > 0 ? q.Take(size) : q).ToList();
        }

        public static void Register(StandInServer server)
        {
            GameState st = server.State;
            var http = server.Http;

            Func<HttpRequest, Player, JsonObject> userInfo = (r, me) =>
            {
                long uid = r.Long("uid");
                Player p = uid == 0 ? me : st.PlayerById(uid);
                if (p == null) return new JsonObject { ["success"] = false, ["msg"] = "用户不存在" };
                return new JsonObject
                {
                    ["success"] = true, ["userName"] = p.Name, ["userNick"] = p.Nick, ["fullName"] = p.FullName, ["mobileNumber"] = p.Mobile,
                    ["email"] = p.Email, ["address"] = p.Address, ["gender"] = p.Gender == 1, ["thumbnail"] = "", ["thumbnailCode"] = 0,
                    ["userId"] = p.Id, ["level"] = p.Level, ["experience"] = p.Experience, ["totalMoney"] = p.Money,
                };
            };
            http.Route("/json/userinfo.do", Auth(st, userInfo));

            http.Route("/json/gettotal.do", Auth(st, (r, p) => new JsonObject { ["totalCount"] = p.Mails.Count(m => m.Status == 0) }));

            http.Route("/json/listmtcartoons.do", Auth(st, (r, p) => new JsonObject
            {
                ["pagesize"] = (int)r.Long("pagesize"), ["startIndex"] = (int)r.Long("startIndex"), ["totalCount"] = st.Cartoons.Count,
                ["items"] = J.Arr(Page(st.Cartoons, r), c => new JsonObject
                {
                    ["cartoon_id"] = c.Id, ["cartoon_name"] = c.Name, ["frontface"] = st.CartoonUrl(c.Id, "front"),
                    ["large"] = st.CartoonUrl(c.Id, "large"), ["goldprice"] = c.Price,
                }),
            }));

            http.Route("/json/getmtcartoonbyid.do", Auth(st, (r, p) =>
            {
                Cartoon c = st.Cartoons.FirstOrDefault(x => x.Id == r.Long("cartoonId"));
                if (c == null) return new JsonObject { ["success"] = false, ["msg"] = "头像不存在" };
                return new JsonObject
                {
                    ["cartoon_id"] = c.Id, ["name"] = c.Name, ["large"] = st.CartoonUrl(c.Id, "large"), ["leftbig"] = st.CartoonUrl(c.Id, "leftbig"),
                    ["leftsmall"] = st.CartoonUrl(c.Id, "leftsmall"), ["frontface"] = st.CartoonUrl(c.Id, "front"), ["hand"] = c.Id,
                };
            }));

            http.Route("/json/getmtusercartoon.do", Auth(st, (r, me) =>
            {
                long uid = r.Long("uid");
                Player p = uid == 0 ? me : st.PlayerById(uid);
                if (p == null) return new JsonObject { ["success"] = false, ["msg"] = "用户不存在" };
                return new JsonObject { ["user_id"] = p.Id, ["defalut_id"] = p.AvatarId, ["ids"] = J.Arr(p.Cartoons, i => i) };
            }));

            http.Route("/json/getmtthumbnailbyuserid.do", Auth(st, (r, me) =>
            {
                Player p = st.PlayerById(r.Long("uid")) ?? me;
                return new JsonObject { ["uid"] = p.Id, ["frontface"] = st.CartoonUrl(p.AvatarId, "front") };
            }));

            http.Route("/json/listmall.do", Auth(st, (r, p) =>
            {
                long type = r.Long("marketGood.goodsType");
                var goods = st.Mall.Where(g => type == 0 || g.GoodsType == type).ToList();
                return new JsonObject
                {
                    ["totalMoney"] = p.Money, ["totalCount"] = goods.Count,
                    ["goods"] = J.Arr(Page(goods, r), g => new JsonObject
                    {
                        ["goodsId"] = g.Id, ["goodsType"] = g.GoodsType, ["name"] = g.Name, ["description"] = g.Description,
                        ["gemstoneType"] = g.GemstoneType, ["gemstonePrice"] = g.Price, ["imageUrl"] = st.ImageBase + "goods/" + g.Id + ".png",
                        ["propertyTypeId"] = g.PropertyTypeId, ["propertyType"] = g.PropertyType,
                    }),
                };
            }));

            http.Route("/json/listproperty.do", Auth(st, (r, p) =>
            {
                var owned = st.PropertyKinds.Where(k => p.Properties.TryGetValue(k.Id, out long n) && n > 0).ToList();
                return new JsonObject
                {
                    ["diamond"] = "钻石", ["diamondCount"] = p.Diamonds, ["diamondImage"] = st.ImageBase + "goods/diamond.png",
                    ["totalCount"] = owned.Count,
                    ["stones"] = J.Arr(st.StoneKinds, k => new JsonObject
                    {
                        ["id"] = k.Id, ["stoneName"] = k.Name, ["stoneCount"] = p.Stones.TryGetValue(k.Id, out long n) ? n : 0,
                        ["stoneImage"] = st.ImageBase + "stones/" + k.Id + ".png",
                    }),
                    ["propertys"] = J.Arr(Page(owned, r), k => new JsonObject
                    {
                        ["properyId"] = k.Id, ["propertyName"] = k.Name, ["propertyCount"] = p.Properties[k.Id], ["canSend"] = k.CanSend,
                        ["type"] = k.Type, ["price"] = k.Price, ["properyImageUrl"] = st.ImageBase + "goods/" + k.Id + ".png",
                    }),
                };
            }));

            http.Route("/json/getallguaguakaaward.do", Auth(st, (r, p) => new JsonObject
            {
                ["awards"] = J.Arr(st.ScratchAwards, a => new JsonObject { ["id"] = a.Id, ["name"] = a.Name, ["imgurl"] = st.ImageBase + "awards/" + a.Id + ".png" }),
            }));

            http.Route("/json/getresources.do", r => HttpResponse.Json(new JsonObject { ["resources"] = J.Arr(st.Resources, u => u) }));
        }
    }
}
