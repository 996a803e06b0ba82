/*
 * Builds command 47, the incremental table list request, with the player's ID, casino 0, an empty
 * MAC_ADDRESS and a full range from offset 0. Each setter also keeps a local copy of the value it
 * writes.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 增量获取桌子列表的Command
    /// </summary>
    public class GetTableListIncCommand : BaseCommand {
        /// <summary>
        /// 构造函数
        /// </summary>
        public GetTableListIncCommand() {
            CmdID = 47;
            CmdStatus = 1;
            CmdType = 1;

            addPlayerID();
            addCommandBody("CASINO_ID", 0);
            addCommandBody("MAC_ADDRESS", string.Empty);
            addCommandBody("RANGE_COUNT", -1);
            addCommandBody("RANGE_SKIP", 0);
        }
        /// <summary>
        /// Holds the last value passed to setGameType, and is 0 until that setter runs.
        /// </summary>
        private int gameType; //玩家类型
        /// <summary>
        /// 得到游戏类型
        /// </summary>
        /// <returns>玩家类型</returns>
        public int getGameType() {
            return gameType;
        }
        /// <summary>
        /// 设置游戏类型
        /// </summary>
        /// <param name="gameType">游戏类型</param>
        public void setGameType(int gameType) {
            this.gameType = gameType;
            addCommandBody("GAME_TYPE", gameType);
        }
        /// <summary>
        /// Holds only what setPlayerID stored. It reads 0 even though the constructor already added
        /// the current player's ID to the body through addPlayerID.
        /// </summary>
        private int playerID; //玩家ID
        /// <summary>
        /// 获得您的ID
        /// </summary>
        /// <returns>玩家ID</returns>
        public int getPlayerID() {
            return playerID;
        }
        /// <summary>
        /// 设置你的ID
        /// </summary>
        /// <param name="playerID">玩家ID</param>
        public void setPlayerID(int playerID) {
            this.playerID = playerID;
            addCommandBody("PLAYER_ID", playerID);
        }
    }
}
