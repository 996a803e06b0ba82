/*
 * Reports the contest id and a withdrawal message chosen by CONTEST_WITHDRAW_CODE.
 */
using UnityEngine;

namespace MTexasPokerFrame
{
    public class WithdrawContestResponse : BaseResponse
    {

        public WithdrawContestResponse() : base()
        {
        }

        public long getContestID()
        {
            return getBodyLongValue("CONTEST_ID");
        }

        public string getResult()
        {
            string[] msg = new string[] { "您已经成功退出", "你没有参加比赛", "已经不允许退赛" };
            int code = getBodyIntValue("CONTEST_WITHDRAW_CODE");
            // Codes 0 to 2 pick their own message; any other code, negative ones included, falls
            // back to the withdrawal-not-allowed text at index 2.
            switch (code)
            {
                case 0:
                case 1:
                case 2:
                    {
                        return msg[code];
                    }
                default:
                    {
                        return msg[2];
                    }
            }
        }
    }
}
