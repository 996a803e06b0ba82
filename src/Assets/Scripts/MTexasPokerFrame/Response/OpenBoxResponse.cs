/*
 * Reads the result of opening a box from the BOX_MSG object in the message body. ifLucky and
 * ifLastBox each fetch BOX_MSG again and read one flag. getResult hands BOX_MSG to getBoxMsg,
 * which picks a branch by whether money is non-zero, then gemStone, and otherwise by propertyType.
 * Every accessor logs a JsonException and returns a neutral value instead of throwing.
 */
using System;
namespace MTexasPokerFrame{
    public class OpenBoxResponse : BaseResponse{
        /*
        {
        "R":0,"REQ_PROTOCOL":5079,"EVENT":"openBox",
            "BOX_MSG":{
                "money":50000,
                "gemStone":0,
                "propertyType":111,
                "count":1,
                "startDate":"2015-06-02 08:38:17.654",
                "endDate":"2015-06-02 08:38:17.654",
                "lastBox": false
                "luckyBox": true
            }
        }
        */

        public OpenBoxResponse()
        {
        }

        public String getResult()
        {
            try
            {
                // A JsonException from the lookup or from getBoxMsg is logged, and the method then
                // returns String.Empty.
                return this.getBoxMsg(this.getBodyDataValue("BOX_MSG"));
            }
            catch (LitJson.JsonException ex)
            {
                UnityEngine.Debug.Log(ex.ToString());
            }
            return String.Empty;
        }

        public bool ifLucky()
        {
            try
            {
                LitJson.JsonData data = this.getBodyDataValue("BOX_MSG");
                // If reading the flag raises a JsonException, it is logged and false is returned.
                return getBoolValue(data, "luckyBox");
            }
            catch (LitJson.JsonException ex)
            {
                UnityEngine.Debug.Log(ex.ToString());
            }
            return false;
        }

        public bool ifLastBox()
        {
            try
            {
                LitJson.JsonData data = this.getBodyDataValue("BOX_MSG");
                // Same pattern as ifLucky, but reads the lastBox flag.
                return getBoolValue(data, "lastBox");
            }
            catch (LitJson.JsonException ex)
            {
                UnityEngine.Debug.Log(ex.ToString());
            }
            return false;
        }


        private String getBoxMsg(LitJson.JsonData box)
        {
            // A missing BOX_MSG yields an empty string rather than an exception.
            if (box == null)
                return string.Empty;

            String str = String.Empty;
            // Money takes precedence: gemStone and propertyType are only checked when money is 0.
            if (getIntValue(box, "money") != 0)
            {
               
            }
            else if (getIntValue(box, "gemStone") != 0)
            {
                
            }
            else
            {
                switch (getIntValue(box, "propertyType"))
                {
                    case 91:
                        break;
                    case 93:

                        break;
                    case 95:
                        break;
                    case 97:
                        break;
                    case 99:
                        break;
                    case 102:
                        break;
                    case 111:
                        break;
                }
            }
           
            return str;
        }
    }

}
