// Part of the stand-in for the game's servers: one cash table and its dealer (shuffled deck, blinds, turns, betting rounds, side pots, showdown); bots check or call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandIn
{
    public sealed class Table
    {
        /// <summary>Server seat numbers of a six-seat table (the client maps them to its six places).</summary>
        public static readonly int[] SeatNos = { 1, 2, 4, 6, 8, 9 };
        public const int TurnSeconds = 20;

        readonly StandInServer server;
        readonly Tables tables;
        public readonly int Id;
        public readonly Arena A;
        public readonly Seat[] Seats = new Seat[6];
        readonly List<Seat> departed = new List<Seat>();
        public readonly List<Card> Board = new List<Card>();
        List<Card> deck = new List<Card>();
        /// <summary>Texas poker game state by name: Initial, AssignDealer, SmallBlind, BigBlind, Preflop, Flop, Turn, River, Finished.</summary>
        public string Hand = "Initial";
        public long Sn, Pot, CurrentBet, MinRaise;
        public int DealerIdx = -1, Turn = -1;
        /// <summary>The seat at <see cref="Turn"/> has been asked to act (7) and has not yet acted.</summary>
        public bool Asking;
        Timer timer;
        int gen;
        /// <summary>A contest table: its contest, and what the contest does before each hand instead of a cash table's buy-ins (false: no hand now).</summary>
        public long ContestId = -1;
        public Func<bool> BeforeHand;

        public Table(StandInServer s, Tables t, int id, Arena a) { server = s; tables = t; Id = id; A = a; }

        public bool Running { get { return Hand != "Initial" && Hand != "Finished"; } }
        bool Omaha { get { return A.GameType == 2; } }
        public IEnumerable<Seat> Occupied() { return Seats.Where(x => x != null); }
        public IEnumerable<Seat> Humans() { return Occupied().Where(x => x.Human); }
        public Seat SeatOf(Player p) { return Seats.FirstOrDefault(x => x != null && x.P == p); }
        public int FreeSeat() { return Array.IndexOf(Seats, null); }
        int Idx(Seat s) { return Array.IndexOf(Seats, s); }

        public JsonObject Summary()
        {
            return new JsonObject
            {
                ["IP"] = server.Host, ["PORT"] = server.TablePort, ["TABLE_ID"] = Id, ["TABLE_NAME"] = A.Name, ["GAME_TYPE"] = A.GameType,
                ["GAME_CAPACITY"] = A.Capacity, ["GAME_LIMIT_TYPE"] = A.LimitType, ["LOCALE_NAME"] = new JsonObject { ["zh_CN"] = A.Name },
            };
        }

        // ---- seating ----

        public void AddBot(int id)
        {
            int i = FreeSeat();
            if (i < 0) return;
            Seats[i] = new Seat { No = SeatNos[i], BotId = id, BotNick = "机器人" + (id % 1000), Balance = A.MaxMoney / 2, Wallet = A.MaxMoney * 5 };
        }

        public void Sit(Player p)
        {
            int i = FreeSeat();
            long take = Math.Min(p.Money, Math.Max(A.MinMoney, A.MaxMoney / 2));
            p.Money -= take;
            var s = Seats[i] = new Seat { No = SeatNos[i], P = p, Balance = take };
            p.TableSeen = DateTime.UtcNow;
            ToAll(4, new JsonObject
            {
                ["PLAYER_ID"] = p.Id, ["USERNAME"] = p.Name, ["USERNICK"] = p.Nick, ["MONEY_TAKEN"] = take, ["SEAT_NO"] = s.No,
                ["USER_THUMBNAIL_CODE"] = 0, ["USER_THUMBNAIL_URL"] = "", ["STAR_COUNT"] = 0, ["GAME_RUNNING"] = Running ? 1 : 0,
            }, p);
        }

        /// <summary>A player leaves: he folds if in the hand, his chips go back to his money, the others are told (30).</summary>
        public void Leave(Seat s, bool tellHim)
        {
            if (s == null) return;
            int i = Idx(s);
            bool hisTurn = Running && i == Turn;
            if (Running && s.Live)
            {
                s.Folded = true;
                ToAll(15, new JsonObject { ["PLAYER_ID"] = s.Id, ["IS_FREE_HOSTING"] = false });
            }
            if (s.Human) s.P.Money += s.Balance + s.Pending;
            s.Pending = 0;
            s.Balance = 0;
            if (Running) departed.Add(s);
            var quit = new JsonObject { ["PLAYER_ID"] = s.Id, ["TABLE_ID"] = Id, ["CONTEST_ID"] = -1, ["SEAT_NO"] = s.No };
            ToAll(30, quit, tellHim ? null : s.P);
            Seats[i] = null;
            if (Running && (hisTurn || Occupied().Count(x => x.Live) < 2)) Advance();
        }

        /// <summary>REFRESH_MONEY_PREREQUISITE (35): asks a player whose chips fell below the big blind to buy more; he sits out meanwhile.</summary>
        public void AskTopUp(Seat s)
        {
            s.AskedTopUp = true;
            if (s.P.Table != null) s.P.Table.Send(35, 1, new JsonObject { ["TABLE_ID"] = Id, ["PLAYER_ID"] = s.Id });
        }

        // ---- messages ----

        /// <summary>Sends to every seated human (but <paramref name="except"/>) over his table socket.</summary>
        public void ToAll(int cmd, JsonObject body, Player except = null)
        {
            foreach (Seat s in Humans())
                if (s.P != except && s.P.Table != null && !s.P.Table.Closed) s.P.Table.Send(cmd, 1, body);
        }

        public JsonObject StatusFor(Player viewer)
        {
            var pots = Pots();
            var players = new JsonArray();
            int sb = -1, bb = -1;
            if (Running) { sb = BlindIdx(true); bb = BlindIdx(false); }
            foreach (Seat s in Occupied())
            {
                int i = Idx(s);
                var o = new JsonObject
                {
                    ["PLAYER_ID"] = s.Id, ["SEAT_NO"] = s.No, ["USERNICK"] = s.Nick, ["USERNAME"] = s.Human ? s.P.Name : s.Nick,
                    ["BALANCE"] = s.Balance, ["PLAYER_IN_GAME"] = Running ? s.InHand : s.Balance > 0, ["USER_STATUS"] = s.Away ? 2 : 0, ["USER_MONEY"] = s.Human ? s.P.Money : s.Wallet, ["ACTION"] = s.LastAction,
                    ["PLAYER_ROLE"] = i == DealerIdx ? "Dealer" : i == sb ? "SmallBlind" : i == bb ? "BigBlind" : "Normal",
                    ["BET_AMOUNT"] = s.Bet, ["MT_AVATAR_ID"] = s.Human ? s.P.AvatarId : 1 + s.BotId % 2, ["USER_LEVEL"] = s.Human ? s.P.Level : 1,
                    ["GENDER"] = s.Human ? s.P.Gender == 1 : true, ["USER_THUMBNAIL_URL"] = "", ["USER_THUMBNAIL_CODE"] = 0,
                };
                if (s.Human && s.P == viewer && s.Hole != null && Running) o["PLAYER_CARDS"] = Card.List(s.Hole);
                players.Add(o);
            }
            return new JsonObject
            {
                ["TABLE_ID"] = Id, ["CONTEST_ID"] = ContestId, ["GAME_TABLE_BET_LOW"] = A.SB, ["GAME_TABLE_BET_HIGH"] = A.BB, ["TABLE_SN"] = Sn,
                ["CONTEST_FINAL_TABLE"] = 0, ["HAND"] = Hand, ["BOXTIME"] = 0, ["OPEN_BOX"] = 0, ["BOXTIMES"] = 0, ["SPEED_TYPE"] = 3,
                ["POT_AMOUNT"] = Pot + Occupied().Sum(x => x.Bet), ["MAIN_POT_AMOUNT"] = pots.Count > 0 ? pots[0].Amount : 0,
                ["CARDS"] = Card.List(Board), ["SIDE_POOL_LIST"] = J.Arr(pots.Skip(1), x => new JsonObject { ["SIDE_AMOUNT"] = x.Amount }),
                ["PLAYERS_STATUS"] = players,
            };
        }

        // ---- timing ----

        void Later(double seconds, Action a)
        {
            int g = ++gen;
            timer?.Dispose();
            timer = new Timer(_ =>
            {
                lock (server.State.Sync)
                {
                    if (g != gen) return;
                    try { a(); } catch (Exception e) { Console.WriteLine("[table " + Id + "] " + e); }
                }
            }, null, (int)Math.Max(1, seconds * 1000 * server.DealerPace), Timeout.Infinite);
        }

        public void Stop() { gen++; timer?.Dispose(); timer = null; }

        /// <summary>Starts dealing when a connected player sits here and no hand runs.</summary>
        public void Wake()
        {
            if (!Running && timer == null) Later(2, StartHand);
        }

        // ---- the hand ----

        int Next(int from, Func<Seat, bool> ok)
        {
            for (int k = 1; k <= 6; k++)
            {
                int i = ((from < 0 ? -1 : from) + k + 6) % 6;
                if (Seats[i] != null && ok(Seats[i])) return i;
            }
            return -1;
        }

        int BlindIdx(bool small)
        {
            int n = Occupied().Count(x => x.InHand);
            int sb = n == 2 ? DealerIdx : Next(DealerIdx, x => x.InHand);
            return small ? sb : Next(sb, x => x.InHand);
        }

        void StartHand()
        {
            timer?.Dispose(); timer = null;
            DateTime now = DateTime.UtcNow;
            if (BeforeHand != null) { if (!BeforeHand()) { Hand = "Initial"; return; } }
            else foreach (Seat s in Humans().ToList())
            {
                bool gone = s.P.Table == null || s.P.Table.Closed;
                if (s.StandAfterHand || gone && ((now - s.P.TableSeen).TotalSeconds > 60 || s.Balance + s.Pending < A.BB)) { Leave(s, true); continue; }
                s.Balance += s.Pending;
                s.Pending = 0;
                if (s.Balance >= A.BB) s.AskedTopUp = false;
                else if (!s.AskedTopUp) AskTopUp(s);
            }
            if (BeforeHand == null && !Humans().Any(s => s.P.Table != null && !s.P.Table.Closed)) { Hand = "Initial"; return; }
            foreach (Seat s in Occupied().Where(x => BeforeHand == null && !x.Human && x.Balance < A.BB)) { long add = Math.Min(s.Wallet, A.MaxMoney / 2 - s.Balance); s.Wallet -= add; s.Balance += add; }
            departed.Clear();
            Board.Clear();
            Pot = 0;
            foreach (Seat s in Occupied())
            {
                s.InHand = s.Balance > 0 && !s.Away && (BeforeHand != null || !s.Human || s.Balance >= A.BB); s.Folded = s.AllIn = s.Acted = false;
                s.Bet = s.Total = 0; s.LastAction = 0; s.Hole = null;
            }
            if (Occupied().Count(x => x.InHand) < 2) { Hand = "Initial"; Later(5, StartHand); return; }
            Sn++;
            deck = Card.ShuffledDeck(tables.Rng);
            DealerIdx = Next(DealerIdx, x => x.InHand);
            Hand = "AssignDealer";
            foreach (Seat s in Humans()) if (s.P.Table != null && !s.P.Table.Closed) s.P.Table.Send(20, 1, StatusFor(s.P));
            ToAll(8, new JsonObject { ["DEALER_POSITION"] = Seats[DealerIdx].No, ["PLAYER_ID"] = Seats[DealerIdx].Id });
            int sb = BlindIdx(true), bb = BlindIdx(false);
            Hand = "SmallBlind";
            long a = Put(Seats[sb], A.SB);
            ToAll(9, new JsonObject { ["SMALL_BLIND_AMOUNT"] = a, ["IS_ALL_IN"] = Seats[sb].AllIn ? 1 : 0, ["SEAT_NO"] = Seats[sb].No, ["PLAYER_ID"] = Seats[sb].Id });
            Hand = "BigBlind";
            a = Put(Seats[bb], A.BB);
            ToAll(10, new JsonObject { ["BIG_BLIND_AMOUNT"] = a, ["IS_ALL_IN"] = Seats[bb].AllIn ? 1 : 0, ["SEAT_NO"] = Seats[bb].No, ["PLAYER_ID"] = Seats[bb].Id });
            CurrentBet = A.BB;
            MinRaise = A.BB;
            Hand = "Preflop";
            int holeCount = Omaha ? 4 : 2;
            foreach (Seat s in Occupied().Where(x => x.InHand)) { s.Hole = deck.Take(holeCount).ToArray(); deck.RemoveRange(0, holeCount); }
            ToAll(11, new JsonObject { ["CARD_TYPE"] = 5, ["CARDS"] = new JsonArray(), ["CARD_NUMBER"] = holeCount });
            foreach (Seat s in Humans().Where(x => x.InHand))
                if (s.P.Table != null && !s.P.Table.Closed) s.P.Table.Send(11, 1, new JsonObject { ["CARD_TYPE"] = 1, ["CARDS"] = Card.List(s.Hole), ["CARD_NUMBER"] = holeCount });
            Turn = bb;
            Later(1, Advance);
        }

        long Put(Seat s, long amount)
        {
            long a = Math.Min(amount, s.Balance);
            s.Balance -= a; s.Bet += a; s.Total += a;
            if (s.Balance == 0) s.AllIn = true;
            return a;
        }

        bool NeedsAction(Seat s) { return s.CanAct && (!s.Acted || s.Bet < CurrentBet); }

        /// <summary>Next turn, or the end of the betting round, or of the hand.</summary>
        void Advance()
        {
            Asking = false;
            if (!Running) return;
            var live = Occupied().Where(x => x.Live).ToList();
            if (live.Count <= 1) { Collect(); Finish(); return; }
            int next = Next(Turn, NeedsAction);
            bool othersAllIn = live.Count(x => x.CanAct) <= 1;
            if (next >= 0 && !(othersAllIn && Seats[next].Bet >= CurrentBet)) { Turn = next; Prompt(); return; }
            Collect();
            NextStreet();
        }

        void Prompt()
        {
            Seat s = Seats[Turn];
            Asking = true;
            long toCall = Math.Max(0, CurrentBet - s.Bet), raiseMin = toCall + MinRaise;
            var actions = new JsonArray { 1 };
            int reason = 0;
            if (toCall > 0) actions.Add(3); else actions.Add(2);
            if (s.Balance > raiseMin) actions.Add(CurrentBet == 0 ? 4 : 5);
            else if (s.Balance > toCall) reason = 2;
            ToAll(7, new JsonObject
            {
                ["SEAT_NO"] = s.No, ["PLAYER_ID"] = s.Id, ["TABLE_SN"] = Sn, ["AVAILABLE_ACTIONS"] = actions, ["BALANCE"] = s.Balance,
                ["BET_AMOUNT"] = s.Bet, ["CALL_AMOUNT"] = Math.Min(toCall, s.Balance), ["RAISE_AMOUNT"] = Math.Min(raiseMin, s.Balance),
                ["MINI_RAISE_AMOUNT"] = MinRaise, ["CANNOT_RAISE_REASON"] = reason, ["REMIANING_TIME"] = TurnSeconds,
            });
            if (!s.Human) Later(tables.BotSeconds, () => Act(s, toCall > 0 ? 3 : 2, toCall));
            else Later(s.Away ? 0.5 : TurnSeconds + 2, () => Act(s, toCall > 0 ? 1 : 2, 0));
        }

        /// <summary>Applies an action (TexasPokerAction number) of the seat whose turn it is; amounts are what the seat adds.</summary>
        public bool Act(Seat s, int action, long amount)
        {
            if (!Running || !Asking || Seats[Turn] != s || !s.CanAct) return false;
            long toCall = Math.Max(0, CurrentBet - s.Bet);
            if (action == 2 && toCall > 0) return false;
            Asking = false;
            if (action == 3 && toCall == 0) action = 2;
            if (action == 4 && CurrentBet > 0) action = 5;
            switch (action)
            {
                case 1:
                    s.Folded = true;
                    ToAll(15, new JsonObject { ["PLAYER_ID"] = s.Id, ["IS_FREE_HOSTING"] = false });
                    break;
                case 2:
                    ToAll(14, new JsonObject { ["PLAYER_ID"] = s.Id, ["IS_FREE_HOSTING"] = false });
                    break;
                case 3:
                    {
                        long a = Put(s, toCall);
                        ToAll(13, new JsonObject { ["PLAYER_ID"] = s.Id, ["CALL_AMOUNT"] = a, ["IS_ALL_IN"] = s.AllIn ? 1 : 0 });
                        break;
                    }
                default:
                    {
                        long min = action == 4 ? Math.Min(A.BB, s.Balance) : Math.Min(toCall + MinRaise, s.Balance);
                        long inc = action == 6 ? s.Balance : Math.Max(min, Math.Min(amount, s.Balance));
                        long before = CurrentBet;
                        Put(s, inc);
                        if (s.Bet <= CurrentBet)
                        {
                            action = 3;
                            ToAll(13, new JsonObject { ["PLAYER_ID"] = s.Id, ["CALL_AMOUNT"] = inc, ["IS_ALL_IN"] = s.AllIn ? 1 : 0 });
                            break;
                        }
                        MinRaise = Math.Max(MinRaise, s.Bet - CurrentBet);
                        CurrentBet = s.Bet;
                        foreach (Seat o in Occupied()) if (o != s) o.Acted = false;
                        action = before == 0 ? 4 : 5;
                        if (action == 4) ToAll(12, new JsonObject { ["PLAYER_ID"] = s.Id, ["BET_AMOUNT"] = inc, ["IS_ALL_IN"] = s.AllIn ? 1 : 0 });
                        else ToAll(16, new JsonObject { ["PLAYER_ID"] = s.Id, ["RAISE_AMOUNT"] = inc, ["IS_ALL_IN"] = s.AllIn ? 1 : 0 });
                        if (s.AllIn) action = 6;
                        break;
                    }
            }
            if (action == 3 && s.AllIn) action = 6;
            s.LastAction = action;
            s.Acted = true;
            Later(0.3, Advance);
            return true;
        }

        /// <summary>Ends a betting round: bets go to the pot, and the client is told the pots (21), unchanged when nobody bet.</summary>
        void Collect()
        {
            long bets = Occupied().Concat(departed).Sum(x => x.Bet);
            foreach (Seat s in Occupied().Concat(departed)) { s.Bet = 0; s.Acted = false; if (s.LastAction != 1 && s.LastAction != 6) s.LastAction = 0; }
            CurrentBet = 0;
            MinRaise = A.BB;
            Pot += bets;
            var pots = Pots();
            ToAll(21, new JsonObject
            {
                ["POT_AMOUNT"] = Pot, ["MAIN_POT_AMOUNT"] = pots.Count > 0 ? pots[0].Amount : Pot,
                ["SIDE_POOL_LIST"] = J.Arr(pots.Skip(1), x => new JsonObject { ["SIDE_AMOUNT"] = x.Amount }),
            });
        }

        void NextStreet()
        {
            if (Board.Count >= 5) { Finish(); return; }
            int n = Board.Count == 0 ? 3 : 1;
            int type = Board.Count == 0 ? 2 : Board.Count == 3 ? 3 : 4;
            Hand = type == 2 ? "Flop" : type == 3 ? "Turn" : "River";
            var cards = deck.Take(n).ToList();
            deck.RemoveRange(0, n);
            Board.AddRange(cards);
            ToAll(11, new JsonObject { ["CARD_TYPE"] = type, ["CARDS"] = Card.List(cards), ["CARD_NUMBER"] = n });
            if (Occupied().Count(x => x.CanAct) >= 2) { Turn = DealerIdx; Later(0.8, Advance); }
            else Later(1.0, NextStreet);
        }

        public sealed class PotShare { public long Amount; public List<Seat> Eligible; }

        /// <summary>Main pot and side pots from what each seat put in this hand.</summary>
        public List<PotShare> Pots()
        {
            var all = Occupied().Concat(departed).ToList();
            var left = all.ToDictionary(x => x, x => x.Total - x.Bet);
            var pots = new List<PotShare>();
            while (true)
            {
                var live = all.Where(x => x.Live && left[x] > 0).ToList();
                if (live.Count == 0)
                {
                    long rest = left.Values.Sum();
                    if (rest > 0) { if (pots.Count > 0) pots[pots.Count - 1].Amount += rest; else pots.Add(new PotShare { Amount = rest, Eligible = all.Where(x => x.Live).ToList() }); }
                    break;
                }
                long level = live.Min(x => left[x]);
                long amount = 0;
                foreach (Seat s in all) { long take = Math.Min(left[s], level); amount += take; left[s] -= take; }
                pots.Add(new PotShare { Amount = amount, Eligible = live });
            }
            return pots;
        }

        void Finish()
        {
            Hand = "Finished";
            Turn = -1;
            var live = Occupied().Concat(departed).Where(x => x.Live).ToList();
            var values = new Dictionary<Seat, HandValue>();
            bool showdown = live.Count >= 2;
            if (showdown)
            {
                foreach (Seat s in live) values[s] = HandEval.Best(s.Hole, Board, Omaha);
                ToAll(18, new JsonObject { ["FINAL_CARDS"] = J.Arr(live, s => new JsonObject { ["PLAYER_ID"] = s.Id, ["CARDS"] = Card.List(s.Hole) }) });
                foreach (Seat s in live) ToAll(75, new JsonObject { ["PLAYER_ID"] = s.Id, ["CARD_TYPE"] = values[s].Pattern });
            }
            var pays = new List<(Seat seat, long amount, int potType)>();
            var pots = Pots();
            for (int i = 0; i < pots.Count; i++)
            {
                var el = pots[i].Eligible.Count > 0 ? pots[i].Eligible : live;
                long best = showdown ? el.Max(x => values[x].Score) : 0;
                var winners = showdown ? el.Where(x => values[x].Score == best).ToList() : el;
                if (winners.Count == 0) continue;
                long share = pots[i].Amount / winners.Count, odd = pots[i].Amount - share * winners.Count;
                for (int w = 0; w < winners.Count; w++) pays.Add((winners[w], share + (w == 0 ? odd : 0), i == 0 ? 0 : 1));
            }
            var winnersList = pays.Select(x => x.seat).Distinct().ToList();
            ToAll(19, new JsonObject
            {
                ["WINNERS"] = J.Arr(winnersList, s => showdown
                    ? new JsonObject { ["RANK"] = 1, ["PLAYER_ID"] = s.Id, ["CARD_TYPE"] = values[s].Pattern, ["CARD_POSITION"] = J.Arr(values[s].Positions, p => p) }
                    : new JsonObject { ["RANK"] = 1, ["PLAYER_ID"] = s.Id, ["CARD_TYPE"] = 0 }),
            });
            foreach (var pay in pays)
            {
                if (Seats.Contains(pay.seat)) pay.seat.Balance += pay.amount;
                else if (pay.seat.Human) pay.seat.P.Money += pay.amount;
                ToAll(26, new JsonObject { ["WIN_AMOUNT"] = pay.amount, ["PLAYER_ID"] = pay.seat.Id, ["POT_TYPE"] = pay.potType, ["SEAT_NO"] = pay.seat.No });
            }
            foreach (Seat s in Humans().Where(x => x.InHand)) s.P.Experience += winnersList.Contains(s) ? 30 : 10;
            foreach (Seat s in Humans().Where(x => x.InHand)) s.P.RecordHand(pays.Where(x => x.seat == s).Sum(x => x.amount), values.TryGetValue(s, out HandValue v) ? v : null, s.Hole, Board, Omaha);
            Pot = 0;
            foreach (Seat s in Occupied()) s.Total = 0;
            departed.Clear();
            Later(5, StartHand);
        }
    }
}
