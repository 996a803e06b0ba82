/*
 * Wraps the leave-table notification and reads the table ID, contest ID, seat number and leaving
 * player's ID from its body, each with a single base-class lookup.
 */
namespace MTexasPokerFrame
{
    /**
     * 离开牌桌通知
     */
    public class QuitGameTableResponse : BaseResponse
    {
        /*
         * {REQ_PROTOCOL:5039,R:0,EVENT:"quitGameTable",BODY:{TABLE_ID:190,CONTEST_ID:0,SEAT_NO:0}}
         */
        public QuitGameTableResponse()
            : base()
        {
        }
        /*
         * 取得BODY中的房间ID
         */
        public long getTableID()
        {
            return this.getBodyLongValue("TABLE_ID");
        }

        /*
         * 取得赛事ID
         */
        public long getContestID()
        {
            return this.getBodyLongValue("CONTEST_ID");
        }

        /*
         * //座位号
         */
        public int getSeatPosition()
        {
            // Returned as sent, without Player.convertSite, unlike the seat getters in
            // PlayerActionResponse and SmallBlindResponse.
            return this.getBodyIntValue("SEAT_NO");
        }


        /**
         * 取得离开牌桌玩家ID
         * */
        public int getPlayerID()
        {
            return this.getBodyIntValue("PLAYER_ID");
        }
    }
}
