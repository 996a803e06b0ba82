/*
 * Builds the reply (CMD_ID 33) to a server table reset. It carries the player id, the table id and
 * a contest id of -1, and has no other setters.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 回复服务器重置牌桌用的Command
    /// </summary>
    public class ReplyResetCommand : BaseCommand {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gameTableId"></param>
        public ReplyResetCommand(long gameTableId) {
            CmdID = 33;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            setContestID(-1);
        }
    }
}
