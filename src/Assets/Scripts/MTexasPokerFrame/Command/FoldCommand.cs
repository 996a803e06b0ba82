/*
 * Builds command 15 for one table, sending the table ID as both TABLE_ID and GAME_ID, with contest
 * -1, casino 0, and status and type 1.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// Fold用的Command
    /// </summary>
    internal class FoldCommand:BaseCommand {
        /**
        * 构造函数
        * @param gameTableId  桌子Id
        */
        public FoldCommand(long gameTableId) {
            CmdID = 15;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            addCommandBody("GAME_ID", gameTableId);
            setContestID(-1);
            setCasinoID(0);
            CmdType = 1;
            CmdStatus = 1;
        }
    }
}
