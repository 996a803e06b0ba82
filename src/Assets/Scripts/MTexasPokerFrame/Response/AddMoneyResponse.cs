/*
 * GenerateResponse copies MONEY_TAKEN into the public moneyTaken field, which stays 0 until that
 * call.
 */
using UnityEngine;

namespace MTexasPokerFrame
{
    public class AddMoneyResponse : BaseResponse
    {
        public long moneyTaken;

        public AddMoneyResponse() : base()
        {
        }

        public override void GenerateResponse()
        {
            moneyTaken = getBodyLongValue("MONEY_TAKEN");
        }
    }
}
