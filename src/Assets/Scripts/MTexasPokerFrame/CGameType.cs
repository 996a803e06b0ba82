/*
 * Maps 0 to 16 onto GameType; anything else becomes GameType_Invalid.
 */
namespace MTexasPokerFrame
{
public class CGameType
{
    public static GameType fromInt(int v)
    {
        if (v < 0)
            return GameType.GameType_Invalid;
        if (v >= 17)
            return GameType.GameType_Invalid;
        return (GameType)v;
    }
}
}
