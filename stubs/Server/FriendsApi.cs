// Part of the stand-in for the game's servers: friends, players and the profile.
namespace StandIn
{
    public static class FriendsApi
    {
        public static void Register(StandInServer server)
        {
        }
    }
}
