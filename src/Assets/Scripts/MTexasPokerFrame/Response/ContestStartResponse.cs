/*
 * Reads a contest-start message: whether this is the player's first entry, the contest ID and
 * start time, and the table to seat the player at.
 */
using System;
namespace MTexasPokerFrame
{
	/// <summary>
	/// 比赛开始的响应消息
	/// </summary>
	public class ContestStartResponse : BaseResponse
	{
		public ContestStartResponse ()
		{
		}
		/**
     * 判断用户是否是第一次进入赛事
     * @return
     */
		public int isFirstTime ()
		{
			// Checks that CONTEST_FIRST_TIME exists before reading it, and returns 0 when it is
			// absent.
			return getBodyDataValue ("CONTEST_FIRST_TIME")!=null?getBodyIntValue ("CONTEST_FIRST_TIME"):0;
		}

		/**
     * 获取比赛ID
     * @return
     */
		public int getContestID ()
		{
			return getBodyIntValue ("CONTEST_ID");
		}

		/**
     * 比赛开始时间
     * @return
     */
		public string getStartTime ()
		{
			return getBodyStringValue ("CONTEST_START_TIME");
		}

		/**
     * 获取当前牌桌的盲注信息
     * @return
     */
		public GameTableData getGameTable ()
		{
			GameTableData table = new GameTableData ();
			// Raw ints are cast straight to the enums, so a value with no matching member passes
			// through unchanged.
			table.LimitType = (GameLimitType)getBodyIntValue ("GAME_LIMIT_TYPE");
			table.ID = getBodyIntValue ("TABLE_ID");
			table.BetLow = getBodyIntValue ("GAME_TABLE_BET_LOW");
			table.BetHigh = getBodyIntValue ("GAME_TABLE_BET_HIGH");
			table.Capacity = (GameCapacity)getBodyIntValue ("GAME_CAPACITY");
			table.Ip = getBodyStringValue ("IP");
			table.Port = getBodyIntValue ("PORT");
			table.ContestID = getContestID ();
			table.Type = (GameType)getBodyIntValue ("GAME_TYPE");
			return table;
		}
	}
}
