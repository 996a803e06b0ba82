/*
 * Reads MONEY_TAKEN and BALANCE from the body, the same two keys that RefreshMoneyResponse reads.
 */
using UnityEngine;

namespace MTexasPokerFrame
{
    public class RenewMoneyResponse : BaseResponse
    {

        public RenewMoneyResponse() : base() { }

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
