/*
 * Builds command 55 for one contest, with the current player's ID and the contest ID. Status and
 * type are not set here.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 获取比赛玩家排名Command
    /// </summary>
    public class GetContestPlayerRankCommand : BaseCommand {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="contestID">比赛的ID</param>
        public GetContestPlayerRankCommand(long contestID) {
            CmdID = 55;
            addPlayerID();
            addCommandBody("CONTEST_ID", contestID);
        }
    }
}
