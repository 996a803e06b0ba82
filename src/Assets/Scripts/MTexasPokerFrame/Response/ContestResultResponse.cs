/*
 * Reads a contest-finished message: the player's rank, the awards listed under
 * CONTEST_RESULT_INFO, and, when the server assigns a new table, the data needed to join it.
 * getResult and getAward build the same semicolon-separated award text. getResult puts the rank
 * sentence in front of it, while getAward returns it bare. Every value is read again from the body
 * on each call, so nothing is kept between calls.
 */
using System;
using LitJson;

namespace MTexasPokerFrame
{
	/// <summary>
	/// 比赛结果响应消息
	/// </summary>
	public class ContestResultResponse : BaseResponse
	{
		public ContestResultResponse ()
		{
		}
		public long getContestId ()
		{
			return getBodyLongValue ("CONTEST_ID");
		}

		public long getUserId ()
		{
			return getBodyLongValue ("PLAYER_ID");
		}

		public long getNewTableId ()
		{
			return getBodyLongValue ("CONTEST_NEW_TABLE_ID");
		}

		public int getContestPort ()
		{
			return getBodyIntValue ("PORT");
		}
		/**
		 * 比赛结果
		 * @return
		 */
		public string getResult ()
		{
			// The rank sentence is built before the try block, so a JsonException later on still
			// returns it, without award text.
			string result = "恭喜您获得了第" + getBodyIntValue ("RANK") + "名";
			try{
				JsonData contestResultInfo = getBodyDataValue("CONTEST_RESULT_INFO");
				string awards = string.Empty;
				// An award name is added only when award exists and its name is non-empty. Bonus,
				// customGems and points are added only when their integer value is above zero, and
				// their string form is what gets appended.
				if(JsonUtil.hasKey(contestResultInfo, "award")){	
					string value=JsonUtil.getStringValue(JsonUtil.getDataValue(contestResultInfo, "award"), "name");
				    if(value!=null && value.Length>0)
                        
				           if(JsonUtil.hasKey(JsonUtil.getDataValue(contestResultInfo, "award"), "name")){
					            awards += JsonUtil.getStringValue(JsonUtil.getDataValue(contestResultInfo, "award"), "name");
					            awards += ";";
				}
				}
				if(JsonUtil.hasKey(contestResultInfo, "bonus") && JsonUtil.getIntValue(contestResultInfo, "bonus") > 0){
					awards += JsonUtil.getStringValue(contestResultInfo, "bonus");
					awards += "游戏币";
					awards += ";";
				}
				if(JsonUtil.hasKey(contestResultInfo, "customGems") && JsonUtil.getIntValue(contestResultInfo, "customGems") > 0){
					awards += JsonUtil.getStringValue(contestResultInfo, "customGems");
					awards += "参赛星";
					awards += ";";
				}
				if(JsonUtil.hasKey(contestResultInfo, "points") && JsonUtil.getIntValue(contestResultInfo, "points") > 0){
					awards += JsonUtil.getStringValue(contestResultInfo, "points");
					awards += "排行榜积分";
					awards += ";";
				}
				// With only RANK 3, bonus 500 and points 20, awards becomes "500游戏币;20排行榜积分;" and
				// follows the rank sentence. With no qualifying award, only the rank sentence is
				// returned.
				if(awards.Equals(string.Empty) == false){
					result += "您获得以下奖励: " + awards;
				}
			}catch(JsonException e){
				//do nothing
			}
			return result;
		}

		/**
		 * 获取排名
		 * @return
		 */
		public string getRank ()
		{
			// Uses the same RANK value as getResult, without any award text.
			return "第" + getBodyIntValue ("RANK") + "名";
		}

		/**
		 * 获取奖励
		 * @return
		 */
		public string getAward ()
		{
			// Stays null if reading CONTEST_RESULT_INFO throws. The caller can therefore receive
			// null, an empty string when nothing qualifies, or the award list.
			string awards = null;

			try{
				JsonData contestResultInfo = getBodyDataValue("CONTEST_RESULT_INFO");
				awards = string.Empty;
				if(JsonUtil.hasKey(contestResultInfo, "award")){	
					string value=JsonUtil.getStringValue(JsonUtil.getDataValue(contestResultInfo, "award"), "name");
				    if(value!=null && value.Length>0)
                        
				           if(JsonUtil.hasKey(JsonUtil.getDataValue(contestResultInfo, "award"), "name")){
					            awards += JsonUtil.getStringValue(JsonUtil.getDataValue(contestResultInfo, "award"), "name");
					            awards += ";";
				}
				}

				if(JsonUtil.hasKey(contestResultInfo, "bonus") && JsonUtil.getIntValue(contestResultInfo, "bonus") > 0){
					awards += JsonUtil.getStringValue(contestResultInfo, "bonus");
					awards += "游戏币";
					awards += ";";
				}
				if(JsonUtil.hasKey(contestResultInfo, "customGems") && JsonUtil.getIntValue(contestResultInfo, "customGems") > 0){
					awards += JsonUtil.getStringValue(contestResultInfo, "customGems");
					awards += "参赛星";
					awards += ";";
				}
				if(JsonUtil.hasKey(contestResultInfo, "points") && JsonUtil.getIntValue(contestResultInfo, "points") > 0){
					awards += JsonUtil.getStringValue(contestResultInfo, "points");
					awards += "排行榜积分";
					awards += ";";
				}
			}catch(JsonException e){
				//do nothing
			}
			return awards;
		}
	    /// <summary>
	    /// True only when json[key] is non-null and its string value is non-null, non-empty and not
	    /// the literal text "null". A JsonException while reading the string is logged and makes
	    /// the result false.
	    /// </summary>
	    private bool hasKey(JsonData json, string key){
		    string value = null;
		    try{
		    value = JsonUtil.getStringValue(json, key);
		    }catch(JsonException e){
			    UnityEngine.Debug.Log(e.ToString());
		    }
			return (json[key] != null && value != null && !value.Equals(string.Empty) && !value.Equals("null"));
	    }
		public string getContestIp ()
		{
			return getBodyStringValue ("IP");
		}

		public GameTableData getGameTableData ()
		{
			GameTableData tableData = new GameTableData ();
			tableData.ID = getNewTableId ();
			// The new table ID is read first because it decides the rest. An ID of zero or less
			// leaves every other field at the defaults of a new GameTableData.
			if (tableData.ID > 0)
			{
				tableData.ContestID = getContestId ();
				tableData.BetLow = getBodyIntValue ("GAME_TABLE_BET_LOW");
				tableData.BetHigh = getBodyIntValue ("GAME_TABLE_BET_HIGH");
				tableData.Ip = getContestIp ();
				tableData.Port = getContestPort ();
				tableData.Name = getBodyStringValue ("CONTEST_NAME");
				tableData.Capacity = CGameCapacity.fromInt(getBodyIntValue ("GAME_CAPACITY"));
			}
			return tableData;
		}
	}	
}
