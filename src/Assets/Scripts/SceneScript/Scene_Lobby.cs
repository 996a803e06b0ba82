/*
 * Runs the lobby screen of a poker client that offers Texas Hold'em and Omaha tables. Start resets
 * panel visibility and registers this scene with LobbyPresenter and PuppetMaster. It also fills
 * the nickname and money labels and starts HTTP coroutines for user info, the new-mail count,
 * contest status and preloaded portraits, mall goods, owned items and award images. Update drains
 * queued responses every frame, sends heartbeats every 30 seconds and contest checks every 5
 * seconds, and ticks the event dispatcher. Each exit to the table, table list or contest scene
 * first unregisters the dispatcher callbacks and clears LobbyPresenter.LobbyScene. Quick seating
 * walks the cached server list one entry per call through an index kept in GameContext.
 */
using UnityEngine;
using LanraVio;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using MTexasPokerUI;
using MTexasPokerFrame;

public class Scene_Lobby : MonoBehaviour
{   
	public Transform[] bottmGroupList;
	public GameObject newMailCountNode;
	public GameObject mailPanel;
	public GameObject topNode;
	/// <summary>
	/// Looked up under topNode in Start; UpdateUserInformation writes it, so that method must not
	/// run before Start.
	/// </summary>
	private UILabel nickNameLabel;
	private UILabel moneyLabel;
	public GameObject PortraitSelectPanel;
	public GameObject GameSelectePanel;
	public GameObject SevenLoginPanel;
	public Transform GridTranform;
	public GameObject bottomNode;	
	public GameObject UserinfoGameObject;
	public GameObject systemMessage;
	/// <summary>
	/// Keeps repeated Escape presses from stacking quit dialogs; only the cancel button clears it.
	/// </summary>
	private bool inChooseQuit = false;
	/// <summary>
	/// An instance field starting true, so the check in Start passes once for each Scene_Lobby
	/// instance.
	/// </summary>
	private bool isFirstLoad = true;
	/// <summary>
	/// While true, the next getContestListSuccess call only clears it and stays in the lobby.
	/// </summary>
	private bool isReturn2Contest = false;
	/// <summary>
	/// Holds the most recent level-load operation started by one of the scene-switch coroutines.
	/// </summary>
	private AsyncOperation async;
	/// <summary>
	/// Friend-row prefab, loaded once in Start and instantiated once per row by ShowFriendsList.
	/// </summary>
	private UnityEngine.Object prefabObj;
	public UILabel resetDateLabel;
	
	/// <summary>
	/// Seconds left until the next heartbeat; Update counts it down and reloads it with 30.
	/// </summary>
	private float heartbeatTimer = 30;
	/// <summary>
	/// Seconds left until the next periodic contest check; reloaded with 5.
	/// </summary>
	private float checkMyContestTime = 5;
	/// <summary>
	/// Local Y of the first friend row; each later row sits 66 units lower.
	/// </summary>
	private const long offset_Height = 114;
	/// <summary>
	/// Row counter used for positioning; ShowFriendsList resets it before each rebuild.
	/// </summary>
	private int curIndex = 0;

	void Start ()
	{
        SoundPresenter.Instance.Play("sound/music13");

		// If either child path is missing, FindChild returns null and the GetComponent call
		// throws, which ends Start at this point.
		nickNameLabel = topNode.transform.FindChild("TopNode/NickNameLabel").GetComponent<UILabel>();
		moneyLabel = topNode.transform.FindChild("TopNode/GoldMoneyLabel").GetComponent<UILabel>();
		
		newMailCountNode.SetActive(false);
		mailPanel.SetActive(false);
		PortraitSelectPanel.SetActive(false);
		GameSelectePanel.SetActive(true);
		bottomNode.SetActive(true);
		topNode.SetActive(true);
		SevenLoginPanel.SetActive(false);
		UserinfoGameObject.SetActive(false);
		
		// gotoTable, gotoArenaList and getContestListSuccess undo these two settings when leaving
		// the scene.
		LobbyPresenter.Instance.LobbyScene = this;
		PuppetMaster.Instance.ViewPlace = VIEW_PLACE.Lobby;
		
		// Only the alert callback is registered here; UnregistEventListener removes it together
		// with five other callbacks.
		EventDispatcher.Instance().RegistEventListener(HttpHelper.CallBack_AlertTip, AlertTipCallBack);
		// The user-dependent requests run only when a player exists. The contest button starts
		// gray and unclickable until UpdateContestButton(true) is called.
		if (GameContext.Instance.Player != null)
		{
			Debug.Log("lobby" + GameContext.Instance.Player.getUserId());
			UpdateUserInformation();
			RequestUserInformation();
			UpdatePlayerNewMail();
			UpdateContestButton(false);
		}
		
		if (isFirstLoad)
		{
			isFirstLoad = false;
			// The first contest check is sent with true; Update later repeats it every 5 seconds
			// with (false, true).
			LobbyPresenter.Instance.sendMyContestCommand(true);	
		}

		if (prefabObj == null)
		{
			prefabObj = Resources.Load("prefabs/friendItem", typeof(UnityEngine.Object));
		}

		// The flag is cleared before the recharge panel opens, so re-entering the lobby does not
		// reopen it.
		if (GameContext.Instance.ShowRechargeUI)
		{
			GameContext.Instance.ShowRechargeUI = false;
			OnPurchaseButtonClick();
		}

		systemMessage.SetActive(false);
	    preloadResource ();
		GuaGuaScript.RefreshAward ();
		
		// The panel and grid positions are reset here, and the grid is laid out again shortly
		// afterwards by updateGridPosition.
		GameSelectePanel.transform.localPosition = new Vector3(0, 0,0);
		GridTranform.transform.localPosition = new Vector3(0, 18,0);
		StartCoroutine (updateGridPosition ());
	}

	/// <summary>
	/// Waits 0.05 seconds of scaled time, then forces the UIGrid to lay out its children. The null
	/// checks let it end quietly if the grid is gone or has no UIGrid.
	/// </summary>
	IEnumerator updateGridPosition ()
	{
		yield return new WaitForSeconds(0.05f);
		
		if (GridTranform != null)
		{
			UIGrid gridTable = GridTranform.GetComponent<UIGrid>();
			if (gridTable != null )
			{
				gridTable.enabled = true;
				gridTable.repositionNow = true;
				gridTable.Reposition();
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// On Android, Escape opens one quit confirmation. The early return means that frame skips
		// response handling, both timers and the dispatcher tick.
		if (Application.platform == RuntimePlatform.Android && !inChooseQuit && Input.GetKeyDown(KeyCode.Escape))
		{
			inChooseQuit = true;

			CommonDialog dialog = CommonDialog.ShowCommonDialog(transform, "您确定要退出游戏么？", "退出");
			
			dialog.setButton(CommonDialog.CommonButton.ButtonLeft, "退出", () => Application.Quit());
			
			dialog.setButton(CommonDialog.CommonButton.ButtonRight, "取消", () => {
				inChooseQuit = false; 
				dialog.Close();
			});

			return;
		}

		ResponseDelegate.Instance.HandleResponse();
		
		// Example: at 60 fps each frame subtracts about 0.0167, so after roughly 1800 frames the
		// timer reaches zero and both presenters send a heartbeat.
		heartbeatTimer -= Time.deltaTime;
		if( heartbeatTimer <= 0 ) //heartbeat.Timeout
		{
			heartbeatTimer = 30;
			LobbyPresenter.Instance.sendHeartBeatCommand();
			TablePresenter.Instance.sendHeartBeatCommand();
		}
		
		checkMyContestTime -= Time.deltaTime;
		if (checkMyContestTime < 0)
		{
			checkMyContestTime = 5;
			LobbyPresenter.Instance.sendMyContestCommand(false, true);
		}
				
		EventDispatcher.Instance ().OnTick ();
	}
	
	/// <summary>
	/// May repeat an unregistration that a goto method already did before the scene changed.
	/// </summary>
	void OnDestroy()
	{
		UnregistEventListener();
		AnalyticsHelper.Instance.onExit();
	}
	
	void OnApplicationPause(bool paused)
	{
		GameContext.Instance.onPause(paused);
	}
	
	public void OnQuitButton()
	{
		CommonLoading.ShowCommonLoading(this.transform);
		StartCoroutine(SwitchSceneLogin());
	}
	
	/// <summary>
	/// Clears the lobby connection before loading the login scene. Listener removal is left to
	/// OnDestroy when the lobby objects are unloaded.
	/// </summary>
	private IEnumerator SwitchSceneLogin()
	{
		LobbyPresenter.Instance.LobbyConnection = null;
		async = Application.LoadLevelAsync(ScriptVariable.Scene_Login);
		yield return async;
	}
	
	public void OnClickHelp()
	{
		StartCoroutine(SwitchSceneGuide());
	}
	
	private IEnumerator SwitchSceneGuide()
	{
		async = Application.LoadLevelAsync(ScriptVariable.Scene_Guide);
		yield return async;
	}
	
	public void OnCloseSendPropertyPanelButton()
	{
	}
	
	/// <summary>
	/// Opens the property mall in send mode for the currently selected friend. That friend is read
	/// twice: once for PropertyDataCenter.UserId and once for the left window's target, and both
	/// are set before the panel is shown on the owned-items tab.
	/// </summary>
	public void OnShowSendPropertyPanelButton()
	{
		PropertyDataCenter.Instance.UserId = FriendsPresenter.Instance.getCurrentSelectedFriend().getUserId();
		PropertyDataCenter.Instance.panleState =PropertyDataCenter.PanelType.Panel_Send;

		GameObject uiRoot = GameObject.Find("UI Root");
		PropertyMallPanel prop =PropertyMallPanel.CreatePropertyMallPanel(uiRoot.transform);
		Debug.Log("base name" + transform.parent.gameObject.name);
		prop.baseRoot = uiRoot;
		UIUtils.CreateModalBack(prop.gameObject);
		prop.transform.localPosition = new Vector3(0, 0, 0);
		PropertyMallPanel propPanle = prop.transform.transform.GetComponent<PropertyMallPanel> ();
		propPanle.enabled = true;
		propPanle.propertyLeftWindow.setSendPlayerId(FriendsPresenter.Instance.getCurrentSelectedFriend().getUserId());
		propPanle.ClearUI ();
		propPanle.OnMyPropertiesButton ();
	}
	
	/// <summary>
	/// Shows the user-info panel over a modal backing and opens its own-information view.
	/// </summary>
	public void OnUserButtonClick()
	{
		Debug.Log("OnPropertyButtonClick"); 
		
		UserinfoGameObject.SetActive(true);
		UIUtils.CreateModalBack(this.gameObject);
		UserInfomationPanel  info = UserinfoGameObject.transform.GetComponent<UserInfomationPanel> ();
		info.enabled = true;
		info.OnMyInfomationButton ();
	}

	/// <summary>
	/// Static entry that finds the object named "Camera" and refreshes its Scene_Lobby. It throws
	/// if that object or component is absent.
	/// </summary>
	public static void RefreshNewMail()
	{
		GameObject go = GameObject.Find("Camera");
		Scene_Lobby scene = go.transform.GetComponent<Scene_Lobby>();
		scene.UpdatePlayerNewMail();
	}
	
	/// <summary>
	/// On success the parsed count goes to UpdateTotalNewMails, which shows or hides the badge. On
	/// error only a log line is written and the badge keeps its state.
	/// </summary>
	public void UpdatePlayerNewMail()
	{
		StartCoroutine(WWWHelper.GetTotalNewMails(
			delegate(string error, string response) {
			if (error != null)
			{
				Debug.Log("GetTotalNewMails error");
			}
			else
			{
				Debug.Log("GetTotalNewMails suc");					
				int count = HttpHelper.ParseTotalNewMails(response);
				UpdateTotalNewMails(count);
			}
		})
		);
	}	
	
	public void OnTigerMachineButtonClick()
	{
		Scene_Switch.SwtichToScene(ScriptVariable.Scene_SlotMachine);
	}
	
	/// <summary>
	/// Opens the property mall in show mode with UserId 0, starting on the ticket tab.
	/// </summary>
	public void OnPropertyButtonClick()
	{
		PropertyDataCenter.Instance.UserId=0;
		PropertyDataCenter.Instance.panleState =PropertyDataCenter.PanelType.Panel_Show;
		
		GameObject uiRoot = GameObject.Find("UI Root");
		PropertyMallPanel propPanel =PropertyMallPanel.CreatePropertyMallPanel(uiRoot.transform);
		Debug.Log("base name" + transform.parent.gameObject.name);
		
		propPanel.baseRoot = uiRoot;
		UIUtils.CreateModalBack(propPanel.gameObject);
		propPanel.transform.localPosition = new Vector3(0, 0, 0);
		PropertyMallPanel propPanle = propPanel.transform.transform.GetComponent<PropertyMallPanel> ();
		propPanle.enabled = true;
		propPanle.ClearUI ();
		propPanle.OnTicketPropertyButton ();
	}

	/// <summary>
	/// Creating the recharge panel can return null, in which case nothing more happens.
	/// </summary>
	public void OnPurchaseButtonClick()
	{
		RechargeMallPanel rechargeMallPanel = RechargeMallPanel.CreateRechargeMallPanel(transform.parent);
		if (rechargeMallPanel != null) 
		{
			rechargeMallPanel.OnGoldPanel ();
		}
	}

	/// <summary>
	/// Shows the event's value as text in a dialog with a single close button.
	/// </summary>
	public void AlertTipCallBack(EventBase eb)
	{	
		CommonDialog common = CommonDialog.ShowCommonDialog(transform, eb.eventValue.ToString());
		if (common != null)
		{
			common.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
		}
	}
	
	public void AlertTipDialog(string title, string msg)
	{		
		CommonDialog common = CommonDialog.ShowCommonDialog(transform, msg, title);
		if (common != null)
		{
			common.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
		}
	}
	
	public void OnGameMoneyButtonClick()
	{
		CommonDialog common = CommonDialog.ShowCommonDialog(transform, "功能正在开发.....", "Todo");
		if (common != null)
		{
			common.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
		}
	}
	
	public void OnSettingButtonClick()
	{
		SettingPanel setting = SettingPanel.CreateSettingPanel(transform);
		setting.transform.localPosition = new Vector3(0, 0,0);
		setting.gameObject.layer = transform.gameObject.layer;
		setting.updateUI();
	}
	
	public void OnClosePropertyPanel()
	{
	}
	
	public void OnClosePurchasePanel()
	{
		Debug.Log("OnClosePurchasePanel");
	}
	
	public void OnMailButtonClick()
	{	
		mailPanel.SetActive(true);
		mailPanel.transform.localPosition = new Vector3(0, 0,0);
		MailBoxPanel mail = mailPanel.transform.GetComponent<MailBoxPanel> ();
		mail.enabled = true;
		mail.UpdateMailBox();
	}
	
	[HideInInspector]
	public void addMessage(string msg, int type)
	{
		if (systemMessage != null)
		{
			systemMessage.SetActive (true);
			SystemMessage message = systemMessage.GetComponent<SystemMessage>();
			message.enabled = true;
			message.addMessage(msg, type);
		}
	}

	/// <summary>
	/// Resets tryServerIndex to 0 for the chosen type. If no server list is cached yet, it only
	/// requests one and returns without trying a server; tryFastFind is public and rereads the list
	/// when called.
	/// </summary>
	public void fastFind(GameType type)
	{
		GameContext.Instance.currentServerType = type;
		GameContext.Instance.tryServerIndex = 0;
		List<GameServer> list = GameContext.Instance.getServerList(type);
		if (list == null)
		{
			LobbyPresenter.Instance.sendGetServerList(type);
			return;
		}
		tryFastFind();
	}

	/// <summary>
	/// Each call uses one server and advances the shared index. Example: with 3 servers, calls use
	/// indexes 0, 1 and 2, and the fourth call shows the failure dialog. An empty or missing list
	/// returns silently. A type other than TexasHD or Omaha returns after the index has already
	/// been advanced, without connecting.
	/// </summary>
	public void tryFastFind()
	{
		List<GameServer> list = GameContext.Instance.getServerList(GameContext.Instance.currentServerType);
		if (list == null || list.Count == 0)
			return;

		if (GameContext.Instance.tryServerIndex >= list.Count)
		{
			CommonDialog common = CommonDialog.ShowCommonDialog(transform, "快速入座失败！", "提示");
			common.setButton(CommonDialog.CommonButton.ButtonMiddle, "确定", null);
			return;
		}

		GameServer server = list[GameContext.Instance.tryServerIndex];
		GameContext.Instance.tryServerIndex++;

		GameCategory category;
		if (GameContext.Instance.currentServerType == GameType.GameType_TexasHD) 
			category = GameCategory.TexasHD;
		else if (GameContext.Instance.currentServerType == GameType.GameType_Omaha) 
			category = GameCategory.Omaha;
		else 
			return;

		// The port is narrowed to short, so a value above 32767 wraps; for example 40000 becomes
		// -25536.
		TablePresenter.Instance.Connect(server.Host, (short)server.Port);
		TablePresenter.Instance.sendFastFindCommand(FastFindType.Table, category);
	}

	public void OnQuickStartButtonClick()
	{
		fastFind(GameType.GameType_TexasHD);
		CommonLoading.ShowCommonLoading(this.gameObject.transform, 5);
	}
	
	/// <summary>
	/// Records the table-list type before leaving for the table-list scene.
	/// </summary>
	public void OnGameTableListButtonClick()
	{
		LobbyPresenter.Instance.CurTableListType = GameType.GameType_TexasHD;
		gotoArenaList();
	}
	
	public void OnGameTableListOmahaButtonClick()
	{
		LobbyPresenter.Instance.CurTableListType = GameType.GameType_Omaha;
		gotoArenaList();
	}
	
	/// <summary>
	/// Goes straight to the contest-list scene through getContestListSuccess, without sending a
	/// request first.
	/// </summary>
	public void OnContestButtonClick()
	{
		getContestListSuccess(true);
	}
	
	public void OnInviteFriendsButtonClick()
	{
	}
	
	public void OnHidePortraitSelect()
	{	
		showPortraitSelect(false);
	}
	
	public void OnShowPortraitSelect()
	{
		showPortraitSelect(true);
		PortraitSelectPanel.GetComponent<PortaitPanelSelect>().updatePortraitPanel();
	}
	
	public void OnActivityButton()
	{
		ActivityPanel activity = ActivityPanel.CreateActivityPanel(GameObject.Find("UI Root/Camera").transform);
		activity.RequestEvents ();
	}
	
	/// <summary>
	/// The portrait panel and the user-info, bottom-button, bottom-node and game-select elements
	/// are toggled as opposites. A modal backing is created when user info becomes visible and
	/// released when it is hidden; topNode always stays active.
	/// </summary>
	private void showPortraitSelect(bool bShow)
	{
		PortraitSelectPanel.SetActive(bShow);
		topNode.SetActive(true);
		topNode.transform.Find("BottomButtons").gameObject.SetActive(!bShow);
		UserinfoGameObject.SetActive(!bShow);

		if (UserinfoGameObject.activeSelf)
		{
			//show user information
			UserInfomationPanel userInfo = UserinfoGameObject.transform.GetComponent<UserInfomationPanel>();
			if(userInfo)
			{
				MyInfomationPanel myInfo = userInfo.MyInfomationPanel.GetComponent<MyInfomationPanel>();
				if(myInfo)
				{
					myInfo.updateMyInformationBase();
				}
			}

			UIUtils.CreateModalBack(this.gameObject);
		}
		else
			UIUtils.ReleaseModalBack(this.gameObject);


		bottomNode.SetActive(!bShow);
		GameSelectePanel.SetActive(!bShow);
	}
	
	public void TestLogin()
	{
		LobbyPresenter.Instance.UserLogin(
			"demo_user",
			"PASSWORD_PLACEHOLDER");
	}
	
	public void TestInTableListScene()
	{	
		Debug.Log("TestInTableListScene");
		
		GetTableListCommand cmd = new GetTableListCommand();
		cmd.setGameType((int)GameType.GameType_TexasHD);
		cmd.setPlayerId(682213);
		LobbyPresenter.Instance.LobbyConnection.Send(cmd.Data());
		
		Application.LoadLevel("scene_tablelist");
	}
	
	public void onReturn2ContestClicked()
	{
		LobbyPresenter.Instance.returnContestGame();
	}
	
	/// <summary>
	/// Graying the sprite and disabling the BoxCollider together make the return-to-contest button
	/// look inactive and stop it receiving clicks.
	/// </summary>
	public void UpdateContestButton(bool bShow)
	{
		GameObject backObj = topNode.transform.FindChild
			("BottomButtons/hui_shou").gameObject;
		
		if (bShow)
		{
			backObj.transform.FindChild("hui_shou").GetComponent<UISprite>().color = Color.white;
			backObj.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			backObj.transform.FindChild("hui_shou").GetComponent<UISprite>().color = Color.gray;
			backObj.GetComponent<BoxCollider>().enabled = false;
		}
	}
	
	private void updateUserPortrait(string e, string texturePath)
	{
	}
	
	/// <summary>
	/// Unboxes the event value as int, which throws if it holds another type. Unlike
	/// UpdateTotalNewMails, it only ever turns the badge on.
	/// </summary>
	private void GetTotalNewMailsCallBack(EventBase eb)
	{
		Debug.Log("ui GetTotalNewMailsCallBack");
		int count = (int)eb.eventValue;
		if (count > 0 && newMailCountNode != null)
		{
			newMailCountNode.SetActive(true);	
			newMailCountNode.transform.FindChild("Label").GetComponent<UILabel>().text = count.ToString();
		}
	}
	
	private void UpdateTotalNewMails(int count)
	{
		if (count > 0)
		{
			if (newMailCountNode != null)
			{
				newMailCountNode.SetActive(true);
				newMailCountNode.transform.FindChild("Label").GetComponent<UILabel>().text = count.ToString();
			}
		}
		else
		{
			if (newMailCountNode != null)
				newMailCountNode.SetActive (false);
		}
	}
	
	public void RefreshUserInformation()
	{
		RequestUserInformation ();
	}

	/// <summary>
	/// Parses the response and then redraws the labels from GameContext.Instance.Player. On error
	/// it only logs a warning, so the labels keep their old values.
	/// </summary>
	public void RequestUserInformation()
	{
		StartCoroutine(WWWHelper.GetUserInfo(GameContext.Instance.Player.getUserId(),
			delegate(string error, string response) {
			if (error != null)
			{
				Debug.LogWarning("GetUserInfo error: " + error);
			}
			else
			{
				HttpHelper.ParseUserInfo(response);
				UpdateUserInformation();
			}
		})
		);
	}

	private void GetMailListCallBack(EventBase eb)
	{
	}
	
	/// <summary>
	/// The nickname passes through Util.disposeUserNick and the money through Util.numberToString
	/// before display. With no player, it logs an error and leaves the labels unchanged.
	/// </summary>
	private void UpdateUserInformation()
	{
		Player player = GameContext.Instance.Player;
		if(player == null)
		{
			Debug.LogError("player is null ");
			return;
		}
		
		string playNick = player.getNick();
		playNick = Util.disposeUserNick(playNick);
		nickNameLabel.text = playNick;
		moneyLabel.text = Util.numberToString(player.getMoney());
	}
	
	private void GetUserInfoCallBack(EventBase eb)
	{
		UpdateUserInformation();
	}
	
	/// <summary>
	/// Unregisters the callbacks and detaches from LobbyPresenter before switching, so this scene
	/// is no longer referenced once it unloads.
	/// </summary>
	public void gotoTable()
	{	
		UnregistEventListener();
		LobbyPresenter.Instance.LobbyScene = null;
		PuppetMaster.Instance.ViewPlace = VIEW_PLACE.Table;
		PuppetMaster.Instance.LoginDone = true;
		Scene_Switch.SwtichToScene(ScriptVariable.Scene_Table);
	}
	
	public void gotoArenaList()
	{
		UnregistEventListener();
		LobbyPresenter.Instance.LobbyScene = null;
		PuppetMaster.Instance.ViewPlace = VIEW_PLACE.TableList;
		PuppetMaster.Instance.LoginDone = true;
		Scene_Switch.SwtichToScene(ScriptVariable.Scene_TableList);
	}
	
	/// <summary>
	/// Loads the table scene directly. Unlike gotoTable, it leaves LobbyScene, ViewPlace and
	/// LoginDone unchanged.
	/// </summary>
	public IEnumerator SwitchSceneTable()
	{
		UnregistEventListener();
		async = Application.LoadLevelAsync(ScriptVariable.Scene_Table);
		yield return async;
	}
	
	/// <summary>
	/// The bsuc argument is not read; only isReturn2Contest decides whether to stay.
	/// </summary>
	public void getContestListSuccess(bool bsuc)
	{
		if (isReturn2Contest)
		{
			isReturn2Contest = false;
			return;
		}
		
		LobbyPresenter.Instance.LobbyScene = null;
		PuppetMaster.Instance.ViewPlace = VIEW_PLACE.ContestList;
		PuppetMaster.Instance.LoginDone = true;
		UnregistEventListener();
		Scene_Switch.SwtichToScene(ScriptVariable.Scene_ContestList);
	}
	
	/// <summary>
	/// Removes all six dispatcher callbacks. It is called before each scene change and again from
	/// OnDestroy, so it can run twice for one instance.
	/// </summary>
	private void UnregistEventListener()
	{
		EventDispatcher.Instance().UnregistEventListener(HttpHelper.CallBack_GetTotalNewMails, GetTotalNewMailsCallBack);
		EventDispatcher.Instance().UnregistEventListener(HttpHelper.CallBack_GetMailList, GetMailListCallBack);
		EventDispatcher.Instance().UnregistEventListener(HttpHelper.CallBack_AlertTip, AlertTipCallBack);
		EventDispatcher.Instance().UnregistEventListener(HttpHelper.CallBack_BuyPropertyMallItem, BuyMallPropertyCallBack);
		EventDispatcher.Instance().UnregistEventListener(HttpHelper.CallBack_UseMyPropertyItem,   UseMyPropertyItemCallBack);
		EventDispatcher.Instance().UnregistEventListener(HttpHelper.CallBack_SendPropertyItem,    SendPropertyItemCallBack);
	}
	
	/// <summary>
	/// This and the next two callbacks each show the event's value in a dialog with a close button.
	/// </summary>
	private void BuyMallPropertyCallBack(EventBase eb)
	{
		Debug.Log("BuyMallPropertyCallBack");
		CommonDialog common = CommonDialog.ShowCommonDialog(transform, eb.eventValue.ToString());
		if (common != null)
		{
			common.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
		}
	}
	
	
	private void UseMyPropertyItemCallBack(EventBase eb)
	{
		Debug.Log("UseMyPropertyItemCallBack");
		CommonDialog common = CommonDialog.ShowCommonDialog(transform, eb.eventValue.ToString());
		if (common != null)
		{
			common.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
		}
	}
	
	private void SendPropertyItemCallBack(EventBase eb)
	{
		Debug.Log("SendPropertyItemCallBack");
		CommonDialog common = CommonDialog.ShowCommonDialog(transform, eb.eventValue.ToString());
		if (common != null)
		{
			common.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
		}
	}
	
	public void TestButton()
	{
	}
	
	/// <summary>
	/// Fetches the purchasable product ids and stores them in IAPPresenter. Errors are ignored
	/// silently.
	/// </summary>
	public void TestIAP()
	{
		// IAP: Get the products available for purchase
		StartCoroutine(WWWHelper.GetIAPProducts(
			delegate(string error, string response) {
			if (error == null)
			{
				Debug.Log(response);
				IAPPresenter.Instance.ProductIds = HttpHelper.ParseIAPProducts(response);
			}
		})
		);
	}

	public void TestIAPButton()
	{
		iAPToiOS.PressButton();
	}

	public void TestCallFromiOS()
	{
		Debug.Log ("Call TestCallFromiOS . Scene_lobby");
	}

	public void OnClickButtonGoback()
	{
		UserInfomationPanel  info = UserinfoGameObject.transform.GetComponent<UserInfomationPanel> ();
		info.enabled=true;
		info.OnBackButton ();
		topNode.SetActive (true);
	}

	/// <summary>
	/// Clears the grid, updates the reset countdown, then fetches the ranking. Each entry of the
	/// "items" array becomes an itemContent, and the list is sorted by ascending rank before the
	/// rows are built.
	/// </summary>
	public void OnClickButtonShowFriendsList()
	{
		GameObject scrollView = GameObject.Find("FriendsGrid");
		if(scrollView == null)
		{
			Debug.Log("Scene_FriendsList scrollView == null");
			return;
		}
		
		UIUtils.removeAllChild(scrollView);

		setResetDate ();

		StartCoroutine(WWWHelper.GetFriendRank (
			delegate(JsonData root) {
			JsonData items = root["items"];
			ArrayList list = new ArrayList();
			for(int i=0;i<items.Count;i++)
			{	
				itemContent content = new itemContent();
				JsonData item = items[i];
				content.nick = JsonUtil.getStringValue(item, "usernick");  
				content.userID = JsonUtil.getULongValue(item, "userid");
				content.amount = JsonUtil.getIntValue(item, "amount");
				content.rank = JsonUtil.getIntValue(item, "rank");
				list.Add(content);
			}
			
			list.Sort(new SortByRank());
			//生成表格
			ShowFriendsList(list);
		})
		);
	}

	/// <summary>
	/// Example: on a Wednesday (DayOfWeek 3) at 14:20, day = (7 - 3) % 7 = 4, hour = 23 - 14 = 9
	/// and min = 60 - 20 = 40. On a Sunday, day is 0.
	/// </summary>
	private void setResetDate()
	{
		DateTime now = DateTime .Now;
		int day = (7 - (int)now.DayOfWeek) % 7;
		int hour = 23 - now.Hour;
		int min = 60 - now.Minute;
		resetDateLabel.text = "重置排名时间: " + day.ToString ()+ "天" + hour.ToString () + "时" + min.ToString () + "分";
	}
	
	private class itemContent
	{	
		public int rank;
		public ulong userID;
		public string nick;
		public long amount;
	}
	
	/// <summary>
	/// Orders rows by ascending rank and returns 0 for equal ranks. ArrayList.Sort is not stable,
	/// so rows with the same rank may come out in any order.
	/// </summary>
	private class SortByRank : IComparer
	{
		public int Compare(object x, object y)	
		{
			itemContent content1 = x as itemContent;
			itemContent content2 = y as itemContent;			
			if(content1.rank > content2.rank)
				return 1;
			else if(content1.rank < content2.rank)
				return -1;
			else
				return 0;		
		}
	}

	/// <summary>
	/// Example: rows 0, 1 and 2 get local Y values of 114, 48 and -18. Each row is parented to the
	/// grid and given unit scale before its content is set.
	/// </summary>
	public void ShowFriendsList(ArrayList list)
	{
		GameObject scrollView = GameObject.Find("FriendsGrid");
		if(scrollView == null)
		{
			Debug.Log("Scene_FriendsList scrollView == null");
			return;
		}
		curIndex = 0;
		//创建表格
		foreach(itemContent content in list)
		{
			GameObject itemObj = (GameObject)UnityEngine.Object.Instantiate(prefabObj, scrollView.transform.position, scrollView.transform.rotation);
			FriendItemCtrller friendItem = itemObj.GetComponentInChildren<FriendItemCtrller>();
			itemObj.transform.parent = scrollView.transform;
			itemObj.transform.localPosition = new Vector3(0f, offset_Height - 66 * curIndex++, 0f);
			itemObj.transform.localScale = new Vector3(1f, 1f, 1f);
			friendItem.SetUIContent(content.rank,content.userID ,content.nick, content.amount);
		}
	}

	/// <summary>
	/// Shows the seven-day login panel and marks the given day on it.
	/// </summary>
	public void SevenLoginShow(int dayindex)
	{
		SevenLoginPanel.SetActive(true);
		SevenLoginPanel.GetComponent<SevenLoginPanelScript>().UpdateSevenLoginAt(dayindex);
	}
	
	/// <summary>
	/// After hiding the panel it re-requests user info, so the nickname and money labels are
	/// redrawn.
	/// </summary>
	public void SevenLoginHide()
	{
		SevenLoginPanel.SetActive(false);
		RequestUserInformation();
	}

	/// <summary>
	/// Shows the message in a dialog with a close button, then refreshes user info.
	/// </summary>
	public void FirstLoginAward(string msg)
	{
		CommonDialog common = CommonDialog.ShowCommonDialog(transform, "首次登录奖励 "+msg);
		if (common != null)
		{
			common.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
		}
		RequestUserInformation();
	}
	//preload seve file for smooth UI display
	private void preloadResource()
	{
		PortraitPresenter.Instance.EnsureAllPortraitLoaded(delegate() {
			PortraitPresenter.Instance.RequstUserPortrait (GameContext.Instance.Player.getID (), false, delegate(int avatarID) {
				if (PortraitSelectPanel && PortraitSelectPanel.GetComponent<PortaitPanelSelect> ()) {
					PortraitSelectPanel.GetComponent<PortaitPanelSelect> ().EnsurePortraitGridFill ();
				}
			});
		});
		preloadProperty ();
		RequstAllAward ();
	}

	/// <summary>
	/// Each image URL in the parsed mall goods, stones and owned properties gets its own download
	/// coroutine on this MonoBehaviour. A failed request skips its downloads entirely.
	/// </summary>
	private void preloadProperty()
	{
		StartCoroutine (WWWHelper.GetMallGoods (0,0 , 100,
		                                       delegate(string error, string response) {
			if (error == null)
			{
				PropertyPresenter.Instance.MallPropertyArray = HttpHelper.ParseMallGoods(response);
				// Hack: Download images to local cache
				foreach(MallProperty prop in PropertyPresenter.Instance.MallPropertyArray.Properties)
				{
					StartCoroutine(WWWHelper.DownloadAndSaveFile(prop.ImageUrl));
				}
			}
			
		}));
		
		StartCoroutine (WWWHelper.GetMyProperties (0,0 , 100,
		                                          delegate(string error, string response) {
			if (error == null)
			{
				PropertyPresenter.Instance.MyPropertyArray = HttpHelper.ParseMyProperties(response);
				// Hack: Download images to local cache
				foreach(StoneProperty prop in PropertyPresenter.Instance.MyPropertyArray.Stones)
				{
					StartCoroutine(WWWHelper.DownloadAndSaveFile(prop.ImageUrl));
				}
				foreach(MyProperty prop in PropertyPresenter.Instance.MyPropertyArray.Properties)
				{
					StartCoroutine(WWWHelper.DownloadAndSaveFile(prop.ImageUrl));
				}
			}
			
		}));
	}

	/// <summary>
	/// After parsing, it reads GGLPresenter.Instance.AwardsList and starts one download per award
	/// URL. Errors are ignored.
	/// </summary>
	public void RequstAllAward()
	{
		  StartCoroutine(WWWHelper.getGGK_Award(
			delegate(string error, string result) {
			if (error == null)
			{
				WWWHelper.ParseGetGGK_Award(result);
				foreach(AwardItem award in GGLPresenter.Instance.AwardsList)
				{
					StartCoroutine(WWWHelper.DownloadAndSaveFile(award.url));
				}
			}
		})
		);
	}

	#region iAP
	/// <summary>
	/// Does the same as the callback in TestIAP: on success it logs the response and stores the
	/// parsed product ids.
	/// </summary>
	private static void OnIAPProductsResponse(string error, string response)
	{
		if (error == null)
		{
			Debug.Log(response);
			IAPPresenter.Instance.ProductIds = HttpHelper.ParseIAPProducts(response);
		}
	}
	#endregion
}
