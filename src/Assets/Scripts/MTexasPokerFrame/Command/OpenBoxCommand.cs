namespace MTexasPokerFrame {
    /// <summary>
    /// 开宝箱用的Command
    /// </summary>
    public class OpenBoxCommand : BaseCommand {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gameTableId"></param>
        public OpenBoxCommand(long gameTableId) {
            CmdID = 85;
            addPlayerID();
            // BODY holds only PLAYER_ID and TABLE_ID.
            addCommandBody("TABLE_ID", gameTableId);
        }
    }
}
