/*
 * Maps an integer to FastFindType: only the Sng value gives Sng, and every other integer falls
 * back to Table.
 */
namespace MTexasPokerFrame
{
public class CFastFindType
{
    public static FastFindType fromInt(int v)
    {
        if (v == (int)FastFindType.Sng)
            return FastFindType.Sng;
        return FastFindType.Table;
    }
}
}
