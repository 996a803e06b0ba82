/*
 * Builds the CMD_ID_CONTEST_PREPOP request for one contest, with FROM set to 0 and the current
 * player's ID added last.
 */
namespace MTexasPokerFrame {
    /**
     * 新加入比赛开始的时间情况向客户端发送强弹窗口提示消息
     */

    public class ContestPrePopCommand : BaseCommand {
        /**
         * 构造方法
         */
        public ContestPrePopCommand(long contestId) {
            CmdID = (int)CommandID.CMD_ID_CONTEST_PREPOP;
            addCommandBody("CONTEST_ID", contestId);
            addCommandBody("FROM", 0);
            addPlayerID();
        }
    }
}
