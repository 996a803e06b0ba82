/*
 * Applies a refresh message by passing the whole body to the current Player, and reads the
 * message's player ID and server time.
 */
using System;
namespace MTexasPokerFrame
{
	public class RefreshPlayerInfoResponse : BaseResponse
	{
		public RefreshPlayerInfoResponse ()
		{
		}
		public void refresh ()
		{
			Player player = GameContext.Instance.Player;
			// Without a current player the call does nothing. Errors inside Player.refresh are
			// logged, not thrown.
			if (player == null)
			{
				return;
			}
			try
			{
				player.refresh (Body);
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.Log (e.ToString ());
			}
		}

		public long getPlayerId ()
		{
			return getBodyLongValue ("PLAYER_ID");
		}

		public long getServerTime ()
		{
			return getBodyLongValue ("SERVER_TIME");
		}
	}

}
