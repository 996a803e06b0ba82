/*
 * Shows one item in a popup in one of three modes: buying a mall item, showing an owned item to
 * exchange or use it, or sending an owned item to another player. The caller creates the popup
 * with CreatePopWindow, sets the mode, assigns the matching item and calls setNotificationFunction
 * and updateUI; both of those read the mode, so it must be set first. A shared quantity, kept in
 * range by the add and sub buttons, is used by buying, exchanging and sending. Server results are
 * shown in a CommonDialog placed under this popup's parent.
 */
using UnityEngine;
using MTexasPokerFrame;
using MTexasPokerUI;

public class PropertyPopWindow : MonoBehaviour {
	private PopType poptype;
	/// <summary>
	/// Each of these strings equals the name of a handler method in this class, so it can be passed
	/// to setNotificationFunction.
	/// </summary>
	public static string Event_OnclickSubButton = "OnclickSubButton";
	public static string Event_OnBuyItem = "OnBuyItem";
	public static string Event_OnExchangeItem = "OnExchangeItem";
	public static string Event_OnUseItem = "OnUseItem";
	public static string Event_OnSendItem = "OnSendItem";
	public enum PopType{
		Pop_Buy=0,
		Pop_Show=1,
		Pop_Send=2
	};
	public MyProperty MyPropertyItem {get ; set;}
	public StoneProperty StonePropertyItem {get ; set ;}
	public MallProperty MallProperty {get ; set ; }
	public GameObject nameLabel;
	public GameObject contentLabel;
	public GameObject valueLabel;
	public GameObject countLabel;
	public GameObject buttonTitleLabel;
	/// <summary>
	/// The quantity starts at 1. The sub button keeps it at 1 or more, and in show and send modes
	/// the add button caps it at the owned count.
	/// </summary>
	private long count = 1;
	public void setIsPropertyMallItem(PopType popty)
	{
		poptype = popty;
	}
	/// <summary>
	/// Picks the action button's label from the mode: buy, give or exchange, and "use" in show mode
	/// when PropertyId is 1. It then binds the "zeng_song" button to the method named functionName.
	/// Clearing onClick first keeps repeated calls from stacking handlers.
	/// </summary>
	public void setNotificationFunction(string functionName)
	{
		string name = "购买";
		switch (poptype)
		{
			case PopType.Pop_Buy:
				name = "购买";
				break;
			case PopType.Pop_Send:
				name = "赠送";
				break;
			case PopType.Pop_Show:
				name = "兑换";
				if (MyPropertyItem != null && MyPropertyItem.PropertyId == 1){
					name = "使用";
				}
				break;
			default:
				name = "购买";
				break;
		}
		if (buttonTitleLabel != null){
			buttonTitleLabel.GetComponent<UILabel>().text = name;
		}
		UIEventTrigger eventTrigger = transform.FindChild("zeng_song").GetComponent<UIEventTrigger>();
		eventTrigger.onClick.Clear();
		eventTrigger.onClick.Add(new EventDelegate(this , functionName));
	}
	// Use this for initialization
	void Start () {
	
	}
	/// <summary>
	/// Loads the popup prefab under parent at unit scale and centred. Returns null if the prefab is
	/// missing.
	/// </summary>
	public static PropertyPopWindow CreatePopWindow(Transform parent)
	{
		GameObject prefab = Resources.Load("PropertyPopWIndow") as GameObject;
		if (prefab == null){
			Debug.LogError("PropertyPopWIndow is null");
			return null;
		}
		Debug.Log("PropertyPopWIndow is not null");
		GameObject obj = NGUITools.AddChild( parent.gameObject , prefab);
		if (obj != null){
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			PropertyPopWindow dialog = obj.GetComponent<PropertyPopWindow>();
			if (dialog == null){
				Debug.LogError("dialog == null");
			}
			return dialog;
		}
		return null;
	}
	public void updateUI()
	{
		// Copies the popup's layer onto the close, add, sub and action buttons so they match its
		// layer. Only "close" is optional.
		if (transform.FindChild("close") != null){
			transform.FindChild("close").gameObject.layer = gameObject.layer;
		}
		transform.FindChild("Container/AddButton").gameObject.layer = gameObject.layer;
		transform.FindChild("Container/SubButton").gameObject.layer = gameObject.layer;
		transform.FindChild("zeng_song").gameObject.layer = gameObject.layer;

		if (poptype == PopType.Pop_Buy)
		{
			if (MallProperty != null){
				string imageurl = MallProperty.ImageUrl;
				// In buy mode the image download starts only when the URL is non-empty.
				if (!string.IsNullOrEmpty(imageurl))
				{
					StartCoroutine(WWWHelper.DownloadAndSaveFile(imageurl , propertyImageUpdate));
				}
				nameLabel.GetComponent<UILabel>().text = MallProperty.Name;
				contentLabel.GetComponent<UILabel>().text = MallProperty.Description;
				valueLabel.GetComponent<UILabel>().text = MallProperty.GemStonePrice.ToString();
				updateCount();
			}
		}else{
			string imageurl = null;
			if (MyPropertyItem != null){
				Debug.Log("url: " + MyPropertyItem.ImageUrl.ToString());				
				imageurl = MyPropertyItem.ImageUrl;
				
				nameLabel.GetComponent<UILabel>().text = MyPropertyItem.PropertyName;
				contentLabel.GetComponent<UILabel>().text=  MyPropertyItem.PropertyName;
				valueLabel.GetComponent<UILabel>().text = MyPropertyItem.PropertyCount.ToString();
				updateCount();
			}
			// If both an owned item and a stone are set, the stone is read second and its labels
			// and URL replace the item's. The content label shows the name, not a description.
			if (StonePropertyItem != null){
				Debug.Log("url: " + StonePropertyItem.ImageUrl.ToString());
				imageurl = StonePropertyItem.ImageUrl;
				
				nameLabel.GetComponent<UILabel>().text = StonePropertyItem.Name;
				contentLabel.GetComponent<UILabel>().text = StonePropertyItem.Name;
				valueLabel.GetComponent<UILabel>().text = StonePropertyItem.Count.ToString();
			}
			updateCount();
			StartCoroutine(WWWHelper.DownloadAndSaveFile(imageurl , propertyImageUpdate));
		}
	}
	
	/// <summary>
	/// Passes the download result to UIUtils.updateUserPortrait, which targets the
	/// "zhou_ka/Texture" child.
	/// </summary>
	private void propertyImageUpdate(string e , string texturePath)
	{
		UIUtils.updateUserPortrait(e , texturePath , transform.FindChild("zhou_ka/Texture").transform);
	}
	private void updateCount(){
		countLabel.GetComponent<UILabel>().text = count.ToString();
	}
	public void OnclickAddButton()
	{
		count ++;
		// Buy mode has no upper limit. In show and send modes the owned count caps the quantity,
		// with the stone's count taking precedence. For example, with 3 owned, a count of 3
		// becomes 4 and is set back to 3. If no item is set, the cap is 0.
		if (poptype == PopType.Pop_Show || poptype == PopType.Pop_Send){
			long sumcount = 0;
			if (MyPropertyItem != null){
				sumcount = MyPropertyItem.PropertyCount;
			}
			if (StonePropertyItem != null){
				sumcount = StonePropertyItem.Count;
			}
			if (count >= sumcount)
			{
				count = sumcount;
			}
		}
		updateCount();
	}
	public void OnclickSubButton()
	{
		count--;
		if (count < 1)
		{
			count = 1;
		}
		updateCount();
	}
	public void OnCloseWindow()
	{
		Destroy(this.gameObject);
	}
	public void OnBuyItem()
	{
		Debug.Log("OnBuyItem");
		if (poptype == PopType.Pop_Buy)
		{
			if (MallProperty != null){
				// The total cost is price times quantity, for example 50 × 3 = 150. It is checked
				// against the player's money before any request is sent.
				long sumprice = MallProperty.GemStonePrice * count;
				if (GameContext.Instance.Player.getMoney() < sumprice)
				{
					CommonDialog dialog = CommonDialog.ShowCommonDialog(transform.parent , "金币不足，请先充值" , string.Empty);
					if (dialog != null)
					{
						dialog.setButton(CommonDialog.CommonButton.ButtonMiddle , this , null , "关闭");
					}
				}else
				{
					StartCoroutine(WWWHelper.BuyMallProperty(MallProperty.GoodsId , count , delegate(string error , string response){
						string message = "购买成功";
						// Success needs both no transport error and a true result from
						// ParseResult; otherwise the failure message is shown.
						if (error == null){
							bool result = HttpHelper.ParseResult(response);
							if (result == false)
							{
								message = "购买失败";
							}
						}else{
							message = "购买失败";
						}
						CommonDialog dialog = CommonDialog.ShowCommonDialog(transform.parent , message , string.Empty);
						if (dialog != null)
						{
							dialog.setButton(CommonDialog.CommonButton.ButtonMiddle , this , null , "关闭");
						}
					})
				);
				}
			}else{
				Debug.LogError("Item is null");
			}
		}
	}
	public void OnExchangeItem()
	{
		Debug.Log("OnExchangeItem");
		if (poptype == PopType.Pop_Show)
		{
			if (MyPropertyItem != null){
				// Only starts the exchange through HttpHelper; this method shows no result dialog.
				HttpHelper.ExchangeProperty(MyPropertyItem.PropertyId , count);
			}else{
				Debug.LogError("Item is null");
			}
		}
	}
	public void OnUseItem()
	{
		Debug.Log("OnUseItem");
		if (poptype == PopType.Pop_Show)
		{
			if (MyPropertyItem != null){
				// Consumes by property id only; the selected quantity is not sent.
				HttpHelper.ConsumeProperty(MyPropertyItem.PropertyId , null);
			}else{
				Debug.LogError("Item is null");
			}
		}
	}
	/// <summary>
	/// A value of 0 means no recipient has been set through setSendPlayerId, and OnSendItem then
	/// does nothing.
	/// </summary>
	private ulong SendPlayerId;
	public void setSendPlayerId(ulong playerid)
	{
		SendPlayerId = playerid;
	}
	public void OnSendItem()
	{
		Debug.Log("OnSendItem");
		if (poptype == PopType.Pop_Send)
		{
			// Only MyPropertyItem can be sent. A popup that holds only a stone sends nothing.
			if (MyPropertyItem != null){
				if (SendPlayerId != 0)
				{
					StartCoroutine(WWWHelper.SendProperty(MyPropertyItem.PropertyId , count , SendPlayerId , delegate(string error , string response){
						string message = "赠送好友道具失败";
						if (error == null && HttpHelper.ParseResult(response))
						{
							message = "赠送好友道具成功";
						}
						CommonDialog dialog = CommonDialog.ShowCommonDialog(transform.parent , message , string.Empty);
						if (dialog != null)
						{
							dialog.setButton(CommonDialog.CommonButton.ButtonMiddle , this , null , "Close");
						}
					})
				);
				}
			}else{
				Debug.LogError("Item is null");
			}
		}
	}
}
