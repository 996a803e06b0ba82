/*
 * Property bag describing one slot server entry: game type and level, table name, arena and
 * contest ids, capacity, player and watcher counts, money and bet limits, and the IP, port and
 * domain. Every member is an auto-property with no logic, so each keeps its type's default until
 * something sets it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace MTexasPokerFrame
{
	public class SlotServer
	{
		public SlotServer ()
		{
		}
		public int GameType {
			get;
			set;
		}
			
		public int GameLevel {
			get;
			set;
		}
			
		public string TableName {
			get;
			set;
		}
			
		public long ArenaID {
			get;
			set;
		}
			
		public int Capacity {
			get;
			set;
		}
			
		public long ContestID {
			get;
			set;
		}
			
		public int PlayerCount {
			get;
			set;
		}
			
		public int WatchingCount {
			get;
			set;
		}
			
		public int MalePlayerCount {
			get;
			set;
		}
			
		public long MinMoney {
			get;
			set;
		}
			
		public long MaxMoney {
			get;
			set;
		}
			
		public string IP {
			get;
			set;
		}
			
		public int Port {
			get;
			set;
		}
			
		public int Domain {
			get;
			set;
		}
			
		public long MinBet {
			get;
			set;
		}
		
		public long MaxBet {
			get;
			set;
		}
	}
}
