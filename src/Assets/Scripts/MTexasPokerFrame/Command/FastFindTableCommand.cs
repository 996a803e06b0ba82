/*
 * Builds command 90, sending the search type and game category as integers, with casino ID 0 and
 * FROM set to 1.
 */
namespace MTexasPokerFrame {
    public class FastFindTableCommand : BaseCommand {

        public FastFindTableCommand(FastFindType type, GameCategory category) {
            CmdID = 90;
            addPlayerID();
            addCommandBody("FAST_FIND_TYPE", (int) type);
            addCommandBody("GAME_TYPE", (int) category);
            addCommandBody("CASINO_ID", 0);
            addCommandBody("FROM", 1);
        }
    }
}
