/*
 * Builds command 304 to join one arena, sending the arena ID, the game type as an integer, and the
 * all-in flag as a boolean.
 */
namespace MTexasPokerFrame {
    public class JoinArenaCommand : BaseCommand {

        public JoinArenaCommand(long arenaID,GameType type,bool isAllIn) {
            CmdID = 304;
            CmdStatus = 1;
            CmdType = 1;
            addCommandBody("GAME_ARENA_ID", arenaID);
            addCommandBody("GAME_TYPE", (int)type);
            addCommandBody("IS_ALLIN",isAllIn);

            addPlayerID();
        }
    }
}
