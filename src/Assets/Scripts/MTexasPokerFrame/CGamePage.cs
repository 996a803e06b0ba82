/*
 * Maps 0 to 9 onto GamePage; anything else falls back to Login.
 */
namespace MTexasPokerFrame
{
public class CGamePage
{
    public static GamePage fromInt(int v)
    {
        if (v < 0)
            return GamePage.Login;
        if (v >= 10)
            return GamePage.Login;
        return (GamePage)v;
    }
}
}
