/*
 * Builds the temporary-away message (CMD_ID 83), carrying the player id, the table id and a
 * contest id of -1.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 暂时离开用的Command
    /// </summary>
    public class TempAwayCommand : BaseCommand {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gameTableId"></param>
        public TempAwayCommand(long gameTableId) {
            CmdID = 83;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            setContestID(-1);
        }
    }
}
