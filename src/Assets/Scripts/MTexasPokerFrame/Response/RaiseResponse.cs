/*
 * Reads a broadcast raise: the raising player, the amount and whether it was an all-in, each from
 * one body key.
 */
using UnityEngine;

namespace MTexasPokerFrame{
    /**
     * 玩家加注动作广播
     * */
	public class RaiseResponse : BaseResponse
	{
        /*
        {
	        "PLAYER_ID":123456,
	        "RAISE_AMOUNT": 2000,
            "IS_ALL_IN":1
        }
        */

        public RaiseResponse(): base(){
             
        }

        /**
         * 加注玩家ID
         * */
        public int getPlayerId() {
            return this.getBodyIntValue("PLAYER_ID");
        }

        /**
         * 加注金额
         * */
        public long getRaiseAmount()
        {
            return this.getBodyLongValue("RAISE_AMOUNT");
        }



        public bool isAllIn()
        {
            // True only when IS_ALL_IN is exactly 1; 0 or any other value gives false.
            return (this.getBodyIntValue("IS_ALL_IN") == 1);
        }

        public override int getWaitTimeout() { return 0; }
	}
}
