/*
 * Reads the break type that the server sends under BREAKING_TYPE in the message body.
 */
namespace MTexasPokerFrame
{
	public class BreakingTimeResponse : BaseResponse
	{
		public BreakingTimeResponse ()
		{
	
		}
		
		/**
		 * 获取休息类型
		 * @return
		 */
		public int getBreakingType ()
		{
			return getBodyIntValue ("BREAKING_TYPE");
		}
	}
}
