/*
 * Drives the side detail window for one selected property. A caller hands it a mall, owned or
 * stone item through one of the setSelectedItem overloads, which clears the previous selection and
 * count, redraws the labels and then picks the action button. The action is chosen from the panel
 * and sub-panel states on the shared PropertyDataCenter singleton, and the chosen pop type is
 * written back there so each click handler can check it before acting. Each action starts a server
 * request as a coroutine and reports the outcome in a dialog placed under the parent transform.
 */
using UnityEngine;
using System;
using MTexasPokerUI;
using MTexasPokerFrame;

public class PropertyLeftWindow : MonoBehaviour {

	public GameObject contentLabel;
	public GameObject valueLabel;
	public GameObject countLabel;

	public GameObject buttonObject;

	/// <summary>
	/// Each value is passed to EventDelegate as a method name on this component, so these strings
	/// must match the handler method names exactly or the button calls nothing.
	/// </summary>
	public static string Event_OnBuyItem = "OnBuyItem";
	public static string Event_OnExchangeItem = "OnExchangeItem";
	public static string Event_OnUseItem = "OnUseItem";
	public static string Event_OnSendItem = "OnSendItem";

	public MyProperty MyPropertyItem {
		get;
		set;
	}

	public StoneProperty StonePropertyItem {
		get;
		set;
	}

	public MallProperty MallProperty {
		get;
		set;
	}

	/// <summary>
	/// Receiver for OnSendItem; zero means no receiver has been set, and the send is then skipped.
	/// </summary>
	ulong SendPlayerId;

	/// <summary>
	/// Quantity that is shown and sent with requests; the subtract button keeps it at least 1, and
	/// each new selection resets it to 1.
	/// </summary>
	long count = 1;

	/// <summary>
	/// Hides every child of buttonObject, then shows only the caption matching the current pop
	/// type, so at most one caption is visible; other states leave all of them hidden.
	/// </summary>
	void showButtonTitle(){
		for (int i = 0, imax = buttonObject.transform.childCount; i < imax; ++i) {
			var kid = buttonObject.transform.GetChild (i).gameObject;
			kid.SetActive(false);
		}
		
		switch(PropertyDataCenter.Instance.state){
		case PropertyDataCenter.PopType.Pop_Buy:
			buttonObject.transform.FindChild("buy").gameObject.SetActive(true);
			break;
		case PropertyDataCenter.PopType.Pop_Exchange:
			buttonObject.transform.FindChild("exchange").gameObject.SetActive(true);
			break;
		case PropertyDataCenter.PopType.Pop_Send:
			buttonObject.transform.FindChild("send").gameObject.SetActive(true);
			break;
		case PropertyDataCenter.PopType.Pop_Use:
			buttonObject.transform.FindChild("shi_yong").gameObject.SetActive(true);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The zeng_song trigger keeps a single handler: clearing it before adding stops a handler from
	/// an earlier selection firing again.
	/// </summary>
	private void setNotificationFunction(string functionName){
		showButtonTitle ();
		UIEventTrigger mMail = transform.FindChild("zeng_song").GetComponent<UIEventTrigger> ();
		mMail.onClick.Clear ();
		mMail.onClick.Add(new EventDelegate(this, functionName));
	}

	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// Empties all three selection slots so that updateCount and the handlers see only the newly
	/// set item.
	/// </summary>
	private void resetSelectedItem(){
		MallProperty = null;
		MyPropertyItem = null;
		StonePropertyItem = null;
		count = 1;
	}
	public void setSelectedItem(MallProperty mallPropertyItem){
		resetSelectedItem ();
		MallProperty = mallPropertyItem;
		updateUI ();
	}
	public void setSelectedItem(MyProperty myPropertyItem){
		resetSelectedItem ();
		MyPropertyItem = myPropertyItem;
		updateUI ();
	}

	public void setSelectedItem(StoneProperty stoneItem){
		resetSelectedItem ();
		StonePropertyItem = stoneItem;
		updateUI ();
	}

	/// <summary>
	/// Blanks the description, shows 1 in both number labels and hides all button captions without
	/// touching the shared state.
	/// </summary>
	public void ClearUI() {
		count = 1;
		contentLabel.GetComponent<UILabel> ().text = string.Empty;
		valueLabel.GetComponent<UILabel> ().text = "1";
		countLabel.GetComponent<UILabel> ().text = "1";
		for (int i = 0, imax = buttonObject.transform.childCount; i < imax; ++i) {
			var kid = buttonObject.transform.GetChild (i).gameObject;
			kid.SetActive(false);
		}
	}

	/// <summary>
	/// Maps panel and sub-panel state to a pop type and handler. Example: under Panel_Show, an
	/// owned item with PropertyId 11 gets Use; otherwise Type 1 gets Exchange and Type 200 gets
	/// Use. Any other type changes nothing, so the previous state and handler stay in place.
	/// </summary>
	public void updateButton(){
		switch (PropertyDataCenter.Instance.panleState) {
		case PropertyDataCenter.PanelType.Panel_Send:
			switch(PropertyDataCenter.Instance.subPanleState){
			case PropertyDataCenter.SubPanelType.SubPanel_InterActiveProperty:
			case PropertyDataCenter.SubPanelType.SubPanel_TicketProperty:
				PropertyDataCenter.Instance.state = PropertyDataCenter.PopType.Pop_Buy;
				setNotificationFunction(Event_OnBuyItem);
				break;
			case PropertyDataCenter.SubPanelType.SubPanel_MyProperty:
				PropertyDataCenter.Instance.state = PropertyDataCenter.PopType.Pop_Send;
				setNotificationFunction(Event_OnSendItem);
				break;
			default:
				break;
			}

			break;
		case PropertyDataCenter.PanelType.Panel_Show:
			switch(PropertyDataCenter.Instance.subPanleState){
			case PropertyDataCenter.SubPanelType.SubPanel_InterActiveProperty:
			case PropertyDataCenter.SubPanelType.SubPanel_TicketProperty:
				PropertyDataCenter.Instance.state = PropertyDataCenter.PopType.Pop_Buy;
				setNotificationFunction(Event_OnBuyItem);
				break;
			case PropertyDataCenter.SubPanelType.SubPanel_MyProperty:
				// Needs MyPropertyItem, so this branch does nothing for a mall or stone selection.
				if (MyPropertyItem != null) {
					if(MyPropertyItem.PropertyId == 11){
						PropertyDataCenter.Instance.state = PropertyDataCenter.PopType.Pop_Use;
						setNotificationFunction(Event_OnUseItem);
					}else{
						if(MyPropertyItem.Type == 1){
							PropertyDataCenter.Instance.state = PropertyDataCenter.PopType.Pop_Exchange;
							setNotificationFunction(Event_OnExchangeItem);
						}else if(MyPropertyItem.Type == 200){
							PropertyDataCenter.Instance.state = PropertyDataCenter.PopType.Pop_Use;
							setNotificationFunction(Event_OnUseItem);
						}
					}
				}
				break;
			default:
				break;
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Copies this window's layer onto its close, plus, minus and action children before refreshing
	/// the labels and the button; close is optional, the others must exist.
	/// </summary>
	public void updateUI(){

		if (transform.FindChild ("close") != null) {
			transform.FindChild ("close").gameObject.layer = this.gameObject.layer;
		}
		transform.FindChild ("Container/AddButton").gameObject.layer = this.gameObject.layer;
		transform.FindChild ("Container/SubButton").gameObject.layer = this.gameObject.layer;
		transform.FindChild ("zeng_song").gameObject.layer = this.gameObject.layer;
		updateCount ();
		updateButton ();
	}

	/// <summary>
	/// A mall item takes precedence over an owned item. The total is unit price times count: price
	/// 200 with count 3 shows numberToString(600). A stone item then overwrites the labels and
	/// hides the value label.
	/// </summary>
	void updateCount(){

		valueLabel.SetActive(true);
		if (MallProperty != null) {
			contentLabel.GetComponent<UILabel> ().text = MallProperty.Description;
			countLabel.GetComponent<UILabel> ().text = count.ToString();
			valueLabel.GetComponent<UILabel> ().text = MTexasPokerFrame.Util.numberToString(MallProperty.GemStonePrice * count);
		}else if (MyPropertyItem != null) {
			contentLabel.GetComponent<UILabel> ().text = MyPropertyItem.PropertyName;
			countLabel.GetComponent<UILabel> ().text = count.ToString();
			valueLabel.GetComponent<UILabel> ().text = MTexasPokerFrame.Util.numberToString(MyPropertyItem.Price * count);
		}

		if (StonePropertyItem != null) {
			contentLabel.GetComponent<UILabel> ().text = StonePropertyItem.Name;
			countLabel.GetComponent<UILabel> ().text = count.ToString();
			valueLabel.SetActive(false);
		}
	}

	/// <summary>
	/// Mall items have no upper limit. For owned or stone items, count is clamped to the held
	/// amount: holding 2 and pressing at count 2 gives 3, then back to 2. If neither item is set,
	/// max stays 0 and count becomes 0.
	/// </summary>
	public void OnclickAddButton(){
		count++;
		Debug.Log ("count: " + count.ToString());
		long max = 0;
		if (MallProperty == null) {
			if (MyPropertyItem != null) {
				max = MyPropertyItem.PropertyCount;
			}
			if(StonePropertyItem != null){
				max = StonePropertyItem.Count;
			}

			if (count >= max) {
				count = max;
			}
		}
		updateCount ();
	}

	public void OnclickSubButton(){
		count--;

		if(count < 1){
			count = 1;
		}
		updateCount ();
	}

	public void OnCloseWindow(){
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Acts only in the Pop_Buy state, and compares the player's money with price times count
	/// before sending any request.
	/// </summary>
	public void OnBuyItem(){
		Debug.Log ("OnBuyItem");
		if (PropertyDataCenter.Instance.state == PropertyDataCenter.PopType.Pop_Buy) {
			if (MallProperty != null) {
				long gemstone = MallProperty.GemStonePrice * count;
				if(GameContext.Instance.Player.getMoney() < gemstone){
					TipDialog("金币不足，请先充值");
				}else{

					// Item and count are copied into locals so the callback reports what was
					// requested even if the selection or count changes while the request is
					// pending.
					MallProperty buyItem = MallProperty;
					long buyCount = count;
					StartCoroutine(WWWHelper.BuyMallProperty(buyItem.GoodsId, buyCount, (error, response) => {
						string tipString = "购买成功";
						// Success needs both no transport error and a success result in the parsed
						// response. On success the purchase is logged for analytics, and the lobby
						// on the object named Camera refreshes user information.
						if (error == null) {
							bool result = HttpHelper.ParseResultSuccess(response);
							if(result == false){
								tipString = "购买失败";
							}else{
								AnalyticsHelper.Instance.onPurchase(buyItem.GoodsId, buyItem.Name, buyCount, buyItem.GemStonePrice);
								GameObject camera = GameObject.Find("Camera");
								Scene_Lobby sceneLobby = camera.transform.GetComponent<Scene_Lobby>();
								sceneLobby.RefreshUserInformation();
							}
						}else{
							tipString = "购买失败";
						}

						TipDialog(tipString);
					}));
				}

			} else {
				Debug.LogError ("Item is null");
			}
		}
	}

	public void OnExchangeItem(){
		Debug.Log ("OnExchangeItem");
		if (PropertyDataCenter.Instance.state == PropertyDataCenter.PopType.Pop_Exchange) {
			if (MyPropertyItem != null) {

				// The callback reads MyPropertyItem and count when it runs, not when the request
				// starts.
				StartCoroutine(WWWHelper.ExchangeProperty(MyPropertyItem.PropertyId, count, (error, response) => {
					bool result = false;
					if (error == null) {
						result = HttpHelper.ParseResultSuccess(response);
					}

					string tipString = "兑换失败";
					if(result){
						AnalyticsHelper.Instance.onUse(MyPropertyItem.PropertyId, MyPropertyItem.PropertyName, count);
						tipString = "兑换成功";
						RefreshMyPropertyPanel();
						GameObject camera = GameObject.Find("Camera");
						Scene_Lobby sceneLobby = camera.transform.GetComponent<Scene_Lobby>();
						
						sceneLobby.RefreshUserInformation();
					}
					TipDialog(tipString);
				}));
			} else {
				Debug.LogError ("Item is null");
			}
		}
	}
	
	/// <summary>
	/// Two paths lead to Use. Type 200 asks for confirmation in a dialog before activating.
	/// PropertyId 11 consumes the item at once and, on success, opens a LoudSpeaker under the
	/// object named UI Root. Type is checked first, so an item matching both conditions takes the
	/// activation path.
	/// </summary>
	public void OnUseItem(){
		Debug.Log ("OnUseItem");
		if (PropertyDataCenter.Instance.state == PropertyDataCenter.PopType.Pop_Use) {
			if (MyPropertyItem != null) {
				if(MyPropertyItem.Type == 200){//赛事卡

					CommonDialog mDialog = CommonDialog.ShowCommonDialog(transform.parent,"是否激活",string.Empty);
					if(mDialog != null){
						mDialog.setButton(CommonDialog.CommonButton.ButtonLeft, "关闭", null);
						mDialog.setButton(CommonDialog.CommonButton.ButtonRight, "激活", delegate
						                  {
							StartCoroutine(WWWHelper.ActivateContestCard(MyPropertyItem.PropertyId , (error, response) => {
								
								bool result = false;
								if(error == null){
									result = HttpHelper.ParseResultSuccess(response);
									// Only success shows a tip; an error or a failed result shows
									// nothing.
									if(result){
										RefreshMyPropertyPanel();
										TipDialog("激活成功");
									}
								}
							}));
						});
					}
				}else if(MyPropertyItem.PropertyId == 11){//小喇叭
					// A transport error shows nothing; only a failed parsed result shows the
					// failure tip.
					StartCoroutine(WWWHelper.ConsumeProperty(MyPropertyItem.PropertyId, (error, response) => {
						
						bool result = false;
						if(error == null){
							result = HttpHelper.ParseResultSuccess(response);
							if(result){
								RefreshMyPropertyPanel();
								GameObject mUIRoot = GameObject.Find("UI Root");
								LoudSpeaker mSpeaker = LoudSpeaker.CreateLoudSpeaker(mUIRoot.transform);
								mSpeaker.transform.localPosition = new Vector3(0, 0, 0);
								mSpeaker.gameObject.layer = mUIRoot.layer;
							}else {
								TipDialog("发送失败,金币不足或者等级不够");
							}
						}
					}));
				}
			} else {
				Debug.LogError ("Item is null");
			}
		}
	}
	
	/// <summary>
	/// Shows a message dialog on the parent with a single middle close button.
	/// </summary>
	void TipDialog(string tipStr){
		CommonDialog mDialog = CommonDialog.ShowCommonDialog (transform.parent, tipStr, string.Empty);
		if(mDialog != null){
			mDialog.setButton (CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
		}
	}

	/// <summary>
	/// Expects the parent to carry a PropertyMallPanel, and reloads its owned-item list after a
	/// change.
	/// </summary>
	void RefreshMyPropertyPanel(){
		PropertyMallPanel mCenter = transform.parent.GetComponent<PropertyMallPanel>();
		mCenter.UpdateMyProperties ();
	}

	/// <summary>
	/// Must be called before OnSendItem, because a zero id makes the send skip.
	/// </summary>
	public void setSendPlayerId(ulong playerid){
		this.SendPlayerId = playerid;
	}

	/// <summary>
	/// Sends count units of the owned item to SendPlayerId and shows a dialog for both success and
	/// failure.
	/// </summary>
	public void OnSendItem(){
		Debug.Log ("OnSendItem");
		if (PropertyDataCenter.Instance.state == PropertyDataCenter.PopType.Pop_Send) {
			if (MyPropertyItem != null) {
				if(SendPlayerId != 0){
					StartCoroutine(WWWHelper.SendProperty(MyPropertyItem.PropertyId, count, SendPlayerId, (error, response) => {
						string tipDesc = "赠送好友道具失败";
						if(error == null && HttpHelper.ParseResultSuccess(response)){
							tipDesc = "赠送好友道具成功";
							RefreshMyPropertyPanel();
						}

						CommonDialog mDialog = CommonDialog.ShowCommonDialog(transform.parent, tipDesc, string.Empty);
						if(mDialog != null){
							mDialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "Close");
						}
					}));
				}
			
			} else {
				Debug.LogError ("Item is null");
			}
		}
	}
}
