// Part of the stand-in for the game's servers: friends, players and the profile (nick, details, statistics, portraits).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed partial class Player
    {
        /// <summary>Hands played at the tables, hands won, the biggest pot won and the best five cards shown.</summary>
        public int Hands, HandsWon;
        public long BestWin, BestScore;
        public List<Card> BestCards = new List<Card>();

        /// <summary>Called by the dealer when a hand the player was dealt into ends.</summary>
        public void RecordHand(long won, HandValue? v, IList<Card> hole, IList<Card> board, bool omaha)
        {
            Hands++;
            if (won > 0) HandsWon++;
            BestWin = Math.Max(BestWin, won);
            if (v == null || v.Value.Score <= BestScore || hole == null) return;
            var all = omaha ? hole.Concat(board).ToList() : board.Concat(hole).ToList();
            BestScore = v.Value.Score;
            BestCards = v.Value.Positions.Where(i => i < all.Count).Select(i => all[i]).ToList();
        }
    }

    public static class FriendsApi
    {
        static JsonObject Result(bool ok, string msg) { return new JsonObject { ["result"] = ok, ["success"] = ok, ["msg"] = msg }; }

        static bool Online(Player p) { return p.Lobby != null && !p.Lobby.Closed; }

        /// <summary>The card as card_list sends it: color * 13 + (rank - 2), rank 2..14 (ace high).</summary>
        static int CardCode(Card c) { return c.Color * 13 + c.Rank - 2; }

        public static void Register(StandInServer server)
        {
            GameState st = server.State;
            var http = server.Http;
            Func<Func<HttpRequest, Player, JsonObject>, Func<HttpRequest, HttpResponse>> auth = f => LobbyStartApi.Auth(st, f);
            Func<Player, string> face = p => st.CartoonUrl(p.AvatarId, "front");

            http.Route("/json/queryfriends.do", auth((r, p) =>
            {
                var all = p.Friends.Select(i => st.PlayerById(i)).Where(f => f != null).ToList();
                return new JsonObject
                {
                    ["errCode"] = 0, ["totalCount"] = all.Count,
                    ["items"] = J.Arr(LobbyStartApi.Page(all, r), f => new JsonObject { ["usernick"] = f.Nick, ["userid"] = f.Id, ["thumbnail"] = face(f) }),
                };
            }));

            Func<Player, JsonObject> pub = f => new JsonObject
            {
                ["status"] = Online(f) ? 1 : 0, ["thumbnailCode"] = 0, ["thumbnail"] = face(f), ["totalmoney"] = f.Money, ["usernick"] = f.Nick,
            };
            http.Route("/json/friendinfo.do", auth((r, p) =>
            {
                Player f = st.PlayerById(r.Long("friendId"));
                return f == null ? Result(false, "用户不存在") : pub(f);
            }));
            http.Route("/json/userpublic.do", auth((r, p) =>
            {
                Player f = st.PlayerById(r.Long("uid"));
                return f == null ? Result(false, "用户不存在") : pub(f);
            }));

            http.Route("/json/searchfriend.do", auth((r, p) =>
            {
                string key = r["friendNick"].Trim();
                var found = st.Players.Values.Where(x => x != p && x.Nick.Contains(key, StringComparison.OrdinalIgnoreCase)).OrderBy(x => x.Id).ToList();
                var page = LobbyStartApi.Page(found, r);
                // startIndex tells where the next page starts (the client asks for "more" from there).
                return new JsonObject
                {
                    ["pagesize"] = (int)r.Long("pagesize"), ["startIndex"] = (int)Math.Max(0, r.Long("startIndex")) + page.Count, ["totalCount"] = found.Count,
                    ["items"] = J.Arr(page, x => new JsonObject { ["userid"] = x.Id, ["usernick"] = x.Nick }),
                };
            }));

            http.Route("/json/addfriend.do", auth((r, p) =>
            {
                Player f = st.PlayerById(r.Long("friendId"));
                if (f == null || f == p) return Result(false, "用户不存在");
                if (p.Friends.Contains(f.Id)) return Result(false, "已经是好友");
                if (f.FriendRequests.Contains(p.Id)) return Result(false, "已发送过请求");
                MailApi.FriendRequestMail(st, p, f);
                return Result(true, "好友请求已发送");
            }));

            http.Route("/json/deletefriend.do", auth((r, p) =>
            {
                int id = (int)r.Long("friendId");
                if (!p.Friends.Remove(id)) return Result(false, "不是好友");
                Player f = st.PlayerById(id);
                if (f != null) f.Friends.Remove(p.Id);
                return Result(true, "");
            }));

            http.Route("/json/myanalytic.do", auth((r, me) =>
            {
                long uid = r.Long("uid");
                Player p = uid == 0 ? me : st.PlayerById(uid);
                if (p == null) return Result(false, "用户不存在");
                return new JsonObject
                {
                    ["win"] = p.HandsWon, ["tableCount"] = p.Hands, ["twr"] = (p.Hands == 0 ? 0 : p.HandsWon * 100 / p.Hands) + "%",
                    ["winMoney"] = p.BestWin,
                };
            }));

            http.Route("/json/getmtbestdata.do", auth((r, me) =>
            {
                long uid = r.Long("userid");
                Player p = uid == 0 ? me : st.PlayerById(uid);
                if (p == null) return Result(false, "用户不存在");
                return new JsonObject { ["win_amount"] = p.BestWin.ToString(), ["card_list"] = J.Arr(p.BestCards, c => CardCode(c)) };
            }));

            http.Route("/json/updatenick.do", auth((r, p) =>
            {
                string nick = r["s"].Trim();
                if (nick.Length < 4 || nick.Length > 12) return Result(false, "昵称长度应为4-12位");
                if (st.Players.Values.Any(x => x != p && x.Nick == nick)) return Result(false, "该昵称已被使用");
                p.Nick = nick;
                return Result(true, "");
            }));

            // Detailed info: answered with an HTTP error when it cannot be taken (the client reports only transport errors).
            http.Route("/json/userchange.do", r =>
            {
                Player p = LobbyStartApi.Me(st, r);
                if (p == null) return new HttpResponse { Status = 403 };
                string mobile = r["userInfo.mobileNumber"].Trim();
                if (mobile.Any(c => !char.IsDigit(c)) || mobile.Length > 20) return new HttpResponse { Status = 400 };
                p.FullName = r["userInfo.fullName"].Trim();
                p.Address = r["userInfo.address"].Trim();
                p.Mobile = mobile;
                p.Email = r["userInfo.email"].Trim();
                p.Gender = r["userInfo.gender"] == "true" ? 1 : 0;
                return AccountApi.Ok("");
            });

            Func<Player, Cartoon, JsonObject> cartoonSet = (p, c) =>
            {
                p.AvatarId = c.Id;
                return new JsonObject { ["result"] = 1, ["cartoon_id"] = c.Id, ["frontface"] = st.CartoonUrl(c.Id, "front"), ["large"] = st.CartoonUrl(c.Id, "large") };
            };
            http.Route("/json/setmtusercartoon.do", auth((r, p) =>
            {
                Cartoon c = st.Cartoons.FirstOrDefault(x => x.Id == r.Long("cartoonId"));
                if (c == null || !p.Cartoons.Contains(c.Id)) return new JsonObject { ["result"] = 0, ["msg"] = "您还没有这个头像" };
                return cartoonSet(p, c);
            }));
            http.Route("/json/buymtusercartoon.do", auth((r, p) =>
            {
                Cartoon c = st.Cartoons.FirstOrDefault(x => x.Id == r.Long("cartoonId"));
                if (c == null) return new JsonObject { ["result"] = 0, ["msg"] = "头像不存在" };
                if (!p.Cartoons.Contains(c.Id))
                {
                    if (p.Money < c.Price) return new JsonObject { ["result"] = 0, ["msg"] = "游戏币不足" };
                    p.Money -= c.Price;
                    p.Cartoons.Add(c.Id);
                }
                return cartoonSet(p, c);
            }));
        }
    }
}
