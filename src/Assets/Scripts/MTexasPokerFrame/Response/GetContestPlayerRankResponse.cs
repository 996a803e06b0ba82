/*
 * Reads the contest ID and the list of registered players, wrapping each CONTEST_REGISTERS entry
 * in a ContestPlayer.
 */
using System.Collections.Generic;
using LitJson;
namespace MTexasPokerFrame
{
	public class GetContestPlayerRankResponse : BaseResponse
	{
		public GetContestPlayerRankResponse ()
		{
		}
		
		/// <summary>
		/// Read-only snapshot of one player entry. It takes the outer response so it can use that
		/// instance's getLongValue and getStringValue readers on the entry.
		/// </summary>
		public sealed class ContestPlayer
		{
			readonly GetContestPlayerRankResponse outerInstance;
			public readonly long id;
			public readonly string name;
			public readonly string nick;
			public readonly long contestChips;
			public readonly long contestRank;
			
			public ContestPlayer (GetContestPlayerRankResponse outerInstance, JsonData json)
			{
				this.outerInstance = outerInstance;
				this.id = outerInstance.getLongValue (json, "PLAYER_ID");
				this.name = outerInstance.getStringValue (json, "USERNAME");
				this.nick = outerInstance.getStringValue (json, "USERNICK");
				this.contestChips = outerInstance.getLongValue (json, "CHIP_COUNT");
				this.contestRank = outerInstance.getLongValue (json, "RANK");
			}
		}
		
		/**
     * 获取比赛ID
     *
     * @return
     */
		public int getContestId ()
		{
			return getBodyIntValue ("CONTEST_ID");
		}
		
		/**
     * 获取报名玩家的列表
     *
     * @return
     */
		public List<ContestPlayer> getRegisterPlayerList ()
		{
			// Never returns null. A JsonException is logged and the players parsed before it are
			// kept, so the list may be partial or empty.
			List<ContestPlayer> registerPlayerList = new List<ContestPlayer> ();
			try
			{
				JsonData jsonArr = getBodyDataValue ("CONTEST_REGISTERS");
                for (int i = 0, n = jsonArr.Count; i < n; i++)
				{
					registerPlayerList.Add (new ContestPlayer (this, jsonArr [i]));
				}
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.Log (e.ToString ());
			}
			return registerPlayerList;
		}
	}
}
