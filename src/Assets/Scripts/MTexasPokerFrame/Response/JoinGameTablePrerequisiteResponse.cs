/*
 * Reads the money limits for joining a table; each getter pulls one key from the nested
 * PREREQUISITES object.
 */
using UnityEngine;
using LitJson;

namespace MTexasPokerFrame
{
    public class JoinGameTablePrerequisiteResponse : BaseResponse
    {
        public JoinGameTablePrerequisiteResponse() : base()
        {
        }

        /// <summary>
        /// Looks up PREREQUISITES again on every call and reads the key as a long. A JsonException
        /// is logged and 0 is returned, so a failure looks like a zero amount.
        /// </summary>
        private long fromPrerequisites(string key)
        {
            try
            {
                var root = getBodyDataValue("PREREQUISITES");
                return getLongValue(root, key);
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
            return 0;
        }

        public long getBalance()
        {
            return fromPrerequisites("BALANCE");
        }

        public long getMaxMoney()
        {
            return fromPrerequisites("MAX_MONEY");
        }

        public long getUserMoney()
        {
            return fromPrerequisites("USER_MONEY");
        }

        public long getMinMoney()
        {
            return fromPrerequisites("MIN_MONEY");
        }
    }
}
