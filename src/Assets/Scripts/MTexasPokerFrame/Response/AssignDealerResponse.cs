/*
 * Reads a dealer assignment and reports a wait timeout of zero. The dealer seat passes through
 * Player.convertSite before it is returned, while PLAYER_ID is returned as sent.
 */
namespace MTexasPokerFrame
{
    public class AssignDealerResponse : BaseResponse
    {
        public AssignDealerResponse()
        {
        }

        public int getDealerPosition()
        {
            int pos = getBodyIntValue("DEALER_POSITION");
            return Player.convertSite(pos);
        }

        public int getPlayerID()
        {
            return getBodyIntValue("PLAYER_ID");
        }

        public override int getWaitTimeout()
        {
            return 0;
        }
    }
}
