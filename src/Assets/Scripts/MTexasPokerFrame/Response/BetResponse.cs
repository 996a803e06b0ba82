/*
 * Reads one player's bet from the body: the player id, the bet amount as a long, and an all-in
 * flag. The flag is true only when IS_ALL_IN equals 1, and the wait timeout is zero.
 */
namespace MTexasPokerFrame
{
    public class BetResponse : BaseResponse
    {
        public BetResponse() : base()
        {
        }

        public int getPlayerId()
        {
            return getBodyIntValue("PLAYER_ID");
        }

        public long getBetAmount()
        {
            return getBodyLongValue("BET_AMOUNT");
        }

        public bool isAllIn()
        {
            return getBodyIntValue("IS_ALL_IN") == 1 ? true : false;
        }

        public override int getWaitTimeout()
        {
            return 0;
        }
    }
}
