/*
 * Builds command 2 with GAME_TYPE fixed at 20, plus the current player's ID.
 */
namespace MTexasPokerFrame {
    public class GetSlotServerListCommand : BaseCommand {

        public GetSlotServerListCommand() {
            CmdID = 2;
            CmdStatus = 1;
            CmdType = 1;
            addCommandBody("GAME_TYPE", 20);
            addPlayerID();
        }
    }
}
