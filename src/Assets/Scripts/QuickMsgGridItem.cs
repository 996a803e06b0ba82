/*
 * Sends the text of this item's first child label as a table chat message when clicked; without a
 * label the click does nothing.
 */
using UnityEngine;

public class QuickMsgGridItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Debug.Log("start");
	}

	public void onClick()
	{
		UILabel text = GetComponentInChildren<UILabel>();
		if (null != text)
		{
			MTexasPokerUI.TablePresenter.Instance.sendChatCommand(text.text);
		}
	}
}
