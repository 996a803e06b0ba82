/*
 * Builds the message shared by every command: an envelope of CMD_ID, CMD_TYPE and CMD_STATUS plus
 * a JSON object BODY. Subclasses set CmdID in their constructors and fill BODY through
 * addCommandBody and the helpers. Data then serializes the whole envelope to one JSON line ending
 * in CRLF, so Data must be called after all body values are set.
 */
using LitJson;
namespace MTexasPokerFrame {
    /// <summary>
    /// 所有Command的基类: 信封(CMD_ID, CMD_TYPE, CMD_STATUS)加上BODY
    /// 一行一个JSON对象, 以\r\n结束
    /// </summary>
    public class BaseCommand {

        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseCommand() {
            Body = new JsonData();
            // Sets the body's type to JSON object from the start, before any key is added.
            Body.SetJsonType(JsonType.Object);
            CmdType = 1;
            CmdStatus = 1;
        }

        public int CmdID { get; set; }

        public int CmdType { get; set; }

        public int CmdStatus { get; set; }

        public JsonData Body { get; private set; }

        /// <summary>
        /// 添加(或覆盖)BODY中的一个值
        /// </summary>
        public void addCommandBody(string key, JsonData value) {
            // The indexer replaces an existing key, so a later call with the same key wins.
            Body[key] = value;
        }

        /// <summary>
        /// 添加当前玩家的ID
        /// </summary>
        public void addPlayerID() {
            Player player = GameContext.Instance.Player;
            // With no current player in GameContext, PLAYER_ID is sent as 0.
            addCommandBody("PLAYER_ID", player == null ? 0 : player.getID());
        }

        public void setContestID(long contestId) {
            addCommandBody("CONTEST_ID", contestId);
        }

        public void setCasinoID(int casinoId) {
            addCommandBody("CASINO_ID", casinoId);
        }

        /// <summary>
        /// 设置信息来源
        /// </summary>
        public void setFrom(int from) {
            addCommandBody("FROM", from);
        }

        /// <summary>
        /// 发送用的数据
        /// </summary>
        public string Data() {
            JsonData data = new JsonData();
            data["CMD_ID"] = CmdID;
            data["CMD_TYPE"] = CmdType;
            data["CMD_STATUS"] = CmdStatus;
            data["BODY"] = Body;
            // The trailing "\r\n" ends the line that holds one message in the stream.
            return data.ToJson() + "\r\n";
        }
    }
}
