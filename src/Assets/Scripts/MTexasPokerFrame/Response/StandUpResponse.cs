/*
 * Reads the reason a player stood up from STANDUP_TYPE.
 */
namespace MTexasPokerFrame
{
    public class StandUpResponse : BaseResponse
    {
        /*"R":0,REQ_PROTOCOL":5027,"EVENT":"standup"*/

        public StandUpResponse()
            : base()
        {
        }

        /*
         * 取得离开牌桌类型,0：正常，1：破产
         * */
        public int getStandUpType()
        {
            // A body without STANDUP_TYPE, such as the sample message, yields 0.
            if (this.getBodyDataValue("STANDUP_TYPE") != null)
                return this.getBodyIntValue("STANDUP_TYPE");
            else
                return 0;
        }
    }
}
