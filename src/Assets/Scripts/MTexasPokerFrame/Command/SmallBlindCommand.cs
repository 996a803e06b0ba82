/*
 * Builds the small blind message (CMD_ID 9), with the same body layout as RaiseCommand.
 * setSmallBlindAmount adds SMALL_BLIND_AMOUNT.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// Small Blind用的Command
    /// </summary>
    public class SmallBlindCommand : BaseCommand {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gameTableId"></param>
        public SmallBlindCommand(long gameTableId) {
            CmdID = 9;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            // GAME_ID repeats the table id, and the contest id -1 and casino id 0 are fixed.
            addCommandBody("GAME_ID", gameTableId);
            setContestID(-1);
            setCasinoID(0);
        }

        /// <summary>
        /// 设置small blind的amount
        /// </summary>
        public void setSmallBlindAmount(long amount) {
            addCommandBody("SMALL_BLIND_AMOUNT", amount);
        }
    }
}
