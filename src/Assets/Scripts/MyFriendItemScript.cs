/*
 * Fills one scrolling friend item for MyFriendsPanel. updateData keeps the Player, asks
 * PortraitPresenter to load the table-face portrait into this object's UI2DSprite, and then
 * requests friend info from the server. The nickname label and online marker change only when that
 * request calls back.
 */
using UnityEngine;
using MTexasPokerFrame;
using MTexasPokerUI;

public class MyFriendItemScript : MonoBehaviour
{
	public Player player;
    
    public Transform PlayerNameLabel;

    // Use this for initialization
    void Start ()
    {
    }

    public void clickFriend ()
    {
        if (player != null)
        {
            Debug.Log ("dclickFriend at " +player.getID());
        }
    }

    public void updateData (Player friendPlayer)
    {
        if (friendPlayer != null)
        {
            player = friendPlayer;
            // Inactive items keep the player but skip the portrait and the request.
            if (!this.gameObject.activeSelf)
            {
                return;
            }

            this.gameObject.SetActive (true);
            PortraitPresenter.Instance.UpdatePlayerPortrait((int)player.getUserId(), AVATAR_PORTRAIT.TABLE_FACE, this.gameObject.GetComponent<UI2DSprite>());
            
            StartCoroutine(WWWHelper.GetFriendInfo(player.getUserId(), delegate(LitJson.JsonData callback){
				
				Transform labelTrans = PlayerNameLabel.transform;
                labelTrans.GetComponent<UILabel>().text = UIUtils.TrimNickName(player.getNick());

				// The callback reads fields of the stored player, not the JSON it receives. A
				// LineStatus of 0 greys the child sprite "hua", and other values leave its color
				// unchanged.
				if(player.LineStatus == 0)
				{
					Transform IsOnlineSprite = transform.FindChild("hua");
					IsOnlineSprite.GetComponent<UI2DSprite>().color = Color.gray;
				}
			
			}));
        }
    }
}
