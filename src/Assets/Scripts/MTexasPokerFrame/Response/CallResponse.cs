/*
 * Reads one player's call: the player id, the amount called as a long, an all-in flag that is true
 * only when IS_ALL_IN is 1, and a zero wait timeout.
 */
namespace MTexasPokerFrame
{
    public class CallResponse : BaseResponse
    {
        public CallResponse() :
            base()
        {
        }

        public int getPlayerId()
        {
            return getBodyIntValue("PLAYER_ID");
        }

        public long getCallAmount()
        {
            return getBodyLongValue("CALL_AMOUNT");
        }

        public bool isAllIn()
        {
            return getBodyIntValue("IS_ALL_IN") == 1;
        }

        public override int getWaitTimeout()
        {
            return 0;
        }
    }

}
