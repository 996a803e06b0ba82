/*
 * Reads the per-player ante list from PLAYER_ANTE into an array of PlayerAnteData, one entry per
 * JSON element, in the same order.
 */
using System;
using LitJson;

namespace MTexasPokerFrame
{
    /// <summary>
    /// Plain holder for one player's ante entry, filled by getAnteStatus.
    /// </summary>
    public class PlayerAnteData
    {
        public bool anteStatus;
        public int playerID;
        public int ante;
    }



    public class PlayerAnteInfoResponse : BaseResponse
    {

        /*
         * Sample
         * 
          {
            "PLAYER_ANTE":[{
                    "PLAYER_ID":21090,
                    "ANTE_STATUS":1,
                    "ANTE":0
            },{
                    "PLAYER_ID":21091,
                    "ANTE_STATUS":1,
                    "ANTE":0
            }]
        }
         */

        public PlayerAnteInfoResponse()
            : base()
        {
        }


        public PlayerAnteData[] getAnteStatus()
        {
            // Null is returned when PLAYER_ANTE is not a non-empty array.
            PlayerAnteData[] list = null;
            try
            {
                LitJson.JsonData antes = this.getBodyDataValue("PLAYER_ANTE");
                if (antes.GetJsonType() == LitJson.JsonType.Array && antes.Count > 0)
                {
                    // The array is sized up front, so if a JsonException stops the loop early, the
                    // unfilled slots in the returned array stay null.
                    list = new PlayerAnteData[antes.Count];

                    for (int i = 0; i < list.Length; ++i)
                    {
                        list[i] = new PlayerAnteData();
                        LitJson.JsonData data = antes[i];
                        list[i].playerID = this.getIntValue(data, "PLAYER_ID");
                        // Only an ANTE_STATUS of exactly 1 counts as true; 0 or any other value
                        // gives false.
                        list[i].anteStatus = this.getIntValue(data, "ANTE_STATUS") == 1;
                        list[i].ante = this.getIntValue(data, "ANTE");
                    }
                }
            }
            catch (LitJson.JsonException ex)
            {
                UnityEngine.Debug.Log(ex.ToString());
            }
            return list;
        }
    }
}
