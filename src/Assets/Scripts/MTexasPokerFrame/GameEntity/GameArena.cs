/*
 * Holds one arena's game type, level, id and name, money bounds, SB and BB values, and the IP and
 * port as settable properties.
 */
using System;

namespace MTexasPokerFrame
{
	public class GameArena
	{
		public GameArena ()
		{
		}
		
		public GameType Type { get; set; }
		
		public GameLevel Level { get; set; }
		
		public long ArenaID { get; set; }
		
		public String Name { get; set; }
		
		public long MinMoney { get; set; }
		
		public long MaxMoney { get; set; }

        public long SB { get; set; }

        public long BB { get; set; }

        public String IP { get; set; }

        public int Port { get; set; }
	}
}
