/*
 * Parses a game state name without regard to case, so "FLOP" and "flop" both give Flop. Null,
 * empty and unrecognized text all give Initial.
 */
namespace MTexasPokerFrame
{
using System;

public class CTexasPokerGameState
{
    public static TexasPokerGameState fromString(string str)
    {
        if ((str == null) || (str.Length == 0))
        {
            return TexasPokerGameState.Initial;
        }
        // Each test lowercases both sides before comparing. The recognized names are Preflop,
        // Flop, Turn, River, Finished, AssignDealer, SmallBlind and BigBlind.
        if (str.ToLower() == "Preflop".ToLower())
        {
            return TexasPokerGameState.Preflop;
        }
        if (str.ToLower() == "Flop".ToLower())
        {
            return TexasPokerGameState.Flop;
        }
        if (str.ToLower() == "Turn".ToLower())
        {
            return TexasPokerGameState.Turn;
        }
        if (str.ToLower() == "River".ToLower())
        {
            return TexasPokerGameState.River;
        }
        if (str.ToLower() == "Finished".ToLower())
        {
            return TexasPokerGameState.Finished;
        }
        if (str.ToLower() == "AssignDealer".ToLower())
        {
            return TexasPokerGameState.AssignDealer;
        }
        if (str.ToLower() == "SmallBlind".ToLower())
        {
            return TexasPokerGameState.SmallBlind;
        }
        if (str.ToLower() == "BigBlind".ToLower())
        {
            return TexasPokerGameState.BigBlind;
        }
        return TexasPokerGameState.Initial;
    }
}
}
