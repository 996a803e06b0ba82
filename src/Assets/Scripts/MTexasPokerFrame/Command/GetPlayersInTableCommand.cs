/*
 * Builds command 32 for one table, with the player's ID, contest -1, casino 0, and status and type
 * 1. Unlike the betting commands it sends no GAME_ID.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 获取桌子上玩家的Command
    /// </summary>
    public class GetPlayersInTableCommand : BaseCommand {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gameTableId">桌子的Id</param>
        public GetPlayersInTableCommand(long gameTableId) {
            CmdID = 32;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            setContestID(-1);
            setCasinoID(0);
            CmdStatus = 1;
            CmdType = 1;
        }

    }
}
