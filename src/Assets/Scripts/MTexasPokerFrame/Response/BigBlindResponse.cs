/*
 * Reads a big blind post: the amount, an all-in flag that is true only when IS_ALL_IN equals 1,
 * and the seat. The seat goes through Player.convertSite before it is returned, and the wait
 * timeout is zero.
 */
namespace MTexasPokerFrame
{
    public class BigBlindResponse : BaseResponse
    {
        public BigBlindResponse() :
            base()
        {
        }

        public long getBigBlindAmount()
        {
            return getBodyLongValue("BIG_BLIND_AMOUNT");
        }

        public bool isAllIn()
        {
            return getBodyIntValue("IS_ALL_IN") == 1;
        }

        public int getSeatNo()
        {
            int pos = getBodyIntValue("SEAT_NO");
            return Player.convertSite(pos);
        }

        public override int getWaitTimeout()
        {
            return 0;
        }
    }
}
