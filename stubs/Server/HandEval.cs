// Part of the stand-in for the game's servers: cards, the deck and the poker hand evaluator used at showdown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    /// <summary>A card as the wire sends it: CARD_COLOR 0..3 (Spade, Heart, Club, Diamond), CARD_NUMBER 1..13 (1 = ace).</summary>
    public struct Card
    {
        public int Color, Number;
        public Card(int color, int number) { Color = color; Number = number; }
        public int Rank { get { return Number == 1 ? 14 : Number; } }
        public JsonObject ToJson() { return new JsonObject { ["CARD_COLOR"] = Color, ["CARD_NUMBER"] = Number }; }
        public override string ToString() { return "SHCD"[Color] + (Number == 1 ? "A" : Number.ToString()); }
        public static JsonArray List(IEnumerable<Card> cards) { return J.Arr(cards ?? new Card[0], c => c.ToJson()); }

        public static List<Card> ShuffledDeck(Random rng)
        {
            var d = new List<Card>();
            for (int c = 0; c < 4; c++) for (int n = 1; n <= 13; n++) d.Add(new Card(c, n));
            for (int i = d.Count - 1; i > 0; i--) { int j = rng.Next(i + 1); (d[i], d[j]) = (d[j], d[i]); }
            return d;
        }
    }

    public struct HandValue
    {
        public long Score;
        /// <summary>CardPattern: HighCard=1 .. StraightFlush=9, RoyalFlush=10.</summary>
        public int Pattern;
        /// <summary>CARD_POSITION of the five cards (Hold'em: board 0-4, hand 5-6; Omaha: hand 0-3, board 4-8).</summary>
        public int[] Positions;
    }

    public static class HandEval
    {
        /// <summary>Value of exactly five cards: category in the high bits, then the ranks that break ties.</summary>
        public static long Score5(IList<Card> c)
        {
            var ranks = c.Select(x => x.Rank).OrderByDescending(r => r).ToArray();
            bool flush = c.All(x => x.Color == c[0].Color);
            var distinct = ranks.Distinct().ToArray();
            int straightHigh = 0;
            if (distinct.Length == 5)
            {
                if (distinct[0] - distinct[4] == 4) straightHigh = distinct[0];
                else if (distinct.SequenceEqual(new[] { 14, 5, 4, 3, 2 })) straightHigh = 5;
            }
            var groups = ranks.GroupBy(r => r).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key).ToArray();
            int cat;
            if (straightHigh > 0 && flush) cat = 9;
            else if (groups[0].Count() == 4) cat = 8;
            else if (groups[0].Count() == 3 && groups[1].Count() == 2) cat = 7;
            else if (flush) cat = 6;
            else if (straightHigh > 0) cat = 5;
            else if (groups[0].Count() == 3) cat = 4;
            else if (groups[0].Count() == 2 && groups[1].Count() == 2) cat = 3;
            else if (groups[0].Count() == 2) cat = 2;
            else cat = 1;
            long score = cat;
            if (straightHigh > 0) score = (score << 20) | ((long)straightHigh << 16);
            else foreach (var g in groups.Take(5).Concat(Enumerable.Repeat<IGrouping<int, int>>(null, 5)).Take(5)) score = (score << 4) | (long)(g == null ? 0 : g.Key);
            return score;
        }

        public static int PatternOf(long score)
        {
            int cat = (int)(score >> 20);
            if (cat == 9 && ((score >> 16) & 15) == 14) return 10;
            return cat;
        }

        /// <summary>Best five-card hand: any 5 of hole+board (Hold'em) or 2 of hole + 3 of board (Omaha).</summary>
        public static HandValue Best(Card[] hole, IList<Card> board, bool omaha)
        {
            var best = new HandValue { Score = -1 };
            var pool = new List<(Card card, int pos)>();
            for (int i = 0; i < board.Count; i++) pool.Add((board[i], omaha ? 4 + i : i));
            for (int i = 0; i < hole.Length; i++) pool.Add((hole[i], omaha ? i : 5 + i));
            foreach (var combo in Combos(pool.Count, Math.Min(5, pool.Count)))
            {
                var pick = combo.Select(i => pool[i]).ToList();
                if (omaha && pick.Count(x => x.pos < 4) != 2) continue;
                if (pick.Count < 5) continue;
                long s = Score5(pick.Select(x => x.card).ToList());
                if (s > best.Score) best = new HandValue { Score = s, Pattern = PatternOf(s), Positions = pick.Select(x => x.pos).OrderBy(x => x).ToArray() };
            }
            if (best.Score < 0) best = new HandValue { Score = 0, Pattern = 1, Positions = new int[0] };
            return best;
        }

        static IEnumerable<int[]> Combos(int n, int k)
        {
            var idx = Enumerable.Range(0, k).ToArray();
            while (k > 0)
            {
                yield return (int[])idx.Clone();
                int i = k - 1;
                while (i >= 0 && idx[i] == n - k + i) i--;
                if (i < 0) yield break;
                idx[i]++;
                for (int j = i + 1; j < k; j++) idx[j] = idx[j - 1] + 1;
            }
        }
    }
}
