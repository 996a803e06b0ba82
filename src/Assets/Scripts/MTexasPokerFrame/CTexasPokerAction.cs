/*
 * Maps 0 to 11 onto TexasPokerAction; anything else becomes TexasPokerAction_Invalid.
 */
namespace MTexasPokerFrame
{
public class CTexasPokerAction
{
    public static TexasPokerAction fromInt(int v)
    {
        if (v < 0)
            return TexasPokerAction.TexasPokerAction_Invalid;
        if (v >= 12)
            return TexasPokerAction.TexasPokerAction_Invalid;
        return (TexasPokerAction)v;
    }
}
}
