// Part of the stand-in for the game's servers: the HTTP calls the lobby makes (user info, mail count, portraits, mall, properties, scratch awards, resources, friends ranking, activities).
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

            // This week's friends ranking: the player and the friends by the money won since the week began.
            http.Route("/json/getmtfriendrank.do", Auth(st, (r, p) =>
            {
                var all = p.Friends.Select(id => st.PlayerById(id)).Where(x => x != null).Append(p).OrderByDescending(x => x.WeekWon).ThenBy(x => x.Id).ToList();
                return new JsonObject { ["items"] = J.Arr(Enumerable.Range(0, all.Count), i => new JsonObject
                {
                    ["usernick"] = all[i].Nick, ["userid"] = all[i].Id, ["amount"] = all[i].WeekWon, ["rank"] = i + 1,
                }) };
            }));

            // The activities: the seven-day log-in awards and this week's top winners (content is a JSON string).
            http.Route("/json/luckevents.do", Auth(st, (r, p) =>
            {
                DateTime monday = GameState.MondayOf(DateTime.Today);
                string from = monday.ToString("yyyy-MM-dd 00:00:00"), to = monday.AddDays(6).ToString("yyyy-MM-dd 23:59:59");
                var days = J.Arr(Enumerable.Range(0, st.SevenDayAwards.Length), i => new JsonArray("第" + (i + 1) + "天", st.SevenDayAwards[i] + "游戏币"));
                var top = st.Players.Values.Where(x => x.WeekWon > 0).OrderByDescending(x => x.WeekWon).ThenBy(x => x.Id).Take(5).ToList();
                var winners = J.Arr(Enumerable.Range(0, top.Count), i => new JsonArray((i + 1).ToString(), top[i].Nick, top[i].WeekWon.ToString()));
                var events = new[]
                {
                    (1, "七日登录奖励", "每天首次登录领取奖励，连续登录天数越多奖励越多，断一天从第1天重新开始。", new JsonArray("天数", "奖励"), days),
                    (2, "本周赢家榜", "本周赢取游戏币最多的玩家，每周一零点重新排名。", new JsonArray("名次", "昵称", "赢取"), winners),
                };
                return new JsonObject { ["items"] = J.Arr(events.Where(e => r.Long("eventid") == 0 || r.Long("eventid") == e.Item1), e => new JsonObject
                {
                    ["eid"] = e.Item1, ["title"] = e.Item2, ["image"] = st.ImageBase + "events/" + e.Item1 + ".png",
                    ["content"] = new JsonObject
                    {
                        ["starttime"] = from, ["endtime"] = to, ["bannerurl"] = st.ImageBase + "events/" + e.Item1 + "_banner.png",
                        ["info"] = e.Item3, ["canbuy"] = false, ["table"] = new JsonObject { ["titles"] = e.Item4, ["values"] = e.Item5 },
                    }.ToJsonString(J.Opts),
                }) };
            }));

            http.Route("/json/getresources.do", r => HttpResponse.Json(new JsonObject { ["resources"] = J.Arr(st.Resources, u => u) }));
        }
    }
}
