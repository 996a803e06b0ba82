/*
 * Builds command 14 for one table, writing the table ID under TABLE_ID and GAME_ID, with contest
 * -1, casino 0, and status and type 1.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// Check用的Command
    /// </summary>
    internal class CheckCommand : BaseCommand
    {
        /**
       * 构造函数
       */
        public CheckCommand(long gameTableId) {
            CmdID = 14;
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
