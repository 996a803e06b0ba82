// Part of the stand-in for the game's servers: contests (list, sign-up, withdraw, prizes on the contest socket; start, contest tables played by the dealer, blinds, rebuys, table moves, eliminations and results).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandIn
{
    public sealed partial class Player
    {
        /// <summary>Contest tickets: a ticket contest takes its tickets instead of its fee.</summary>
        public int Tickets;
    }

    public sealed partial class GameState
    {
        public readonly List<Contest> Contests = new List<Contest>();
        public long NextContestId = 1;
        public int NextContestTable = 50001, NextContestBot = 800001;
        internal Timer ContestClock;

        public Contest ContestById(long id) { return Contests.FirstOrDefault(c => c.Id == id); }
    }

    /// <summary>A contestant: a player or a bot; Rank 0 while still in.</summary>
    public sealed class ContestEntry
    {
        public Player P;
        public int BotId;
        public string Nick;
        public int Paid;            // 0 money, 1 tickets, 2 diamonds
        public long Chips, Pending; // chips when not seated; rebuy chips waiting for the next hand
        public int Rank, Rebuys;
        public bool Popped, RebuyOffered;
        public Table Table;

        public int Id { get { return P != null ? P.Id : BotId; } }
        public Seat Seat { get { return Table == null ? null : Table.Seats.FirstOrDefault(s => s != null && s.Id == Id); } }
        public long ChipCount { get { Seat s = Seat; return s != null ? s.Balance + Pending : Chips; } }
    }

    public sealed class Contest
    {
        public long Id;
        public int GameType = 1;
        public string Name, Password = "", Award;
        /// <summary>The coins the winner's award can be exchanged for (getawardinfo.do's echangeMoney).</summary>
        public long AwardMoney;
        public long Fee, Diamonds, StartChips = 3000, BaseBlind = 10, RebuyFee, RebuyChip;
        public int Tickets, Capacity = 6, MinPlayers = 2, Bots, PeriodMinutes = 60, LateRegMinutes, BlindMinutes = 2, RebuyLimit, RebuyMinutes;
        /// <summary>ContestStatus: Register 2, RegFull 3, Run 4, Completed 5, Canceled 6.</summary>
        public int Status = 2, Level;
        public int[] Percents = { 50, 30, 20 };
        public DateTime StartAt, StartedAt, AddOnUntil;
        public bool Listed = true, AddOnTold, LateTold;
        public Contest Next;
        public Arena Blinds;
        public List<ContestEntry> Entries = new List<ContestEntry>();
        public List<Table> Tables = new List<Table>();

        public bool LateOpen { get { return Status == 4 && DateTime.Now < StartedAt.AddMinutes(LateRegMinutes); } }
        public bool Open { get { return Status == 2 || Status == 3 || LateOpen; } }
        public IEnumerable<ContestEntry> Alive { get { return Entries.Where(e => e.Rank == 0); } }
        public long SB { get { return BaseBlind << Level; } }
        public long BB { get { return 2 * SB; } }
        public int LateLeft { get { return LateOpen ? (int)(StartedAt.AddMinutes(LateRegMinutes) - DateTime.Now).TotalSeconds : 0; } }
        public long Pool { get { return Fee * Entries.Count + RebuyFee * Entries.Sum(e => e.Rebuys); } }
        public long Bonus(int rank) { return rank >= 1 && rank <= Percents.Length ? Pool * Percents[rank - 1] / 100 : 0; }
        public ContestEntry EntryOf(Player p) { return p == null ? null : Entries.FirstOrDefault(e => e.P == p); }

        /// <summary>The next occurrence: the same settings, no one signed up.</summary>
        public Contest Copy(long id, DateTime at)
        {
            var c = (Contest)MemberwiseClone();
            c.Id = id; c.StartAt = at; c.Listed = false; c.Next = null;
            c.Entries = new List<ContestEntry>();
            c.Tables = new List<Table>();
            return c;
        }
    }

    public static class ContestApi
    {
        public static void Register(StandInServer server)
        {
            GameState st = server.State;
            DateTime now = DateTime.Now;
            Add(server, new Contest { Name = "德州每日锦标赛", Fee = 2000, Award = "冠军金杯", AwardMoney = 20000, Bots = 2, StartAt = now.AddMinutes(30), RebuyFee = 2000, RebuyChip = 3000, RebuyLimit = 2, RebuyMinutes = 20 });
            Add(server, new Contest { Name = "奥马哈锦标赛", GameType = 2, Fee = 5000, Bots = 1, StartAt = now.AddMinutes(45) });
            Add(server, new Contest { Name = "密码邀请赛", Fee = 1000, Password = "8888", Bots = 3, StartAt = now.AddMinutes(20) });
            Add(server, new Contest { Name = "门票赛", Fee = 10000, Tickets = 1, Diamonds = 50, Bots = 2, StartAt = now.AddMinutes(60) });
            Add(server, new Contest { Name = "三人快赛", Fee = 1000, Award = "快赛奖牌", AwardMoney = 5000, Capacity = 3, Bots = 2, StartAt = now.AddMinutes(90), PeriodMinutes = 30, RebuyFee = 1000, RebuyChip = 3000, RebuyLimit = 1, RebuyMinutes = 10 });
            Add(server, new Contest { Name = "延迟报名赛", Fee = 1000, Capacity = 9, Bots = 4, LateRegMinutes = 120, StartAt = now, RebuyFee = 1000, RebuyChip = 3000, RebuyLimit = 1, RebuyMinutes = 30 }); // starts at the first tick
            st.ContestClock = new Timer(_ =>
            {
                lock (st.Sync)
                {
                    try { Tick(server); } catch (Exception e) { Console.WriteLine("[contests] " + e); }
                }
            }, null, 1000, 1000);

            // The 5-second GetMyContest poll: the contests I joined; a joined contest that started and was not shown yet is
            // first pushed alone as JOINED_CONTEST_TYPE 1 (the client then asks its contest server for the table, 64).
            server.MyContests = p =>
            {
                var mine = st.Contests.Where(c => c.Status >= 2 && c.Status <= 4 && c.EntryOf(p) != null).ToList();
                Contest starting = mine.FirstOrDefault(c => c.Status == 4 && c.EntryOf(p).Rank == 0 && !c.EntryOf(p).Popped);
                if (starting != null && p.Lobby != null && !p.Lobby.Closed)
                    p.Lobby.Send(38, 1, new JsonObject { ["JOINED_CONTEST"] = new JsonArray(Mine(server, starting, p)), ["JOINED_CONTEST_TYPE"] = 1, ["RETURN_CONTEST"] = false });
                return J.Arr(mine, c => Mine(server, c, p));
            };

            // GetContestCommand: the MTT contests of a game type (none are sit-and-go).
            server.On(22, (ses, b) =>
            {
                int type = J.I(b, "GAME_TYPE", 1);
                bool sng = J.B(b, "CONTEST_IS_SNG");
                var list = st.Contests.Where(c => c.Listed && !sng && c.GameType == type && c.Status >= 2 && c.Status <= 4);
                ses.Send(22, 1, new JsonObject { ["GAME_TYPE"] = type, ["CONTEST_LIST_TYPE"] = sng ? 1 : 0, ["CONTEST_LIST"] = J.Arr(list, c => ToJson(server, c, true)) });
            });

            // GetContestPrizeInfoCommand (contest list and table menu): the pool and what each rank wins.
            server.On(58, (ses, b) =>
            {
                Contest c = st.ContestById(J.L(b, "CONTEST_ID"));
                var prize = new JsonObject { ["totalCGem"] = 0, ["totalPot"] = c == null ? 0 : c.Pool, ["awardList"] = new JsonArray(), ["rankedPrizeList"] = new JsonArray() };
                if (c != null)
                {
                    if (c.Award != null)
                        prize["awardList"].AsArray().Add(new JsonObject { ["rankStart"] = 1, ["rankEnd"] = 1, ["award"] = new JsonObject { ["name"] = c.Award, ["url"] = st.ImageBase + "awards/contest" + c.Id + ".png" } });
                    for (int r = 1; r <= c.Percents.Length; r++)
                        prize["rankedPrizeList"].AsArray().Add(new JsonObject { ["rankStart"] = r, ["rankEnd"] = r, ["bonus"] = c.Bonus(r), ["customGems"] = 0 });
                }
                ses.Send(58, c == null ? 2 : 1, new JsonObject { ["CONTEST_ID"] = J.L(b, "CONTEST_ID"), ["CONTEST_PRIZE"] = prize });
            });

            // JoinContestPrerequisiteCommand: may I sign up, and how may I pay.
            server.On(42, (ses, b) =>
            {
                Player p = server.PlayerOf(ses, b);
                Contest c = st.ContestById(J.L(b, "CONTEST_ID"));
                int code = Check(c, p);
                var body = code != 0 ? new JsonObject() : new JsonObject
                {
                    ["CONTEST_NEED_PWD"] = c.Password.Length > 0 ? 1 : 0, ["CAN_USE_MONEY"] = p.Money >= c.Fee, ["CAN_USE_CONTEST_CARD"] = false,
                    ["CAN_USE_TICKET"] = CanTicket(c, p), ["CONTEST_TICKETS_COUNT"] = p.Tickets, ["CONTEST_TICKETS_NAME"] = "锦标赛门票",
                    ["CAN_USE_CURRENCY"] = CanDiamonds(c, p), ["CURRENCY_COUNT"] = p.Diamonds, ["CURRENCY_TYPE"] = 1, ["CURRENCY_NAME"] = "钻石",
                };
                body["CONTEST_ID"] = J.L(b, "CONTEST_ID");
                body["CONTEST_REGISTER_RESULT_CODE"] = code;
                ses.Send(42, p == null || c == null ? 2 : 1, body);
            });

            // JoinContestCommand: CONTEST_PWD, USE_TICKET, CURRENCY_TYPE (1 = diamonds); pays and signs up; a running contest seats at once.
            server.On(23, (ses, b) =>
            {
                Player p = server.PlayerOf(ses, b);
                Contest c = st.ContestById(J.L(b, "CONTEST_ID"));
                int code = Check(c, p);
                ContestEntry e = null;
                if (code == 0 && c.Password.Length > 0 && J.S(b, "CONTEST_PWD") != c.Password) code = 9;
                if (code == 0)
                {
                    e = new ContestEntry { P = p, Nick = p.Nick };
                    if (J.B(b, "USE_TICKET")) { if (CanTicket(c, p)) { e.Paid = 1; p.Tickets -= c.Tickets; } else code = 11; }
                    else if (J.I(b, "CURRENCY_TYPE") == 1) { if (CanDiamonds(c, p)) { e.Paid = 2; p.Diamonds -= c.Diamonds; } else code = 4; }
                    else if (p.Money >= c.Fee) p.Money -= c.Fee;
                    else code = 4;
                }
                ses.Send(23, p == null || c == null ? 2 : 1, new JsonObject { ["CONTEST_ID"] = J.L(b, "CONTEST_ID"), ["CONTEST_REG_ERROR"] = code, ["CONTEST_REG_SUB_ERROR"] = code == 0 && c.Status == 4 ? 1 : 0 });
                if (code == 0) Enter(server, c, e); // after the reply: the client takes the sign-up before the list changes it brings (74, 48)
            });

            // WithdrawContestCommand: before the start only; the fee goes back the way it was paid.
            server.On(24, (ses, b) =>
            {
                Player p = server.PlayerOf(ses, b);
                Contest c = st.ContestById(J.L(b, "CONTEST_ID"));
                ContestEntry e = c == null ? null : c.EntryOf(p);
                int code = e == null ? 1 : c.Status != 2 ? 2 : 0; // a full one starts within the second
                if (code == 0)
                {
                    c.Entries.Remove(e);
                    Refund(c, e);
                    c.Status = 2;
                    Tell48(server, c);
                }
                ses.Send(24, p == null ? 2 : 1, new JsonObject { ["CONTEST_ID"] = J.L(b, "CONTEST_ID"), ["CONTEST_WITHDRAW_CODE"] = code });
            });

            // ContestPrePopCommand (a contest I joined started) and ReturnContestCommand: my contest table (66).
            foreach (int id in new[] { 64, 41 })
                server.On(id, (ses, b) =>
                {
                    Player p = server.PlayerOf(ses, b);
                    Contest c = st.ContestById(J.L(b, "CONTEST_ID"));
                    ContestEntry e = c == null ? null : c.EntryOf(p);
                    if (e == null || e.Rank != 0 || c.Status != 4 || e.Table == null) { ses.Send(66, 2, new JsonObject { ["CONTEST_ID"] = J.L(b, "CONTEST_ID") }); return; }
                    bool first = !e.Popped;
                    e.Popped = true;
                    ses.Send(66, 1, new JsonObject
                    {
                        ["CONTEST_ID"] = c.Id, ["CONTEST_FIRST_TIME"] = first ? 1 : 0, ["CONTEST_START_TIME"] = c.StartedAt.ToString("yyyy-MM-dd HH:mm:ss"),
                        ["GAME_LIMIT_TYPE"] = 2, ["TABLE_ID"] = e.Table.Id, ["GAME_TABLE_BET_LOW"] = c.SB, ["GAME_TABLE_BET_HIGH"] = c.BB,
                        ["GAME_CAPACITY"] = 6, ["GAME_TYPE"] = c.GameType, ["IP"] = server.Host, ["PORT"] = server.TablePort,
                    });
                });

            // GetContestDetailInfoCommand (at the table): players left, my rank, average chips, blinds now and next.
            server.On(57, (ses, b) =>
            {
                Player p = server.PlayerOf(ses, b);
                Contest c = st.ContestById(J.L(b, "CONTEST_ID"));
                if (c == null) { ses.Send(57, 2, new JsonObject { ["CONTEST_DETAIL"] = new JsonObject() }); return; }
                ContestEntry me = c.EntryOf(p);
                var alive = c.Alive.ToList();
                ses.Send(57, 1, new JsonObject
                {
                    ["CONTEST_ID"] = c.Id,
                    ["CONTEST_DETAIL"] = new JsonObject
                    {
                        ["type"] = 1, ["rebuy"] = me != null && RebuyCode(c, me) == 0,
                        ["myRank"] = me == null ? 0 : me.Rank != 0 ? me.Rank : 1 + alive.Count(x => x.ChipCount > me.ChipCount),
                        ["regCount"] = c.Entries.Count, ["aliveCount"] = alive.Count, ["avgChip"] = alive.Count == 0 ? 0 : alive.Sum(x => x.ChipCount) / alive.Count,
                        ["smallBlind"] = c.SB, ["bigBlind"] = c.BB, ["nextSmallBlind"] = 2 * c.SB, ["nextBigBlind"] = 2 * c.BB,
                    },
                });
            });

            // GetContestPlayerRankCommand: those still in by chips, then those out by rank.
            server.On(55, (ses, b) =>
            {
                Contest c = st.ContestById(J.L(b, "CONTEST_ID"));
                var rows = new JsonArray();
                if (c != null)
                {
                    int r = 0;
                    foreach (ContestEntry e in c.Alive.OrderByDescending(x => x.ChipCount).Concat(c.Entries.Where(x => x.Rank != 0).OrderBy(x => x.Rank)))
                        rows.Add(new JsonObject
                        {
                            ["PLAYER_ID"] = e.Id, ["USERNAME"] = e.P != null ? e.P.Name : e.Nick, ["USERNICK"] = e.Nick,
                            ["CHIP_COUNT"] = e.ChipCount, ["RANK"] = e.Rank != 0 ? e.Rank : ++r,
                        });
                }
                ses.Send(55, c == null ? 2 : 1, new JsonObject { ["CONTEST_ID"] = J.L(b, "CONTEST_ID"), ["CONTEST_REGISTERS"] = rows });
            });

            // ContestRebuyCommand: chips for the rebuy fee, in the rebuy time or the final add-on break.
            server.On(93, (ses, b) =>
            {
                Player p = server.PlayerOf(ses, b);
                Contest c = st.ContestById(J.L(b, "CONTEST_ID"));
                ContestEntry e = c == null ? null : c.EntryOf(p);
                int code = c == null ? 6 : RebuyCode(c, e);
                if (code == 0)
                {
                    p.Money -= c.RebuyFee;
                    e.Rebuys++;
                    e.RebuyOffered = false;
                    Seat seat = e.Seat;
                    if (seat != null && (!e.Table.Running || !seat.InHand)) seat.Balance += c.RebuyChip;
                    else e.Pending += c.RebuyChip;
                }
                ses.Send(93, 1, new JsonObject { ["CONTEST_ID"] = J.L(b, "CONTEST_ID"), ["ERROR_CODE"] = code });
            });

            // GetContestInfoCommand (after a move, 80): the player's contest table now, as a table status (20).
            server.On(25, (ses, b) =>
            {
                Player p = server.PlayerOf(ses, b);
                Contest c = st.ContestById(J.L(b, "CONTEST_ID"));
                ContestEntry e = c == null ? null : c.EntryOf(p);
                if (e == null || e.Table == null) { ses.Send(25, 2, new JsonObject { ["CONTEST_ID"] = J.L(b, "CONTEST_ID") }); return; }
                p.Table = ses;
                p.TableSeen = DateTime.UtcNow;
                ses.Send(20, 1, e.Table.StatusFor(p));
                e.Table.Wake();
            });
        }

        static JsonObject Mine(StandInServer s, Contest c, Player p)
        {
            return new JsonObject { ["CONTEST_ID"] = c.Id, ["CONTEST_STATUS"] = c.Status, ["RANK"] = c.EntryOf(p).Rank, ["HOST"] = s.Host, ["PORT"] = s.ContestPort };
        }

        public static JsonObject ToJson(StandInServer s, Contest c, bool withNext)
        {
            var o = new JsonObject
            {
                ["CONTEST_ID"] = c.Id, ["CONTEST_NAME"] = c.Name, ["LOCALE_NAME"] = new JsonObject { ["zh_CN"] = c.Name }, ["GAME_TYPE"] = c.GameType,
                ["CONTEST_STATUS"] = c.Status, ["CONTEST_IS_SNG"] = false,
                ["CONTEST_REGISTER_COUNT"] = c.Entries.Count, ["CONTEST_CAPACITY"] = c.Capacity, ["CONTEST_MIN_CAPACITY"] = c.MinPlayers,
                ["GAME_CAPACITY"] = 6, ["GAME_LIMIT"] = 2, ["CONTEST_START_TIME"] = c.StartAt.ToString("yyyy-MM-dd HH:mm:ss"),
                ["CONTEST_START_TIME_MSECONDS"] = new DateTimeOffset(c.StartAt).ToUnixTimeMilliseconds(), ["CONTEST_NEED_PWD"] = c.Password.Length > 0,
                ["ALLOW_REBUY"] = c.RebuyLimit > 0, ["REBUY_FEE"] = c.RebuyFee, ["REBUY_CHIP"] = c.RebuyChip, ["REBUY_LIMIT"] = c.RebuyLimit, ["REBUY_TIME"] = c.RebuyMinutes,
                ["BLIND_INCREASEMENT"] = c.BlindMinutes, ["LATE_REG_STATUS"] = c.LateOpen ? 1 : 0, ["LATE_REG_DURATION"] = c.LateRegMinutes,
                ["CONTEST_LATE_REG_REMAIN_TIME"] = c.LateLeft,
                ["CONTEST_REGISTER_FEE"] = new JsonObject { ["fee"] = c.Fee, ["currencyCount"] = c.Diamonds, ["currencyType"] = c.Diamonds > 0 ? 1 : 0, ["currencyName"] = "钻石" },
                ["SERVER_LIST"] = new JsonArray(s.Host + ":" + s.ContestPort),
            };
            if (withNext && c.Next != null) o["NEXT_CONTEST_INFO"] = ToJson(s, c.Next, false);
            return o;
        }

        static bool CanTicket(Contest c, Player p) { return c.Tickets > 0 && p.Tickets >= c.Tickets; }
        static bool CanDiamonds(Contest c, Player p) { return c.Diamonds > 0 && p.Diamonds >= c.Diamonds; }

        /// <summary>The sign-up result code: 0 ok, 1 signed up already, 2 full, 4 not enough to pay, 5 closed, 12 unknown.</summary>
        static int Check(Contest c, Player p)
        {
            if (c == null || p == null) return 12;
            if (!c.Open) return 5;
            if (c.EntryOf(p) != null) return 1;
            if (c.Entries.Count >= c.Capacity) return 2;
            return p.Money >= c.Fee || CanTicket(c, p) || CanDiamonds(c, p) ? 0 : 4;
        }

        /// <summary>The rebuy result code: 0 ok, 1 no rebuys, 2 limit reached, 3 not enough money, 4 too late, 5 too many chips, 6 not in the contest.</summary>
        static int RebuyCode(Contest c, ContestEntry e)
        {
            if (c.RebuyLimit <= 0) return 1;
            if (e == null || e.Rank != 0 || c.Status != 4) return 6;
            if (e.Rebuys >= c.RebuyLimit) return 2;
            if (e.P.Money < c.RebuyFee) return 3;
            if (DateTime.Now > c.StartedAt.AddMinutes(c.RebuyMinutes) && DateTime.Now > c.AddOnUntil) return 4;
            return e.ChipCount > c.StartChips ? 5 : 0;
        }

        static void Refund(Contest c, ContestEntry e)
        {
            if (e.P == null) return;
            if (e.Paid == 1) e.P.Tickets += c.Tickets;
            else if (e.Paid == 2) e.P.Diamonds += c.Diamonds;
            else e.P.Money += c.Fee;
        }

        /// <summary>Lists a contest (with its bots signed up) and makes its next occurrence.</summary>
        public static Contest Add(StandInServer s, Contest c)
        {
            GameState st = s.State;
            if (c.Id == 0) c.Id = st.NextContestId++;
            st.Contests.Add(c);
            for (int i = 0; i < c.Bots; i++) { int id = st.NextContestBot++; c.Entries.Add(new ContestEntry { BotId = id, Nick = "机器人" + id % 1000 }); }
            c.Next = c.Copy(st.NextContestId++, (c.StartAt > DateTime.Now ? c.StartAt : DateTime.Now).AddMinutes(c.PeriodMinutes));
            st.Contests.Add(c.Next);
            return c;
        }

        /// <summary>Another contestant (a bot) signs up: the lobbies hear the new count (48); a full contest starts.</summary>
        public static void BotSignsUp(StandInServer s, Contest c)
        {
            int id = s.State.NextContestBot++;
            Enter(s, c, new ContestEntry { BotId = id, Nick = "机器人" + id % 1000 });
        }

        /// <summary>A paid sign-up: a running contest seats at once (a late sign-up; the client asks for the table itself), a full one starts a second later.</summary>
        static void Enter(StandInServer s, Contest c, ContestEntry e)
        {
            c.Entries.Add(e);
            if (c.Status == 4) { e.Popped = true; SeatEntry(s, c, e); }
            else if (c.Entries.Count >= c.Capacity) { c.Status = 3; c.StartAt = DateTime.Now.AddSeconds(1); } // the clock starts it: well after the sign-up's reply
            Tell48(s, c);
        }

        /// <summary>The contest's time came or it is full: it starts at its tables (or is cancelled with too few players), and its next occurrence is listed.</summary>
        public static void Start(StandInServer s, Contest c)
        {
            GameState st = s.State;
            if (c.Next != null)
            {
                st.Contests.Remove(c.Next);
                c.Next.Listed = true;
                Contest next = Add(s, c.Next);
                ToLobbies(st, 74, new JsonObject { ["GAME_TYPE"] = next.GameType, ["ACTION"] = 1, ["IS_CONTEST"] = true, ["GAME_TABLES"] = new JsonArray(ToJson(s, next, true)) });
            }
            if (c.Entries.Count < c.MinPlayers)
            {
                c.Status = 6;
                foreach (ContestEntry e in c.Entries) { Refund(c, e); if (e.P != null) Tell(e.P, 49, new JsonObject { ["BREAKING_TYPE"] = 4, ["CONTEST_ID"] = c.Id }); }
                Tell48(s, c);
                return;
            }
            c.Status = 4;
            c.StartedAt = DateTime.Now;
            c.Level = 0;
            c.Blinds = new Arena { GameType = c.GameType, Name = c.Name, SB = c.SB, BB = c.BB, MaxMoney = 2 * c.StartChips };
            int n = (c.Entries.Count + 5) / 6;
            for (int i = 0; i < n; i++) NewTable(s, c);
            foreach (ContestEntry e in c.Entries) SeatEntry(s, c, e);
            Tell48(s, c);
        }

        static Table NewTable(StandInServer s, Contest c)
        {
            var t = new Table(s, s.Tables, s.State.NextContestTable++, c.Blinds) { ContestId = c.Id };
            t.BeforeHand = () => BeforeHand(s, c, t);
            c.Tables.Add(t);
            s.Tables.All.Add(t);
            return t;
        }

        /// <summary>Seats a contestant with the starting chips at the contest table with the fewest players.</summary>
        static void SeatEntry(StandInServer s, Contest c, ContestEntry e)
        {
            Table t = c.Tables.Where(x => x.FreeSeat() >= 0).OrderBy(x => x.Occupied().Count()).FirstOrDefault() ?? NewTable(s, c);
            e.Chips = c.StartChips;
            Place(t, e, c.StartChips);
            t.Wake();
        }

        static void Place(Table t, ContestEntry e, long chips)
        {
            int i = t.FreeSeat();
            t.Seats[i] = new Seat { No = Table.SeatNos[i], P = e.P, BotId = e.BotId, BotNick = e.Nick, Balance = chips };
            e.Table = t;
            t.ToAll(4, new JsonObject
            {
                ["PLAYER_ID"] = e.Id, ["USERNAME"] = e.P != null ? e.P.Name : e.Nick, ["USERNICK"] = e.Nick, ["MONEY_TAKEN"] = chips, ["SEAT_NO"] = t.Seats[i].No,
                ["USER_THUMBNAIL_CODE"] = 0, ["USER_THUMBNAIL_URL"] = "", ["STAR_COUNT"] = 0, ["GAME_RUNNING"] = t.Running ? 1 : 0,
            }, e.P);
        }

        /// <summary>Before each hand at a contest table: rebuys, eliminations, the end, blinds, the final add-on, table breaks; deals while a contestant is at his contest table.</summary>
        static bool BeforeHand(StandInServer s, Contest c, Table t)
        {
            if (c.Status != 4) return false;
            DateTime now = DateTime.Now;
            var here = c.Alive.Where(x => x.Table == t).ToList();
            foreach (ContestEntry e in here.Where(x => x.Pending > 0)) { Seat seat = e.Seat; if (seat != null) seat.Balance += e.Pending; e.Pending = 0; }
            int alive = c.Alive.Count();
            foreach (ContestEntry e in here)
            {
                if (e.ChipCount > 0) { e.RebuyOffered = false; continue; }
                if (e.P != null && !e.RebuyOffered && RebuyCode(c, e) == 0)
                {
                    e.RebuyOffered = true;
                    Tell(e.P, 94, new JsonObject { ["MONEY_TAKEN"] = c.RebuyChip, ["BALANCE"] = e.P.Money });
                    continue;
                }
                Out(s, c, e, alive--);
            }
            if (c.Alive.Count() <= 1 || !c.LateOpen && !c.Alive.Any(x => x.P != null)) { Finish(s, c); return false; }
            int level = (int)((now - c.StartedAt).TotalMinutes / c.BlindMinutes);
            if (level > c.Level)
            {
                c.Level = level;
                c.Blinds.SB = c.SB;
                c.Blinds.BB = c.BB;
                foreach (Table x in c.Tables) x.ToAll(50, new JsonObject { ["ADD_BLIND"] = c.SB + "/" + c.BB });
            }
            if (c.RebuyLimit > 0 && !c.AddOnTold && now > c.StartedAt.AddMinutes(c.RebuyMinutes))
            {
                c.AddOnTold = true;
                c.AddOnUntil = now.AddSeconds(30);
                foreach (Table x in c.Tables) x.ToAll(49, new JsonObject { ["BREAKING_TYPE"] = 1, ["CONTEST_ID"] = c.Id });
            }
            if (c.Tables.Count > 1 && t == c.Tables.OrderBy(x => x.Occupied().Count()).First()
                && (c.Alive.Count() <= 6 * (c.Tables.Count - 1) || t.Occupied().Count() < 2)) { Break(s, c, t); return false; }
            if (!c.Alive.Any(x => x.P != null && x.P.Table != null && !x.P.Table.Closed)) return false;
            foreach (Table x in c.Tables) if (x != t) x.Wake();
            return true;
        }

        /// <summary>A contestant is out: ranked, paid his prize, told the result (37); the table is told he left (30).</summary>
        static void Out(StandInServer s, Contest c, ContestEntry e, int rank)
        {
            Seat seat = e.Seat;
            e.Rank = rank;
            e.Chips = 0;
            if (seat != null)
            {
                e.Table.Seats[Array.IndexOf(e.Table.Seats, seat)] = null;
                e.Table.ToAll(30, new JsonObject { ["PLAYER_ID"] = e.Id, ["TABLE_ID"] = e.Table.Id, ["CONTEST_ID"] = c.Id, ["SEAT_NO"] = seat.No }, e.P);
            }
            if (e.P == null) return;
            long bonus = c.Bonus(rank);
            e.P.Money += bonus;
            var info = new JsonObject { ["bonus"] = bonus, ["customGems"] = 0, ["points"] = 10 * (c.Entries.Count - rank) };
            if (rank == 1 && c.Award != null) { info["award"] = new JsonObject { ["name"] = c.Award }; MailApi.SendPrize(s.State, e.P, c.Id, c.Name, rank, c.AwardMoney, (c.Award, 0)); }
            Tell(e.P, 37, new JsonObject { ["CONTEST_ID"] = c.Id, ["PLAYER_ID"] = e.Id, ["RANK"] = rank, ["CONTEST_NAME"] = c.Name, ["CONTEST_RESULT_INFO"] = info });
        }

        /// <summary>The end: those left are ranked by chips (the last one wins), the tables close.</summary>
        static void Finish(StandInServer s, Contest c)
        {
            var left = c.Alive.OrderBy(x => x.ChipCount).ToList();
            int rank = left.Count;
            foreach (ContestEntry e in left) Out(s, c, e, rank--);
            c.Status = 5;
            foreach (Table t in c.Tables) { t.Stop(); s.Tables.All.Remove(t); }
            c.Tables.Clear();
            Tell48(s, c);
        }

        /// <summary>Breaks a short table: its players move to the other tables (49 re-seating, 80 the table server to reconnect to).</summary>
        static void Break(StandInServer s, Contest c, Table t)
        {
            foreach (ContestEntry e in c.Alive.Where(x => x.Table == t).ToList())
            {
                Table to = c.Tables.Where(x => x != t && x.FreeSeat() >= 0).OrderBy(x => x.Occupied().Count()).FirstOrDefault();
                if (to == null) return;
                Seat seat = e.Seat;
                t.Seats[Array.IndexOf(t.Seats, seat)] = null;
                t.ToAll(30, new JsonObject { ["PLAYER_ID"] = e.Id, ["TABLE_ID"] = t.Id, ["CONTEST_ID"] = c.Id, ["SEAT_NO"] = seat.No }, e.P);
                Place(to, e, seat.Balance);
                if (e.P == null) continue;
                Tell(e.P, 49, new JsonObject { ["BREAKING_TYPE"] = c.Tables.Count == 2 ? 3 : 2, ["CONTEST_ID"] = c.Id });
                Tell(e.P, 80, new JsonObject { ["HOST"] = s.Host, ["PORT"] = s.TablePort, ["ERROR_CODE"] = 0 });
            }
            t.Stop();
            c.Tables.Remove(t);
            s.Tables.All.Remove(t);
            foreach (Table x in c.Tables) x.Wake();
        }

        /// <summary>Contests whose time came start; a closing late registration is told to the lobbies.</summary>
        static void Tick(StandInServer s)
        {
            foreach (Contest c in s.State.Contests.Where(x => x.Listed && (x.Status == 2 || x.Status == 3) && x.StartAt <= DateTime.Now).ToList()) Start(s, c);
            foreach (Contest c in s.State.Contests.Where(x => x.Status == 4 && x.LateRegMinutes > 0 && !x.LateTold && !x.LateOpen).ToList()) { c.LateTold = true; Tell48(s, c); }
        }

        static void Tell(Player p, int cmd, JsonObject body)
        {
            if (p.Table != null && !p.Table.Closed) p.Table.Send(cmd, 1, body);
        }

        static void ToLobbies(GameState st, int cmd, JsonObject body)
        {
            foreach (Player p in st.Players.Values) if (p.Lobby != null && !p.Lobby.Closed) p.Lobby.Send(cmd, 1, body);
        }

        /// <summary>48 to every lobby: the contest's sign-up count and status.</summary>
        static void Tell48(StandInServer s, Contest c)
        {
            ToLobbies(s.State, 48, new JsonObject
            {
                ["CONTEST_LIST_TYPE"] = 0,
                ["CONTEST_LIST"] = new JsonArray(new JsonObject
                {
                    ["CONTEST_ID"] = c.Id, ["CONTEST_REGISTER_COUNT"] = c.Entries.Count, ["CONTEST_STATUS"] = c.Status,
                    ["LATE_REG_STATUS"] = c.LateOpen ? 1 : 0, ["CONTEST_LATE_REG_REMAIN_TIME"] = c.LateLeft,
                }),
            });
        }
    }
}
