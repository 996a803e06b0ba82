/*
 * Maps an integer to GameCapacity: only the Six value gives Six, and any other integer gives
 * Invalid.
 */
namespace MTexasPokerFrame
{
public class CGameCapacity
{
    public static GameCapacity fromInt(int v)
    {
        if (v == (int)GameCapacity.Six)
            return GameCapacity.Six;
        return GameCapacity.Invalid;
    }
}
}
