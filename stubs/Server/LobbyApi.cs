// Part of the stand-in for the game's servers: the lobby socket commands (log-in, my contests, player refresh, server and arena lists).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public static class LobbyApi
    {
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

            // GetMyContestCommand: the contests the player joined.
            server.On(38, (s, b) =>
            {
                Player p = server.PlayerOf(s, b);
                if (p == null) { s.Send(38, 2, new JsonObject { ["JOINED_CONTEST"] = new JsonArray(), ["JOINED_CONTEST_TYPE"] = 0 }); return; }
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
                foreach (var g in st.Arenas.Where(x => x.GameType == type).GroupBy(x => x.Level).OrderBy(g => g.Key))
                    levels.Add(new JsonObject { ["GAME_LEVEL"] = g.Key, ["ARENAE_LIST"] = J.Arr(g, a => a.ToJson(server)) });
                s.Send(303, 1, new JsonObject { ["GAME_TYPE"] = type, ["GAME_TABLES"] = levels });
            });
        }
    }
}
