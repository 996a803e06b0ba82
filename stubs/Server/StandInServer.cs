// Part of the stand-in for the game's servers: starts the listeners (lobby, table, slot, contest, HTTP proxy) and dispatches commands.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandIn
{
    public sealed class StandInServer : IDisposable
    {
        public static bool Verbose = Environment.GetEnvironmentVariable("STANDIN_LOG") == "1";

        public int LobbyPort = 8001;
        public int TablePort = 8101;
        public int SlotPort = 8102;
        public int ContestPort = 8103;
        public int HttpPort = 8888;
        public string Host = "127.0.0.1";
        public string CertDir = Certs.DefaultDir();
        /// <summary>Scales the dealer's pauses (1 = as in the game; tests may make it smaller).</summary>
        public double DealerPace = 1.0;

        public readonly GameState State = new GameState();
        /// <summary>JOINED_CONTEST entries of a player (the contest area replaces this).</summary>
        public Func<Player, JsonArray> MyContests = p => new JsonArray();
        public readonly HttpServer Http;
        public readonly Tables Tables;
        readonly Dictionary<int, Action<Session, JsonObject>> handlers = new Dictionary<int, Action<Session, JsonObject>>();
        readonly List<TcpListener> listeners = new List<TcpListener>();
        readonly List<Session> sessions = new List<Session>();
        volatile bool running;

        public StandInServer()
        {
            string p = Environment.GetEnvironmentVariable("STANDIN_HTTP_PORT");
            if (int.TryParse(p, out int hp)) HttpPort = hp;
            Http = new HttpServer(this);
            AccountApi.Register(this);
            LobbyApi.Register(this);
            LobbyStartApi.Register(this);
            PayApi.Register(this);
            ContestApi.Register(this);
            SlotApi.Register(this);
            ScratchApi.Register(this);
            MallApi.Register(this);
            MailApi.Register(this);
            FriendsApi.Register(this);
            Tables = new Tables(this);
        }

        /// <summary>Registers the handler of a socket command id (same for every socket port).</summary>
        public void On(int cmdId, Action<Session, JsonObject> handler) { handlers[cmdId] = handler; }

        public void Start()
        {
            running = true;
            Listen(LobbyPort, c => RunSession(c, "lobby"));
            Listen(TablePort, c => RunSession(c, "table"));
            Listen(SlotPort, c => RunSession(c, "slot"));
            Listen(ContestPort, c => RunSession(c, "contest"));
            Listen(HttpPort, c => Http.Serve(c));
        }

        public void Stop()
        {
            running = false;
            lock (listeners) { foreach (var l in listeners) l.Stop(); listeners.Clear(); }
            lock (sessions) { foreach (var s in sessions) s.Close(); sessions.Clear(); }
            Tables.StopAll();
        }

        public void Dispose() { Stop(); }

        void Listen(int port, Action<TcpClient> onClient)
        {
            var l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            lock (listeners) listeners.Add(l);
            var t = new Thread(() =>
            {
                while (running)
                {
                    TcpClient c;
                    try { c = l.AcceptTcpClient(); } catch (Exception) { return; }
                    onClient(c);
                }
            }) { IsBackground = true, Name = "accept " + port };
            t.Start();
        }

        void RunSession(TcpClient c, string port)
        {
            c.NoDelay = true;
            var s = new Session(c, port);
            lock (sessions) sessions.Add(s);
            new Thread(() =>
            {
                s.Run(Handle);
                lock (sessions) sessions.Remove(s);
                lock (State.Sync) if (s.Player != null && s.Player.Table == s) s.Player.TableSeen = DateTime.UtcNow;
            }) { IsBackground = true, Name = "session " + port }.Start();
        }

        void Handle(Session s, int cmdId, JsonObject body)
        {
            Action<Session, JsonObject> h;
            lock (State.Sync)
            {
                if (!handlers.TryGetValue(cmdId, out h))
                {
                    if (Verbose) Console.WriteLine("[" + s.Port + "] no handler for " + cmdId);
                    return;
                }
                try { h(s, body); }
                catch (Exception e) { Console.WriteLine("[" + s.Port + "] command " + cmdId + ": " + e); }
            }
        }

        /// <summary>The player a socket command is about: the session's logged-in player, else the body's PLAYER_ID.</summary>
        public Player PlayerOf(Session s, JsonObject body)
        {
            Player p = State.PlayerById(J.L(body, "PLAYER_ID"));
            if (p == null) p = s.Player;
            if (p != null && s.Player == null) s.Player = p;
            return p;
        }

        public JsonObject PlayerInfo(Player p)
        {
            return new JsonObject
            {
                ["PLAYER_ID"] = p.Id, ["USERNAME"] = p.Name, ["USERNICK"] = p.Nick, ["USER_MONEY"] = p.Money,
                ["USER_LEVEL"] = p.Level, ["USER_EXPERIENCE"] = p.Experience, ["EXPERIENCE_PERCENT"] = p.ExperiencePercent,
                ["MT_AVATAR_ID"] = p.AvatarId, ["GENDER"] = p.Gender == 1, ["USER_THUMBNAIL"] = 0, ["USER_THUMBNAIL_URL"] = "",
                ["USER_THUMBNAIL_CODE"] = 0, ["USER_RANK"] = 0, ["USER_CONTRIBUTION"] = 0, ["USER_ACC_POINTS"] = 0, ["STAR_COUNT"] = 0,
            };
        }
    }
}
