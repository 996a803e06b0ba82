/*
 * Holds one contest's settings and live figures as get/set pairs: registration, capacity, rebuy,
 * prize, server, password and late-registration values. A few getters derive values rather than
 * return a field. isFixTop reads a bit of flags. The display and rebuy fees fall back on the
 * registration fee. Star fees convert gold fees by STAR_RATIO, rounding up. setColor parses a
 * six-digit hex string into a Unity color. Contests can be linked one after another through
 * SetNextContest.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;

namespace MTexasPokerFrame {
		public class Contest{
			// contest client fix top flags
			private const int FIXED_TOP  = 0x20;
			/// <summary>
			/// Divisor from gold fees to star fees. For example, a fee of 2500 gives ceil(2.5) = 3
			/// stars.
			/// </summary>
			private const int STAR_RATIO = 1000;

			public Contest(){}

			private int serverDomain;

			private int flags;

			private int hasSubcontests;

			private int minCapacity;

			private int rebuyChip;

			private int gameCapacity;

			private long totalPrize;

			private GameLimitType limit;

			private int rebuyTime;

			private GameType type;

			private int addonChip;

			private bool isSng;

			private int regCount;

			private int capacity;

			private int contestType;

			private long id;

			private int rebuyWait;

			private long regFee;

			private int blindIncrease;

			private long startTimeInMs;

			private int rebuyLimit;

			private int rebuyCount;

			private bool allowRebuy;

			private ContestStatus status;

			private string imgInContest;

			private string name;

			private string startTime;

			private string primaryServer;

			/// <summary>
			/// Starts as an empty list so getServerList works before setServerList is called.
			/// setServerList replaces the reference itself, and a null argument would make
			/// getServerList throw on Count.
			/// </summary>
			private ArrayList serverList= new ArrayList();

			private bool needPassword;

			private string host;

			private int port;

			private int rank;

			/// <summary>
			/// Stores a reference to a following contest. The link is only kept here and returned
			/// by GetNextContest; nothing walks it.
			/// </summary>
			public void SetNextContest(Contest c){
				nextContest = c;
			}
			public Contest GetNextContest(){
				return nextContest;
			}

		public JsonData getLocaleNames() {
			return localeNames;
		}

		public void setLocaleNames(JsonData localeNames) {
			this.localeNames = localeNames;
		}

		public string getHost() {
			return host;
		}

		public void setHost(string host) {
			this.host = host;
		}

		public int getPort() {
			return port;
		}

		public void setPort(int port) {
			this.port = port;
		}

		public int getRank() {
			return rank;
		}

		public void setRank(int rank) {
			this.rank = rank;
		}

		public void setServerDomain(int serverDomain) {
			this.serverDomain = serverDomain;
		}

		public void setFlags(int flags) {
			this.flags = flags;
		}

		public void setHasSubcontests(int hasSubcontests) {
			this.hasSubcontests = hasSubcontests;
		}

		public void setMinCapacity(int minCapacity) {
			this.minCapacity = minCapacity;
		}

		public void setRebuyChip(int rebuyChip) {
			this.rebuyChip = rebuyChip;
		}

		public void setGameCapacity(int gameCapacity) {
			this.gameCapacity = gameCapacity;
		}

		public void setTotalPrize(long totalPrize) {
			this.totalPrize = totalPrize;
		}

		public void setLimit(GameLimitType limit) {
			this.limit = limit;
		}

		public void setRebuyTime(int rebuyTime) {
			this.rebuyTime = rebuyTime;
		}

		public void setType(GameType type) {
			this.type = type;
		}

		public void setAddonChip(int addonChip) {
			this.addonChip = addonChip;
		}

		public void setSng(bool isSng) {
			this.isSng = isSng;
		}

		public void setRegCount(int regCount) {
			this.regCount = regCount;
		}

		public void setCapacity(int capacity) {
			this.capacity = capacity;
		}

		public void setContestType(int contestType) {
			this.contestType = contestType;
		}

		public void setId(long id) {
			this.id = id;
		}

		public void setRebuyWait(int rebuyWait) {
			this.rebuyWait = rebuyWait;
		}

		public void setRegFee(long regFee) {
			this.regFee = regFee;
		}

		public void setBlindIncrease(int blindIncrease) {
			this.blindIncrease = blindIncrease;
		}

		public void setStartTimeInMs(long startTimeInMs) {
			this.startTimeInMs = startTimeInMs;
		}

		public void setRebuyLimit(int rebuyLimit) {
			this.rebuyLimit = rebuyLimit;
		}

		public void setRebuyCount(int rebuyCount) {
			this.rebuyCount = rebuyCount;
		}

		public void setAllowRebuy(bool allowRebuy) {
			this.allowRebuy = allowRebuy;
		}

		public void setStatus(ContestStatus status) {
			this.status = status;
		}

		public void setImgInContest(string imgInContest) {
			this.imgInContest = imgInContest;
		}

		public void setName(string name) {
			this.name = name;
		}

		public void setStartTime(string startTime) {
			this.startTime = startTime;
		}

		public void setPrimaryServer(string primaryServer) {
			this.primaryServer = primaryServer;
		}

		public void setServerList(ArrayList serverList) {
			this.serverList = serverList;
		}

		public void setNeedPassword(bool needPassword) {
			this.needPassword = needPassword;
		}

		public int getServerDomain() {
			return serverDomain;
		}

		public int getFlags() {
			return flags;
		}
			
		/// <summary>
		/// Tests bit 0x20 of flags. For example, flags 0x21 gives true and flags 0x01 gives false.
		/// </summary>
		public bool isFixTop() {
			return (flags & FIXED_TOP) > 0;
		}

		public int getHasSubcontest() {
			return hasSubcontests;
		}

		public int getMinCapacity() {
			return minCapacity;
		}

		public int getRebuyChip() {
			return rebuyChip;
		}

		public int getGameCapacity() {
			return gameCapacity;
		}

		public long getTotalPrizeNum() {
			return totalPrize;
		}

		public GameLimitType getGameLimit() {
			return limit;
		}

		public int getRebuyTime() {
			return rebuyTime;
		}

		public GameType getGameType() {
			return type;
		}

		public int getAddonChip() {
			return addonChip;
		}

		public bool isSNG() {
			return isSng;
		}

		public int getRegisterCount() {
			return regCount;
		}

		public int getCapacity() {
			return capacity;
		}

		/// <summary>
		/// Returns the integer set by setContestType. The GameType set by setType is read through
		/// getGameType instead.
		/// </summary>
		public int getType() {
			return contestType;
		}

		public long getID() {
			return id;
		}

		public int getRebuyWait() {
			return rebuyWait;
		}

		public long getRegisterFeeValue() {
			return regFee;
		}
			
		public int getBlindIncreasement() {
			return blindIncrease;
		}

		public long getStartTimeMseconds() {
			return startTimeInMs;
		}
			
		public int getRebuyLimit() {
			return rebuyLimit;
		}

		public int getRebuyCount() {
			return rebuyCount;
		}

		public bool getAllowRebuy() {
			return allowRebuy;
		}

		public ContestStatus getStatus() {
			return status;
		}

		public string getImageInContest() {
			return imgInContest;
		}

		public string getName() {
			return name;
		}

		public string getStartTime() {
			return startTime;
		}

		/// <summary>
		/// Returns the same imgInContest field as getImageInContest, because no separate lobby
		/// image is stored.
		/// </summary>
		public string getLobbyImg() {
			return imgInContest;
		}

		public string getPrimaryServer() {
			return primaryServer;
		}
			
		/// <summary>
		/// Copies into a new string array, so callers cannot change serverList through the result.
		/// ArrayList.CopyTo into a string[] throws if any element is not a string.
		/// </summary>
		public string[] getServerList() {
			string[] arr = new string[serverList.Count];
			serverList.CopyTo( arr );
			return arr;
		}

		public bool getNeedPassWord() {
			return needPassword;
		}

		/// <summary>
		/// A fee of zero shows as "free". Any other value, negative included, is printed followed
		/// by " golds", so 500 becomes "500 golds".
		/// </summary>
		public string getDisplayRegisterFee() {
			if (getRegisterFeeValue() == 0) {
				return "free";
			}
			return getRegisterFeeValue() + " golds";
		}
			
		/// <summary>
		/// A rebuyFee of zero counts as unset and falls back to the registration fee. For example,
		/// rebuyFee 0 with regFee 2000 returns 2000.
		/// </summary>
		public long getRebuyFee() {
			if (rebuyFee != 0) return rebuyFee;
			
			return regFee;
		}
			
		public void setRebuyFee(long rebuyFee) {
			this.rebuyFee = rebuyFee;
		}

		public bool isEnableStar() {
			return enableStar;
		}

		public void setEnableStar(bool enableStar) {
			this.enableStar = enableStar;
		}

		/// <summary>
		/// When stars are disabled this returns 0. When enabled, a nonzero rebuyStarFee wins;
		/// otherwise getRebuyFee is divided by STAR_RATIO and rounded up, so a rebuy fee of 1500
		/// gives 2.
		/// </summary>
		public long getRebuyStarFee() {
			if (enableStar) return rebuyStarFee != 0 ? rebuyStarFee : (long)Math.Ceiling((double)getRebuyFee()/STAR_RATIO);
			return 0;
		}
			
		/// <summary>
		/// There is no stored override for the registration star fee. When enabled it is always
		/// regFee / STAR_RATIO rounded up, so 1001 gives 2 and 0 gives 0. When disabled it returns
		/// 0.
		/// </summary>
		public long getRegStarFee() {
			if (enableStar) return (long)Math.Ceiling((double)regFee/STAR_RATIO);
			return 0;
		}
			
		public void setRebuyStarFee(long rebuyStarFee) {
			this.rebuyStarFee = rebuyStarFee;
		}
			
		public long getRegCurrencyCount() {return regCurrencyCount;}
			
		public void setRegCurrencyCount(long count) {regCurrencyCount = count;}
			
		public int getRegCurrencyType() {return regCurrencyType;}
			
		public void setRegCurrencyType(int type) {regCurrencyType = type;}
			
		public string getRegCurrencyName() {return regCurrencyName;}
			
		public void setRegCurrencyName(string name) {regCurrencyName = name;}
			
		public int getLateRegStatus() {return lateRegStatus;}
			
		public void setLateRegStatus(int st) {lateRegStatus = st;}
			
		public int getLateRegDuration() {return lateRegDuration;}
			
		public void setLateRegDuration(int duration) {lateRegDuration = duration;}
			
		public int getLateRegRemainTime() {return lateRegRemainTime;}
			
		public void setLateRegRemainTime(int time) {lateRegRemainTime = time;}
			
		/// <summary>
		/// The star and currency settings default to false or zero. For rebuyStarFee and rebuyFee,
		/// zero means the getters derive the value instead.
		/// </summary>
		private bool enableStar;
		private long rebuyStarFee;
		private long rebuyFee;
		private long regCurrencyCount;
		private int regCurrencyType;
		private string regCurrencyName;
		private int lateRegStatus;
		private int lateRegDuration;
		private int lateRegRemainTime;

		
			/// <summary>
			/// Null until SetNextContest is called.
			/// </summary>
			private Contest nextContest;
			
		/// <summary>
		/// Parses an RRGGBB hex string, in either letter case, into color. A null or empty string,
		/// or any length other than 6, leaves color untouched. An invalid pair stops parsing
		/// partway: channels already parsed stay updated and alpha is not set. For example,
		/// "FF80zz" sets r = 1 and g = 128/255 ≈ 0.502, and leaves b and a as they were.
		/// </summary>
		public void setColor(string str) {
			if (String.IsNullOrEmpty(str) || str.Length != 6) {
				return;
			}
				
			int part = char2short(str[0], str[1]);
			if (part < 0) return;
			color.r = (float)part/255.0f;
				
			part = char2short(str[2], str[3]);
			if (part < 0) return;
			color.g = (float)part/255.0f;
				
			part = char2short(str[4], str[5]);
			if (part < 0) return;
			color.b = (float)part/255.0f;
				
			color.a = 1.0f;
		}

		/// <summary>
		/// Combines two hex digits into 0–255, high digit first. For example, 'A' and '3' give 10 *
		/// 16 + 3 = 163. Returns -1 if either character is not a hex digit.
		/// </summary>
		private int char2short(char c1, char c2) {
			int val = char2short(c1);
				
			if (val < 0) {
				return -1;
			}
				
			int remain = char2short(c2);
				
			if (remain < 0) {
				return -1;
			}
				
			return val * 16 + remain;
		}
		/// <summary>
		/// Maps one hex digit, 0–9, A–F or a–f, to 0–15 and returns -1 for anything else.
		/// </summary>
		private int char2short(char c) {
			if (c >= '0' && c <= '9') {
				return c - '0';
			}
				
			if (c >= 'A' && c <= 'F') {
				return c - 'A' + 10;
			}
			
			if (c >= 'a' && c <= 'f') {
				return c - 'a' + 10;
			}
				
			return -1;
		}
			
		public UnityEngine.Color getColor() {return color;}
			
		/// <summary>
		/// A UnityEngine.Color struct, so until setColor fully succeeds it holds the default
		/// all-zero color, with alpha 0.
		/// </summary>
		Color color;

		/**
		 * this is the i18n names for the new contest
		 */
		JsonData localeNames;

	
	}
}
