/*
 * Reads a small-blind posting: the amount, the all-in flag and the seat, each from one body key.
 */
namespace MTexasPokerFrame
{
    /**
     * 下小盲注
     * */
    public class SmallBlindResponse : BaseResponse
    {
        /*
        {
	        "SMALL_BLIND_AMOUNT":16000,
	        "IS_ALL_IN":0
            "SEAT_NO":0
        }
        */

        public SmallBlindResponse() : base() { }

        /**
         * 获取小盲注金额
         * */
        public long getSmallBlindAmount()
        {
            return this.getBodyLongValue("SMALL_BLIND_AMOUNT");
        }

        /**
         * 是否all in
         * */
        public bool isAllIn()
        {
            return (this.getBodyIntValue("IS_ALL_IN") == 1);
        }
        public int getSeatNo() {
            // The seat goes through Player.convertSite, unlike WinMoneyResponse.getSeatNO, which
            // returns SEAT_NO unchanged.
            return Player.convertSite(this.getBodyIntValue("SEAT_NO"));
        }

        /// <summary>
        /// Overrides the inherited wait timeout with 0, as MandatoryBlindResponse, RaiseResponse
        /// and WinMoneyResponse also do.
        /// </summary>
        public override int getWaitTimeout() { return 0; }
    }
}
