/*
 * Builds command 10 for one table, with the table ID under TABLE_ID and GAME_ID, contest -1 and
 * casino 0. setBigBlindAmount adds the blind.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// Big Blind用的Command
    /// </summary>
    internal class BigBlindCommand : BaseCommand
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gameTableId"></param>
        public BigBlindCommand(long gameTableId) {
            CmdID = 10;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            addCommandBody("GAME_ID", gameTableId);
            setContestID(-1);
            setCasinoID(0);
            CmdType = 1;
            CmdStatus = 1;
        }

        /// <summary>
        /// 设置big blind的amount
        /// </summary>
        /// <param name="amount">下注金额</param>
        public void setBigBlindAmount(long amount) {
            // Writes BIG_BLIND_AMOUNT as given. The constructor does not add this key, so a
            // command built without this call carries no amount.
            addCommandBody("BIG_BLIND_AMOUNT", amount);
        }

    }
}
