/*
 * Builds the raise message (CMD_ID 16) for a table. Callers add the amount with setRaiseAmount
 * before calling Data.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 加注用的Command
    /// </summary>
    public class RaiseCommand : BaseCommand {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gameTableId"></param>
        public RaiseCommand(long gameTableId) {
            CmdID = 16;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            // GAME_ID carries the same value as TABLE_ID.
            addCommandBody("GAME_ID", gameTableId);
            // The contest id -1 and the casino id 0 are fixed here and are not taken from the
            // caller.
            setContestID(-1);
            setCasinoID(0);
        }

        /// <summary>
        /// 设置加注金额
        /// </summary>
        public void setRaiseAmount(long amount) {
            addCommandBody("RAISE_AMOUNT", amount);
        }
    }
}
