/*
 * Enumerations shared by the frame's responses and game code. Per the existing comment, the
 * explicit numbers match the server, so they are wire values and must not be renumbered.
 * TexasPokerGameState, CardPattern, ContestStatus and ActionType rely on implicit ordinals
 * starting at 0. Inserting or reordering a member in any of them shifts every later value, and
 * GetMyContestResponse casts raw ints straight to ContestStatus.
 */
namespace MTexasPokerFrame
{
    // 游戏的枚举; 数值与服务器一致
    public enum GameType { GameType_Invalid = 0, GameType_TexasHD = 1, GameType_Omaha = 2, TournamentSNG = 3, TournamentMTT = 4 }

    /// <summary>
    /// GameCategory has no member for 0, so an unassigned GameCategory field holds a value with no
    /// name.
    /// </summary>
    public enum GameCategory { TexasHD = 1, Omaha = 2 }

    public enum GameLevel { Invalid = 0, Beginner = 1, Middle = 2, Advanced = 3, Expert = 4 }

    public enum GameLimitType { INVALID = 0, LIMIT = 1, UN_LIMIT = 2, POOL_LIMIT = 3 }

    public enum GameCapacity { Invalid = 0, Six = 6 }

    /// <summary>
    /// FastFindTableResponse branches on this value: Table makes it read table fields, and Sng
    /// makes it read contest fields.
    /// </summary>
    public enum FastFindType { Table = 0, Sng = 1 }

    public enum GamePage { Login = 0 }

    public enum PlayerRole { Normal = 0, Dealer = 1, SmallBlind = 2, BigBlind = 3 }

    public enum TexasPokerAction
    {
        TexasPokerAction_Invalid = 0, TexasPokerAction_Fold = 1, TexasPokerAction_Check = 2, TexasPokerAction_Call = 3,
        TexasPokerAction_Bet = 4, TexasPokerAction_Raise = 5, TexasPokerAction_AllIn = 6, TexasPokerAction_SmallBlind = 7,
        TexasPokerAction_BigBlind = 8, TexasPokerAction_Dealer = 9
    }

    public enum TexasPokerCardType
    {
        TexasPokerCardType_User = 1, TexasPokerCardType_Flop = 2, TexasPokerCardType_Turn = 3,
        TexasPokerCardType_River = 4, TexasPokerCardType_Watcher = 5
    }

    /// <summary>
    /// The implicit values run 0 (Initial) to 8 (Finished) in the order a hand progresses, from
    /// dealer assignment through the blinds and the four betting rounds.
    /// </summary>
    public enum TexasPokerGameState { Initial, AssignDealer, SmallBlind, BigBlind, Preflop, Flop, Turn, River, Finished }

    /// <summary>
    /// The members run in ascending poker hand strength, so Null is 0, HighCard is 1 and RoyalFlush
    /// is 10.
    /// </summary>
    public enum CardPattern { Null, HighCard, OnePair, TwoPairs, Triplets, Straight, Flush, FullHouse, Quads, StraightFlush, RoyalFlush }

    public enum CardColor
    {
        CardColor_Spade = 0, CardColor_Heart = 1, CardColor_Club = 2, CardColor_Diamond = 3, CardColor_Joker = 4,
        /// <summary>
        /// CardColor_Count is 5 because it counts the four suits plus Joker. CardColor_Invaild is
        /// -1, which sits outside the 0..4 range of real colors.
        /// </summary>
        CardColor_Count = 5, CardColor_Invaild = -1
    }

    // 按序号解析(Util.EnumParse)
    public enum ContestStatus { Undefined, Invalid, Register, RegFull, Run, Completed, Canceled }

    public enum ChatMessageChannel { ChatMessageChannel_LoudSpeaker = 5 }

    public enum JoinContestErrorCodes { OK = 0, LATE_REGISTER_OK = 1 }

    public enum LateRegistrationStatus { Open = 1 }

    // 新手引导中玩家的动作
    public enum ActionType { INVALID, CALL, CHECK, BET, ALLIN, RAISE }
}
