/*
 * Builds command 20012 for one arena, with a bet amount, the current player's ID, and an int TYPE
 * whose values are not defined here.
 */
namespace MTexasPokerFrame {
    public class SlotRedBlackCommand : BaseCommand {
        public SlotRedBlackCommand(long arenaID,long amount,int type) {
            CmdID = 20012;
            CmdStatus = 1;
            CmdType = 1;

            addCommandBody("GAME_ARENA_ID", arenaID);
            addCommandBody("BET_AMOUNT", amount);
            addPlayerID();
            addCommandBody("TYPE", type);
        }
    }
}
