/*
 * Backs one cell in the friends table. updateData keeps the Player and writes its trimmed nickname
 * into the name label. The two button handlers open dialogs under the scene object named "UI
 * Root", and the delete handler passes this cell's own game object to its dialog as
 * deleteFriendItem.
 */
using UnityEngine;
using MTexasPokerFrame;
using MTexasPokerUI;

/// <summary>
/// 好友列表cell的数据显示，删除好友、赠送道具等交互
/// </summary>
public class MyFriendCellScript : MonoBehaviour {
	
	public Player player;
	
	public Transform PlayerNameLabel;

	// Use this for initialization
	void Start () {
	}
	
	public void clickFriend() {
		
		if(player != null)
		{
			Debug.Log("dclickFriend at "+player.getID());
		}
	}
	
	public void updateData(Player friendPlayer) {
		
		if(friendPlayer != null){
			
			player = friendPlayer;
			
			// An inactive cell still records the new player but returns before its label is
			// written.
			if(!this.gameObject.activeSelf){
				return ;
			}
			
			this.gameObject.SetActive(true);
			
			Transform labelTrans = PlayerNameLabel.transform;
			labelTrans.GetComponent<UILabel>().text = UIUtils.TrimNickName( player.getNick() );
			
		}
		
	}
	
	public void OnDeleteFriendButton() {
		if( player != null ) {
			// Does nothing until updateData has assigned a player. The dialog is configured
			// through its fields first, and only updatePanel draws it.
			PropertySendDoneWindow dialog = PropertySendDoneWindow.CreatePropertySendDoneWindow( GameObject.Find("UI Root").transform );
			dialog.state = PropertySendDoneWindow.DoneState.Done_DeleteFriend;
			dialog.player = player;
			dialog.deleteFriendItem = this.gameObject;
			dialog.updatePanel();
		}
	}
	
	public void OnSendFriendButton() {
		PropertySendPanel panel = PropertySendPanel.CreatePropertySendPanel( GameObject.Find("UI Root").transform );
		// The friend is set before updatePanel so the panel draws with that player.
		panel.setFriend( player );
		panel.updatePanel();
	}
}
