/*
 * Reads the seated players of one table from a GET_PLAYER_IN_TABLE reply. getPlayerList builds a
 * new Player list on every call and does not touch GameContext.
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
	 * GET_PLAYER_IN_TABLE response
	 */
	public class GetPlayersInTableResponse : BaseResponse
	{
		public GetPlayersInTableResponse()
		{
		}

		public int getTableID()
		{
			return getBodyIntValue(Command.TABLE_ID);
		}

		public List<Player> getPlayerList()
		{
			List<Player> players = new List<Player>();
			try
			{
				JsonData jsonArray = getBodyDataValue(Command.PLAYER_LIST);
				for (int i = 0; i < jsonArray.Count; i++)
				{
					JsonData jsonObject = jsonArray[i];
					Player player = new Player();
					
					player.setID(getIntValue(jsonObject, Command.PLAYER_ID));
					player.setName(getStringValue(jsonObject, Command.USERNAME));
					player.setNick(getStringValue(jsonObject, Command.USERNICK));
					player.setThumbnailURL(getStringValue(jsonObject, Command.USER_THUMBNAIL_URL));
					player.setThumbnailCode(getIntValue(jsonObject, Command.USER_THUMBNAIL_CODE));
					player.setMoney(getLongValue(jsonObject, Command.CHIP_COUNT));
					player.setSite(getIntValue(jsonObject, Command.SEAT_NO), true);
					players.Add(player);
				}
			}
			catch(JsonException e)
			{
				Debug.Log(e.ToString());
			}
			return players;
		}
		
	}
}
