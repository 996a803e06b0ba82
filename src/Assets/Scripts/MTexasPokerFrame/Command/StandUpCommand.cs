namespace MTexasPokerFrame {
    /// <summary>
    /// 站起用的Command
    /// </summary>
    public class StandUpCommand : BaseCommand {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gameTableId"></param>
        public StandUpCommand(long gameTableId) {
            CmdID = 52;
            addPlayerID();
            // No CONTEST_ID is sent, unlike most table commands.
            addCommandBody("TABLE_ID", gameTableId);
        }
    }
}
