/*
 * Casts 1 to 5 to TexasPokerCardType; 0, negatives and larger values give TexasPokerCardType_User.
 */
namespace MTexasPokerFrame
{
public class CTexasPokerCardType
{
    public static TexasPokerCardType fromInt(int v)
    {
        if ((v > 0) && (v < 6))
        {
            return (TexasPokerCardType)v;
        }
        return TexasPokerCardType.TexasPokerCardType_User;
    }
}
}
