// Part of the stand-in for the game's servers: arenas, cash tables and seats, and the table socket commands (fast find, join arena, table status, quit, actions, chat).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed class Arena
    {
        public int Id, GameType = 1, Level, LimitType = 2, Capacity = 6;
        public string Name;
        public long SB, BB, MinMoney, MaxMoney;
        public bool AllIn;

        public JsonObject ToJson(StandInServer s)
        {
            return new JsonObject
            {
                ["TABLE_NAME"] = Name, ["GAME_ARENA_ID"] = Id, ["MIN_MONEY"] = MinMoney, ["MAX_MONEY"] = MaxMoney,
                ["SB"] = SB, ["BB"] = BB, ["IP"] = s.Host, ["PORT"] = s.TablePort,
            };
        }

        public static void AddDefaults(GameState st)
        {
            string[] names = { "新手场", "初级场", "中级场", "高级场" };
            long[] bb = { 10, 100, 1000, 10000 };
            int id = 1;
            for (int type = 1; type <= 2; type++)
                for (int lv = 0; lv < bb.Length; lv++)
                    st.Arenas.Add(new Arena
                    {
                        Id = id++, GameType = type, Level = lv + 1, Name = (type == 2 ? "奥马哈" : "德州") + names[lv] + " " + bb[lv] / 2 + "/" + bb[lv],
                        SB = bb[lv] / 2, BB = bb[lv], MinMoney = bb[lv] * 20, MaxMoney = bb[lv] * 200,
                    });
            // Each arena's all-in tables: the same arena number, joined with IS_ALLIN.
            foreach (Arena a in st.Arenas.ToList())
                st.Arenas.Add(new Arena { Id = a.Id, GameType = a.GameType, Level = a.Level, Name = a.Name, SB = a.SB, BB = a.BB, MinMoney = a.MinMoney, MaxMoney = a.MaxMoney, AllIn = true });
        }
    }

    public sealed class Seat
    {
        public int No;
        public Player P;
        public int BotId;
        public string BotNick;
        public long Balance, Bet, Total;
        /// <summary>Chips bought that join the stack at the next hand; a bot's own money it refills from.</summary>
        public long Pending, Wallet;
        public bool InHand, Folded, AllIn, Acted;
        /// <summary>Sitting out (temp away); asked to top up (35) since the chips fell below the big blind; stands up after this hand.</summary>
        public bool Away, AskedTopUp, StandAfterHand;
        public int LastAction;
        public Card[] Hole;
        public int Id { get { return P != null ? P.Id : BotId; } }
        public string Nick { get { return P != null ? P.Nick : BotNick; } }
        public bool Human { get { return P != null; } }
        public bool Live { get { return InHand && !Folded; } }
        public bool CanAct { get { return InHand && !Folded && !AllIn; } }
    }

    public sealed class Tables
    {
        readonly StandInServer server;
        readonly GameState st;
        public readonly List<Table> All = new List<Table>();
        public Random Rng = new Random();
        public int BotsPerTable = 3;
        /// <summary>How long a stand-in opponent thinks before it checks or calls (scaled by the dealer's pace).</summary>
        public double BotSeconds = 1.2;
        int nextTableId = 101, nextBotId = 900001;

        public Tables(StandInServer s)
        {
            server = s;
            st = s.State;

            // FastFindTableCommand: a seat at the richest arena where the player has five minimum buy-ins (else any he can afford).
            s.On(90, (ses, b) =>
            {
                Player p = s.PlayerOf(ses, b);
                int type = J.I(b, "GAME_TYPE", 1);
                long money = p == null ? 0 : p.Money + SeatedBalance(p);
                var fit = st.Arenas.Where(x => x.GameType == type && !x.AllIn && x.MinMoney <= money).OrderByDescending(x => x.BB).ToList();
                Arena a = fit.FirstOrDefault(x => x.MinMoney * 5 <= money) ?? fit.FirstOrDefault();
                Table t = a == null ? null : SeatAt(p, a);
                if (t == null)
                {
                    ses.Send(90, 2, new JsonObject { ["FAST_FIND_TYPE"] = 0, ["ERROR_CODE"] = 1, ["ERROR_DESC"] = 1 });
                    return;
                }
                JsonObject body = t.Summary();
                body["FAST_FIND_TYPE"] = 0;
                ses.Send(90, 1, body);
            });

            // JoinArenaCommand: a seat at a table of the chosen arena (at one of its all-in tables when IS_ALLIN).
            s.On(304, (ses, b) =>
            {
                Player p = s.PlayerOf(ses, b);
                Arena a = st.Arenas.FirstOrDefault(x => x.Id == J.L(b, "GAME_ARENA_ID") && x.AllIn == J.B(b, "IS_ALLIN"));
                Table t = p == null || a == null ? null : SeatAt(p, a);
                if (t == null)
                {
                    ses.Send(304, 2, new JsonObject { ["ERROR_CODE"] = 1, ["ERROR_DESC"] = a == null ? "场次不存在" : "游戏币不足" });
                    return;
                }
                JsonObject body = t.Summary();
                body["IS_ALLIN"] = a.AllIn;
                ses.Send(304, 1, body);
            });

            // GetGameTableStatusCommand: the table as this player sees it; a seated player's socket becomes the table's channel to him.
            s.On(20, (ses, b) =>
            {
                Player p = s.PlayerOf(ses, b);
                Table t = Find(J.L(b, "TABLE_ID"));
                if (t == null)
                {
                    ses.Send(20, 2, new JsonObject { ["TABLE_ID"] = J.L(b, "TABLE_ID"), ["CONTEST_ID"] = -1, ["PLAYERS_STATUS"] = new JsonArray(), ["SIDE_POOL_LIST"] = new JsonArray(), ["CARDS"] = new JsonArray() });
                    return;
                }
                if (p != null && t.SeatOf(p) != null) { p.Table = ses; p.TableSeen = DateTime.UtcNow; }
                ses.Send(20, 1, t.StatusFor(p));
                t.Wake();
            });

            // QuitGameTableCommand
            s.On(30, (ses, b) =>
            {
                Player p = s.PlayerOf(ses, b);
                if (p == null) return;
                long tid = J.L(b, "TABLE_ID");
                foreach (Table t in All.Where(x => (tid <= 0 || x.Id == tid) && x.ContestId <= 0 && x.SeatOf(p) != null).ToList()) t.Leave(t.SeatOf(p), false);
            });

            // Bet 12, Call 13, Check 14, Fold 15, Raise 16, All-in 17
            foreach (int id in new[] { 12, 13, 14, 15, 16, 17 })
            {
                int cmd = id;
                s.On(cmd, (ses, b) =>
                {
                    Player p = s.PlayerOf(ses, b);
                    Table t = Find(J.L(b, "TABLE_ID")) ?? All.FirstOrDefault(x => p != null && x.SeatOf(p) != null);
                    Seat seat = t == null || p == null ? null : t.SeatOf(p);
                    if (seat == null) return;
                    p.Table = ses;
                    long amount = cmd == 12 ? J.L(b, "BET_AMOUNT") : cmd == 13 ? J.L(b, "CALL_AMOUNT") : cmd == 16 ? J.L(b, "RAISE_AMOUNT", J.L(b, "BET_AMOUNT")) : 0;
                    int action = cmd == 12 ? 4 : cmd == 13 ? 3 : cmd == 14 ? 2 : cmd == 15 ? 1 : cmd == 16 ? 5 : 6;
                    t.Act(seat, action, amount);
                });
            }

            // JoinGameTablePrerequisiteCommand: what a top-up may take.
            s.On(5, (ses, b) =>
            {
                Seat seat = SeatFor(ses, b, out Table t);
                if (seat == null) { ses.Send(5, 2, new JsonObject()); return; }
                ses.Send(5, 1, new JsonObject
                {
                    ["PREREQUISITES"] = new JsonObject { ["MIN_MONEY"] = t.A.MinMoney, ["MAX_MONEY"] = t.A.MaxMoney, ["BALANCE"] = seat.Balance + seat.Pending, ["USER_MONEY"] = seat.P.Money },
                });
            });

            // AddMoneyCommand: tops the chips up to the arena's maximum from the player's money (at the next hand if he is in this one).
            s.On(329, (ses, b) =>
            {
                Seat seat = SeatFor(ses, b, out Table t);
                long add = seat == null ? 0 : Math.Min(seat.P.Money, t.A.MaxMoney - seat.Balance - seat.Pending);
                if (add <= 0) { ses.Send(329, 2, new JsonObject { ["MONEY_TAKEN"] = 0 }); return; }
                TakeIn(t, seat, add);
                ses.Send(329, 1, new JsonObject { ["MONEY_TAKEN"] = add, ["BALANCE"] = seat.Balance });
            });

            // RefreshMoneyCommand: buys MONEY_TAKEN more chips, keeping the stack within the arena's buy-in range.
            s.On(36, (ses, b) =>
            {
                Seat seat = SeatFor(ses, b, out Table t);
                long add = J.L(b, "MONEY_TAKEN"), total = seat == null ? 0 : seat.Balance + seat.Pending + add;
                bool ok = seat != null && add > 0 && add <= seat.P.Money && total >= t.A.MinMoney && total <= t.A.MaxMoney;
                if (ok) TakeIn(t, seat, add);
                ses.Send(36, ok ? 1 : 2, new JsonObject { ["MONEY_TAKEN"] = ok ? add : 0, ["BALANCE"] = seat == null ? 0 : seat.Balance });
            });

            // TempAwayCommand: sits out from the next hand (folds or checks at once when asked meanwhile).
            s.On(83, (ses, b) =>
            {
                Seat seat = SeatFor(ses, b, out Table t);
                if (seat != null) seat.Away = true;
                ses.Send(83, seat != null ? 1 : 2, new JsonObject { ["TABLE_ID"] = J.L(b, "TABLE_ID") });
            });

            // BackToGameCommand: plays again from the next hand; the client is reset (33) and, when it replies, sent the table.
            s.On(82, (ses, b) =>
            {
                Seat seat = SeatFor(ses, b, out Table t);
                if (seat != null) seat.Away = false;
                ses.Send(82, seat != null ? 1 : 2, new JsonObject { ["TABLE_ID"] = J.L(b, "TABLE_ID") });
                if (seat != null) ses.Send(33, 1, new JsonObject { ["TABLE_ID"] = t.Id });
            });

            // ReplyResetCommand
            s.On(33, (ses, b) =>
            {
                Seat seat = SeatFor(ses, b, out Table t);
                if (seat != null) ses.Send(20, 1, t.StatusFor(seat.P));
            });

            // ShowPrivateCardCommand: after a hand, the player's own cards of that hand are shown to the table (18).
            s.On(84, (ses, b) =>
            {
                Seat seat = SeatFor(ses, b, out Table t);
                var cards = (b["CARDS"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(c => new Card(J.I(c, "CARD_COLOR"), J.I(c, "CARD_NUMBER"))).ToList();
                bool ok = seat != null && t.Hand == "Finished" && seat.Hole != null && cards.Count == seat.Hole.Length && seat.Hole.All(cards.Contains);
                if (!ok) { ses.Send(84, 2, new JsonObject()); return; }
                t.ToAll(18, new JsonObject { ["FINAL_CARDS"] = new JsonArray(new JsonObject { ["PLAYER_ID"] = seat.Id, ["CARDS"] = Card.List(seat.Hole) }) });
            });

            // StandUpCommand: leaves the seat now (2), or after the hand he plays in (1); 0 when not seated.
            s.On(52, (ses, b) =>
            {
                Seat seat = SeatFor(ses, b, out Table t);
                int type = seat == null ? 0 : t.Running && seat.Live ? 1 : 2;
                if (type == 1) seat.StandAfterHand = true;
                ses.Send(52, 1, new JsonObject { ["STANDUP_TYPE"] = type });
                if (type == 2) t.Leave(seat, false);
            });

            // ChatCommand: table chat to the table, loudspeaker (channel 5) to every lobby.
            s.On(29, (ses, b) =>
            {
                Player p = s.PlayerOf(ses, b);
                if (p == null) return;
                int channel = J.I(b, "CHAT_MSG_CHANNEL", 4), type = J.I(b, "CHAT_MSG_TYPE");
                var msg = new JsonObject
                {
                    ["CHAT_MSG"] = J.S(b, "CHAT_MSG"), ["CHAT_MSG_TYPE"] = type == 0 ? 1 : type,
                    ["CHAT_MSG_CHANNEL"] = channel, ["PLAYER_ID"] = p.Id, ["USERNICK"] = p.Nick, ["IS_ADMIN"] = 0,
                };
                if (channel == 5)
                {
                    if (!p.TakeSpeaker()) return;
                    foreach (Player o in st.Players.Values) if (o.Lobby != null && !o.Lobby.Closed) o.Lobby.Send(29, 1, msg);
                    return;
                }
                Table t = Find(J.L(b, "TABLE_ID"));
                if (t != null && t.SeatOf(p) != null) t.ToAll(29, msg);
            });
        }

        public Table Find(long id) { return All.FirstOrDefault(t => t.Id == id); }

        /// <summary>The seat of the command's player at the command's table; the socket becomes his table channel.</summary>
        Seat SeatFor(Session ses, JsonObject b, out Table t)
        {
            Player p = server.PlayerOf(ses, b);
            t = Find(J.L(b, "TABLE_ID"));
            Seat seat = t == null || p == null ? null : t.SeatOf(p);
            if (seat != null) p.Table = ses;
            return seat;
        }

        /// <summary>Chips bought from the player's money: on the stack now, or at the next hand if he is in this one.</summary>
        static void TakeIn(Table t, Seat s, long add)
        {
            s.P.Money -= add;
            if (t.Running && s.InHand) s.Pending += add; else s.Balance += add;
        }

        long SeatedBalance(Player p)
        {
            return All.Select(t => t.SeatOf(p)).Where(x => x != null).Sum(x => x.Balance);
        }

        /// <summary>Seats the player at a table of the arena with a free seat (another table than the one he sits at, as a table change asks).</summary>
        public Table SeatAt(Player p, Arena a)
        {
            Table current = All.FirstOrDefault(t => t.SeatOf(p) != null);
            long money = p.Money + SeatedBalance(p);
            if (money < a.MinMoney) return null;
            Table t = All.Where(x => x.A == a && x != current && x.FreeSeat() >= 0).OrderByDescending(x => x.Humans().Count()).FirstOrDefault();
            if (t == null)
            {
                t = new Table(server, this, nextTableId++, a);
                All.Add(t);
                for (int i = 0; i < BotsPerTable; i++) t.AddBot(nextBotId++);
            }
            if (current != null) current.Leave(current.SeatOf(p), false);
            t.Sit(p);
            return t;
        }

        public void StopAll() { lock (st.Sync) foreach (Table t in All) t.Stop(); }
    }
}
