/*
 * Fills one row of the friends' weekly ranking. Rank and ID are shown as plain numbers; the
 * nickname and amount are formatted by Util helpers.
 */
using UnityEngine;
using MTexasPokerFrame;

//好友周排行中的一行：名次、ID、昵称、赢取的游戏币
public class FriendItemCtrller : MonoBehaviour {

	public UILabel rankLabel;
	public UILabel idLabel;
	public UILabel nickLabel;
	public UILabel amountLabel;

	public void SetUIContent(int rank, ulong userID, string nick, long amount){
		rankLabel.text = rank.ToString();
		idLabel.text = userID.ToString();
		nickLabel.text = Util.disposeUserNick(nick);
		amountLabel.text = Util.numberToString(amount);
	}
}
