/*
 * getServerList reads SERVER_LIST into host and port entries and stores them in GameContext under
 * the body's game type. A missing or empty list, or a JsonException at any point, leaves
 * GameContext unchanged, because the store happens only after the whole loop.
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
	 * GET_SERVER_LIST response
	 */
	public class GetServerListResponse : BaseResponse
	{
		public GetServerListResponse()
		{
		}

		public void getServerList()
		{
			try
			{
				GameType gameType = CGameType.fromInt(getBodyIntValue(Command.GAME_TYPE));
				JsonData servers = getBodyDataValue(Command.SERVER_LIST);
				if(servers == null ||servers.Count == 0)
				{
					return;
				}
				List<GameServer> sl = new List<GameServer>();
				for (int i = 0; i <  servers.Count; i++)
				{
					JsonData serverData = servers[i];
					GameServer gameServer = new GameServer();
					gameServer.Host = JsonUtil.getStringValue(serverData, Command.HOST);
					gameServer.Port = JsonUtil.getIntValue(serverData, Command.PORT);
					sl.Add(gameServer);
				}
				if(sl.Count > 0)
				{
					GameContext.Instance.setServerList(gameType, sl);
				}
			}
			catch(JsonException e)
			{
				Debug.LogError(e.ToString());
			}
		}
	}
}
