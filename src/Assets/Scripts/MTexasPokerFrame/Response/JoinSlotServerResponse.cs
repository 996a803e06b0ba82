/*
 * Reads the arena ID, bet limits and balance after joining a slot server.
 */
using System;
namespace MTexasPokerFrame
{
	/// <summary>
	/// 用户加入房间响应
	/// </summary>
	public class JoinSlotServerResponse : BaseResponse
	{
		public long arenaID;
		public long minBet;
		public long maxBet;
		public long balance;
		public JoinSlotServerResponse ()
		{
	
		}
		
		public override void GenerateResponse()
		{
            // Fields are set in order and any exception is swallowed. A failure therefore keeps
            // the fields assigned before it and leaves the later ones unchanged.
            try
			{
				arenaID=getBodyLongValue ("GAME_ARENA_ID");
				minBet=getBodyLongValue ("MIN_BET");
				maxBet=getBodyLongValue ("MAX_BET");
				balance=getBodyLongValue ("BALANCE");
			}
			catch (System.Exception e)
			{
			
			}
		}
	}
}
