/*
 * Builds command 4 to join one table. It sends no GAME_ID, contest or casino, and the optional
 * setters add the buy-in chips, the player level and the seat.
 */
namespace MTexasPokerFrame {
    /// <summary>
    /// 参与桌子的Command
    /// </summary>
    internal class JoinGameTableCommand : BaseCommand {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gameTableId">桌子的Id</param>
        public JoinGameTableCommand(long gameTableId) {
            CmdID = 4;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            CmdStatus = 1;
            CmdType = 1;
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
        /// Writes SEAT_NO as given. No seat is sent unless this is called, and the position is not
        /// checked here.
        /// </summary>
        public void setSeatPosition(int position) {
            addCommandBody("SEAT_NO", position);
        }
    }
}
