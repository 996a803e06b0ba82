/*
 * Parses a FAST_FIND_TABLE reply once, in GenerateResponse, into fields that the getters return.
 * FAST_FIND_TYPE is always read. On success, IP and PORT are read, then table fields for Table or
 * contest fields for Sng. On failure, only ERROR_CODE and ERROR_DESC are read, each only if
 * present. Fields of a branch not taken keep their defaults: 0, null, or the enum member numbered
 * 0.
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
	 * FAST_FIND_TABLE response
	 */
	public class FastFindTableResponse : BaseResponse
	{
		private int tableID;

		private string ip;
		
		private int port;
		
		private string tableName;
		
		private GameType tableType;
		
		private GameCapacity tableCapacity;
		
		private GameLimitType limit;
		
		private FastFindType fastFindType;
		
		private int contestID;
		
		private int contestType;
		
		private int contestRegisterCount;
		
		private string contestName;

		private int errorCode;

		private int errorDesc;
		
		/// <summary>
		/// Starts as a new JsonData and keeps it unless the Table branch reads LOCALE_NAME or
		/// setLocaleNames replaces it.
		/// </summary>
		private JsonData localeNames = new JsonData();
		
		public FastFindTableResponse()
		{
		}
        
        public override void GenerateResponse()
        {
        	// Read before the success check, so getFastFindType is valid for failed replies as
        	// well.
        	fastFindType = CFastFindType.fromInt(getBodyIntValue(Command.FAST_FIND_TYPE));
        	
			if(IsCommandSuccess())
			{
				ip = getBodyStringValue(Command.IP);
				port = getBodyIntValue(Command.PORT);
				
				if(fastFindType == FastFindType.Table)
				{
					tableID = getBodyIntValue(Command.TABLE_ID);
					tableName = getBodyStringValue(Command.TABLE_NAME);
					tableType = CGameType.fromInt(getBodyIntValue(Command.GAME_TYPE));
					tableCapacity = CGameCapacity.fromInt(getBodyIntValue(Command.GAME_CAPACITY));
					limit = CGameLimitType.fromInt(getBodyIntValue(Command.GAME_LIMIT_TYPE));
					
					// A JsonException for LOCALE_NAME is logged and leaves localeNames unchanged.
					// The table fields read just before it are kept.
					try
					{
						localeNames = getBodyDataValue(Command.LOCALE_NAME);
					}
					catch(JsonException e)
					{
						Debug.Log(e.ToString());
					}
				}
				else if(fastFindType == FastFindType.Sng)
				{
					contestID = getBodyIntValue(Command.CONTEST_ID);
					contestType = getBodyIntValue(Command.CONTEST_TYPE);
					contestRegisterCount = getBodyIntValue(Command.CONTEST_REGISTER_COUNT);
					contestName = getBodyStringValue(Command.CONTEST_NAME);
				}
			}
			else
			{
				// The hasKey guards leave errorCode and errorDesc at 0 when the server omits them.
				if(JsonUtil.hasKey(Body, Command.ERROR_CODE))
				{
					errorCode = getBodyIntValue(Command.ERROR_CODE);
				}
				
				if(JsonUtil.hasKey(Body, Command.ERROR_DESC))
				{
					errorDesc = getBodyIntValue(Command.ERROR_DESC);
				}
			}
        }

		public int getTableID()
		{
			return tableID;
		}

		public string getIp()
		{
			return ip;
		}

		public int getPort()
		{
			return port;
		}

		public string getTableName()
		{
			return tableName;
		}

		public GameType getTableType()
		{
			return tableType;
		}

		public GameCapacity getTableCapacity()
		{
			return tableCapacity;
		}

		public FastFindType getFastFindType()
		{
			return fastFindType;
		}

		public int getContestID()
		{
			return contestID;
		}

		public int getContestType()
		{
			return contestType;
		}

		public int getContestRegisterCount()
		{
			return contestRegisterCount;
		}

		public string getContestName()
		{
			return contestName;
		}

		public int getErrorCode()
		{
			return errorCode;
		}

		public int getErrorDesc()
		{
			return errorDesc;
		}

		public GameLimitType getLimit()
		{
			return limit;
		}

		public JsonData getLocaleNames()
		{
			return localeNames;
		}

		public void setLocaleNames(JsonData localeNames)
		{
			this.localeNames = localeNames;
		}
	}
}
