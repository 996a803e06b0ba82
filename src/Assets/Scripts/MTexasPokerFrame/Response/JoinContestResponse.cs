/*
 * Turns a contest registration reply into a message. A nonzero CONTEST_REG_ERROR selects an error
 * text through getMsg, and zero selects one of three success texts by CONTEST_REG_SUB_ERROR.
 */
namespace MTexasPokerFrame
{
    public class JoinContestResponse : BaseResponse
    {

        public JoinContestResponse() : base()
        {
        }

        public bool isJoinSuccessful()
        {
            return false;
        }

        public long getContestID()
        {
            return getBodyLongValue("CONTEST_ID");
        }

        public string getResult()
        {
            // Sub code 1 is the late-registration success and 2 the free-tournament notice; getMsg
            // is reached only when the error code is nonzero.
            string[] msg = new string[] { "您已经成功报名，祝您吉星高照！", "恭喜您延迟报名已经成功！正在为您分配牌桌，请耐心等待！",
                    "您已经成功报名，祝您吉星高照！比赛为免费锦标赛,请届时保持在线状态,离线玩家会被自动清除出比赛！" };
            string result = string.Empty;
            if (getJoinErrorCode() != 0)
            {
                result = getMsg(getJoinErrorCode());
            }
            else
            {
                result = msg[getRegSubCode()];
            }
            return result;
        }

        public int getJoinErrorCode()
        {
            return getBodyIntValue("CONTEST_REG_ERROR");
        }

        public int getRegSubCode()
        {
            return getBodyIntValue("CONTEST_REG_SUB_ERROR");
        }

        public string getMsg(int code)
        {
            string[] msg = new string[] { "您已经成功报名！手机端只能同时进行一场比赛，请合理安排！", "你已经参赛！", "很抱歉，名额已满！", "您的经验值不够！",
                    "余额不足！", "报名已停止！", "您所在的城市不符合要求！", "您的游戏币不符合要求！", "对不起，您的账号尚未激活，请登录您的邮箱点击链接激活账号继续游戏！", "对不起，密码错误！",
                    "您只能同时报名一场免费比赛，请在已经报名的比赛结束后再来报名！", "对不起，您的门票已经用完！", "发生未知错误！", "对不起，您不属于这个俱乐部！" };
            // Codes 0 to 13 index the table, so code 2 gives the full-roster text; negative or
            // larger codes give the generic unknown-error text.
            if (code < msg.Length && code >= 0)
            {
                return msg[code];
            }
            return "未知错误！";
        }
    }

}
