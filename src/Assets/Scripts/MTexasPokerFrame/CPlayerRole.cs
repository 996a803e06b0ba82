/*
 * Maps a role name to PlayerRole by comparing its lowercased text with the lowercased enum names.
 */
using System;

namespace MTexasPokerFrame
{
    public class CPlayerRole
    {
        public static PlayerRole fromString(System.String playerRole)
        {
            // Matching ignores case, so "dealer" and "DEALER" both give Dealer. Any other text
            // gives Normal. playerRole must not be null, since ToLower is called on it first.
            if (playerRole.ToLower().Equals(PlayerRole.Dealer.ToString().ToLower()))
            {
                return PlayerRole.Dealer;
            }
            else if (playerRole.ToLower().Equals(PlayerRole.SmallBlind.ToString().ToLower()))
            {
                return PlayerRole.SmallBlind;
            }
            else if (playerRole.ToLower().Equals(PlayerRole.BigBlind.ToString().ToLower()))
            {
                return PlayerRole.BigBlind;
            }
            else
            {
                return PlayerRole.Normal;
            }
        }
    }
}
