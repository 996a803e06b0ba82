// Part of the stand-in for the game's servers: the slot machine and the red/black double-up.
namespace StandIn
{
    public static class SlotApi
    {
        public static void Register(StandInServer server)
        {
        }
    }
}
