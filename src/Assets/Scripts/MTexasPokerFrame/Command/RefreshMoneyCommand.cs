/*
 * Builds the message (CMD_ID 36) that tops up the chips brought to a table. setRenewAmount adds
 * the amount to BODY under MONEY_TAKEN.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 补充带入游戏币用的Command
    /// </summary>
    public class RefreshMoneyCommand : BaseCommand {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gameTableId"></param>
        public RefreshMoneyCommand(long gameTableId) {
            CmdID = 36;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            setContestID(-1);
        }

        /// <summary>
        /// 设置补充的游戏币
        /// </summary>
        public void setRenewAmount(long amount) {
            // The key is MONEY_TAKEN, not a name that matches the method.
            addCommandBody("MONEY_TAKEN", amount);
        }
    }
}
