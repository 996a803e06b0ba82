/*
 * Reads the chip top-up reply: the amount taken, from MONEY_TAKEN, and the resulting balance, from
 * BALANCE, a key the sample message does not show.
 */
using UnityEngine;

namespace MTexasPokerFrame
{
    /**
     * 补充筹码
     * */
    public class RefreshMoneyResponse : BaseResponse
    {
        /*
        {"REQ_PROTOCOL":5011,"R":0,"EVENT":"refreshMoney","BODY":{"MONEY_TAKEN":1000)
        */
        public RefreshMoneyResponse()
            : base()
        {
        }
        /*
         * 取得削码的金额
         */
        public long getMoneyTaken()
        {
            return this.getBodyLongValue("MONEY_TAKEN");
        }

        public long GetBalance()
        {
            return this.getBodyLongValue("BALANCE");
        }
    }
}
