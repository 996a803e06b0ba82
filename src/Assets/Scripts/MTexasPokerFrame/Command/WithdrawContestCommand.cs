/*
 * Builds the CMD_ID_WITHDRAW_CONTEST request, passing the contest ID to setContestID instead of
 * calling addCommandBody directly.
 */
namespace MTexasPokerFrame {
    public class WithdrawContestCommand : BaseCommand {
        /**
         * 构造函数
         */
        public WithdrawContestCommand(long contestId) {
            CmdID = (int)CommandID.CMD_ID_WITHDRAW_CONTEST;
            addPlayerID();
            setContestID(contestId);
        }
    }
}
