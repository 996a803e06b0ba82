/*
 * Holds one player's profile and table state on the client. A Player is filled either from a
 * LoginResponse or from a JSON player object. For JSON, refresh copies only the keys that are
 * present and leaves every other field as it was, so it can be called again to apply partial
 * updates. The JSON constructor also reads the bet amount and the hand cards, which refresh
 * ignores. Server seat numbers are remapped to client seat indexes by convertSite, and
 * getThumbnailUrl picks or builds the avatar image address from the thumbnail fields.
 */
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
		/// <summary>
		/// -1 stands for not set. Nothing in this class assigns win, lost or lineStatus except
		/// their setters.
		/// </summary>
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
		/// <summary>
		/// Starts at -1. refresh replaces it from MT_AVATAR_ID, or with 0 while the start guide
		/// runs.
		/// </summary>
		private int avatarID = -1;
		
		/// <summary>
		/// The int form of the player id. UserId further down holds the same PLAYER_ID as a ulong.
		/// </summary>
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
		
		/// <summary>
		/// Set from PLAYER_IN_GAME. It is separate from seatInfo, which isInTable checks instead.
		/// </summary>
		private bool inGame = false;
		
		private string clubName;
		
		PlayerRole playerRole;
		
		private int roles;
		
		private int thumbnail = 0;
		
		private int thumbnailCode;
		
		private int status = 0;

		private long betAmount;

		/// <summary>
		/// Stays null unless the JSON constructor finds PLAYER_CARDS.
		/// </summary>
		private Card[] cards;
		
		/// <summary>
		/// The client seat index. It has already gone through convertSite when it came from a
		/// server seat number.
		/// </summary>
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
		
		
		/// <summary>
		/// Set only together with ID in refresh, or through setUserId. The login constructor leaves
		/// it at 0.
		/// </summary>
		private ulong UserId;

		private string victory;

		private string diamondCount;
		
		private string gemCount ;
		
		private TexasPokerAction action;

		private long hdStarCount;

		public Player()
		{
		}
		/// <summary>
		/// Copies the login response fields one by one. Seat, club, avatar, roles and UserId are
		/// not set here and keep their defaults.
		/// </summary>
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
         
          	// Gender is true only when the response value is exactly 1. Any other value gives
          	// false.
          	gender = response.getGender() == 1;
		}

		public Player(JsonData json)
		{
			try{

				// refresh runs first, so every key it knows is applied before the cards and bet
				// amount.
				refresh(json);

				if(JsonUtil.hasKey(json, Command.BET_AMOUNT))
				{
					// BET_AMOUNT is read only here, so refresh never updates betAmount.
					betAmount = JsonUtil.getLongValue(json, Command.BET_AMOUNT);
				}
				if(JsonUtil.hasKey(json, Command.PLAYER_CARDS))
				{
			        JsonData jsonArray = json[Command.PLAYER_CARDS];
			        // If PLAYER_CARDS is present but is not an array, cards keeps its value, which
			        // is null for a new object.
			        if (jsonArray.IsArray)
					{
				        ArrayList arrayList = new ArrayList ();
				        for (int i = 0; i < jsonArray.Count; ++i)
						{
				            // Each element goes through Card's JSON constructor. The ArrayList is
				            // then copied into a typed array of the same length.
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
				// Any exception is only written to the console. The object keeps the fields set
				// before the failure, so a Player can come back partly filled.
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

		/// <summary>
		/// Every field changes only when its key is present. Missing keys keep the old value, so an
		/// update that holds only a few keys clears nothing.
		/// </summary>
		public void refresh(JsonData json)
		{
			if (JsonUtil.hasKey(json, Command.MT_AVATAR_ID))
			{
				avatarID = JsonUtil.getIntValue(json, Command.MT_AVATAR_ID);
			}
			else if(CommonGuide.StartGuideHelp)
			{
				// Without MT_AVATAR_ID, the avatar resets to 0 only while the start guide flag is
				// set. Otherwise it keeps its old value.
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
				// The same key fills both ID (int) and UserId (ulong), so the two stay in step
				// whenever PLAYER_ID arrives.
				ID = JsonUtil.getIntValue(json,Command.PLAYER_ID);
				UserId = JsonUtil.getULongValue(json, Command.PLAYER_ID);
			}

			if(JsonUtil.hasKey(json, Command.SEAT_NO))
			{
				// The server seat number is converted here. For example, seat 4 is stored as site
				// 2.
				setSite(JsonUtil.getIntValue(json, Command.SEAT_NO), true);
			}
			
			if(JsonUtil.hasKey(json, Command.USERNICK))
			{
				// The nick passes through Util.disposeUserNick before it is stored, while name
				// below is stored as received.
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
				// TexasPokerAction_Invalid is given to Util.EnumParse as the fallback value.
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
			// Being at a table depends only on seatInfo being set, not on inGame.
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
        
        /// <summary>
        /// With bParse true, the value is taken as a server seat number and converted. With false,
        /// it is stored as it is.
        /// </summary>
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
        
        /// <summary>
        /// Maps server seat numbers to client seat indexes: 1→0, 2→1, 4→2, 6→3, 8→4, 9→5. Every
        /// other input, including 0, 3, 5 and 7, gives 0, the same as seat 1. For example,
        /// convertSite(9) returns 5. The starting value 1 is always overwritten by one of the
        /// branches.
        /// </summary>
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

		/// <summary>
		/// If either thumbnail or thumbnailCode is 2, the given URL is returned unchanged. If not,
		/// and thumbnail is 0, a path is built from an MD5 of the id and name. Any other thumbnail
		/// value, or a failure while building, gives an empty string.
		/// </summary>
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
					
					// The hashed text is the id, an underscore and the name. For id 7 and name
					// "bob" it is "7_bob".
					String unique = string.Concat(id, "_", name);
					String muniqueId = Utils.GetMD5_32(unique, Encoding.ASCII);
					url.Append("/");
					// The first three pairs of hash characters become three nested directories,
					// and the file is named after the id with .jpg.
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
					// The exception is only logged, and control falls through to the empty string
					// below.
					Console.WriteLine(string.Concat("getThumbnailUrl(", thumbnailCode, ",", thumbnailUrl, ",", id, ",", name, ")", e.StackTrace));
				}
			}
			return string.Empty;
		}
		
		public string getPlayerThumbnailUrl()
		{
			// Uses this player's own thumbnail fields, ID and name.
			return  Player.getThumbnailUrl(thumbnail, thumbnailCode, thumbnailURL, ID, name);
		}
	}
}
