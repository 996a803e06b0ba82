/*
 * Lobby-side client presenter that owns the lobby connection, sends lobby commands and receives
 * server responses through the ResponseDelegate it joins on first access to Instance.
 * HandleResponse switches on the command ID, casts the response to its matching type, has the
 * response store its data, then updates whichever registered scene matches the current
 * PuppetMaster view place. Request methods send only while a connection exists, and the list and
 * contest requests also wait for GameContext to hold a Player, which is set by a successful login
 * reply. Contest entry hands off to ContestPresenter by giving it a new connection.
 */
namespace MTexasPokerUI
{
	using System;
	using System.Net.Sockets;
	using System.Collections;

	public class LobbyPresenter : MTexasPokerFrame.ResponseHandler
	{   
		#region singleton
		
		/// <summary>
		/// Double-checked locking: volatile makes the instance written inside the lock visible to
		/// threads that check it outside the lock.
		/// </summary>
		private static volatile LobbyPresenter instance;
		private static object syncRoot = new Object ();

		public static LobbyPresenter Instance {
			get {
				if (instance == null) {
					lock(syncRoot) {
						if (instance == null) {
							instance = new LobbyPresenter ();
							// Registering inside the lock adds the singleton to the
							// ResponseDelegate once, on the first Instance access.
							MTexasPokerFrame.ResponseDelegate.Instance.RegisterHandler (instance);
						}
					}
				}
				return instance;
			}
		}

		public LobbyPresenter ()
		{ 
		}

		~LobbyPresenter ()
		{
			// Unregisters from the ResponseDelegate and clears the static field, so a later
			// Instance access would create and register a new object.
			MTexasPokerFrame.ResponseDelegate.Instance.RemoveHandler (instance);
			instance = null;
		}

		#endregion

		private MTexasPokerFrame.Connection lobbyConnection;

		private MTexasPokerFrame.GameType curTableListType;


		public MTexasPokerFrame.Connection LobbyConnection {
			get { 
				return this.lobbyConnection; 
			}
			// Setting a new connection disconnects the previous one first, so this property keeps
			// at most one lobby connection open.
			set {
				if(lobbyConnection!=null){
					lobbyConnection.Disconnect();
				}
				this.lobbyConnection = value; 
			}
		}
		
		/// <summary>
		/// Every call builds a fresh connection, and assigning it through LobbyConnection
		/// disconnects any earlier one; returns the result of Connection.Connect.
		/// </summary>
		public bool Connect ()
		{
			this.LobbyConnection = new MTexasPokerFrame.Connection ("lobby01.example", 8001);
			return this.LobbyConnection.Connect();
		}


		/// <summary>
		/// Sends a bare CR LF as a keep-alive; with no connection nothing is sent.
		/// </summary>
		public void sendHeartBeatCommand ()
		{
			if (LobbyConnection != null) {
				LobbyConnection.Send ("\r\n");
			} 
		}

		public void sendReconnectToLobbyCommand(){
			MTexasPokerFrame.ReconnectToLobbyCommand cmd = new MTexasPokerFrame.ReconnectToLobbyCommand();
			if (LobbyConnection != null) {
				LobbyConnection.Send(cmd.Data());
			} 
		}

		public void UserLogin(string name, string pwd)
		{
			// Connects only when no connection exists yet; Connect always assigns a connection, so
			// the Send below runs whatever Connect returned.
			if (this.lobbyConnection == null)
			{
			   this.Connect();
			}

			MTexasPokerFrame.LoginCommand loginCmd = new MTexasPokerFrame.LoginCommand(name, pwd);
			if(this.lobbyConnection != null)
			{
				this.lobbyConnection.Send(loginCmd.Data());
			}
		}

		public void sendFastFindCommand (MTexasPokerFrame.FastFindType type,MTexasPokerFrame.GameCategory category)
		{
			MTexasPokerFrame.FastFindTableCommand fastFindCmd = new MTexasPokerFrame.FastFindTableCommand (type,category);
			if (LobbyConnection != null) {
				LobbyConnection.Send (fastFindCmd.Data());
			}
		}

		public MTexasPokerFrame.GameType CurTableListType {
			get { 
				return this.curTableListType; 
			}
			set { 
				this.curTableListType = value; 
			}
		}

		public void sendGetArenaList (MTexasPokerFrame.GameType type)
		{
			MTexasPokerFrame.Player p = MTexasPokerFrame.GameContext.Instance.Player;
			// Needs both a connection and a Player; GameContext.Player is set only when a login
			// reply succeeds, so before that this request is silently dropped.
			if (lobbyConnection != null && p != null) {


				MTexasPokerFrame.GetArenaListCommand cmd = new MTexasPokerFrame.GetArenaListCommand (type);
				LobbyConnection.Send (cmd.Data());
			}
		}


		public void sendGetServerList (MTexasPokerFrame.GameType type)
		{
			MTexasPokerFrame.Player p = MTexasPokerFrame.GameContext.Instance.Player;
			if (lobbyConnection != null && p != null) {
				MTexasPokerFrame.GetServerListCommand cmd = new MTexasPokerFrame.GetServerListCommand (type);
				LobbyConnection.Send (cmd.Data ());
			}
		}

		public void sendGetSlotServerList ()
		{
			MTexasPokerFrame.Player p = MTexasPokerFrame.GameContext.Instance.Player;
			if (lobbyConnection != null && p != null) {
				MTexasPokerFrame.GetSlotServerListCommand cmd = new MTexasPokerFrame.GetSlotServerListCommand ();
				LobbyConnection.Send (cmd.Data ());
			}
		}

		public void sendGameTableList (MTexasPokerFrame.GameType t)
		{
			MTexasPokerFrame.Player p = MTexasPokerFrame.GameContext.Instance.Player;

			if (lobbyConnection != null && p!=null) 
			{
				MTexasPokerFrame.GetTableListCommand cmd = new MTexasPokerFrame.GetTableListCommand ();
				// Stored before sending, so CurTableListType holds the most recent requested type
				// while its reply is still pending.
				this.curTableListType = t;
				cmd.setGameType ((int)t);
				cmd.setPlayerId (p.getID ());
				LobbyConnection.Send (cmd.Data ());	

			} else {

			}  
	
		}

		public void sendContestList(){
			MTexasPokerFrame.Player p = MTexasPokerFrame.GameContext.Instance.Player;
			// Sends two requests, one per game type; case 22 of HandleResponse refreshes the
			// contest scene only once GameContext reports both the Texas and Omaha data retrieved.
			if (lobbyConnection != null && p != null) {
				MTexasPokerFrame.GetContestCommand cmd = new MTexasPokerFrame.GetContestCommand();
				MTexasPokerFrame.GetContestCommand cmd4Omaha = new MTexasPokerFrame.GetContestCommand();
				cmd.setGameType(MTexasPokerFrame.GameType.GameType_TexasHD);
				cmd4Omaha.setGameType(MTexasPokerFrame.GameType.GameType_Omaha);
				LobbyConnection.Send (cmd.Data ());
				LobbyConnection.Send (cmd4Omaha.Data ());
			}else{
				
			}
		}
		
		public void sendMyContestCommand(Boolean isReturn){
			MTexasPokerFrame.GetMyContestCommand cmd  = new MTexasPokerFrame.GetMyContestCommand(isReturn);
			if (LobbyConnection != null) {
				LobbyConnection.Send (cmd.Data ());
			}
		}

		/// <summary>
		/// Same request as the one-argument overload, but passes isConnected through to
		/// Connection.Send.
		/// </summary>
		public void sendMyContestCommand(Boolean isReturn, Boolean isConnected){
			MTexasPokerFrame.GetMyContestCommand cmd  = new MTexasPokerFrame.GetMyContestCommand(isReturn);
			if (LobbyConnection != null) {
				LobbyConnection.Send (cmd.Data (), isConnected);
			}
		}

		private Scene_Loading loadingScene;
		private Scene_Login loginScene;
		private Scene_Lobby lobbyScene;
		private Scene_ArenaList tableListScene;
		private Scene_ContestList contestScene;

		public Scene_Loading LoadingScene {
			get {
				return loadingScene;
			}
			set {
				loadingScene = value;
			}
		}

		public Scene_Login LoginScene {
			get {
				return loginScene;
			}
			set {
				loginScene = value;
			}
		}

		public Scene_Lobby LobbyScene {
			get {
				return lobbyScene;
			}
			set {
				lobbyScene = value;
			}
		}

		public Scene_ArenaList TableListScene {
			get {
				return tableListScene;
			}
			set {
				tableListScene = value;
			}
		}
		
		public Scene_ContestList ContestScene {
			get {
				return contestScene;
			}
			set {
				contestScene = value;
			}
		}

        public Slot_Machine SlotScene { get; set; }
        public Black_Red_Message BackRed { get; set; }

		public override void HandleResponse (MTexasPokerFrame.BaseResponse response)
		{
			// Read once per response; most cases use it to pick which scene to update, so a reply
			// that arrives after the view has changed updates no scene.
			VIEW_PLACE curPlace = PuppetMaster.Instance.ViewPlace;
			switch (response.GetCommandID()) {
						case 1:
								if (response.IsCommandSuccess ()) {
										UnityEngine.Debug.Log ("login success");
										// On success the login reply becomes the GameContext
										// Player, which unlocks the send methods that check for a
										// player, and is passed to analytics before the Loading or
										// Login scene is told.
										MTexasPokerFrame.LoginResponse lr = (MTexasPokerFrame.LoginResponse)response;
										MTexasPokerFrame.Player p = new MTexasPokerFrame.Player (lr);
										MTexasPokerFrame.GameContext.Instance.Player = p;
										
										MTexasPokerFrame.AnalyticsHelper.Instance.setAccount(p);

										if (curPlace == VIEW_PLACE.Loading) {
												this.LoadingScene.LoginSuccess ();
										} else if (curPlace == VIEW_PLACE.Login) {
												this.LoginScene.LoginSuccess ();
										}
								} else {
										UnityEngine.Debug.Log ("login fail");
										if (curPlace == VIEW_PLACE.Loading) {
												this.LoadingScene.LoginFail ();
										} else if (curPlace == VIEW_PLACE.Login) {
												this.LoginScene.LoginFail ();
										}
								}
								break;
						case 2:
								MTexasPokerFrame.GetTableListResponse gtlr = (MTexasPokerFrame.GetTableListResponse)response;
								if (gtlr.IsCommandSuccess ()) {
										// getTable is called for its effect on the response; its
										// return value is not used here.
										gtlr.getTable ();
                                        // if slot machine
                                        if (gtlr.gameType == 20 && curPlace == VIEW_PLACE.Slot && SlotScene != null)
                                        {
                                            // join table 
                                            SlotScene.joinSlotTable();
                                        }
								} else {
									// On failure the slot scene still joins whenever one is
									// registered, regardless of the view place.
									if(SlotScene!=null)
										SlotScene.joinSlotTable ();
								}
								break;
			case 47:
				break;
			case 22:
				
				MTexasPokerFrame.GetContestResponse gcr = (MTexasPokerFrame.GetContestResponse)response;

				if (gcr.IsCommandSuccess()) {
					gcr.getContestList();
					// Needs both retrieval flags, so a reply that arrives while either flag is
					// still unset updates the stored list without redrawing it.
					if(MTexasPokerFrame.GameContext.Instance.OmahaContestDataRetrieved &&  MTexasPokerFrame.GameContext.Instance.TexasContestDataRetrieved &&
					   curPlace == VIEW_PLACE.ContestList && this.contestScene != null) {
						this.contestScene.RefreshContestList (true); 
					}
				} else {
					if(curPlace == VIEW_PLACE.ContestList && this.contestScene != null) {
					}
				}
				break;
			case 48:
				MTexasPokerFrame.GetContestIncResponse gcir = (MTexasPokerFrame.GetContestIncResponse)response;
				
				if (gcir.IsCommandSuccess()) {
					if(curPlace == VIEW_PLACE.ContestList && this.contestScene != null) {
						// Incremental update: the response itself is handed to the contest scene.
						this.contestScene.RefreshContestList4INC (gcir); 
					}
				} else {
				}
				break;
			case 74:

				MTexasPokerFrame.GameOrContestChangedResponse gcc = (MTexasPokerFrame.GameOrContestChangedResponse)response;
				
				if (gcc.IsCommandSuccess()) {
					gcc.getTable();
					if(curPlace == VIEW_PLACE.ContestList && this.contestScene != null) {
						// Unlike case 22, this refresh passes false and does not wait on the Texas
						// and Omaha retrieval flags.
						this.contestScene.RefreshContestList (false); 
					}
				} else {
				}
				break;
			case 38:
				
				MTexasPokerFrame.GetMyContestResponse gmcr = (MTexasPokerFrame.GetMyContestResponse)response;
				System.Collections.Generic.List<MTexasPokerFrame.Contest> contestList =  gmcr.getMyContests ();
				// Joined type 1: ContestPresenter gets a new connection to the beginning contest's
				// host and port, connects, and only then sends the prepop command for that contest
				// ID; a null contest ends the case with no action.
				if (gmcr.getJoinedContestType() == 1) {
					MTexasPokerFrame.Contest c = gmcr.getBeginingContest ();
					if (c == null) {
						break;
					}
					ContestPresenter.Instance.ContestConnection = new MTexasPokerFrame.Connection (c.getHost (), (short)c.getPort ());
					ContestPresenter.Instance.ContestConnection.Connect ();
					ContestPresenter.Instance.sendPrepopCommand (c.getID());
					
				}else if(gmcr.getJoinedContestType() == 0 &&  gmcr.isReturnContest()){
					// Reached only for joined type 0 with the return flag set; return2Contest may
					// enable the lobby contest button.
					return2Contest(); //there is no begining or doing contest, then return to contest
				}
				
				break;

			case 65:

				// A response with ID 65 is answered by sending a RefreshPlayerInfoCommand; its
				// body is not read.
				MTexasPokerFrame.RefreshPlayerInfoCommand cmd = new MTexasPokerFrame.RefreshPlayerInfoCommand ();
				LobbyConnection.Send (cmd.Data ());
				break;
			
			case 43:
				MTexasPokerFrame.RefreshPlayerInfoResponse playerInfo = (MTexasPokerFrame.RefreshPlayerInfoResponse)response;
				if (playerInfo.IsCommandSuccess ()) {
					// Player data is refreshed first, then the contest list or table list scene
					// redraws its content, depending on the view place.
					playerInfo.refresh ();

					if (curPlace == VIEW_PLACE.ContestList && this.contestScene != null) {
						UnityEngine.Debug.Log("############ CMD_ID_REFRESH_PLAYER_INFO contestScene.SetUIContent");
						this.contestScene.SetUIContent ();
					}else if(curPlace == VIEW_PLACE.TableList && this.tableListScene != null){
						UnityEngine.Debug.Log("############ CMD_ID_REFRESH_PLAYER_INFO tableListScene.SetUIContent");
						this.tableListScene.SetUIContent ();
					}
				}
				break;

			case 303:
				MTexasPokerFrame.GetArenaListResponse gar = (MTexasPokerFrame.GetArenaListResponse)response;
				gar.getArenaList ();
				if (curPlace == VIEW_PLACE.TableList && this.tableListScene != null) {
					this.tableListScene.RefreshArenaList ();
				}

				break;
			case 305:
				MTexasPokerFrame.GetServerListResponse gsr = (MTexasPokerFrame.GetServerListResponse)response;
				gsr.getServerList ();
				if (curPlace == VIEW_PLACE.Lobby && this.lobbyScene != null) {
					// getServerList runs first, so the server list is stored before the lobby
					// scene retries its fast find.
					this.lobbyScene.tryFastFind ();
				}
				break;

			case 29:
					MTexasPokerFrame.ChatResponse cr = (MTexasPokerFrame.ChatResponse)response;
					int channel =  cr.getChatMessageChannel ();
					// Messages on channel 4 are dropped entirely.
					if(channel == 4){
						break;}
					string msg = cr.getMessage ();
					if( !string.IsNullOrEmpty (msg)){
						string nick = cr.getPlayerNick();
						// A non-empty nick goes through Util.disposeUserNick; with no nick, admin
						// messages get the fixed admin label and the rest an empty name. Nick N
						// with message hi gives "N: hi", and an empty name gives ": hi";
						// loudspeaker messages then get their tag in front.
						if(!string.IsNullOrEmpty(nick)){
							nick=MTexasPokerFrame.Util.disposeUserNick(nick);
						}else if(cr.isAdmin()){
							nick="管理员";
						}else{
							nick=string.Empty;
						}
						msg=nick+": " + msg;
						if(channel==(int)MTexasPokerFrame.ChatMessageChannel.ChatMessageChannel_LoudSpeaker){
							msg="[喇叭]"+" "+msg;
						}

					// Chat goes to the lobby scene, or to TablePresenter's table scene at a table,
					// both as type 1; in any other view place it is dropped.
					if (curPlace == VIEW_PLACE.Lobby && this.lobbyScene != null) {
						this.lobbyScene.addMessage (msg, 1);
					} else if (curPlace == VIEW_PLACE.Table && TablePresenter.Instance.TableScene != null) {
						TablePresenter.Instance.TableScene.addMessage (msg, 1);
					}
				} // end if 

				break;
			case 69:
				MTexasPokerFrame.MessageResponse mr = (MTexasPokerFrame.MessageResponse)response;
				string msgg = mr.parseMessage ();
				int messageid = mr.getMessageId();
				// ID 26 carries two fields split on '|', and only the second is shown: "3|5" calls
				// SevenLoginShow(5) in the lobby. Any other part count is ignored, and
				// Convert.ToInt32 throws on a non-numeric part.
				if(messageid == 26){
					UnityEngine.Debug.Log("Miretro:7-Days"+ msgg);
					string[] str = msgg.Split(new char[]{'|'});
					if(str.Length == 2){
						int werk = System.Convert.ToInt32(str[0]);
						int num = System.Convert.ToInt32(str[1]);
						if (curPlace == VIEW_PLACE.Lobby && this.lobbyScene != null) {
								this.lobbyScene.SevenLoginShow(num);
						} 
					}
				}
				else if(messageid == 36){
					// IDs 36 and 37 pass the raw text to lobby dialogs, and only in the lobby
					// view.
					if (curPlace == VIEW_PLACE.Lobby && this.lobbyScene != null && msgg != null) {
						this.lobbyScene.FirstLoginAward(msgg);
					}
				}
				else if(messageid == 37){
					if (curPlace == VIEW_PLACE.Lobby && this.lobbyScene != null && msgg != null) {
						this.lobbyScene.AlertTipDialog(string.Empty,msgg);
					} 
				}
				else if (!string.IsNullOrEmpty (msgg)) {
					// Any other non-empty message is shown as a system announcement: type 0 in the
					// lobby, type 1 at a table.
					msgg = "[系统公告]  " + msgg;
					
					if (curPlace == VIEW_PLACE.Lobby && this.lobbyScene != null) {
						this.lobbyScene.addMessage (msgg, 0);
					} else if (curPlace == VIEW_PLACE.Table && TablePresenter.Instance.TableScene != null) {
						TablePresenter.Instance.TableScene.addMessage (msgg, 1);
					}
				}
				break;
			case 99909:
				MTexasPokerFrame.InnerConnectionStatusResponse icsr = 
					(MTexasPokerFrame.InnerConnectionStatusResponse)response;
				if(lobbyConnection != null){
					// Only status changes for the lobby connection are handled, matched by
					// comparing connection info; status changes for other connections are ignored.
					if(icsr.connInfoStatus.GetConnectionInfo().IsEqualTo(lobbyConnection.GetConnectionInfoStatus().GetConnectionInfo())){
						Boolean isReconnecting = icsr.connInfoStatus.ConnectionStatus == MTexasPokerFrame.ConnectionInfoStatus.CONNECTION_STATUS.CONNECTION_STATUS_RECONNECTING;
						// Every registered scene with a live gameObject gets the network-issue
						// overlay, whatever the view place; isReconnecting tells the overlay
						// whether the connection is reconnecting.
						if(loadingScene!=null && loadingScene.gameObject != null){
							UIUtils.CreateNetworkIssue(loadingScene.gameObject, isReconnecting);
						}
						if(loginScene!=null && loginScene.gameObject != null){
							UIUtils.CreateNetworkIssue(loginScene.gameObject, isReconnecting);
							UIUtils.UpdateModalBackPanelDepth(loginScene.gameObject, 20);
						}
						if(lobbyScene!=null && lobbyScene.gameObject!=null){
							UIUtils.CreateNetworkIssue(lobbyScene.gameObject, isReconnecting);
						}
						if(contestScene!=null && contestScene.gameObject!=null){
							UIUtils.CreateNetworkIssue(contestScene.gameObject, isReconnecting);
						}
						if(tableListScene!=null && tableListScene.gameObject!=null){
							UIUtils.CreateNetworkIssue(tableListScene.gameObject, isReconnecting);
						}
					}
				}
				break;
			default:
				break;
			} //end command
		}

		public void return2Contest(){

			// Same filter as returnContestGame: skip Undefined, Completed and Canceled contests
			// and stop at the first with a non-empty host, a positive port and rank 0.
			System.Collections.ArrayList contestList = MTexasPokerFrame.GameContext.Instance.getMyContests();
			if (contestList == null || contestList.Count == 0) {
				return;
			}
			Boolean hasCanReturnContest = false;
			foreach (MTexasPokerFrame.Contest c in contestList) {
				MTexasPokerFrame.ContestStatus status = c.getStatus();
				if(status == MTexasPokerFrame.ContestStatus.Undefined || 
				   status == MTexasPokerFrame.ContestStatus.Completed || status == MTexasPokerFrame.ContestStatus.Canceled){
					continue;
				}
				if(!string.IsNullOrEmpty(c.getHost()) && c.getPort() >0 && c.getRank()==0){
					hasCanReturnContest  = true;
					break;
				}
			}//end loop
			// Only ever enables the button; when no contest qualifies, the button is left as it
			// was.
			if(hasCanReturnContest){
				lobbyScene.UpdateContestButton(true);
			}
		}
		
		public void returnContestGame(){
			
			System.Collections.ArrayList contestList = MTexasPokerFrame.GameContext.Instance.getMyContests();
			// With no contests a dialog is shown; if contests exist but none qualify, nothing
			// happens.
			if (contestList == null || contestList.Count == 0) {
				showNoContest();
				return;
			}
			foreach (MTexasPokerFrame.Contest c in contestList) {
				MTexasPokerFrame.ContestStatus status = c.getStatus();
				if(status == MTexasPokerFrame.ContestStatus.Undefined || 
				   status == MTexasPokerFrame.ContestStatus.Completed || status == MTexasPokerFrame.ContestStatus.Canceled){
					continue;
				}
				if(!string.IsNullOrEmpty(c.getHost()) && c.getPort() >0 && c.getRank()==0){
					// Connects ContestPresenter to the first qualifying contest and sends the
					// return command for it; later contests are not tried.
					ContestPresenter.Instance.ContestConnection = new MTexasPokerFrame.Connection (c.getHost (), (short)c.getPort ());
					ContestPresenter.Instance.ContestConnection.Connect ();
					ContestPresenter.Instance.sendReturnContestCommand (c.getID());
					break;
				}
			}//end loop
		}

		public void showNoContest(){
			// Shown only in the lobby view, parented to the lobby scene's transform, with one
			// middle button that has no callback.
			if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Lobby){
				CommonDialog dal =  CommonDialog.ShowCommonDialog(lobbyScene.gameObject.transform,"您当前没有正在进行中的比赛！", "提示");
				dal.setButton(CommonDialog.CommonButton.ButtonMiddle, "确定",null);
			}
		}


	public void sendLoudSpeaker (string message)
	{
		// Built with both arguments 0, moved to the loudspeaker channel, then sent only if a lobby
		// connection exists.
		MTexasPokerFrame.ChatCommand cmd = new MTexasPokerFrame.ChatCommand (0,0);
		cmd.setMessageChannel (MTexasPokerFrame.ChatMessageChannel.ChatMessageChannel_LoudSpeaker);
		cmd.setMessage (message);
		if (this.lobbyConnection != null) {
			this.lobbyConnection.Send (cmd.Data ());
		}
	}

	}
}
