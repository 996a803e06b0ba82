/*
 * Builds contest list command 22. The IsSNG setter fills three body keys at once, and the range
 * setters page the results.
 */
namespace MTexasPokerFrame {
    public class GetContestCommand : BaseCommand {
        public GetContestCommand() {
            CmdID = 22;
            addPlayerID();
            CmdStatus = 1;
            CmdType = 1;

        }

        private bool isSNG;
        public bool IsSNG {
            get { return isSNG; }
            set {
                isSNG = value;
                // Setting IsSNG writes the flag itself, sets GAME_TYPE to TournamentSNG or
                // TournamentMTT, and adds the matching search string; for example, true gives
                // "isSNG=1".
                addCommandBody("CONTEST_IS_SNG", isSNG);
                //是否SNG比赛
                addCommandBody("GAME_TYPE", isSNG ? (int)GameType.TournamentSNG : (int)GameType.TournamentMTT);

                addCommandBody("CONTEST_SEARCH_CONDITION", isSNG ? "isSNG=1" : "isSNG=0");
            }
        }

        public void setGameType(GameType type) {
            // Writes GAME_TYPE directly, which is the same key the IsSNG setter fills.
            addCommandBody("GAME_TYPE", (int)type);
        }

        public void setRangeSkip(int count) {
            addCommandBody("RANGE_SKIP", count);
        }

        public void setRangeCount(int count) {
            addCommandBody("RANGE_COUNT", count);
        }


    }
}
