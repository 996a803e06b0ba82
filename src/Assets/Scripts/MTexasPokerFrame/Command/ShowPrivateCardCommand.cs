/*
 * Builds the message (CMD_ID 84) that reveals the player's hand at a table in a given contest.
 * setPrivateCardList turns the cards into a CARDS array in BODY.
 */
using LitJson;
namespace MTexasPokerFrame {
    /// <summary>
    /// 亮出手牌用的Command
    /// </summary>
    public class ShowPrivateCardCommand : BaseCommand {

        /// <summary>
        /// 构造函数
        /// </summary>
        public ShowPrivateCardCommand(long gameTableId, long contestId) {
            CmdID = 84;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            setContestID(contestId);
        }

        /// <summary>
        /// 设置要亮出的手牌
        /// </summary>
        public void setPrivateCardList(Card[] cards) {
            JsonData list = new JsonData();
            // The array type is set first, so input with no non-null cards still sends an empty
            // array.
            list.SetJsonType(JsonType.Array);
            foreach (Card card in cards) {
                // Null entries are skipped, so the sent list can be shorter than the input array.
                if (card == null) {
                    continue;
                }
                JsonData c = new JsonData();
                // The colour is sent as its enum's integer value, next to the card number.
                c["CARD_COLOR"] = (int)card.getColor();
                c["CARD_NUMBER"] = card.getNumber();
                list.Add(c);
            }
            addCommandBody("CARDS", list);
        }
    }
}
