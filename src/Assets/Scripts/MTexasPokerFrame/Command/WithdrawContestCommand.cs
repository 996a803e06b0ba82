namespace MTexasPokerFrame {
    public class WithdrawContestCommand : BaseCommand {
        /**
         * 构造函数
         */
        public WithdrawContestCommand(long contestId) {
            CmdID = 24;
            addPlayerID();
            setContestID(contestId);
        }
    }
}
