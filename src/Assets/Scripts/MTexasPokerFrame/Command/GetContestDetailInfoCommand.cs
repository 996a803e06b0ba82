/*
 * Builds command 57 for one contest, carrying only the current player's ID and the contest ID.
 * Status and type are not set here.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 获取比赛详细信息Command
    /// </summary>
    public class GetContestDetailInfoCommand : BaseCommand {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="contestID">比赛的ID</param>
        public GetContestDetailInfoCommand(long contestID) {
            CmdID = 57;
            addPlayerID();
            addCommandBody("CONTEST_ID", contestID);
        }
    }
}
