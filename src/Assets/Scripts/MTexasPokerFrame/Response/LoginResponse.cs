/*
 * Reads the player's profile from the login reply: identity, money, level and experience, rank,
 * avatar, star count, phone validation, gender and server time, each taken straight from one body
 * key.
 */
namespace MTexasPokerFrame
{
	public class LoginResponse : BaseResponse
	{
		public LoginResponse ()
		{
		}
		/**
     * 获取用户成 就向奖励
     * @return
     */
		public int getUserAccumulatePoints ()
		{
			return getBodyIntValue ("USER_ACC_POINTS");
		}

		/**
     * 获取用户经验
     * @return
     */
		public long getUserExperience ()
		{
			// Experience is read as a long, while money, level and rank are read as ints.
			return getBodyLongValue ("USER_EXPERIENCE");
		}

		/**
     * 获取用户头像
     * @return
     */
		public int getUserThumbnail ()
		{
			// The avatar arrives both as an int under USER_THUMBNAIL and as a URL string under
			// USER_THUMBNAIL_URL.
			return getBodyIntValue ("USER_THUMBNAIL");
		}

		/**
     * 获取用户头像URL
     * @return
     */
		public string getUserThumbnailURL ()
		{
			return getBodyStringValue ("USER_THUMBNAIL_URL");
		}

		/**
     * 获取用户贡献率
     * @return
     */
		public int getUserContribution ()
		{
			return getBodyIntValue ("USER_CONTRIBUTION");
		}

		/**
     * 获取用户在排行榜上的排名
     * @return
     */
		public int getUserRank ()
		{
			return getBodyIntValue ("USER_RANK");
		}

		/**
     * 获取用户拥有的金币数
     * @return
     */
		public int getUserMoney ()
		{
			return getBodyIntValue ("USER_MONEY");
		}

		/**
     * 获取用户等级
     * @return
     */
		public int getUserLevel ()
		{
			return getBodyIntValue ("USER_LEVEL");
		}

		/**
     * 获取用户昵称
     * @return
     */
		public string getUserNick ()
		{
			return getBodyStringValue ("USERNICK");
		}

		/**
     * 获取用户名
     * @return
     */
		public string getUserName ()
		{
			return getBodyStringValue ("USERNAME");
		}

		/**
     * 获取用户登陆CID
     * @return
     */
		public string getCid ()
		{
			return getBodyStringValue ("CID");
		}

		/**
     * 获取用户登录次数
     * @return
     */
		public int getLoginCount ()
		{
			return getBodyIntValue ("LOGIN_COUNT");
		}

		/**
     * 获取用户到达下一等级的百分比
     * @return
     */
		public int getExperiencePercent ()
		{
			return getBodyIntValue ("EXPERIENCE_PERCENT");
		}

		/**
     * 获取用户参赛星
     * @return
     */
		public int getStarCount ()
		{
			// Only the remainder modulo 100 is returned. A STAR_COUNT of 1234 gives 34, and a
			// negative count keeps its sign, so -5 gives -5.
			return getBodyIntValue ("STAR_COUNT") % 100;
		}

		/**
     * 获取玩家ID
     * @return
     */
		public int getPlayerID ()
		{
			// The player ID is read as an int here, while other responses read PLAYER_ID as a
			// long.
			return getBodyIntValue ("PLAYER_ID");
		}

		/**
     * 获取玩家手机验证信息
     * @return
     */
		public bool getMobleValidated ()
		{
			return getBodyBoolValue ("MOBILE_VALIDATED");
		}

		/**
     * 获取服务器时间
     * @return
     */
		public string getServerTime ()
		{
			// Server time is returned as the raw string, with no parsing or time-zone handling
			// here.
			return getBodyStringValue ("SERVER_TIME");
		}

		/**
     * gets the gender.
     * @return the gender
     */
		public int getGender ()
		{
			return getBodyIntValue ("GENDER");
		}
	}
}
