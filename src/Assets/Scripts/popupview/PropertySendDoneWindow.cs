/*
 * A hint popup from the prefabs/friend_hint prefab that shows one of two child groups: a notice
 * that a property was sent, or a confirmation to delete a friend. Awake hides both groups. The
 * caller sets state, plus player and deleteFriendItem for a deletion, and then calls updatePanel
 * to show the matching group. Each button handler checks state before acting, and the popup
 * destroys itself when it is done.
 */
using UnityEngine;
using LitJson;
using MTexasPokerFrame;
using MTexasPokerUI;

public class PropertySendDoneWindow : MonoBehaviour {
	public enum DoneState{
		Done_Invalid = 0,
		Done_DeleteFriend = 1,
		Done_SendProperty =2
	};
	public GameObject SendPropertyObj;
	public GameObject DeleteFriendObj;
	public DoneState state;
	public Player player;
	public GameObject deleteFriendItem;
	/// <summary>
	/// Loads the prefab under parent, sets its world position to zero, its scale to 1 and its root
	/// layer to the parent's layer. Returns null if the prefab is missing.
	/// </summary>
	public static PropertySendDoneWindow CreatePropertySendDoneWindow(Transform parent)
	{
		GameObject prefab = Resources.Load("prefabs/friend_hint") as GameObject;
		if (prefab == null){
			Debug.LogError("friend_hint is null");
			return null;
		}
		GameObject obj = NGUITools.AddChild( parent.gameObject , prefab);
		if (obj != null){
			obj.name = prefab.name;
			PropertySendDoneWindow dialog = obj.GetComponent<PropertySendDoneWindow>();
			if (dialog != null){
				dialog.transform.position = new Vector3(0 , 0 , 0);
				dialog.transform.localScale = new Vector3(1 , 1 , 1);
				dialog.gameObject.layer = parent.gameObject.layer;
			}else{
				Debug.LogError("dialog == null");
			}
			return dialog;
		}
		return null;
	}
	void Awake()
	{
		SendPropertyObj.SetActive(false);
		DeleteFriendObj.SetActive(false);
	}
	void Start()
	{
	}
	// Update is called once per frame
	void Update ()
	{
	}
	/// <summary>
	/// Done_Invalid matches neither case, so both groups stay hidden.
	/// </summary>
	public void updatePanel()
	{
		switch (state)
		{
			case DoneState.Done_SendProperty:
				SendPropertyObj.SetActive(true);
				DeleteFriendObj.SetActive(false);
				break;
			case DoneState.Done_DeleteFriend:
				SendPropertyObj.SetActive(false);
				DeleteFriendObj.SetActive(true);
				break;
			default:
				break;
		}
	}
	public void OnContinueButton()
	{
		// Continue only closes the popup in the send state.
		if (state == DoneState.Done_SendProperty)
		{
			Destroy(this.gameObject);
		}
	}
	public void OnDeleteFriendButton()
	{
		if ( state == DoneState.Done_DeleteFriend)
		{
			// Deletes the friend by the player's user id and reads a boolean "result" from the
			// JSON reply. On success it refreshes the friend list with deleteFriendItem. In both
			// outcomes the dialog is parented to "UI Root" because this popup destroys itself
			// right after.
			StartCoroutine(WWWHelper.DeleteFriend( player.getUserId() , delegate(JsonData response){
				GameObject UIRoot = GameObject.Find("UI Root");
				bool result = JsonUtil.getBoolValue(response , "result");
				if (result){
					Debug.Log("删除好友成功");
					MyFriendsPanelTable.RefreshAllFriends(deleteFriendItem);
					CommonDialog dialog = CommonDialog.ShowCommonDialog(UIRoot.transform , "删除好友成功" , string.Empty);
					if (dialog != null)
					{
						dialog.setButton(CommonDialog.CommonButton.ButtonMiddle , this , null , "关闭");
					}
					Destroy(this.gameObject);
				}else{
					Debug.Log("删除好友失败");
					CommonDialog dialog = CommonDialog.ShowCommonDialog(UIRoot.transform , "删除好友失败" , string.Empty);
					if (dialog != null)
					{
						dialog.setButton(CommonDialog.CommonButton.ButtonMiddle , this , null , "关闭");
					}
					Destroy(this.gameObject);
				}
			})
			);
		}
	}
	public void OnClosePanel()
	{
		switch(state)
		{
			case DoneState.Done_SendProperty:
				// In the send state, closing also destroys the "UI Root/friend_inf_1" panel. In
				// every state the popup itself is destroyed.
				GameObject sendPropertyPanel = GameObject.Find("UI Root/friend_inf_1");
				Destroy(sendPropertyPanel.gameObject);
				break;
			case DoneState.Done_DeleteFriend:
				break;
			default:
				break;
		}
		Destroy(this.gameObject);
	}
}
