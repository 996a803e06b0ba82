/*
 * Builds command 303 to ask for the arenas of one game type, sent as its integer value.
 */
namespace MTexasPokerFrame {
    public class GetArenaListCommand : BaseCommand {

        public GetArenaListCommand(GameType type) {
            CmdID = 303;
            CmdStatus = 1;
            CmdType = 1;
            addCommandBody("GAME_TYPE", (int)type);
            addPlayerID();
        }
    }
}
