// Part of the stand-in for the game's servers: mail and prizes.
namespace StandIn
{
    public static class MailApi
    {
        public static void Register(StandInServer server)
        {
        }
    }
}
