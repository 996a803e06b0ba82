/*
 * Builds command 42 for one contest with the current player's ID. This constructor does not set
 * status or type.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 参赛前验证Command
    /// </summary>
    public class JoinContestPrerequisiteCommand : BaseCommand {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="contestId">比赛的Id</param>
        public JoinContestPrerequisiteCommand(long contestId) {
            CmdID = 42;
            addPlayerID();
            addCommandBody("CONTEST_ID", contestId);
        }
    }
}
