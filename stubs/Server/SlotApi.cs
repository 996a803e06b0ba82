// Part of the stand-in for the game's servers: the slot machine and the red/black double-up, and the lobby's table/slot list (2).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed class SlotMachine { public int ArenaId; public string Name; public long MinBet, MaxBet; }

    public sealed partial class Player
    {
        /// <summary>The slot session, the last spin's results, what it won that may still be gambled, and the red/black rounds played on it.</summary>
        public Session Slot;
        public JsonArray SlotLast;
        public long SlotGamble;
        public int SlotRounds;
    }

    public sealed partial class GameState
    {
        public readonly List<SlotMachine> Slots = new List<SlotMachine> { new SlotMachine { ArenaId = 2001, Name = "水果老虎机", MinBet = 50, MaxBet = 100000 } };
        public Random SlotRng = new Random();
        public long NextSlotId = 1;
    }

    public static class SlotApi
    {
        /// <summary>The 50 lines (the rows, 0 = top, a line takes in each of the five columns), as the client draws them.</summary>
        public static readonly string[] Lines = ("00000 33333 11111 22222 01210 32123 12321 21012 01010 32323 10101 23232 12121 21212 01110 32223 10001 " +
            "23332 12221 21112 00100 33233 11011 22322 11211 22122 00200 33133 11311 22022 02220 31113 13331 20002 10201 23132 12021 21312 " +
            "02020 31313 13131 20202 02120 31213 13231 20102 00123 33210 01233 32100").Split(' ');
        public const int Wild = 1, Bonus = 12, Rows = 4, Kinds = 13, MaxRedBlackRounds = 5;
        /// <summary>A line's ratio for 3, 4 and 5 of a kind; it pays stake * ratio / 50.</summary>
        public static readonly int[] Pay = { 10, 40, 150 };

        public static void Register(StandInServer server)
        {
            GameState st = server.State;

            // GetSlotServerListCommand (GAME_TYPE 20) / GetTableListCommand (any other game type).
            server.On(2, (s, b) =>
            {
                int type = J.I(b, "GAME_TYPE");
                if (type == 20)
                {
                    s.Send(2, 1, new JsonObject { ["GAME_TYPE"] = 20, ["GAME_TABLES"] = J.Arr(st.Slots, m => new JsonObject
                    {
                        ["GAME_LEVEL"] = 1, ["TABLE_NAME"] = m.Name, ["GAME_ARENA_ID"] = m.ArenaId, ["GAME_TYPE"] = 20, ["CONTEST_CAPACITY"] = 0,
                        ["PLAYER_COUNT"] = st.Players.Values.Count(p => p.Slot != null && !p.Slot.Closed), ["MIN_MONEY"] = m.MinBet, ["MAX_MONEY"] = 0,
                        ["IP"] = server.Host, ["PORT"] = server.SlotPort, ["SERVER_DOMAIN"] = 0, ["MIN_BET"] = m.MinBet, ["MAX_BET"] = m.MaxBet,
                        ["CONTEST_ID"] = 0, ["WATCHING_COUNT"] = 0, ["MALE_PLAYER_COUNT"] = 0,
                    }) });
                    return;
                }
                s.Send(2, 1, new JsonObject { ["GAME_TYPE"] = type, ["GAME_TABLES"] = J.Arr(server.Tables.All.Where(t => t.A.GameType == type), t =>
                {
                    JsonObject o = t.Summary();
                    o["IS_ALLIN_AREA"] = t.A.AllIn ? 1 : 0; o["ANTE"] = 0; o["CREATOR"] = ""; o["PASSWORD"] = ""; o["CAMPAIGN"] = 0;
                    o["MIN_MONEY"] = t.A.MinMoney; o["MAX_MONEY"] = t.A.MaxMoney; o["GAME_TABLE_BET_LOW"] = t.A.SB; o["GAME_TABLE_BET_HIGH"] = t.A.BB;
                    o["TABLE_BET_RANGE"] = t.A.SB + "/" + t.A.BB; o["GAME_LEVEL"] = t.A.Level;
                    o["PLAYER_COUNT"] = t.Occupied().Count(); o["MALE_PLAYER_COUNT"] = t.Occupied().Count(x => !x.Human || x.P.Gender == 1);
                    return o;
                }) });
            });

            // JoinSlotServerCommand: the first machine, with the player's money as the balance.
            server.On(20001, (s, b) =>
            {
                Player p = server.PlayerOf(s, b);
                SlotMachine m = st.Slots.FirstOrDefault();
                if (p == null || m == null || p.Money < m.MinBet)
                {
                    s.Send(20001, 2, new JsonObject { ["ERROR_DESC"] = m == null ? "没有老虎机" : "余额不足" });
                    return;
                }
                p.Slot = s;
                s.Send(20001, 1, new JsonObject { ["GAME_ARENA_ID"] = m.ArenaId, ["MIN_BET"] = m.MinBet, ["MAX_BET"] = m.MaxBet, ["BALANCE"] = p.Money });
            });

            // SlotRollCommand: a paid spin, then the free spins its bonus symbols give (three: 2, four: 3, five or more: 5).
            server.On(20011, (s, b) =>
            {
                Player p = server.PlayerOf(s, b);
                SlotMachine m = st.Slots.FirstOrDefault(x => x.ArenaId == J.L(b, "GAME_ARENA_ID"));
                long bet = J.L(b, "BET_AMOUNT");
                if (p == null || m == null || bet < m.MinBet || bet > m.MaxBet || bet > p.Money)
                {
                    s.Send(20011, 2, new JsonObject { ["ERROR_DESC"] = p != null && m != null && bet > p.Money ? "余额不足" : "押注无效" });
                    return;
                }
                p.Money -= bet;
                p.SlotGamble = 0;
                p.SlotRounds = 0;
                var history = new JsonArray();
                int bonus = Spin(st, p, bet, 1, history);
                for (int i = 0, free = bonus >= 5 ? 5 : bonus == 4 ? 3 : bonus == 3 ? 2 : 0; i < free; i++) Spin(st, p, bet, 2, history);
                foreach (JsonNode item in history) item["BALANCE"] = p.Money;
                p.SlotLast = history;
                s.Send(20011, 1, new JsonObject { ["SLOT_HISTORY"] = history.DeepClone() });
            });

            // SlotRedBlackCommand: stakes (part of) the last win on a colour (2x) or a suit (4x).
            server.On(20012, (s, b) =>
            {
                Player p = server.PlayerOf(s, b);
                long stake = J.L(b, "BET_AMOUNT");
                int type = J.I(b, "TYPE", -1);
                if (p == null || st.Slots.All(x => x.ArenaId != J.L(b, "GAME_ARENA_ID")) || stake <= 0 || stake > p.SlotGamble || stake > p.Money
                    || type < 0 || type > 5 || p.SlotRounds >= MaxRedBlackRounds)
                {
                    s.Send(20012, 2, new JsonObject { ["result"] = -1, ["balance"] = p == null ? 0 : p.Money, ["win"] = 0, ["currentWin"] = 0, ["stop"] = true });
                    return;
                }
                int suit = st.SlotRng.Next(4); // 0 spade, 1 heart, 2 club, 3 diamond
                bool red = suit == 1 || suit == 3;
                bool won = type <= 3 ? suit == type : (type == 5) == red;
                long amount = won ? stake * (type <= 3 ? 4 : 2) : 0;
                p.Money += amount - stake;
                p.SlotGamble = amount;
                p.SlotRounds = won ? p.SlotRounds + 1 : MaxRedBlackRounds;
                s.Send(20012, 1, new JsonObject
                {
                    ["result"] = suit, ["balance"] = p.Money, ["win"] = amount, ["currentWin"] = amount, ["stop"] = p.SlotRounds >= MaxRedBlackRounds,
                });
            });
        }

        // Draws five columns of four symbols, pays the lines into the player's money, adds the result; returns the bonus symbols seen.
        static int Spin(GameState st, Player p, long bet, int type, JsonArray history)
        {
            var g = new int[5, Rows];
            int bonus = 0;
            for (int c = 0; c < 5; c++)
                for (int r = 0; r < Rows; r++) { g[c, r] = 1 + st.SlotRng.Next(Kinds); if (g[c, r] == Bonus) bonus++; }
            var wins = new JsonArray();
            long total = 0;
            for (int l = 0; l < Lines.Length; l++)
            {
                int sym = 0, n = 0;
                for (; n < 5; n++)
                {
                    int v = g[n, Lines[l][n] - '0'];
                    if (v == Bonus || v != Wild && sym != 0 && v != sym) break;
                    if (v != Wild) sym = v;
                }
                if (n < 3) continue;
                if (sym == 0) sym = Wild;
                int ratio = Pay[n - 3] * (sym == Wild ? 5 : sym >= 11 ? 2 : 1);
                long win = bet * ratio / 50;
                total += win;
                wins.Add(new JsonObject
                {
                    ["ratio"] = ratio, ["picId"] = sym, ["lineId"] = l + 1, ["winAmount"] = win,
                    ["position"] = J.Arr(Enumerable.Range(0, n), c => c * 10 + (Lines[l][c] - '0')),
                });
            }
            p.Money += total;
            p.SlotGamble += total;
            var item = new JsonObject { ["ID"] = st.NextSlotId++, ["BALANCE"] = p.Money, ["WIN_AMOUNT"] = total, ["TYPE"] = type, ["LINE_WIN_INFO"] = wins };
            for (int c = 0; c < 5; c++) item["COL_" + (c + 1)] = J.Arr(Enumerable.Range(0, Rows), r => g[c, r]);
            history.Add(item);
            return bonus;
        }
    }
}
