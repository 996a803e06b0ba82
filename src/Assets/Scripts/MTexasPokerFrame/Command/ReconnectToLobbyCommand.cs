/*
 * Builds command 87 with the current player's ID and a FROM array of 1 and 2. The array is set by
 * indexing Body directly instead of through addCommandBody.
 */
using LitJson;
namespace MTexasPokerFrame {
    /// <summary>
    /// 重登录到lobby用的Command
    /// </summary>
    public class ReconnectToLobbyCommand : BaseCommand {

        /// <summary>
        /// 构造函数
        /// </summary>
        public ReconnectToLobbyCommand() {
            CmdID = 87;
            addPlayerID();
            //添加信息来源,标记主要是为了平衡playerID来源
            JsonData from = new JsonData();
            from.Add(1);
            from.Add(2);
            Body["FROM"] = from;
        }
    }
}
