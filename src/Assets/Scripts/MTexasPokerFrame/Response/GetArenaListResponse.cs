/*
 * Parses GET_ARENA_LIST when getArenaList is called. Each entry in GAME_TABLES is one level. Its
 * arenas are built, stamped with the body's game type and that level, sorted by big blind, and
 * stored in GameContext for that type and level. After all entries succeed, the Texas or Omaha
 * retrieved flag is set. A JsonException is logged and stops processing, leaving later levels
 * unstored and the flag unset.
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
	 * GET_ARENA_LIST response
	 */
	public class GetArenaListResponse : BaseResponse
	{
		public GetArenaListResponse()
		{
		}

		public void getArenaList()
		{
			try
			{
				GameType gameType = CGameType.fromInt(getBodyIntValue(Command.GAME_TYPE));
				JsonData tables = getBodyDataValue(Command.GAME_TABLES);
				// A missing or empty list returns before either retrieved flag is set.
				if(tables == null ||tables.Count == 0)
				{
					return;
				}
				for (int index = 0; index < tables.Count; index++) 
				{
					JsonData tableData = tables[index];
					GameLevel gameLevel = CGameLevel.fromInt(JsonUtil.getIntValue(tableData, Command.GAME_LEVEL));
					JsonData arenaes = JsonUtil.getDataValue(tableData, Command.ARENAE_LIST);
					List<GameArena> arena = new List<GameArena>();
					for (int i = 0; i <  arenaes.Count; i++) 
					{
						JsonData arenaData = arenaes[i];
						GameArena gameArena = parseArena(arenaData);
						gameArena.Type = gameType;
						gameArena.Level = gameLevel;
						arena.Add(gameArena);
					}
					// A level with no arenas is not stored, so any list GameContext already holds
					// for it stays in place.
					if(arena.Count > 0)
					{
						arena.Sort(new SortByBlindComparer());
						GameContext.Instance.setArenaList(gameType, gameLevel, arena);
					}
				}
				if(gameType == GameType.GameType_TexasHD)
				{
					GameContext.Instance.TexasArenaDataRetrieved = true;
				}
				else if(gameType == GameType.GameType_Omaha)
				{
					GameContext.Instance.OmahaArenaDataRetrieved = true;
				}
			}
			catch(JsonException e)
			{
				Debug.LogError(e.ToString());
			}
		}
		
		/// <summary>
		/// Fills the name, arena id, money range, blinds and server address. Type and Level are
		/// left for the caller to set.
		/// </summary>
		public GameArena parseArena(JsonData data)
		{
			GameArena arena = new GameArena();
			arena.Name = JsonUtil.getStringValue(data, Command.TABLE_NAME);
			arena.ArenaID = JsonUtil.getLongValue(data, Command.GAME_ARENA_ID);
			arena.MinMoney = JsonUtil.getLongValue(data, Command.MIN_MONEY);
			arena.MaxMoney = JsonUtil.getLongValue(data, Command.MAX_MONEY);
			arena.SB = JsonUtil.getLongValue(data, Command.SB);
			arena.BB = JsonUtil.getLongValue(data, Command.BB);
			arena.IP = JsonUtil.getStringValue(data, Command.IP);
			arena.Port = JsonUtil.getIntValue(data, Command.PORT);
			return arena;
		}
		
		public class SortByBlindComparer : IComparer<GameArena> 
		{
			#region IComparer implementation
			/// <summary>
			/// Orders by BB only, so BB values 20, 10, 40 sort to 10, 20, 40. Ties return 0, and
			/// List.Sort is unstable, so arenas with equal blinds may change order.
			/// </summary>
			public int Compare (GameArena x, GameArena y)
			{
				if(x.BB > y.BB )
					return 1;
				else if( x.BB < y.BB)
					return -1;
				else
					return 0;
			}
			#endregion
			
		}
	}
}
