/*
 * Holds shop and property panel state in one lazily created singleton: the panel, popup and sub
 * panel being shown, a quantity with its upper bound, and a user id. Instance creates the object
 * under a double-checked lock. resetDataCenter restores count to 1 and maxCount to 100000, leaving
 * panel states and UserId as they were.
 */
using UnityEngine;
namespace MTexasPokerUI
{
	public class PropertyDataCenter
	{
	    public  enum PanelType
		{
			Panel_Send=0,
			Panel_Show=1			
		}
		
		public enum PopType
		{
			Pop_Buy=0,
			Pop_Exchange=1,
			Pop_Use=2,
			Pop_Send=3
		}
		
		public enum SubPanelType
		{
			SubPanel_NO=0,
		 	SubPanel_InterActiveProperty=1,
			SubPanel_TicketProperty=2,
		 	SubPanel_MyProperty=3,
		}
	
		private static volatile PropertyDataCenter instance;
		
	    public PanelType panleState = PanelType.Panel_Show;
		public PopType state;
		public SubPanelType subPanleState;
		/// <summary>
		/// Quantity defaults to 1 and maxCount to 100000; resetDataCenter returns both to these
		/// values.
		/// </summary>
		public int count=1;
		public int maxCount=100000;
		public ulong UserId { get; set; }
		
		
		
		
		private PropertyDataCenter ()
		{
		
		}
		
		public void resetDataCenter()
		{
			count=1;
			maxCount=100000;
		}
		
		private static object syncRoot = new object ();
		public static PropertyDataCenter Instance {
			get {
				if (instance == null) {
					lock (syncRoot) {
						if (instance == null) {
							instance = new PropertyDataCenter ();
						}
					}
				}
				
				return instance;
			}
		}
		
		~PropertyDataCenter ()
		{
		}
		
		
		
		
	
	}
}
