/*
 * Reads a rebuy notice as two longs, MONEY_TAKEN and BALANCE, each read from the body on every
 * call.
 */
using UnityEngine;

namespace MTexasPokerFrame
{
    public class NotifyRebuyResponse : BaseResponse
    {
        public NotifyRebuyResponse() : base()
        {
        }

        public long getMoneyTaken()
        {
            return getBodyLongValue("MONEY_TAKEN");
        }

        public long GetBalance()
        {
            return getBodyLongValue("BALANCE");
        }
    }

}
