/*
 * Builds the CMD_ID_GET_CONTEST_PRIZE_INFO request for one contest, carrying the current player's
 * ID and the contest ID, with status and type 1.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 获取比赛奖励信息Command
    /// </summary>
    public class GetContestPrizeInfoCommand : BaseCommand {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="contestID">比赛的ID</param>
        public GetContestPrizeInfoCommand(long contestID) {
            CmdID = (int)CommandID.CMD_ID_GET_CONTEST_PRIZE_INFO;
            addPlayerID();
            addCommandBody("CONTEST_ID", contestID);
            CmdStatus = 1;
            CmdType = 1;
        }
    }
}
