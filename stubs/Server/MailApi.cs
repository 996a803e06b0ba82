// Part of the stand-in for the game's servers: mail and prizes (the mailbox, friend requests and contest prizes sent by mail).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security;
using System.Text.Json.Nodes;

namespace StandIn
{
    /// <summary>A contest prize sent by mail: coins it can be exchanged for, the awards on offer, and when it was claimed
    /// (with the winner's details when an award was claimed instead of the coins).</summary>
    public sealed class Prize
    {
        public long ContestId;
        public int Rank;
        public string ContestName = "";
        public long ExchangeMoney;
        public readonly List<(string Name, int Type)> Awards = new List<(string, int)>();
        public DateTime? Claimed;
        public NameValueCollection Receiver;
    }

    public sealed partial class Player
    {
        public readonly List<Prize> Prizes = new List<Prize>();
        /// <summary>Ids of players whose friend request waits for this player's answer.</summary>
        public readonly HashSet<int> FriendRequests = new HashSet<int>();
        /// <summary>Ids of the friend-request mails already answered.</summary>
        public readonly HashSet<int> AnsweredMails = new HashSet<int>();
    }

    public static class MailApi
    {
        public const int SystemMail = 0, FriendRequest = 1, PrizeMail = 2;

        /// <summary>Puts a mail in the player's box (content is HTML; senderId 0 = the system).</summary>
        public static Mail Send(GameState st, Player to, int senderId, int type, string title, string html)
        {
            var m = new Mail { Id = st.NextMailId++, SenderId = senderId, Type = type, Title = title, Content = html, Sent = DateTime.Now };
            to.Mails.Add(m);
            return m;
        }

        public static Mail Welcome(GameState st, Player to)
        {
            return Send(st, to, 0, SystemMail, "欢迎来到德州扑克", "<p>" + SecurityElement.Escape(to.Nick) + "，欢迎！您已获得 " + to.Money + " 游戏币。</p>");
        }

        /// <summary>A friend request of <paramref name="from"/>: the mail holds the accept and refuse links the client follows.</summary>
        public static Mail FriendRequestMail(GameState st, Player from, Player to)
        {
            to.FriendRequests.Add(from.Id);
            string nick = SecurityElement.Escape(from.Nick);
            return Send(st, to, from.Id, FriendRequest, nick + " 请求加您为好友",
                "<p>" + nick + "（ID " + from.Id + "）请求加您为好友。</p><a href=\"javascript:;\" id=\"acceptfriend," + from.Id + "\">接受</a> "
                + "<a href=\"javascript:;\" id=\"refusefriend," + from.Id + "\">拒绝</a>");
        }

        /// <summary>What a contest pays by mail: the prize for the rank, claimed with the mail's link (type = the first award's type).</summary>
        public static Prize SendPrize(GameState st, Player to, long contestId, string contestName, int rank, long exchangeMoney, params (string Name, int Type)[] awards)
        {
            var z = new Prize { ContestId = contestId, Rank = rank, ContestName = contestName ?? "", ExchangeMoney = exchangeMoney };
            z.Awards.AddRange(awards);
            to.Prizes.Add(z);
            string name = SecurityElement.Escape(z.ContestName);
            int type = awards.Length > 0 ? awards[0].Type : 3;
            Send(st, to, 0, PrizeMail, name + " 第" + rank + "名奖励",
                "<p>恭喜您在 " + name + " 中获得第" + rank + "名！</p><a href=\"javascript:;\" id=\"submitAwardUSerInfo," + contestId + "," + rank + "," + type + "\">领取奖品</a>");
            return z;
        }

        /// <summary>System mail younger than 3 days may not be deleted (as the client's delete button says).</summary>
        public static bool Deletable(Mail m) { return !((m.SenderId == 0 || m.Type == SystemMail) && (DateTime.Now - m.Sent).TotalDays < 3); }

        static JsonObject Result(bool ok, string msg) { return new JsonObject { ["result"] = ok, ["success"] = ok, ["msg"] = msg }; }

        static string Escape(string html) { return html.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"); }

        public static void Register(StandInServer server)
        {
            GameState st = server.State;
            var http = server.Http;
            Func<Func<HttpRequest, Player, JsonObject>, Func<HttpRequest, HttpResponse>> auth = f => LobbyStartApi.Auth(st, f);

            http.Route("/json/maillist.do", auth((r, p) =>
            {
                var all = p.Mails.OrderByDescending(m => m.Sent).ThenByDescending(m => m.Id).ToList();
                return new JsonObject
                {
                    ["totalCount"] = all.Count,
                    ["items"] = J.Arr(LobbyStartApi.Page(all, r), m => new JsonObject
                    {
                        ["senderId"] = m.SenderId, ["sendDate"] = m.Sent.ToString("yyyy-MM-dd HH:mm:ss"), ["title"] = m.Title,
                        ["messageId"] = m.Id, ["status"] = m.Status, ["type"] = m.Type, ["content"] = Escape(m.Content),
                    }),
                };
            }));

            http.Route("/json/updatemailstatus.do", auth((r, p) =>
            {
                Mail m = p.Mails.FirstOrDefault(x => x.Id == r.Long("mid"));
                if (m == null) return Result(false, "邮件不存在");
                m.Status = 1;
                return Result(true, "");
            }));

            http.Route("/json/deletemail.do", auth((r, p) =>
            {
                Mail m = p.Mails.FirstOrDefault(x => x.Id == r.Long("mid"));
                if (m == null) return Result(false, "邮件不存在");
                if (!Deletable(m)) return Result(false, "系统邮件三天内不能删除");
                p.Mails.Remove(m);
                return Result(true, "");
            }));

            http.Route("/json/deleteallmail.do", auth((r, p) =>
            {
                int n = p.Mails.RemoveAll(m => m.Status != 0 && Deletable(m));
                return n > 0 ? Result(true, "删除了" + n + "封邮件") : Result(false, "没有可删除的已读邮件");
            }));

            Func<bool, Func<HttpRequest, Player, JsonObject>> answer = accept => (r, p) =>
            {
                int from = (int)r.Long("friendId");
                Mail m = p.Mails.FirstOrDefault(x => x.Id == r.Long("messageId"));
                Player other = st.PlayerById(from);
                if (m == null || other == null || m.Type != FriendRequest || m.SenderId != from) return Result(false, "99");
                if (p.AnsweredMails.Contains(m.Id)) return Result(false, "3");
                if (p.Friends.Contains(from)) return Result(false, "2");
                if (!p.FriendRequests.Remove(from)) return Result(false, "1");
                p.AnsweredMails.Add(m.Id);
                if (accept) { p.Friends.Add(from); other.Friends.Add(p.Id); other.FriendRequests.Remove(p.Id); }
                return Result(true, accept ? "已添加好友" : "已拒绝");
            };
            http.Route("/json/approvefriend.do", auth(answer(true)));
            http.Route("/json/refusefriend.do", auth(answer(false)));

            Func<HttpRequest, Player, Prize> prizeOf = (r, p) =>
                p.Prizes.FirstOrDefault(z => z.ContestId == r.Long("contestPrizePK.contestId") && z.Rank == r.Long("contestPrizePK.rank"));

            http.Route("/json/getawardinfo.do", auth((r, p) =>
            {
                Prize z = prizeOf(r, p);
                if (z == null) return Result(false, "奖品不存在");
                if (z.Claimed == null)
                    return new JsonObject
                    {
                        ["hasConfirm"] = 0, ["canEchangeMoney"] = z.ExchangeMoney > 0, ["echangeMoney"] = z.ExchangeMoney,
                        ["awards"] = J.Arr(z.Awards.Select((a, i) => (a, i)), x => new JsonObject
                        {
                            ["id"] = x.i + 1, ["award"] = x.a.Name, ["type"] = x.a.Type, ["imgurl"] = st.ImageBase + "awards/prize_" + x.a.Type + ".png",
                        }),
                    };
                if (z.Receiver != null)
                {
                    var info = new JsonObject { ["createAt"] = z.Claimed.Value.ToString("yyyy-MM-dd HH:mm") };
                    foreach (string k in new[] { "userFullname", "address", "mobileNumber", "rankInfo", "rankCard" }) info[k] = z.Receiver[k] ?? "";
                    (string Name, int Type) award = z.Awards.ElementAtOrDefault(int.TryParse(z.Receiver["awardId"], out int id) ? id - 1 : 0);
                    return new JsonObject
                    {
                        ["hasConfirm"] = 1, ["operateType"] = 1, ["userinfo"] = info,
                        ["awards"] = new JsonArray(new JsonObject { ["award"] = award.Name, ["type"] = award.Type }),
                    };
                }
                return new JsonObject
                {
                    ["hasConfirm"] = 1, ["operateType"] = 0,
                    ["userinfo"] = new JsonObject { ["createAt"] = z.Claimed.Value.ToString("yyyy-MM-dd HH:mm"), ["exchangeMoney"] = z.ExchangeMoney },
                };
            }));

            // The prize is taken as the chosen award, to be delivered with the winner's details that the claim form sends.
            http.Route("/json/saveawarduserinfo.do", auth((r, p) =>
            {
                Prize z = prizeOf(r, p);
                if (z == null) return Result(false, "奖品不存在");
                if (z.Claimed != null) return Result(false, "奖品已领取");
                z.Claimed = DateTime.Now;
                z.Receiver = new NameValueCollection(r.Form);
                return Result(true, "提交成功");
            }));

            // The prize is taken as its coins.
            http.Route("/json/exchangeawardmoney.do", auth((r, p) =>
            {
                Prize z = prizeOf(r, p);
                if (z == null) return Result(false, "奖品不存在");
                if (z.Claimed != null) return Result(false, "奖品已领取");
                z.Claimed = DateTime.Now;
                p.Money += z.ExchangeMoney;
                return Result(true, "兑换成功");
            }));
        }
    }
}
