/*
 * Builds command 20 with casino ID 0 and an empty MAC_ADDRESS. Unlike most commands here it does
 * not add the player ID itself, so callers supply the player and table IDs through the setters
 * marked as required.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 获取桌子服务器的Command
    /// </summary>
    internal class GetGameTableStatusCommand : BaseCommand {
        /**
        * 构造函数
        */
        public GetGameTableStatusCommand() {
            CmdID = 20;
            CmdStatus = 1;
            CmdType = 1;
            addCommandBody("CASINO_ID", 0);
            addCommandBody("MAC_ADDRESS", string.Empty);
        }

        /// <summary>
        /// 必须参数:PlayerId
        /// </summary>
        /// <param name="id">玩家的Id</param>
        public void setPlayerID(long id) {
            addCommandBody("PLAYER_ID", id);
        }

        /// <summary>
        /// 必须参数:桌子ID
        /// </summary>
        /// <param name="id">桌子的Id</param>
        public void setTableID(long id) {
            addCommandBody("TABLE_ID", id);
        }

        /// <summary>
        /// 测试桌子的类型用的字段：是否开启比赛牌模式
        /// </summary>
        /// <param name="isContest">是否是比赛牌桌</param>
        public void setContestTable(bool isContest) {
            // The flag is sent as 1 or 0 rather than as a boolean; for example, true becomes 1.
            addCommandBody("IS_CONTEST_TABLE", isContest ? 1 : 0);
        }
    }
}
