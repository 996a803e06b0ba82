/*
 * Maps an int to GameLevel; anything outside 0 to 5 becomes Invalid.
 */
namespace MTexasPokerFrame
{
public class CGameLevel
{
    public static GameLevel fromInt(int v)
    {
        if (v < 0)
            return GameLevel.Invalid;
        if (v >= 6)
            return GameLevel.Invalid;
        return (GameLevel)v;
    }
}
}
