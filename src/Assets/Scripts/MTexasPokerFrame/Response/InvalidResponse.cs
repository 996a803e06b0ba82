/*
 * Returns the ID of the request the server rejected, read as a string from INVALID_CMD_ID.
 */
namespace MTexasPokerFrame
{
	/// <summary>
	/// 无效响应消息类
	/// </summary>
	public class InvalidResponse : BaseResponse
	{
		public InvalidResponse(){
		}
		
		/**
     * 获取无效的请求ID
     * @return
     */
		public string getInvalidCMDID()
		{
			return getBodyStringValue("INVALID_CMD_ID");
		}
	}
}
