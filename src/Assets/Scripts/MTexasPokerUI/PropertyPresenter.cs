/*
 * Keeps the mall's property list and the player's own property list in a singleton, and splits the
 * mall list by PropertyType. Type 1 items form TicketProperty and every other type forms
 * InterActiveProperty. Both getters build a new ArrayList on each read and return null until
 * MallPropertyArray and its Properties are set.
 */
using UnityEngine;
using System.Collections;
using MTexasPokerFrame;

namespace MTexasPokerUI
{
	public class PropertyPresenter
	{
		private static volatile PropertyPresenter instance;
	
		
		private PropertyPresenter ()
		{
		}
		
		private static object syncRoot = new object ();
		public static PropertyPresenter Instance {
			get {
				if (instance == null) {
					lock (syncRoot) {
						if (instance == null) {
							instance = new PropertyPresenter ();
						}
					}
				}
				
				return instance;
			}
		}
		
		~PropertyPresenter ()
		{
			instance = null;
		}

		/// <summary>
		/// Each read rebuilds the list, so changes to the returned ArrayList do not affect
		/// MallPropertyArray or later reads.
		/// </summary>
		public ArrayList InterActiveProperty
		{
			get{
				if (MallPropertyArray == null || MallPropertyArray.Properties == null) {
					return null;
				}
				ArrayList Array_tem= new ArrayList();
				foreach(MallProperty m in MallPropertyArray.Properties)
				{
					if (m.PropertyType != 1)
						Array_tem.Add(m);
				
				}
				
				return Array_tem;
			
			
			}
			
			
		
		}
		
		public ArrayList TicketProperty
		{
			get{
				if (MallPropertyArray == null || MallPropertyArray.Properties == null) {
					return null;
				}
				ArrayList Array_tem= new ArrayList();
				foreach(MallProperty m in MallPropertyArray.Properties)
				{
					if (m.PropertyType == 1)
						Array_tem.Add(m);

				}
				return Array_tem;
				
			
			}
		
		
		}
		
		
		
		
		
		
		
		public MallProperties MallPropertyArray { get; set; }
		
		public MyProperties MyPropertyArray { get; set; }
		
	}
}
