namespace MTexasPokerFrame {
    /// <summary>
    /// 返回比赛服务器Command
    /// </summary>
    public class ReturnContestCommand : BaseCommand {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="contestId">比赛服务器的Id</param>
        public ReturnContestCommand(long contestId) {
            // Takes a contest id and sends it with the player id; there are no table fields.
            CmdID = 41;
            addPlayerID();
            addCommandBody("CONTEST_ID", contestId);
        }
    }
}
