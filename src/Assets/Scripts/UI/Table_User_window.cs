/*
 * Fills a table player's info window with the nickname, account money, chips on the table and the
 * portrait.
 */
using System;
using UnityEngine;
using MTexasPokerUI;
using MTexasPokerFrame;

public class Table_User_window : MonoBehaviour
{
	public UILabel nickLabel;			//昵称
	public UILabel moneyLabel;			//游戏币
	public UILabel balanceLabel;		//桌上筹码
	public UI2DSprite portraitSprite;	//头像

	/// <summary>
	/// 显示牌桌上玩家的信息
	/// </summary>
	/// <param name="player">玩家</param>
	public void setUser(Player player)
	{
		// A null player leaves the values shown before.
		if (player == null)
		{
			return;
		}
		nickLabel.text = Util.disposeUserNick(player.getNick());
		moneyLabel.text = Util.numberToString(player.getMoney());
		balanceLabel.text = Util.numberToString(player.getBalance());
		// A positive AvatarID loads the portrait by that avatar id; otherwise the portrait is
		// requested by the player's id.
		if (player.AvatarID > 0)
		{
			PortraitPresenter.Instance.UpdatePortrait(player.AvatarID, AVATAR_PORTRAIT.LOBBY_FACE, portraitSprite, null);
		}
		else
		{
			PortraitPresenter.Instance.UpdatePlayerPortrait(player.getID(), AVATAR_PORTRAIT.LOBBY_FACE, portraitSprite);
		}
	}
}
