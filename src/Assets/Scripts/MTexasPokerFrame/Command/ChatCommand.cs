/*
 * Builds chat command 29 for a table and contest. The constructor sets message type 0, and the
 * setters add the text, the type and the channel.
 */
using System;
namespace MTexasPokerFrame {
    public class ChatCommand : BaseCommand {

        public ChatCommand(long gameTableId, long contestId) {
            this.CmdID = 29;
            addPlayerID();
            addCommandBody("TABLE_ID", gameTableId);
            addCommandBody("CONTEST_ID", contestId);
            setMessageType(0);
        }

        public void setMessage(String str) {
            addCommandBody("CHAT_MSG", str);
        }

        public void setMessageType(int num) {
            addCommandBody("CHAT_MSG_TYPE", num);
        }

        public void setMessageChannel(ChatMessageChannel num) {
            // The channel enum is written as its integer value.
            addCommandBody("CHAT_MSG_CHANNEL",(int) num);
        }
    }
}
