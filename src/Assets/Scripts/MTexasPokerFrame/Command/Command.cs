/*
 * Holds the string keys used inside message BODY objects and the numeric ids of contest-server
 * messages. Player.refresh and the Player JSON constructor read incoming player fields by these
 * keys, so changing a value here changes which field is parsed.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 消息BODY中用到的键
    /// </summary>
    public static class Command {
        /// <summary>
        /// Player.refresh reads this as an integer and parses it into a TexasPokerAction.
        /// </summary>
        public const string ACTION = "ACTION";
        public const string ARENAE_LIST = "ARENAE_LIST";
        public const string BALANCE = "BALANCE";
        public const string BB = "BB";
        /// <summary>
        /// Only the Player JSON constructor reads this key. refresh does not, so a later refresh
        /// leaves the bet amount unchanged.
        /// </summary>
        public const string BET_AMOUNT = "BET_AMOUNT";
        public const string CHAT_MSG = "CHAT_MSG";
        public const string CHAT_MSG_CHANNEL = "CHAT_MSG_CHANNEL";
        public const string CHAT_MSG_TYPE = "CHAT_MSG_TYPE";
        public const string CHIP_COUNT = "CHIP_COUNT";
        public const string CLUB_ID = "CLUB_ID";
        public const string CLUB_NAME = "CLUB_NAME";
        public const string CONTEST_ID = "CONTEST_ID";
        public const string CONTEST_NAME = "CONTEST_NAME";
        public const string CONTEST_REGISTER_COUNT = "CONTEST_REGISTER_COUNT";
        public const string CONTEST_STATUS = "CONTEST_STATUS";
        public const string CONTEST_TYPE = "CONTEST_TYPE";
        public const string ERROR_CODE = "ERROR_CODE";
        public const string ERROR_DESC = "ERROR_DESC";
        public const string EXPERIENCE_PERCENT = "EXPERIENCE_PERCENT";
        public const string FAST_FIND_TYPE = "FAST_FIND_TYPE";
        public const string GAME_ARENA_ID = "GAME_ARENA_ID";
        public const string GAME_CAPACITY = "GAME_CAPACITY";
        public const string GAME_LEVEL = "GAME_LEVEL";
        public const string GAME_LIMIT_TYPE = "GAME_LIMIT_TYPE";
        public const string GAME_TABLES = "GAME_TABLES";
        public const string GAME_TYPE = "GAME_TYPE";
        /// <summary>
        /// Player.refresh reads this as a bool, while the login path turns an integer into a bool.
        /// </summary>
        public const string GENDER = "GENDER";
        public const string HOST = "HOST";
        public const string IP = "IP";
        public const string IS_ADMIN = "IS_ADMIN";
        public const string IS_CONTEST = "IS_CONTEST";
        public const string JOINED_CONTEST = "JOINED_CONTEST";
        public const string JOINED_CONTEST_TYPE = "JOINED_CONTEST_TYPE";
        public const string LOCALE_NAME = "LOCALE_NAME";
        public const string MALE_PLAYER_COUNT = "MALE_PLAYER_COUNT";
        public const string MAX_MONEY = "MAX_MONEY";
        public const string MIN_MONEY = "MIN_MONEY";
        /// <summary>
        /// If this key is absent, Player.refresh may reset the avatar to 0, depending on the guide
        /// flag.
        /// </summary>
        public const string MT_AVATAR_ID = "MT_AVATAR_ID";
        /// <summary>
        /// Expected to hold an array; each element is passed to the Card JSON constructor.
        /// </summary>
        public const string PLAYER_CARDS = "PLAYER_CARDS";
        public const string PLAYER_COUNT = "PLAYER_COUNT";
        /// <summary>
        /// Player.refresh reads this key twice, as an int for ID and as a ulong for UserId.
        /// </summary>
        public const string PLAYER_ID = "PLAYER_ID";
        public const string PLAYER_IN_GAME = "PLAYER_IN_GAME";
        public const string PLAYER_LIST = "PLAYER_LIST";
        /// <summary>
        /// Read as a string and turned into a PlayerRole by CPlayerRole.fromString.
        /// </summary>
        public const string PLAYER_ROLE = "PLAYER_ROLE";
        public const string PORT = "PORT";
        public const string RETURN_CONTEST = "RETURN_CONTEST";
        public const string SB = "SB";
        /// <summary>
        /// Server seat numbers under this key go through Player.convertSite before they are stored.
        /// </summary>
        public const string SEAT_NO = "SEAT_NO";
        public const string SERVER_LIST = "SERVER_LIST";
        public const string STAR_COUNT = "STAR_COUNT";
        public const string TABLE_ID = "TABLE_ID";
        public const string TABLE_NAME = "TABLE_NAME";
        public const string TOTAL_HD_STARS = "TOTAL_HD_STARS";
        public const string UNION_ID = "UNION_ID";
        public const string USERNAME = "USERNAME";
        public const string USERNICK = "USERNICK";
        /// <summary>
        /// The constant's name differs from its wire value, USER_ACC_POINTS. Code must use the
        /// constant, not a string spelled like its name.
        /// </summary>
        public const string USER_ACCUMLATE_POINTS = "USER_ACC_POINTS";
        public const string USER_CONTRIBUTION = "USER_CONTRIBUTION";
        public const string USER_EXPERIENCE = "USER_EXPERIENCE";
        public const string USER_LEVEL = "USER_LEVEL";
        public const string USER_MONEY = "USER_MONEY";
        public const string USER_RANK = "USER_RANK";
        public const string USER_ROLES = "USER_ROLES";
        public const string USER_STATUS = "USER_STATUS";
        public const string USER_THUMBNAIL = "USER_THUMBNAIL";
        public const string USER_THUMBNAIL_CODE = "USER_THUMBNAIL_CODE";
        public const string USER_THUMBNAIL_URL = "USER_THUMBNAIL_URL";
        public const string VERIFIED_TYPE = "VERIFIED_TYPE";
    }

    /// <summary>
    /// 比赛服务器消息的ID
    /// </summary>
    public enum CommandID {
        /// <summary>
        /// These values are the CMD_ID numbers sent and received on the wire, so each must match
        /// the server exactly.
        /// </summary>
        CMD_ID_JOIN_CONTEST = 23,
        CMD_ID_WITHDRAW_CONTEST = 24,
        // 报名比赛的前提条件(JoinContestPrerequisiteCommand)的回复
        CMD_ID_GET_CONTEST_DETAIL_INFO = 42,
        CMD_ID_GET_CONTEST_PRIZE_INFO = 58,
        CMD_ID_CONTEST_PREPOP = 64,
        CMD_ID_CONTEST_START = 66
    }
}
