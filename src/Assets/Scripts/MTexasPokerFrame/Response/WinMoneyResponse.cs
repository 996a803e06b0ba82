/*
 * Reads one pot award: the amount won, the winning player, the pot type and the seat, each from
 * one body key.
 */
using UnityEngine;
namespace MTexasPokerFrame
{
    public class WinMoneyResponse : BaseResponse
    {
        /*
        {
	        "WIN_AMOUNT":3500,//本次或本局赢取的筹码
	        "PLAYER_ID":123456,
	        "POT_TYPE":1   //1:底池 2:边池
        }
        */
        public WinMoneyResponse()
            : base()
        {
        }

        /*
         * 取得本次赢取筹码数
         */
        public long getWinAmount()
        {
            return this.getBodyLongValue("WIN_AMOUNT");
        }

        /*
         * 取得赢筹码的玩家ID
         */
        public long getPlayerID()
        {
            // Returned as a long here, while PlayerActionResponse and RaiseResponse read PLAYER_ID
            // as an int.
            return this.getBodyLongValue("PLAYER_ID");
        }

        /*
         * 取得底池的类型
         */
        public int getPotType()
        {
            return this.getBodyIntValue("POT_TYPE");
        }
       
        public int getSeatNO()
        {
            // Returned unchanged, without Player.convertSite; the sample body does not include
            // SEAT_NO.
            return this.getBodyIntValue("SEAT_NO");
        }

        public override int getWaitTimeout(){ return 0; }
    }
}
