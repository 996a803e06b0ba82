/*
 * Builds command 8 for one table, writing the table ID under both TABLE_ID and GAME_ID, with
 * contest ID -1, casino ID 0, and status and type 1.
 */
namespace MTexasPokerFrame {
    /// <summary>
    ///设置自己是否做庄
    /// </summary>
    internal class AssignDealerCommand : BaseCommand {
        public AssignDealerCommand(long tableID) {
            CmdID = 8;
            addPlayerID();
            addCommandBody("TABLE_ID", tableID);
            addCommandBody("GAME_ID", tableID);
            CmdType = 1;
            CmdStatus = 1;
            setContestID(-1);
            setCasinoID(0);
        }
    }
}
