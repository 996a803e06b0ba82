/*
 * Builds command 82 to go back to a game at a given contest and table. The optional setters then
 * add the buy-in chips, the player level and the seat.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 返回当前牌局的Command
    /// </summary>
    internal class BackToGameCommand : BaseCommand {
        public BackToGameCommand(long contestId, long gameTableId) {
            CmdID = 82;
            addPlayerID();
            addCommandBody("CONTEST_ID", contestId);
            addCommandBody("TABLE_ID", gameTableId);
            CmdStatus = 1;
            CmdType = 1;
            setCasinoID(0);
        }

        /// <summary>
        /// 参与进行中牌局的带入筹码
        /// </summary>
        /// <param name="money"></param>
        public void setMoneyTaken(long money) {
            addCommandBody("MONEY_TAKEN", money);
        }

        /// <summary>
        /// 玩家升级
        /// </summary>  
        /// <param name="level">发过来的等级号</param>
        public void setPlayerLevel(int level) {
            addCommandBody("PLAYER_LEVEL", level);
        }
        /// <summary>
        /// Adds SEAT_NO with the position as given. Nothing here checks the position, so its range
        /// is whatever the caller passes.
        /// </summary>
        public void setSeatPosition(int position) {
            addCommandBody("SEAT_NO", position);
        }
    }
}
