/*
 * Builds command 12 for one table, with the table ID under TABLE_ID and GAME_ID, contest -1 and
 * casino 0. setBetAmount then adds the amount.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 下注用的Command
    /// </summary>
    internal class BetCommand:BaseCommand {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gameTableId"></param>
        public BetCommand(long gameTableId) {
            CmdID = 12;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            addCommandBody("GAME_ID", gameTableId);
            setContestID(-1);
            setCasinoID(0);
            CmdType = 1;
            CmdStatus = 1;
        }

        /// <summary>
        /// 设置下注金额
        /// </summary>
        /// <param name="amount">下注金额</param>
        public void setBetAmount(long amount) {
            // The amount is sent as given under BET_AMOUNT, with no check here for zero or
            // negative values.
            addCommandBody("BET_AMOUNT", amount);
        }

    }
}
