/*
 * Builds the CMD_ID_JOIN_CONTEST request for one contest. The constructor sends an empty password
 * by default, and optional setters add the ticket, star and currency choices.
 */
namespace MTexasPokerFrame {
    public class JoinContestCommand : BaseCommand {

        /**
         * 构造函数
         * @param contestId 比赛的Id
         */

        public JoinContestCommand(long contestId) {
            CmdID = (int)CommandID.CMD_ID_JOIN_CONTEST;
            addPlayerID();
            addCommandBody("CONTEST_ID", contestId);
            setPassword(string.Empty);
            CmdStatus = 1;
            CmdType = 1;
        }

        // 比赛密码,不需要密码传"",需要密码即传比赛ID果(比赛按口令进入,需要设置该Body)
        public void setPassword(string password) {
            addCommandBody("CONTEST_PWD", password);
        }

        //	是否使用比赛门票作为报名费(如果用户有足够的比赛门票, 那么建议在此设置“true”, 让用户优先使用比赛门票)
        public void setUseTicket(bool useTicket) {
            addCommandBody("USE_TICKET", useTicket);
        }

        /// <summary>
        /// Adds USE_STAR as a boolean. The key is not written unless this method is called.
        /// </summary>
        public void setUseStar(bool useStar) {
            addCommandBody("USE_STAR", useStar);
        }
        /// <summary>
        /// Writes CURRENCY_TYPE as a raw int. The accepted values are not defined here.
        /// </summary>
        public void setCurrencyType(int type) {
            addCommandBody("CURRENCY_TYPE",type);
        }

    }
}
