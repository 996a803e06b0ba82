/*
 * Reads a chat message from BODY on demand. GenerateResponse is not overridden, so each getter
 * looks up its key at call time and nothing is cached.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace MTexasPokerFrame
{

	public class ChatResponse : BaseResponse
	{
       
        public ChatResponse ()
        {
        }
        
        public string getMessage()
		{
			return getBodyStringValue(Command.CHAT_MSG);
		}
        
        public int getChatMessageType()
        {
        	return getBodyIntValue(Command.CHAT_MSG_TYPE);
        }
        
        public int getChatMessageChannel()
        {
            return getBodyIntValue(Command.CHAT_MSG_CHANNEL);
        }
		
		public int getPlayerId() 
		{
			return getBodyIntValue(Command.PLAYER_ID);
		}
		
		public string getPlayerNick()
		{
			return getBodyStringValue(Command.USERNICK);
		}
		
		public bool isAdmin()
		{
			// True only when IS_ADMIN is exactly 1; any other number gives false.
			return getBodyIntValue(Command.IS_ADMIN) == 1; 
		}
		
	}
}
