/*
 * Handles an incremental table-list update. getTableInc reads only the id, player count and male
 * player count of each table, passes this partial list to GameContext.updateGameTableInc, and
 * returns it. All other GameTableData fields stay at their defaults.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace MTexasPokerFrame
{
	/**
	 * GET_TABLE_LIST_INC response
	 */
	public class GetTableListIncResponse : BaseResponse
	{
		public GetTableListIncResponse()
		{
		}

		public GameType getGameType()
		{
			try
			{
				return CGameType.fromInt(getBodyIntValue(Command.GAME_TYPE));
			}
			catch(JsonException e)
			{
				Debug.Log(e.ToString());
			}
			return GameType.GameType_Invalid;
		}

		public ArrayList getTableInc()
		{
			ArrayList tables = new ArrayList();
			try
			{
				JsonData jsonArray = getBodyDataValue(Command.GAME_TABLES);
				for (int i = 0; i < jsonArray.Count; ++i)
				{
					JsonData jsonObject = jsonArray[i];
					GameTableData table = new GameTableData();
					
					table.ID = getLongValue(jsonObject,Command.TABLE_ID);
					table.PlayerCount = getIntValue(jsonObject,Command.PLAYER_COUNT);
					table.MaleCount = getIntValue(jsonObject,Command.MALE_PLAYER_COUNT);
					tables.Add(table);
				}
				
				GameContext.Instance.updateGameTableInc(tables);
			}
			catch(JsonException e)
			{
				Debug.Log("MTexasPokerFrame getTableInc :" + e.ToString());
			}
			return tables;
		}
	}
}
