/*
 * Maps ints 0 to 3 onto GameLimitType, with anything else becoming INVALID, and turns limit types
 * into display labels.
 */
namespace MTexasPokerFrame
{
public class CGameLimitType
{
    public static GameLimitType fromInt(int v)
    {
        if (v < 0)
            return GameLimitType.INVALID;
        if (v >= 4)
            return GameLimitType.INVALID;
        return (GameLimitType)v;
    }

    /// <summary>
    /// Gives a label for LIMIT, UN_LIMIT and POOL_LIMIT; any other value, INVALID included, gives
    /// an empty string.
    /// </summary>
    public static string toString(GameLimitType type)
    {
        switch (type)
        {
            case GameLimitType.LIMIT:
                return "有限注";
            case GameLimitType.UN_LIMIT:
                return "无限注";
            case GameLimitType.POOL_LIMIT:
                return "底池限注";
            default:
                return string.Empty;
        }
    }
}
}
