namespace MTexasPokerFrame {
    /// <summary>
    /// 离开牌桌用的Command
    /// </summary>
    public class QuitGameTableCommand : BaseCommand {

        // 离开原因: 关闭窗口
        public const int CLOSE_WINDOW = 0;
        // 离开原因: 长时间没有操作
        public const int MAX_IDLE = 1;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gameTableId"></param>
        public QuitGameTableCommand(long gameTableId) {
            CmdID = 30;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            // CONTEST_ID is fixed at -1 here, while ShowPrivateCardCommand sends the real contest
            // id.
            setContestID(-1);
        }

        /// <summary>
        /// 设置离开原因
        /// </summary>
        public void setQuitReason(int reason) {
            // QUIT_REASON is absent unless this is called; pass CLOSE_WINDOW or MAX_IDLE.
            addCommandBody("QUIT_REASON", reason);
        }
    }
}
