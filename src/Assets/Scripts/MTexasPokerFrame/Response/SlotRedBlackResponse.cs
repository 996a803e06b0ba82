/*
 * On each call, copies the balance, result code, win totals and stop flag of a red/black slot
 * round into a new SlotRedBlackResult.
 */
namespace MTexasPokerFrame
{
	public class SlotRedBlackResponse : BaseResponse
	{
		public SlotRedBlackResponse ()
		{
	
		}
		
		
		public SlotRedBlackResult getSlotRedBlackResult ()
		{
			SlotRedBlackResult result = new SlotRedBlackResult ();
			result.balance = this.getBodyLongValue ("balance");
			result.result = getBodyIntValue ("result");
			result.win = getBodyLongValue ("win");
			result.currentWin = getBodyLongValue ("currentWin");
			result.stop = getBodyBoolValue ("stop");
			return result;
		}
	}
}
