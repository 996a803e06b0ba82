/*
 * Builds command 93, carrying the current player's ID and one contest ID.
 */
namespace MTexasPokerFrame {
    public class ContestRebuyCommand : BaseCommand {

        public ContestRebuyCommand(long contestId) {
            CmdID = 93;
            addPlayerID();
            addCommandBody("CONTEST_ID", contestId);
        }
    }
}
