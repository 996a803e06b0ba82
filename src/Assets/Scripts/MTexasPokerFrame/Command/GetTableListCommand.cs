/*
 * Builds table list command 2, asking for every table from offset 0 (count -1) in casino 0. It
 * adds no player ID, so setGameType and setPlayerId supply the remaining required keys.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 获取桌子列表用的Command
    /// </summary>
    public class GetTableListCommand : BaseCommand {

        /// <summary>
        /// 构造函数
        /// </summary>
        public GetTableListCommand() {
            CmdID = 2;
            CmdStatus = 1;
            CmdType = 1;
            addCommandBody("CASINO_ID", 0);
            addCommandBody("MAC_ADDRESS", string.Empty);
            addCommandBody("RANGE_COUNT", -1);
            addCommandBody("RANGE_SKIP", 0);
        }

        /// <summary>
        /// 必须参数:玩家类型
        /// </summary>
        /// <param name="gameType">玩家类型</param>
        public void setGameType(int gameType) {
            addCommandBody("GAME_TYPE", gameType);
        }

        /// <summary>
        /// 玩家ID
        /// </summary>
        /// <param name="playerId">玩家ID</param>
        public void setPlayerId(int playerId) {
            // Writes the given int as PLAYER_ID. The constructor adds no player ID, so this setter
            // is the only source of one for this command.
            addCommandBody("PLAYER_ID", playerId);
        }
    }
}
