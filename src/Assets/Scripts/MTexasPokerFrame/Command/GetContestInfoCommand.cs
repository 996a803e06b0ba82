/*
 * Builds command 25 for one contest. The constructor routes the ID through ContestId so that it
 * reaches the body, then asks for every entry from offset 0.
 */
namespace MTexasPokerFrame {
    public class GetContestInfoCommand : BaseCommand {
        public GetContestInfoCommand(long contestId) {
            CmdID = 25;
            addPlayerID();
            ContestId = contestId;
            setRangeSkip(0);
            setRangeCount(-1);
        }

        // 比赛代号
        private long contestId = 0;

        public long ContestId {
            get { return contestId; }
            set {
                // The setter keeps the field and the CONTEST_ID body key in step. Assigning the
                // field directly would leave the body unchanged.
                contestId = value;
                addCommandBody("CONTEST_ID", contestId);
            }
        }

        // 设置竞技场的ID
        public void setCasionID(long contestID) {
            addCommandBody("CASINO_ID", contestID);
        }

        // 设置查询的起始位置(默认为0)
        public void setRangeSkip(int count) {
            addCommandBody("RANGE_SKIP", count);
        }

        // 设置查询元素的个数(默认为-1:表示全部都加载)
        public void setRangeCount(int count) {
            addCommandBody("RANGE_COUNT", count);
        }
    }
}
