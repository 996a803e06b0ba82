/*
 * Shows one search result's trimmed nickname and sends an add-friend request for that player,
 * showing the panel's tip on success.
 */
using UnityEngine;
using MTexasPokerFrame;
public class PlayerSearchCellScript : MonoBehaviour {
	public Player player;
	public Transform PlayerNameLabel;

	// Use this for initialization
	void Start () {
	
	}

	public void updateData()
	{
		if (player != null) {
			// Inactive cells are left as they are; only a cell that is already active gets its
			// label updated.
			if(!this.gameObject.activeSelf) {
				return;
			}
			
			this.gameObject.SetActive(true);
			PlayerNameLabel.transform.GetComponent<UILabel>().text = UIUtils.TrimNickName(player.getNick());
		}
	}

	public void OnAddFriendButton()
	{	

		StartCoroutine( WWWHelper.AddFriend(
			player.getUserId().ToString(),
			(string error, string response)=>{
			bool success = false;
			if (error == null) {
				success = HttpHelper.ParseResult (response);
			} 
			string msg = "添加好友失败！";
			if(success){
				PlayerSearchPanel.ShowTipLabel();
				msg = "添加好友成功！";
			}
			Debug.Log("add Friend"+msg);
			}));
	}
}
