/*
 * Builds command 13 for one table, repeating the table ID as GAME_ID, with contest -1 and casino
 * 0. The amount is added separately.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// Call用的Command
    /// </summary>
    internal class CallCommand:BaseCommand {
        /**
        * 构造函数
        */

        public CallCommand(long gameTableId) {
            CmdID = 13;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            addCommandBody("GAME_ID", gameTableId);
            setContestID(-1);
            setCasinoID(0);
            CmdType = 1;
            CmdStatus = 1;
        }

        /// <summary>
        /// 设置加注金额
        /// </summary>
        /// <param name="amount">加注金额</param>
        public void setCallAmount(long amount) {
            // Writes CALL_AMOUNT unchanged. The constructor leaves it out, so the caller decides
            // whether the body carries an amount.
            addCommandBody("CALL_AMOUNT", amount);
        }

    }
}
