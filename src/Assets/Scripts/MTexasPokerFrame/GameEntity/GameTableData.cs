/*
 * Describes one game table: its identity and contest id, address, capacity, game type, level and
 * limit, and betting amounts. It also holds player counts, state, password, locale names, creator
 * and campaign. Each property only reads and writes a private field, with no checks. Most fields
 * start with defaults, so reads before any set return empty strings, a contestID of -1, an empty
 * JsonData or an empty player list rather than null.
 */
using System;
using System.Collections;
using UnityEngine;
using MTexasPokerFrame;
using LitJson;

namespace MTexasPokerFrame
{
	public class GameTableData
	{
		public GameTableData()
		{
		}

		public long ID {
			get{return iD;}
			set {this.iD = value;}
		}

		public long ContestID {
			get{return contestID;}
			set {this.contestID = value;}
		}

		public String Ip {
			get{return ip;}
			set {this.ip =value;}
		}

		public String Name {
			get{return name;}
			set{this.name = value;}
		}

		public int Port {
			get{return port;}
			set{this.port = value;}
		}
		
		public GameCapacity Capacity{
			get{return capacity;}
			set{this.capacity = value;}
		}
		
		public GameType Type {
			get{return type;}
			set {this.type =value;}
		}
		
		public GameLevel Level{
			get{return level;}
			set{this.level = value;}
		}
		
		public GameLimitType LimitType {
			get{return limitType;}
			set{this.limitType = value;}
		}
		
		public long Allin{
			get{return allin;}
			set{this.allin =value;}
		}
		
		public long Ante{
			get{return ante;}
			set{this.ante = value;}
		}
		
		public long MaxMoney {
			get{return maxMoney;}
			set {this.maxMoney =  value;}
		}
		
		public long MinMoney {
			get{return minMoney;}
			set {this.minMoney =value;}
		}

		public long BetHigh {
			get{return betHigh;}
			set {this.betHigh =value;}
		}

		public long BetLow {
			get{return betLow;}
			set{this.betLow = value;}
		}

		public String BetStr {
			get{return betStr;}
			set{this.betStr= value;}
		}
		
		public int PlayerCount{
			get{return playerCount;}
			set{this.playerCount = value;}
		}
		
		public int MaleCount {
			get{return maleCount;}
			set {this.maleCount =value;}
		}
		public TexasPokerGameState State {
			get{return state;}
			set{this.state =value;}
		}

		public string Password {
			get{return password;}
			set{this.password = value;}
		}

		public  JsonData LocaleNames{
			get{
				return localeNames;
			}
			set{
				this.localeNames = value;
			}
		}

		public string Creator {
			get{return creator;}
			set{creator =value;}
		}

		/// <summary>
		/// Read-only: callers add to and remove from this one ArrayList instance, which cannot be
		/// swapped for another.
		/// </summary>
		public System.Collections.ArrayList PlayerList{get{return playerList;}}
		
		long iD;
		int port;
		string ip = string.Empty;
		string name = string.Empty;
		GameCapacity capacity;
		GameType type ;
		GameLevel level;
		GameLimitType limitType;
		long  allin;
		long ante;
		long maxMoney;
		long minMoney;
		long betHigh;
		long betLow;
		string betStr = string.Empty;
		int playerCount ;
		int maleCount;
		TexasPokerGameState state ;
		/// <summary>
		/// The one string field with no default, so Password reads null until it is set.
		/// </summary>
		string password;
		/// <summary>
		/// Starts at -1 rather than 0, so a table never given a ContestID reads -1.
		/// </summary>
		long contestID = -1;
		/// <summary>
		/// A new empty JsonData, so LocaleNames is non-null before any set. Each table gets its own
		/// instance.
		/// </summary>
		JsonData localeNames = new JsonData();
		string creator = string.Empty;

		/// <summary>
		/// Created once per table and exposed only through PlayerList.
		/// </summary>
		System.Collections.ArrayList playerList = new ArrayList();
		
		int campaign;
		
		public int Campaign {
			get{return campaign;}
			set{campaign = value;}
		}
		
	}
}
