/*
 * Builds command 38 with the current player's ID.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 获取与本玩家相关的比赛房间服务器Command
    /// </summary>
    public class GetMyContestCommand : BaseCommand {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isReturnContest">是否返回比赛</param>
        public GetMyContestCommand(bool isReturnContest) {
            CmdID = 38;
            addPlayerID();

            // 是否返回scObjectList
            if (isReturnContest) {
                addCommandBody("RETURN_CONTEST", true);
            }
        }
    }
}
