/*
 * Builds login command 1 from a user name and password. The constructor goes through the
 * properties so that each value is mirrored into the body, sets Force to 1, and adds a FROM list,
 * casino 0 and an empty MAC_ADDRESS.
 */
using LitJson;
namespace MTexasPokerFrame {
    /// <summary>
    /// 登录用的Command
    /// </summary>
    public class LoginCommand : BaseCommand {

        // 玩家账户名
        private string userName;
        // 玩家密码
        private string password;
        // 是否强制登录
        private int force;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="userName">玩家名</param>
        /// <param name="password">玩家密码</param>
        public LoginCommand(string userName, string password) {
            // Assigning through UserName, Password and Force rather than through the fields is
            // what writes USERNAME, PASSWORD and FORCE into the body.
            UserName = userName;
            Password = password;
            Force = 1;
            // LitJson turns a JsonData into an array on its first Add, so FROM is sent as the
            // array [1, 2] rather than as a single number.
            JsonData from = new JsonData();
            from.Add(1);
            from.Add(2);
            addCommandBody("FROM", from);
            CmdID = 1;
            CmdType = 1;
            CmdStatus = 1;
            addCommandBody("CASINO_ID", 0);
            addCommandBody("MAC_ADDRESS", string.Empty);
        }

        /// <summary>
        /// 获取玩家账户名
        /// </summary>
        public string UserName {
            get {
                return userName;
            }
            set {
                userName = value;
                addCommandBody("USERNAME", userName);
            }
        }

        /// <summary>
        /// 获取玩家密码
        /// </summary>
        public string Password {
            get {
                return password;
            }
            set {
                password = value;
                addCommandBody("PASSWORD", password);
            }
        }

        /**
         * 是否强制登录
         * 1:表示登录后, 若存在相应的旧会话(即旧的用户连接),则断开旧连接,登录当前用户
         * 0: 表示登录后, 若存在相应的旧会话(即旧的用户连接), 则登录失败
         */
        public int Force {
            get {
                return force;
            }
            set {
                force = value;
                // Only the values 1 and 0 are described above. Any other int is written unchanged,
                // with no check.
                addCommandBody("FORCE", force);
            }

        }

    }
}
