/*
 * Builds command 17 for one table, sending the table ID as both TABLE_ID and GAME_ID, with contest
 * ID -1, casino ID 0, and status and type 1.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// All in用的Command
    /// </summary>
    internal class AllinCommand:BaseCommand {
        /**
        * 构造函数
        * @param gameTableId 桌子Id
        */

        public AllinCommand(long gameTableId) {
            CmdID = 17;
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
