/*
 * Holds the current view place and whether login has finished; SoundPresenter reads ViewPlace to
 * choose background music. Unlike the other singletons here its constructor is public, so new
 * PuppetMaster() creates an object separate from Instance.
 */
using UnityEngine;

namespace MTexasPokerUI {
		public class PuppetMaster{
				private static volatile PuppetMaster instance;
				private VIEW_PLACE viewPlace;
				/// <summary>
				/// The public field and the LoginDone property read and write the same value.
				/// </summary>
				public bool loginDone=false;
				public PuppetMaster ()
		{
		}
				private static object syncRoot = new System.Object();
				public static PuppetMaster Instance {
			 get {
					 if (instance == null){
				    lock (syncRoot){
					            if (instance == null)
						                  instance = new PuppetMaster();
					                }
				        }
				
				      return instance;
			}
		}
				
				~PuppetMaster ()
		       {
			    instance = null;
		        }

		public VIEW_PLACE ViewPlace {
			get { 
				return viewPlace;
			}  
			set {
				viewPlace = value;
				}
		}
		
		public bool LoginDone {
			get { 
				return loginDone;
			}  
			set {
				loginDone = value;
				}
		}
	}
}
