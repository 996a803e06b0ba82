// Part of the stand-in for the game's servers: contests (contest list, sign-up, prizes, contest sockets).
namespace StandIn
{
    public static class ContestApi
    {
        public static void Register(StandInServer server)
        {
        }
    }
}
