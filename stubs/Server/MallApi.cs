// Part of the stand-in for the game's servers: the property mall and the player's items.
namespace StandIn
{
    public static class MallApi
    {
        public static void Register(StandInServer server)
        {
        }
    }
}
