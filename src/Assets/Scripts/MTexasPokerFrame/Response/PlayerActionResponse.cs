/*
 * Reads the server prompt telling a player to act: who acts, at which table and seat, which
 * actions are allowed, the amounts involved and how much time is left. Each getter reads one key
 * from the message body through the BaseResponse helpers. getAvailableActions converts the numeric
 * action codes, and getRemainingTime falls back to a configured default when the server leaves the
 * time out.
 */
using System;

namespace MTexasPokerFrame
{
    public class PlayerActionResponse : BaseResponse
    {
        /*
        {
	        "PLAYER_ID":123456,
	        "TABLE_SN":123456789,
	        "AVAILABLE_ACTIONS":[2,3,4,5],//客户端可执行的操作
            "REMIANING_TIME":123,//服月秒,可选字段
        }
        */
        public PlayerActionResponse()
            : base()
        {
        }

        /*
         * 转化座位号
         * 
         * */
        public int getSeatNO()
        {
            // The raw SEAT_NO from the body goes through Player.convertSite before it is returned.
            return Player.convertSite(this.getBodyIntValue("SEAT_NO"));
        }

        public int getPlayerID()
        {
            return this.getBodyIntValue("PLAYER_ID");
        }

        public long getTableSN()
        {
            return this.getBodyLongValue("TABLE_SN");
        }

        public TexasPokerAction[] getAvailableActions()
        {
            // Stays null when AVAILABLE_ACTIONS is not a non-empty array or when reading it
            // throws, because the outer catch logs the error and leaves this untouched. Callers
            // must check for null.
            TexasPokerAction[] actoins = null;
            try
            {
                LitJson.JsonData actionArr = this.getBodyDataValue("AVAILABLE_ACTIONS");
                if (actionArr.GetJsonType() == LitJson.JsonType.Array && actionArr.Count > 0)
                {
                    actoins = new TexasPokerAction[actionArr.Count];
                    for (int i = 0; i < actoins.Length; i++)
                    {
                        try
                        {
                            // Each code is converted separately. With the sample [2,3,4,5], a
                            // failure on one element is logged and leaves only that slot at its
                            // default, while the other three are still filled.
                            actoins[i] = CTexasPokerAction.fromInt((int)actionArr[i]);
                        }
                        catch (Exception ex)
                        {
                            UnityEngine.Debug.Log(ex.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(ex.ToString());
            }
            return actoins;
        }


        public long getPlayerBalance()
        {
            return this.getBodyLongValue("BALANCE");
        }


        /*
         * 取得玩家最小加注额
         */
        public long getMiniRaiseAmount()
        {
            return this.getBodyLongValue("MINI_RAISE_AMOUNT");
        }

        /*
         * 取得玩家跟注额
         */
        public long getCallAmount()
        {
            return this.getBodyLongValue("CALL_AMOUNT");
        }

        /*
         * 取得玩家加注额
         */
        public long getRaiseAmount()
        {
            return this.getBodyLongValue("RAISE_AMOUNT");
        }

        /*
         * 取得玩家下注额
         */
        public long getBetAmount()
        {
            return this.getBodyLongValue("BET_AMOUNT");
        }

        /*
         * 获取玩家钱不够加注的原因
         */
        public int getCannotRaiseReason()
        {
            return this.getBodyIntValue("CANNOT_RAISE_REASON");
        }

        /*
         * 获取玩家操作剩余时间
         */
        public int getRemainingTime()
        {
            // The key is checked exactly as spelled here, REMIANING_TIME, so it must match what
            // the server sends. When the key is absent, the configured PLAYER_WAIT_TIME is used.
            if (JsonUtil.hasKey(this.Body, "REMIANING_TIME"))
            {
                return this.getBodyIntValue("REMIANING_TIME");
            }
            else
            {
                return MTexasPokerFrame.Config.PLAYER_WAIT_TIME;
            }
        }
	}
}
