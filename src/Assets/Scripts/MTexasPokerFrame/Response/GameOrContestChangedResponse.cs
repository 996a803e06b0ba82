/*
 * Applies a server push that adds or removes tables or contests in GameContext's caches. Nothing
 * happens until getTable is called; it returns nothing and only updates GameContext. ACTION 2
 * removes entries by the ids listed in GAME_TABLES, ACTION 1 adds full entries, and any other
 * action is ignored. IS_CONTEST chooses between the contest cache and the table cache.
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
	 * GAME_OR_CONTEST_CHANGED response
	 */
	public class GameOrContestChangedResponse : BaseResponse
	{
		public GameOrContestChangedResponse()
		{
		}

		public GameType getGameType()
		{
			// Any exception while reading or converting GAME_TYPE yields GameType_Invalid.
			try
			{
				return CGameType.fromInt(getBodyIntValue(Command.GAME_TYPE));
			}
			catch(Exception)
			{
				
			}
			return GameType.GameType_Invalid;
		}

		public void getTable()
		{
			try
			{
				int action = getIntValue(Body, Command.ACTION);
				GameType gameType = CGameType.fromInt(getBodyIntValue(Command.GAME_TYPE));
				bool IS_CONTEST = getBoolValue(Body, Command.IS_CONTEST);				
				JsonData tables = getBodyDataValue(Command.GAME_TABLES);
				if(tables == null ||tables.Count == 0)
				{
					return;
				}
				if(action == 2)
				{
					for(int i = 0; i < tables.Count; i++)
					{
						// For removal, each array element is a bare id, not an object.
						long id = JsonUtil.ConvertToLong(tables[i]);
						if(IS_CONTEST)
						{
							GameContext.Instance.removeContest(gameType, id);
						}else
						{
							GameContext.Instance.removeGameTable(gameType, id);
						}
					}
				}else if(action == 1)
				{
					if(IS_CONTEST)
					{
						Hashtable contests = new Hashtable();
						try{
							for(int i = 0; i < tables.Count; i++)
							{
								Contest contest = GetContestResponse.convertToContest(tables[i]);
								// A repeated contest ID makes Hashtable.Add throw
								// ArgumentException. That is not a JsonException, so neither catch
								// handles it and it leaves getTable.
								contests.Add(contest.getID(), contest);
								if(i == 0)
								{
									// The first contest's own game type replaces GAME_TYPE from
									// the body and is used for the whole batch. For example, if
									// the body says 1 but the first contest has 2, all contests
									// are added under 2.
									gameType = contest.getGameType();
								}
							}
							// This call is after the loop, so a JsonException on any contest drops
							// the whole batch.
							GameContext.Instance.addContestCache(contests, gameType);
						}catch(JsonException){
						}
					}else
					{
						Hashtable tableHashtable = new Hashtable();
						for (int i = 0; i < tables.Count; i++) 
						{
							JsonData tableData = tables[i];
							GameTableData table = GetTableListResponse.convertToGameTable(tableData);
							tableHashtable.Add(table.ID, table);
						}
						GameContext.Instance.addGameTableCache(tableHashtable,gameType);
					}
				}
			}
			catch(JsonException)
			{
			}
		}
	}
}
