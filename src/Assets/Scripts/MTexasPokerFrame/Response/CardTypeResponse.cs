/*
 * Returns the CARD_TYPE integer as sent, without conversion, and reads the player id as a long.
 */
namespace MTexasPokerFrame
{
    public class CardTypeResponse : BaseResponse
    {
        public CardTypeResponse() : 
            base()
        {
        }

        public int getType()
        {
            return getBodyIntValue("CARD_TYPE");
        }

        public long getPlayerId()
        {
            return getBodyLongValue("PLAYER_ID");
        }
    }
}
