namespace MTexasPokerFrame {
    /// <summary>
    /// 刷新玩家Command
    /// </summary>
    public class RefreshPlayerInfoCommand : BaseCommand {

        /// <summary>
        /// 构造函数
        /// </summary>
        public RefreshPlayerInfoCommand() {
            // Carries only the player id; CmdStatus and CmdType are left as BaseCommand sets them.
            CmdID = 43;
            addPlayerID();
        }
    }
}
