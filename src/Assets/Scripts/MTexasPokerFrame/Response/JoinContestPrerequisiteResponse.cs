/*
 * Reads the server's checks before joining a contest. These cover the fee, the user's money and
 * experience, ticket, star and currency counts, the payment routes allowed, and a result code that
 * getResult turns into a message. Flags such as CAN_USE_MONEY are read as booleans, while
 * CONTEST_NEED_PWD counts as true only when it equals 1.
 */
using UnityEngine;
using LitJson;

namespace MTexasPokerFrame
{
    public class JoinContestPrerequisiteResponse : BaseResponse
    {
        public JoinContestPrerequisiteResponse() : base()
        {
        }

        public long getContestID()
        {
            return getBodyLongValue("CONTEST_ID");
        }

        public long getFee()
        {
            return getBodyLongValue("CONTEST_REGISTER_FEE");
        }
        public long getPlayerMoney()
        {
            return getBodyLongValue("USER_MONEY");
        }

        public long getPlayerExperience()
        {
            return getBodyLongValue("USER_EXPERIENCE");
        }

        public bool needPwd()
        {
            return getBodyIntValue("CONTEST_NEED_PWD") == 1;
        }

        public int getTicketsCount()
        {
            return getBodyIntValue("CONTEST_TICKETS_COUNT");
        }

        public int getStarCount()
        {
            return getBodyIntValue("TOTAL_HD_STARS");
        }

        public string getResult()
        {
            // The message table is indexed by CONTEST_REGISTER_RESULT_CODE: 0 is the success text,
            // 4 the insufficient balance text, 11 the out-of-tickets text and 13 the
            // not-a-club-member text. Entries 6 and 7 keep their %1 placeholder, which is not
            // filled in here.
            string[] msg = new string[]{ "成功", "你已经参赛，谢谢", "很抱歉，名额已满，请参加其他比赛", "对不起，您的经验值不足以参加这场比赛！", "对不起，您的余额不足！", "对不起，此比赛报名已停止！", "所在城市必须为%1的玩家才能报名", "游戏币低于%1的玩家才能参此比赛", "对不起，您的账号尚未激活，请登录您的邮箱点击链接激活账号继续游戏！", "对不起，您输入的密码错误！", "您只能同时报名一场免费比赛，请在已经报名的比赛结束后再来报名！", "对不起，您的门票已经用完！", "发生未知错误！", "对不起，您不属于这个俱乐部！" };
            int code = getErrorCode();
            return msg[code];
        }

        public int getErrorCode()
        {
            // This is also the index getResult uses, so a new server code needs a matching entry
            // in that table.
            return getBodyIntValue("CONTEST_REGISTER_RESULT_CODE");
        }

        public string getTicketName()
        {
            return getBodyStringValue("CONTEST_TICKETS_NAME");
        }

        public string getPrerequisite()
        {
            return getBodyStringValue("JOIN_CONTEST_PREREQUISITE");
        }

        public string getResultInfo()
        {
            // Returns the result text as the server sent it, separate from the table lookup in
            // getResult.
            return getBodyStringValue("CONTEST_REGISTER_RESULT");
        }

        public string getContestInfo()
        {
            return getBodyStringValue("CONTEST_TITLE");
        }

        public bool canUseMoney()
        {
            return getBodyBoolValue("CAN_USE_MONEY");
        }

        public bool canUseTicket()
        {
            return getBodyBoolValue("CAN_USE_TICKET");
        }

        public bool canUseCurrency()
        {
            return getBodyBoolValue("CAN_USE_CURRENCY");
        }

        public long getCurrencyCount()
        {
            return getBodyLongValue("CURRENCY_COUNT");
        }

        public int getCurrencyType()
        {
            return getBodyIntValue("CURRENCY_TYPE");
        }

        public string getCurrencyName()
        {
            return getBodyStringValue("CURRENCY_NAME");
        }

        public bool canUseContestCard()
        {
            return getBodyBoolValue("CAN_USE_CONTEST_CARD");
        }

        public string getContestCardName()
        {
            // Returns null when CONTEST_CARD_NAME is absent or reading it throws a JsonException;
            // otherwise returns the stored string.
            string result = null;
            JsonData root = Body;
            try 
            {
                if (result == null)
                {
                    if (JsonUtil.hasKey(root, "CONTEST_CARD_NAME"))
                    {
                        result = getStringValue(root, "CONTEST_CARD_NAME");
                    }
                }
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
            return result;
        }
    }
}
