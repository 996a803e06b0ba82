using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace MTexasPokerFrame
{
	public class Player
	{
		private int win = -1;
		private int lost = -1;
		private int lineStatus = -1;
		public int Win {
			get {
				return win;
			}
			set {
				win = value;
			}
		}
		
		public int Lost {
			get {
				return lost;
			}
			set {
				lost = value;
			}
		}
		
		public string WinPro {
			get;
			set;
		}
		
		public int LineStatus {
			get {
				return lineStatus;
			}
			set {
				lineStatus = value;
			}
		}
		private int avatarID = -1;
		
		private int ID;
		private int experiencePercent;
		
		private long experience;
		
		private string nick;
		
		private string name;
		private int level;
		private long money;
		private int accumulatePoints ;
		private bool mobileValidated;
		private int contribution;
		
		private int rank ;
		
		private int starCount;
		
		private int loginCount;
		
		private int unionID;
		
		private int verifiedType;
		
		private long balance;
		
		private int clubID;
		
		private string thumbnailURL;
		
		private bool inGame = false;
		
		private string clubName;
		
		PlayerRole playerRole;
		
		private int roles;
		
		private int thumbnail = 0;
		
		private int thumbnailCode;
		
		private int status = 0;

		private long betAmount;

		private Card[] cards;
		
		private int site;

		private Table_SeatInfo seatInfo;

		private string cid;

		private string fullName;
		
		private string personalId;
		
		private string birthday;
		
		private bool gender;

		private string email;
		
		private string mobileNumber;
		
		private string provinceName;
		
		private string cityName;

		private string address;
		
		
		private ulong UserId;

		private string victory;

		private string diamondCount;
		
		private string gemCount ;
		
		private TexasPokerAction action;

		private long hdStarCount;

		public Player()
		{
		}
		public Player (LoginResponse response)
		{
			ID = response.getPlayerID();

			level = response.getUserLevel();

			experience = response.getUserExperience();

			experiencePercent = response.getExperiencePercent();
 
			nick = response.getUserNick();

			name = response.getUserName();
   
			cid = response.getCid();
		
			money = response.getUserMoney();

			mobileValidated = response.getMobleValidated();

			thumbnail = response.getUserThumbnail();

			thumbnailURL = response.getUserThumbnailURL();
			
			contribution = response.getUserContribution();
			
			rank = response.getUserRank();
   
			starCount = response.getStarCount();

			loginCount = response.getLoginCount();
         
          	gender = response.getGender() == 1;
		}

		public Player(JsonData json)
		{
			try{

				refresh(json);

				if(JsonUtil.hasKey(json, Command.BET_AMOUNT))
				{
					betAmount = JsonUtil.getLongValue(json, Command.BET_AMOUNT);
				}
				if(JsonUtil.hasKey(json, Command.PLAYER_CARDS))
				{
			        JsonData jsonArray = json[Command.PLAYER_CARDS];
			        if (jsonArray.IsArray)
					{
				        ArrayList arrayList = new ArrayList ();
				        for (int i = 0; i < jsonArray.Count; ++i)
						{
				            arrayList.Add(new Card(jsonArray [i]));
				        }
				        cards = new Card[arrayList.Count];
				        arrayList.CopyTo(cards);  
					}
				}else{
					cards = null;
				}
				
				
			}catch(Exception e)
			{
				Console.WriteLine(GetType().ToString() + "(json)"+e.StackTrace);
			}
		}

		public PlayerRole getPlayerRole()
		{
			return playerRole;
		}

		public void setPlayerRole(PlayerRole playerRole)
		{
			this.playerRole = playerRole;
		}

		public void setID(int iD)
		{
			ID = iD;
		}

		public int AvatarID {
			get {
				return avatarID;
			}
			set {
				avatarID = value;
			}
		}

		public void refresh(JsonData json)
		{
			if (JsonUtil.hasKey(json, Command.MT_AVATAR_ID))
			{
				avatarID = JsonUtil.getIntValue(json, Command.MT_AVATAR_ID);
			}
			else if(CommonGuide.StartGuideHelp)
			{
				avatarID = 0;
			}

			if(JsonUtil.hasKey(json, Command.USER_MONEY))
			{
				money = JsonUtil.getLongValue(json, Command.USER_MONEY); 
			}
			
			if(JsonUtil.hasKey(json, Command.USER_ACCUMLATE_POINTS))
			{
				accumulatePoints = JsonUtil.getIntValue(json,Command.USER_ACCUMLATE_POINTS);
			}
			
			if(JsonUtil.hasKey(json, Command.USER_RANK))
			{
				rank = JsonUtil.getIntValue(json,Command.USER_RANK);
			}
			
			if(JsonUtil.hasKey(json, Command.USER_LEVEL))
			{
				level = JsonUtil.getIntValue(json,Command.USER_LEVEL);
			}	
			
			if(JsonUtil.hasKey(json, Command.USER_CONTRIBUTION))
			{
				contribution = JsonUtil.getIntValue(json,Command.USER_CONTRIBUTION);
			}
			
			if(JsonUtil.hasKey(json, Command.USER_EXPERIENCE))
			{
				experience = JsonUtil.getLongValue(json,Command.USER_EXPERIENCE);
			}
			
			if(JsonUtil.hasKey(json, Command.EXPERIENCE_PERCENT))
			{
				experiencePercent = JsonUtil.getIntValue(json,Command.EXPERIENCE_PERCENT);
			}
			
			if(JsonUtil.hasKey(json, Command.PLAYER_ID))
			{
				ID = JsonUtil.getIntValue(json,Command.PLAYER_ID);
				UserId = JsonUtil.getULongValue(json, Command.PLAYER_ID);
			}

			if(JsonUtil.hasKey(json, Command.SEAT_NO))
			{
				setSite(JsonUtil.getIntValue(json, Command.SEAT_NO), true);
			}
			
			if(JsonUtil.hasKey(json, Command.USERNICK))
			{
				nick = Util.disposeUserNick(JsonUtil.getStringValue(json, Command.USERNICK));
			}
						
			if(JsonUtil.hasKey(json, Command.USERNAME))
			{
				name = JsonUtil.getStringValue(json, Command.USERNAME);
			}
			
			if(JsonUtil.hasKey(json, Command.GENDER))
			{
				gender = JsonUtil.getBoolValue(json,Command.GENDER);
			}
			
			if(JsonUtil.hasKey(json, Command.VERIFIED_TYPE))
			{
				verifiedType = JsonUtil.getIntValue(json,Command.VERIFIED_TYPE);
			}
			
			if(JsonUtil.hasKey(json, Command.BALANCE))
			{
				balance = JsonUtil.getLongValue(json,Command.BALANCE);
			}
			
			if(JsonUtil.hasKey(json, Command.CLUB_ID))
			{
				clubID = JsonUtil.getIntValue(json,Command.CLUB_ID);
			}
			
			if(JsonUtil.hasKey(json, Command.CLUB_NAME))
			{
				clubName = JsonUtil.getStringValue(json, Command.CLUB_NAME);
			}
			
			if(JsonUtil.hasKey(json, Command.USER_THUMBNAIL))
			{
				thumbnail = JsonUtil.getIntValue(json, Command.USER_THUMBNAIL);
			}
			
			if(JsonUtil.hasKey(json, Command.USER_THUMBNAIL_URL))
			{
				thumbnailURL = JsonUtil.getStringValue(json, Command.USER_THUMBNAIL_URL);
			}
			
			if(JsonUtil.hasKey(json, Command.PLAYER_IN_GAME))
			{
				inGame = JsonUtil.getBoolValue(json,Command.PLAYER_IN_GAME);
			}
			
			if(JsonUtil.hasKey(json, Command.UNION_ID))
			{
				unionID = JsonUtil.getIntValue(json,Command.UNION_ID);
			}
			
			if(JsonUtil.hasKey(json, Command.STAR_COUNT))
			{
				starCount = JsonUtil.getIntValue(json,Command.STAR_COUNT);
			}
			
			if(JsonUtil.hasKey(json, Command.USER_ROLES))
			{
				roles = JsonUtil.getIntValue(json,Command.USER_ROLES);
			}

			if(JsonUtil.hasKey(json, Command.USER_THUMBNAIL_CODE))
			{
				thumbnailCode = JsonUtil.getIntValue(json, Command.USER_THUMBNAIL_CODE);
			}

			if(JsonUtil.hasKey(json, Command.USER_STATUS))
			{
				status = JsonUtil.getIntValue(json, Command.USER_STATUS);
			}
			
			if(JsonUtil.hasKey(json, Command.ACTION))
			{
				action = (TexasPokerAction)Util.EnumParse(typeof(TexasPokerAction), JsonUtil.getIntValue(json, Command.ACTION),TexasPokerAction.TexasPokerAction_Invalid);
			}
			
			if(JsonUtil.hasKey(json, Command.PLAYER_ROLE))
			{
				playerRole = CPlayerRole.fromString(JsonUtil.getStringValue(json, Command.PLAYER_ROLE));
			}

			if( JsonUtil.hasKey(json, Command.TOTAL_HD_STARS))
			{
				hdStarCount = JsonUtil.getLongValue(json, Command.TOTAL_HD_STARS);
			}

			if(JsonUtil.hasKey(json, Command.ACTION))
			{
				action = (TexasPokerAction)Util.EnumParse(typeof(TexasPokerAction), JsonUtil.getIntValue(json, Command.ACTION),TexasPokerAction.TexasPokerAction_Invalid);
			}
		}
		
		public TexasPokerAction getAction()
		{
			return action;
		}

		public bool isInGame()
		{
			return inGame;
		}

		public bool isInTable()
		{
			return getSeatInfo() != null;
		}

		public void setInGame(bool inGame)
		{
			this.inGame = inGame;
		}
		public int getID()
		{
			return ID;
		}

		public int getExperiencePercent()
		{
			return experiencePercent;
		}

		public void setExperiencePercent(int experiencePercent)
		{
			this.experiencePercent = experiencePercent;
		}

		public long getExperience()
		{
			return experience;
		}

		public void setExperience(long experience)
		{
			this.experience = experience;
		}

		public string getNick()
		{
			return nick;
		}

		public void setNick(string nick)
		{
			this.nick = nick;
		}

		public int getAccumulatePoints()
		{
			return accumulatePoints;
		}

		public void setAccumulatePoints(int accumulatePoints)
		{
			this.accumulatePoints = accumulatePoints;
		}

		public bool isMobileValidated()
		{
			return mobileValidated;
		}

		public void setMobileValidated(bool mobileValidated)
		{
			this.mobileValidated = mobileValidated;
		}

		public int getThumbnailCode()
		{
			return thumbnailCode;
		}

		public void setThumbnailCode(int thumbnail)
		{
			thumbnailCode = thumbnail;
		}

		public int getContribution()
		{
			return contribution;
		}

		public void setContribution(int contribution)
		{
			this.contribution = contribution;
		}

		public int getRank()
		{
			return rank;
		}

		public void setRank(int rank)
		{
			this.rank = rank;
		}

		public string getName()
		{
			return name;
		}

		public void setName(string name)
		{
			this.name = name;
		}

		public int getStarCount()
		{
			return starCount;
		}

		public void setStarCount(int starCount)
		{
			this.starCount = starCount;
		}

		public long getMoney()
		{
			return money;
		}

		public void setMoney(long money)
		{
			this.money = money;
		}

		public int getLoginCount()
		{
			return loginCount;
		}

		public int getUnionID()
		{
			return unionID;
		}

		public void setUnionID(int unionID)
		{
			this.unionID = unionID;
		}

		public int getLevel()
		{
			return level;
		}

		public void setLevel(int level)
		{
			this.level = level;
		}

		public long getBalance()
		{
			return balance;
		}

		public void setBalance(long balance)
		{
			this.balance = balance;
		}
        
        public int getSite()
		{
			return site;
		}
        
        public void setSite(int site, bool bParse)
		{
			if (bParse)
			{
				this.site = convertSite(site);
			}
			else 
			{
				this.site = site;
			}
		}
        
        public static int convertSite(int original)
		{
			int site = 1;
			switch (original)
			{
				case 1:
				case 2:
					site = original - 1;
					break;
				case 4:
					site = 2;
					break;
				case 6:
					site = 3;
					break;
				case 8:
					site = 4;
					break;
				case 9:
					site = 5;
					break;
				default:
					site = 0;
					break;
			}
			return site;
		}

		public long getBetAmount()
		{
			return betAmount;
		}

		public Card[] getCards()
		{
			return cards;
		}

		public int getStatus()
		{
			return status;
		}

		public void setStatus(int status)
		{
			this.status = status;
		}

		public Table_SeatInfo getSeatInfo()
		{
			return seatInfo;
		}

		public void setSeatInfo(Table_SeatInfo seatInfo)
		{
			this.seatInfo = seatInfo;
		}

		public string getCid()
		
		{
			return cid;
		}

		public string getFullName()
		{
			return fullName;
		}

		public void setFullName(string fullName)
		{
			this.fullName = fullName;
		}

		public string getBirthday()
		{
			return birthday;
		}

		public void setBirthday(string birthday)
		{
			this.birthday = birthday;
		}

		public bool getGender()
		{
			return gender;
		}

		public void setGender(bool gender)
		{
			this.gender = gender;
		}

		public string getEmail()
		{
			return email;
		}

		public void setEmail(string email)
		{
			this.email = email;
		}

		public string getProvinceName()
		{
			return provinceName;
		}

		public void setProvinceName(string provinceName)
		{
			this.provinceName = provinceName;
		}

		public string getCityName()
		{
			return cityName;
		}

		public void setCityName(string cityName)
		{
			this.cityName = cityName;
		}

		public string getAddress()
		{
			return address;
		}

		public void setAddress(string address)
		{
			this.address = address;
		}

		public string getPersonalId()
		{
			return personalId;
		}

		public void setPersonalId(string personalId)
		{
			this.personalId = personalId;
		}

		public string getMobileNumber()
		{
			return mobileNumber;
		}

		public void setMobileNumber(string mobileNumber)
		{
			this.mobileNumber = mobileNumber;
		}

		public ulong getUserId()
		{
			return UserId;
		}

		public void setUserId(ulong userId)
		{
			UserId = userId;
		}

		public string getVictory()
		{
			return victory;
		}

		public void setVictory(string victory)
		{
			this.victory = victory;
		}

		public string getDiamondCount()
		{
			return diamondCount;
		}

		public void setDiamondCount(string diamondCount)
		{
			this.diamondCount = diamondCount;
		}

		public string getGemCount()
		{
			return gemCount;
		}

		public void setGemCount(string gemCount)
		{
			this.gemCount = gemCount;
		}

		public void setThumbnail(int thumb)
		{
			thumbnail = thumb;
		}

		public void setThumbnailURL(String thumbnailURL)
		{
			this.thumbnailURL = thumbnailURL;
		}

		public string getThumbnailURL()
		{
			return thumbnailURL;
		}

		public long getHdStarCount()
		{
			return hdStarCount;
		}

		public void setHdStarCount(long hdStarCount)
		{
			this.hdStarCount = hdStarCount;
		}

		public static string getThumbnailUrl(int thumbnail, int thumbnailCode, String thumbnailUrl, int id, string name)
		{
			if(thumbnail == 2 || thumbnailCode == 2)
			{
				return thumbnailUrl;
			}
			else if(thumbnail == 0)
			{
				try
				{
					StringBuilder url = new StringBuilder("http://thumbs.example");
					url.Append("/images/thumbnail");
					
					String unique = string.Concat(id, "_", name);
					String muniqueId = Utils.GetMD5_32(unique, Encoding.ASCII);
					url.Append("/");
					url.Append(muniqueId.Substring(0, 2));
					url.Append("/");
					url.Append(muniqueId.Substring(2, 2));
					url.Append("/");
					url.Append(muniqueId.Substring(4, 2));
					url.Append("/");
					url.Append(id);
					url.Append(".jpg");
					return url.ToString();
				}catch(Exception e)
				{
					Console.WriteLine(string.Concat("getThumbnailUrl(", thumbnailCode, ",", thumbnailUrl, ",", id, ",", name, ")", e.StackTrace));
				}
			}
			return string.Empty;
		}
		
		public string getPlayerThumbnailUrl()
		{
			return  Player.getThumbnailUrl(thumbnail, thumbnailCode, thumbnailURL, ID, name);
		}
	}
}

public class Product{
	public Product ()
	{
	}
	
	public string Title{
		get;
		set;
	}
	
	public string PriceLocal{
		get;
		set;
	}
	
	public string Description{
		get;
		set;
	}
	
	public string Identifier{
		get;
		set;
	}
}

namespace MTexasPokerFrame
{
	public class SlotRedBlackResult
	{
		public SlotRedBlackResult ()
		{
		}
		
		public int result{
			get;
			set;
		}
		public long balance{
			get;
			set;
		}
		
		public long win{
			get;
			set;
		}
		
		public long currentWin{
			get;
			set;
		}
		
		public bool stop{
			get;
			set;
		}
	}
}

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
namespace MTexasPokerFrame
{
	
	public class SlotResult{
		
		public SlotResult ()
		{
		}
		
		public long Balance{
			get;
			set;
		}
		
		public List<List<int>> Cols{
			get;
			set;
		}
		
		public long WinAmount{
			get;
			set;	
		}
		
		public long ID{
			get;
			set;
		}
		public List<LineWinInfo> Lines{
			get;
			set;
		}
		
		public int Type{
			get;
			set;
		}
		
		public class LineWinInfo{
			public LineWinInfo ()
			{
			}
			
			public List<int> Positions{
				get;
				set;
			}
			
			public int Ratio{
				get;
				set;
			}
			
			public int PicId{
				get;
				set;
			}
			
			public int LineId{
				get;
				set;
			}
			
			public long WinAmount{
				get;
				set;	
			}
		}
	}
}
namespace MTexasPokerFrame
{

	public class ChatResponse : BaseResponse
	{
       
        public ChatResponse ()
        {
        }
        
        public string getMessage()
		{
			return getBodyStringValue(Command.CHAT_MSG);
		}
        
        public int getChatMessageType()
        {
        	return getBodyIntValue(Command.CHAT_MSG_TYPE);
        }
        
        public int getChatMessageChannel()
        {
            return getBodyIntValue(Command.CHAT_MSG_CHANNEL);
        }
		
		public int getPlayerId() 
		{
			return getBodyIntValue(Command.PLAYER_ID);
		}
		
		public string getPlayerNick()
		{
			return getBodyStringValue(Command.USERNICK);
		}
		
		public bool isAdmin()
		{
			return getBodyIntValue(Command.IS_ADMIN) == 1; 
		}
		
	}
}

namespace MTexasPokerFrame
{
	/**
	 * FAST_FIND_TABLE response
	 */
	public class FastFindTableResponse : BaseResponse
	{
		private int tableID;

		private string ip;
		
		private int port;
		
		private string tableName;
		
		private GameType tableType;
		
		private GameCapacity tableCapacity;
		
		private GameLimitType limit;
		
		private FastFindType fastFindType;
		
		private int contestID;
		
		private int contestType;
		
		private int contestRegisterCount;
		
		private string contestName;

		private int errorCode;

		private int errorDesc;
		
		private JsonData localeNames = new JsonData();
		
		public FastFindTableResponse()
		{
		}
        
        public override void GenerateResponse()
        {
        	fastFindType = CFastFindType.fromInt(getBodyIntValue(Command.FAST_FIND_TYPE));
        	
			if(IsCommandSuccess())
			{
				ip = getBodyStringValue(Command.IP);
				port = getBodyIntValue(Command.PORT);
				
				if(fastFindType == FastFindType.Table)
				{
					tableID = getBodyIntValue(Command.TABLE_ID);
					tableName = getBodyStringValue(Command.TABLE_NAME);
					tableType = CGameType.fromInt(getBodyIntValue(Command.GAME_TYPE));
					tableCapacity = CGameCapacity.fromInt(getBodyIntValue(Command.GAME_CAPACITY));
					limit = CGameLimitType.fromInt(getBodyIntValue(Command.GAME_LIMIT_TYPE));
					
					try
					{
						localeNames = getBodyDataValue(Command.LOCALE_NAME);
					}
					catch(JsonException e)
					{
						Debug.Log(e.ToString());
					}
				}
				else if(fastFindType == FastFindType.Sng)
				{
					contestID = getBodyIntValue(Command.CONTEST_ID);
					contestType = getBodyIntValue(Command.CONTEST_TYPE);
					contestRegisterCount = getBodyIntValue(Command.CONTEST_REGISTER_COUNT);
					contestName = getBodyStringValue(Command.CONTEST_NAME);
				}
			}
			else
			{
				if(JsonUtil.hasKey(Body, Command.ERROR_CODE))
				{
					errorCode = getBodyIntValue(Command.ERROR_CODE);
				}
				
				if(JsonUtil.hasKey(Body, Command.ERROR_DESC))
				{
					errorDesc = getBodyIntValue(Command.ERROR_DESC);
				}
			}
        }

		public int getTableID()
		{
			return tableID;
		}

		public string getIp()
		{
			return ip;
		}

		public int getPort()
		{
			return port;
		}

		public string getTableName()
		{
			return tableName;
		}

		public GameType getTableType()
		{
			return tableType;
		}

		public GameCapacity getTableCapacity()
		{
			return tableCapacity;
		}

		public FastFindType getFastFindType()
		{
			return fastFindType;
		}

		public int getContestID()
		{
			return contestID;
		}

		public int getContestType()
		{
			return contestType;
		}

		public int getContestRegisterCount()
		{
			return contestRegisterCount;
		}

		public string getContestName()
		{
			return contestName;
		}

		public int getErrorCode()
		{
			return errorCode;
		}

		public int getErrorDesc()
		{
			return errorDesc;
		}

		public GameLimitType getLimit()
		{
			return limit;
		}

		public JsonData getLocaleNames()
		{
			return localeNames;
		}

		public void setLocaleNames(JsonData localeNames)
		{
			this.localeNames = localeNames;
		}
	}
}

namespace MTexasPokerFrame
{
	/**
	 * GAME_OR_CONTEST_CHANGED response
	 */
	public class GameOrContestChangedResponse : BaseResponse
	{
		public GameOrContestChangedResponse()
		{
		}

		public GameType getGameType()
		{
			try
			{
				return CGameType.fromInt(getBodyIntValue(Command.GAME_TYPE));
			}
			catch(Exception)
			{
				
			}
			return GameType.GameType_Invalid;
		}

		public void getTable()
		{
			try
			{
				int action = getIntValue(Body, Command.ACTION);
				GameType gameType = CGameType.fromInt(getBodyIntValue(Command.GAME_TYPE));
				bool IS_CONTEST = getBoolValue(Body, Command.IS_CONTEST);				
				JsonData tables = getBodyDataValue(Command.GAME_TABLES);
				if(tables == null ||tables.Count == 0)
				{
					return;
				}
				if(action == 2)
				{
					for(int i = 0; i < tables.Count; i++)
					{
						long id = JsonUtil.ConvertToLong(tables[i]);
						if(IS_CONTEST)
						{
							GameContext.Instance.removeContest(gameType, id);
						}else
						{
							GameContext.Instance.removeGameTable(gameType, id);
						}
					}
				}else if(action == 1)
				{
					if(IS_CONTEST)
					{
						Hashtable contests = new Hashtable();
						try{
							for(int i = 0; i < tables.Count; i++)
							{
								Contest contest = GetContestResponse.convertToContest(tables[i]);
								contests.Add(contest.getID(), contest);
								if(i == 0)
								{
									gameType = contest.getGameType();
								}
							}
							GameContext.Instance.addContestCache(contests, gameType);
						}catch(JsonException){
						}
					}else
					{
						Hashtable tableHashtable = new Hashtable();
						for (int i = 0; i < tables.Count; i++) 
						{
							JsonData tableData = tables[i];
							GameTableData table = GetTableListResponse.convertToGameTable(tableData);
							tableHashtable.Add(table.ID, table);
						}
						GameContext.Instance.addGameTableCache(tableHashtable,gameType);
					}
				}
			}
			catch(JsonException)
			{
			}
		}
	}
}
namespace MTexasPokerFrame
{
	/**
	 * GET_MY_CONTEST response
	 */
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Object = UnityEngine.Object;
	public class GetMyContestResponse : BaseResponse
	{
		public GetMyContestResponse()
		{
		}

		public List<Contest> getMyContests()
		{
			List<Contest> contests = new List<Contest>();
			try
			{
				JsonData jsonArray = getBodyDataValue(Command.JOINED_CONTEST);
				for (int i = 0; i < jsonArray.Count; i++)
				{
					JsonData jsonObject = jsonArray[i];
					Contest contest = new Contest();
					contest.setId(getIntValue(jsonObject, Command.CONTEST_ID));
					contest.setStatus((ContestStatus)getIntValue(jsonObject, Command.CONTEST_STATUS));
					contest.setRank(getIntValue(jsonObject, "RANK"));
					if(JsonUtil.hasKey(jsonObject,Command.HOST))
						contest.setHost(getStringValue(jsonObject, Command.HOST));
					if(JsonUtil.hasKey(jsonObject,Command.PORT))
						contest.setPort(getIntValue(jsonObject, Command.PORT));
					
					contests.Add(contest);
				}
				
				if(getJoinedContestType() == 0)
				{
					GameContext.Instance.setMyContests(contests);
				}else
				{
					GameContext.Instance.updateMyContests(contests);
				}
			}
			catch(JsonException e)
			{
				Debug.Log(e.ToString());
			}
			return contests;
		}

		public Contest getBeginingContest()
		{
			if(getJoinedContestType() == 1)
			{
				Contest contest = new Contest();
				try
				{
					JsonData data = getBodyDataValue(Command.JOINED_CONTEST)[0];
					contest.setId(getLongValue(data, Command.CONTEST_ID));
					contest.setHost(getStringValue(data, Command.HOST));
					contest.setPort(getIntValue(data,Command.PORT));
					contest.setStatus((ContestStatus)getIntValue(data, Command.CONTEST_STATUS));
				}
				catch(JsonException e)
				{
					Debug.Log(e.ToString());
				}
				return contest;
			}
			return null;		
		}

		public int getJoinedContestType()
		{
			return getBodyIntValue(Command.JOINED_CONTEST_TYPE);
		}

		public bool isReturnContest()
		{
			return getBodyBoolValue(Command.RETURN_CONTEST);
		}
	}
}
namespace MTexasPokerFrame
{

	/**
	 * GET_PLAYER_IN_TABLE response
	 */
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Object = UnityEngine.Object;
	public class GetPlayersInTableResponse : BaseResponse
	{
		public GetPlayersInTableResponse()
		{
		}

		public int getTableID()
		{
			return getBodyIntValue(Command.TABLE_ID);
		}

		public List<Player> getPlayerList()
		{
			List<Player> players = new List<Player>();
			try
			{
				JsonData jsonArray = getBodyDataValue(Command.PLAYER_LIST);
				for (int i = 0; i < jsonArray.Count; i++)
				{
					JsonData jsonObject = jsonArray[i];
					Player player = new Player();
					
					player.setID(getIntValue(jsonObject, Command.PLAYER_ID));
					player.setName(getStringValue(jsonObject, Command.USERNAME));
					player.setNick(getStringValue(jsonObject, Command.USERNICK));
					player.setThumbnailURL(getStringValue(jsonObject, Command.USER_THUMBNAIL_URL));
					player.setThumbnailCode(getIntValue(jsonObject, Command.USER_THUMBNAIL_CODE));
					player.setMoney(getLongValue(jsonObject, Command.CHIP_COUNT));
					player.setSite(getIntValue(jsonObject, Command.SEAT_NO), true);
					players.Add(player);
				}
			}
			catch(JsonException e)
			{
				Debug.Log(e.ToString());
			}
			return players;
		}
		
	}
}

namespace MTexasPokerFrame
{
	/**
	 * GET_ARENA_LIST response
	 */
	
	using UnityEngine;
	using Object = UnityEngine.Object;
	public class GetArenaListResponse : BaseResponse
	{
		public GetArenaListResponse()
		{
		}

		public void getArenaList()
		{
			try
			{
				GameType gameType = CGameType.fromInt(getBodyIntValue(Command.GAME_TYPE));
				JsonData tables = getBodyDataValue(Command.GAME_TABLES);
				if(tables == null ||tables.Count == 0)
				{
					return;
				}
				for (int index = 0; index < tables.Count; index++) 
				{
					JsonData tableData = tables[index];
					GameLevel gameLevel = CGameLevel.fromInt(JsonUtil.getIntValue(tableData, Command.GAME_LEVEL));
					JsonData arenaes = JsonUtil.getDataValue(tableData, Command.ARENAE_LIST);
					List<GameArena> arena = new List<GameArena>();
					for (int i = 0; i <  arenaes.Count; i++) 
					{
						JsonData arenaData = arenaes[i];
						GameArena gameArena = parseArena(arenaData);
						gameArena.Type = gameType;
						gameArena.Level = gameLevel;
						arena.Add(gameArena);
					}
					if(arena.Count > 0)
					{
						arena.Sort(new SortByBlindComparer());
						GameContext.Instance.setArenaList(gameType, gameLevel, arena);
					}
				}
				if(gameType == GameType.GameType_TexasHD)
				{
					GameContext.Instance.TexasArenaDataRetrieved = true;
				}
				else if(gameType == GameType.GameType_Omaha)
				{
					GameContext.Instance.OmahaArenaDataRetrieved = true;
				}
			}
			catch(JsonException e)
			{
				Debug.LogError(e.ToString());
			}
		}
		
		public GameArena parseArena(JsonData data)
		{
			GameArena arena = new GameArena();
			arena.Name = JsonUtil.getStringValue(data, Command.TABLE_NAME);
			arena.ArenaID = JsonUtil.getLongValue(data, Command.GAME_ARENA_ID);
			arena.MinMoney = JsonUtil.getLongValue(data, Command.MIN_MONEY);
			arena.MaxMoney = JsonUtil.getLongValue(data, Command.MAX_MONEY);
			arena.SB = JsonUtil.getLongValue(data, Command.SB);
			arena.BB = JsonUtil.getLongValue(data, Command.BB);
			arena.IP = JsonUtil.getStringValue(data, Command.IP);
			arena.Port = JsonUtil.getIntValue(data, Command.PORT);
			return arena;
		}
		
		public class SortByBlindComparer : IComparer<GameArena> 
		{
			#region IComparer implementation
			public int Compare (GameArena x, GameArena y)
			{
				if(x.BB > y.BB )
					return 1;
				else if( x.BB < y.BB)
					return -1;
				else
					return 0;
			}
			#endregion
			
		}
	}
}

namespace MTexasPokerFrame
{
	/**
	 * GET_SERVER_LIST response
	 */
	
	using UnityEngine;
	using Object = UnityEngine.Object;
	public class GetServerListResponse : BaseResponse
	{
		public GetServerListResponse()
		{
		}

		public void getServerList()
		{
			try
			{
				GameType gameType = CGameType.fromInt(getBodyIntValue(Command.GAME_TYPE));
				JsonData servers = getBodyDataValue(Command.SERVER_LIST);
				if(servers == null ||servers.Count == 0)
				{
					return;
				}
				List<GameServer> sl = new List<GameServer>();
				for (int i = 0; i <  servers.Count; i++)
				{
					JsonData serverData = servers[i];
					GameServer gameServer = new GameServer();
					gameServer.Host = JsonUtil.getStringValue(serverData, Command.HOST);
					gameServer.Port = JsonUtil.getIntValue(serverData, Command.PORT);
					sl.Add(gameServer);
				}
				if(sl.Count > 0)
				{
					GameContext.Instance.setServerList(gameType, sl);
				}
			}
			catch(JsonException e)
			{
				Debug.LogError(e.ToString());
			}
		}
	}
}

namespace MTexasPokerFrame
{
	/**
	 * GET_TABLE_LIST_INC response
	 */
	using UnityEngine;
	using Object = UnityEngine.Object;
	public class GetTableListIncResponse : BaseResponse
	{
		public GetTableListIncResponse()
		{
		}

		public GameType getGameType()
		{
			try
			{
				return CGameType.fromInt(getBodyIntValue(Command.GAME_TYPE));
			}
			catch(JsonException e)
			{
				Debug.Log(e.ToString());
			}
			return GameType.GameType_Invalid;
		}

		public ArrayList getTableInc()
		{
			ArrayList tables = new ArrayList();
			try
			{
				JsonData jsonArray = getBodyDataValue(Command.GAME_TABLES);
				for (int i = 0; i < jsonArray.Count; ++i)
				{
					JsonData jsonObject = jsonArray[i];
					GameTableData table = new GameTableData();
					
					table.ID = getLongValue(jsonObject,Command.TABLE_ID);
					table.PlayerCount = getIntValue(jsonObject,Command.PLAYER_COUNT);
					table.MaleCount = getIntValue(jsonObject,Command.MALE_PLAYER_COUNT);
					tables.Add(table);
				}
				
				GameContext.Instance.updateGameTableInc(tables);
			}
			catch(JsonException e)
			{
				Debug.Log("MTexasPokerFrame getTableInc :" + e.ToString());
			}
			return tables;
		}
	}
}
