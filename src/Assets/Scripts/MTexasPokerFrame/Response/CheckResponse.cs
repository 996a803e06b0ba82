/*
 * Reads a check action: the acting player id as a long and the IS_FREE_HOSTING flag as a boolean.
 */
namespace MTexasPokerFrame
{
    public class CheckResponse : BaseResponse
    {
        public CheckResponse() : base()
        {
        }

        public long getPlayerId()
        {
            return getBodyLongValue("PLAYER_ID");
        }

        public bool isFreeHosting()
        {
            return getBodyBoolValue("IS_FREE_HOSTING");
        }
    }
}
