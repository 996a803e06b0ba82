/*
 * Turns the rebuy result code in the body into a message taken from a fixed table of texts.
 */
namespace MTexasPokerFrame
{
	public class ContestRebuyResponse : BaseResponse
	{
        private string[] errorDescs = new string[] {"恭喜您加买成功！","对不起，此比赛不支持加买！","对不起，您当前的加买次数已经达到上限！","对不起，您没有足够的游戏币加买！","对不起，您已经错过加买时间！","对不起，您当前的筹码量已经达到上限！","对不起，发生未知错误！"}; 
		public ContestRebuyResponse ()
		{

		}
		
		/**
		 * 获取错误描述
		 * @return
		 */
		public string getErrorDesc ()
		{
			int errorCode = getBodyIntValue ("ERROR_CODE");
			// A negative or too-large code falls back to the last entry. For example, code 9
			// against seven entries yields index 6.
			if (errorCode < 0 || errorCode >= errorDescs.Length)
			{
				errorCode = errorDescs.Length - 1;
			}
			return errorDescs [errorCode];
		}
	}
}
