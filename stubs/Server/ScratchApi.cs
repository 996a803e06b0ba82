// Part of the stand-in for the game's servers: scratch tickets.
namespace StandIn
{
    public static class ScratchApi
    {
        public static void Register(StandInServer server)
        {
        }
    }
}
