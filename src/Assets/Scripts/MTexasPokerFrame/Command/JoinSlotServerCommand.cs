/*
 * Builds command 20001, carrying only the current player's ID, with status and type 1.
 */
namespace MTexasPokerFrame {
    public class JoinSlotServerCommand : BaseCommand {
        /// <summary>
        /// 构造函数
        /// </summary>
        public JoinSlotServerCommand() {
            CmdID = 20001;
            CmdStatus = 1;
            CmdType = 1;
            addPlayerID();
        }
    }
}
