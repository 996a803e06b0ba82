/*
 * Pairs a host string with a port number as settable properties.
 */
using System;

namespace MTexasPokerFrame 
{
	public class GameServer 
	{
		public GameServer ()
		{
		}
		
		public String Host { get; set; }
		
		public int Port { get; set; }
	}
}
