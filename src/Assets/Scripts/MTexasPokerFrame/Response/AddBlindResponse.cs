/*
 * Exposes the server's add-blind notice as the raw string stored under the body key ADD_BLIND,
 * without parsing it.
 */
using UnityEngine;

namespace MTexasPokerFrame
{
    public class AddBlindResponse : BaseResponse
    {
        public AddBlindResponse() : 
            base()
        {
        }

        /// <summary>
        /// 服务器返回的添加盲注信息。
        /// </summary>
        public string getAddBlindInfo()
        {
            return getBodyStringValue("ADD_BLIND");
        }
    }
}
