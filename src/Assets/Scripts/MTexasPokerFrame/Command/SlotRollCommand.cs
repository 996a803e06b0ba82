/*
 * Builds command 20011 for one arena, carrying the bet amount and the current player's ID, with
 * status and type 1.
 */
namespace MTexasPokerFrame {
    public class SlotRollCommand : BaseCommand {
        public SlotRollCommand(long arenaID,long amount) {
            CmdID = 20011;
            CmdStatus = 1;
            CmdType = 1;

            addCommandBody("GAME_ARENA_ID", arenaID);
            addCommandBody("BET_AMOUNT", amount);
            addPlayerID();
        }
    }
}
