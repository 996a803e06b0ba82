/*
 * Marks a player-update message and adds nothing to BaseResponse beyond a constructor.
 */
namespace MTexasPokerFrame
{
	/// <summary>
	/// 玩家属性更新
	/// </summary>
	public class NotifyPlayerChangedResponse : BaseResponse
	{
		public NotifyPlayerChangedResponse ()
		{
		}
	}
}
