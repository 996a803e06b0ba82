// Part of the stand-in for the game's servers: the lobby socket commands (log-in, my contests, player refresh, server and arena lists) and its pushes (69 messages, 65 player changed).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed partial class Player
    {
        /// <summary>The log-in days: the last one and how many days in a row (the account's creation day is its first).</summary>
        public DateTime LastLoginDay = DateTime.Today;
        public int LoginStreak = 1;
        /// <summary>The week (its Monday) of the money the weekly ranking counts from.</summary>
        public string WeekKey = "";
        public long WeekStartMoney;
        /// <summary>The money the lobby last heard of (65 is pushed when it changes).</summary>
        public long MoneyTold;
        /// <summary>69 messages held until the lobby opens (its first GetMyContest).</summary>
        public readonly List<JsonObject> Held = new List<JsonObject>();

        public long WeekWon { get { return WeekKey == GameState.WeekOf(DateTime.Today) ? Money - WeekStartMoney : 0; } }
    }

    public sealed partial class GameState
    {
        /// <summary>The award of each day of a seven-day log-in run.</summary>
        public readonly long[] SevenDayAwards = { 1000, 2000, 3000, 5000, 8000, 10000, 20000 };
        internal System.Threading.Timer MoneyWatch;

        public static DateTime MondayOf(DateTime day) { return day.Date.AddDays(-(((int)day.DayOfWeek + 6) % 7)); }
        public static string WeekOf(DateTime day) { return MondayOf(day).ToString("yyyy-MM-dd"); }
    }

    public static class LobbyApi
    {
        /// <summary>Sends a MessageResponse 69 (TYPE, MSG) to the player's lobby.</summary>
        public static void Push(Player p, int type, JsonObject msg)
        {
            if (p.Lobby != null && !p.Lobby.Closed) p.Lobby.Send(69, 1, new JsonObject { ["TYPE"] = type, ["MSG"] = msg });
        }

        /// <summary>A system announcement to every open lobby (TYPE 7: the client shows it as "[系统公告] text").</summary>
        public static void Announce(StandInServer server, string text)
        {
            lock (server.State.Sync)
                foreach (Player p in server.State.Players.Values) Push(p, 7, new JsonObject { ["msg"] = text, ["type"] = 0 });
        }

        // At log-in: the first-log-in award (the account's starting money) on its first, the day of the seven-day
        // run on a new day (paid into the money), and the week the ranking counts from.
        static void LoginDay(GameState st, Player p)
        {
            DateTime today = DateTime.Today;
            if (p.LoginCount == 1)
                p.Held.Add(new JsonObject { ["TYPE"] = 36, ["MSG"] = new JsonObject { ["prize"] = st.StartMoney } });
            if (p.LastLoginDay != today)
            {
                p.LoginStreak = p.LastLoginDay == today.AddDays(-1) ? p.LoginStreak % 7 + 1 : 1;
                p.LastLoginDay = today;
                long award = st.SevenDayAwards[p.LoginStreak - 1];
                p.Money += award;
                p.Held.Add(new JsonObject { ["TYPE"] = 26, ["MSG"] = new JsonObject { ["prize"] = award, ["count"] = p.LoginStreak - 1 } });
            }
            string week = GameState.WeekOf(today);
            if (p.WeekKey != week) { p.WeekKey = week; p.WeekStartMoney = p.Money; }
            p.MoneyTold = p.Money;
        }

        public static void Register(StandInServer server)
        {
            GameState st = server.State;

            // LoginCommand: USERNAME, PASSWORD, FORCE
            server.On(1, (s, b) =>
            {
                Account a = st.FindAccount(J.S(b, "USERNAME"));
                if (a == null || a.Password != J.S(b, "PASSWORD"))
                {
                    s.Send(1, 2, new JsonObject { ["ERROR_CODE"] = 1, ["ERROR_DESC"] = "用户名或密码错误" });
                    return;
                }
                Player p = a.Player;
                if (p.Lobby != null && p.Lobby != s) p.Lobby.Close();
                p.Lobby = s;
                s.Player = p;
                p.LoginCount++;
                LoginDay(st, p);
                JsonObject body = server.PlayerInfo(p);
                body["CID"] = st.NewCid(p);
                body["LOGIN_COUNT"] = p.LoginCount;
                body["MOBILE_VALIDATED"] = p.Mobile.Length > 0;
                body["SERVER_TIME"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                body["GENDER"] = p.Gender;
                s.Send(1, 1, body);
            });

            // ReconnectToLobbyCommand: binds this socket to the player again (no reply is handled by the client).
            server.On(87, (s, b) =>
            {
                Player p = server.PlayerOf(s, b);
                if (p != null) { p.Lobby = s; s.Player = p; }
            });

            // 65 (player changed) to a lobby whose player's money changed since it last heard.
            st.MoneyWatch = new System.Threading.Timer(_ =>
            {
                lock (st.Sync)
                    foreach (Player p in st.Players.Values)
                        if (p.Lobby != null && !p.Lobby.Closed && p.Money != p.MoneyTold)
                        {
                            p.MoneyTold = p.Money;
                            p.Lobby.Send(65, 1, new JsonObject { ["PLAYER_ID"] = p.Id });
                        }
            }, null, 300, 300);

            // GetMyContestCommand: the contests the player joined.
            server.On(38, (s, b) =>
            {
                Player p = server.PlayerOf(s, b);
                if (p == null) { s.Send(38, 2, new JsonObject { ["JOINED_CONTEST"] = new JsonArray(), ["JOINED_CONTEST_TYPE"] = 0 }); return; }
                if (s.Port == "lobby" && p.Lobby != s && s.Player == p) p.Lobby = s;
                foreach (JsonObject m in p.Held) s.Send(69, 1, m);
                p.Held.Clear();
                var joined = server.MyContests(p);
                s.Send(38, 1, new JsonObject
                {
                    ["JOINED_CONTEST"] = joined, ["JOINED_CONTEST_TYPE"] = 0,
                    ["RETURN_CONTEST"] = J.B(b, "RETURN_CONTEST") && joined.Count > 0,
                });
            });

            // RefreshPlayerInfoCommand
            server.On(43, (s, b) =>
            {
                Player p = server.PlayerOf(s, b);
                if (p == null) { s.Send(43, 2, new JsonObject()); return; }
                JsonObject body = server.PlayerInfo(p);
                body["SERVER_TIME"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                p.MoneyTold = p.Money;
                s.Send(43, 1, body);
            });

            // GetServerListCommand: where fast find is served.
            server.On(305, (s, b) =>
            {
                s.Send(305, 1, new JsonObject
                {
                    ["GAME_TYPE"] = J.I(b, "GAME_TYPE", 1),
                    ["SERVER_LIST"] = new JsonArray(new JsonObject { ["HOST"] = server.Host, ["PORT"] = server.TablePort }),
                });
            });

            // GetArenaListCommand: the arenas of a game type, grouped by level.
            server.On(303, (s, b) =>
            {
                int type = J.I(b, "GAME_TYPE", 1);
                var levels = new JsonArray();
                foreach (var g in st.Arenas.Where(x => x.GameType == type && !x.AllIn).GroupBy(x => x.Level).OrderBy(g => g.Key))
                    levels.Add(new JsonObject { ["GAME_LEVEL"] = g.Key, ["ARENAE_LIST"] = J.Arr(g, a => a.ToJson(server)) });
                s.Send(303, 1, new JsonObject { ["GAME_TYPE"] = type, ["GAME_TABLES"] = levels });
            });
        }
    }
}
