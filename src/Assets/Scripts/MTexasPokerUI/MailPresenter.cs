/*
 * Keeps one shared, lazily created store of mail state for the UI: the loaded mail list, a page
 * number starting at 0 with 20 per page, a total mail count, and a map from 64-bit IDs to portrait
 * strings.
 */
using System;
using System.Collections.Generic;


namespace MTexasPokerUI
{
	public class MailPresenter
	{ 
        #region singleton
		private MailPresenter ()
		{
			MailList = new List<MTexasPokerFrame.Mail> ();
			PageNo = 0;
			PageSize = 20;
			UserPortraitDict = new Dictionary<UInt64, String>();
		}

		~MailPresenter ()
		{
			instance = null;
		}

		private static volatile MailPresenter instance;

		private static object syncRoot = new Object ();
		
		public static MailPresenter Instance {
			get {
				if (instance == null) {
					lock (syncRoot) {
						if (instance == null)
							instance = new MailPresenter ();
					}
				}
				
				return instance;
			}
		}
#endregion

		public int MailContainCount ()
		{
			// Returns 0 when MailList has been set to null through its public setter.
			if (MailList == null) {
				return 0;
			} else {
				return MailList.Count;
			}
		}

		public List<MTexasPokerFrame.Mail> MailList { get; set; }
		public int PageNo { get; set; }
		public int PageSize { get; set; }
		public int MailCount { get; set; }

		public Dictionary<UInt64, String> UserPortraitDict{ get; set; }

	}

}
