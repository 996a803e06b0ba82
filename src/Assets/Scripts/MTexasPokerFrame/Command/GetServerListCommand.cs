/*
 * Builds command 305 to ask for the servers of one game type, sent as its integer, together with
 * the current player's ID.
 */
namespace MTexasPokerFrame {
    public class GetServerListCommand : BaseCommand {
        /// <summary>
        /// 构造函数
        /// </summary>
        public GetServerListCommand(GameType type) {
            CmdID = 305;
            CmdStatus = 1;
            CmdType = 1;
            addCommandBody("GAME_TYPE", (int)type);

            addPlayerID();
        }
    }
}
