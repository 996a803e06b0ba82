/*
 * Holds shared state for player search results: the current list, a page number starting at 0 with
 * 20 players per page, and a total count, created once through a locked lazy singleton.
 */
using System;
using System.Collections.Generic;

namespace MTexasPokerUI
{


	public class PlayerSearchPresenter 
	{
        #region singleton
		private PlayerSearchPresenter ()
		{
			PlayerList = new List<MTexasPokerFrame.Player> ();
			PageNo = 0;
			PageSize = 20;

		}
		~PlayerSearchPresenter ()
		{
			instance = null;
		}

		private static volatile PlayerSearchPresenter instance;

		private static object syncRoot = new Object ();
		
		public static PlayerSearchPresenter Instance {
			get {
				if (instance == null) {
					lock (syncRoot) {
						if (instance == null)
							instance = new PlayerSearchPresenter ();
					}
				}
				
				return instance;
			}
		}
		#endregion

		public int PlayerContainCount ()
		{
			// A null list counts as zero players, since the setter is public.
			if (PlayerList == null) {
				return 0;
			} else {
				return PlayerList.Count;
			}
		}



		public List<MTexasPokerFrame.Player> PlayerList { get; set; }

		public int PageNo { get; set; }

		public int PageSize { get; set; }

		
		public int PlayerCount { get; set; }

	}

}
