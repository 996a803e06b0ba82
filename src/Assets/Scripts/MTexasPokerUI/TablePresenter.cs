/*
 * Acts as one shared presenter for table, contest and slot traffic. It sends player commands over
 * a single table connection and routes each server response to whichever table, table-list or slot
 * scene is currently assigned. The lazy Instance getter creates the object and registers it with
 * ResponseDelegate, which then delivers responses to HandleResponse; that method switches on the
 * command ID. Most send methods build a command from the current TableData and write its bytes to
 * TableConnection, returning quietly when there is no connection. Arena-join and fast-find
 * handling replace TableData, call Connect to open a new link, and keep lastCmd so sendChangeTable
 * can replay the request.
 */
using System;
using System.Collections.Generic;
using MTexasPokerFrame;
using UnityEngine;

namespace MTexasPokerUI 
{
	/// <summary>
	/// Derives from ResponseHandler so ResponseDelegate can pass it every server response once the
	/// Instance getter has registered it.
	/// </summary>
	public class TablePresenter : ResponseHandler
	{
		/// <summary>
		/// Marked volatile so a thread that passes the unlocked null check in Instance sees a fully
		/// built object, which the double-checked lock relies on.
		/// </summary>
		private static volatile TablePresenter instance = null;
		
		/// <summary>
		/// Scene references are assigned from outside and may be null when that view is not loaded,
		/// so the response handlers check them before use.
		/// </summary>
		private Scene_Table tableScene;
		private Slot_Machine slotScene;
		private Scene_ArenaList tableListScene;
		
		/// <summary>
		/// The single socket for all table, contest and slot commands sent here; it is replaced
		/// through the TableConnection setter, never written directly except in that setter.
		/// </summary>
		private Connection tableConnection;
		private DialogStatus dialogStatus;
		/// <summary>
		/// Holds the last JoinArenaCommand or FastFindTableCommand that was actually sent;
		/// sendChangeTable resends its bytes to ask for another table with the same criteria.
		/// </summary>
		private BaseCommand lastCmd = null;
		private bool isReadyBackToGame = false;
		private int myRank = 0;

	        /// <summary>
	        /// The latest contest responses are cached here on every case 55, 58 and 57 response,
	        /// even when the table view is not showing, and are pushed to the scene only on the
	        /// table view.
	        /// </summary>
	        private GetContestPlayerRankResponse contestPlayerRank;
	        private GetContestPrizeInfoResponse contestPrize;
	        private GetContestDetailInfoResponse contestDetail;
		
		/// <summary>
		/// Lock object for the double-checked creation in Instance; it is static because instance
		/// is static.
		/// </summary>
		private static object syncRoot = new System.Object();
		public static TablePresenter Instance
		{
			get 
			{
				// The first check skips the lock once the object exists. The second check, inside
				// the lock, stops two racing threads from each building an instance and
				// registering it twice.
				if (instance == null) 
				{
					lock (syncRoot) 
					{
						if (instance == null)
						{
							instance = new TablePresenter();
							// Registration happens once, straight after construction, so from here
							// on every response reaches HandleResponse on this object.
							ResponseDelegate.Instance.RegisterHandler(instance);
						}
					}
				}
				
				return instance;
			}
		}
		
		/// <summary>
		/// The static instance field keeps this object reachable, so the finalizer can only run
		/// after that reference is gone. It then unregisters from ResponseDelegate and clears the
		/// field.
		/// </summary>
		~TablePresenter()
		{
			ResponseDelegate.Instance.RemoveHandler(instance);
			instance = null;
		}
		
		public Scene_Table TableScene {
			get {
				return this.tableScene;
			}
			set {
				tableScene = value;
			}
		}
		
		public Slot_Machine SlotScene {
			get {
				return this.slotScene;
			}
			set {
				slotScene = value;
			}
		}
		
		public Scene_ArenaList TableListScene {
			get {
				return this.tableListScene;
			}
			set {
				tableListScene = value;
			}
		}
		
		/// <summary>
		/// The setter disconnects the old connection before storing the new value, so assigning
		/// null is how the handlers below drop the current link.
		/// </summary>
		public Connection TableConnection {
			get {
				return this.tableConnection;
			}
			set {
				if(tableConnection != null)
				{
					tableConnection.Disconnect();
				}
				tableConnection = value;
			}
		}
		
		/// <summary>
		/// Returns false when no TableData is set. The port is cast to short before the overload
		/// checks it: for example, 40000 becomes -25536 and is then rejected by the hostPort &lt;=
		/// 0 test.
		/// </summary>
		public bool Connect()
		{
			if(TableData == null)
				return false;
			return Connect(TableData.Ip, (short)TableData.Port);
		}
		
		/// <summary>
		/// Rejects an empty host or a non-positive port before any socket is created, and returns
		/// the result of Connection.Connect.
		/// </summary>
		public bool Connect(string hostName, short hostPort)
		{
			if(hostName == string.Empty || hostPort <= 0)
			{
				return false;
			}
			
			// Assigning through the property disconnects any earlier connection, so at most one
			// table link is open after this line.
			TableConnection = new Connection(hostName, hostPort);
			return TableConnection.Connect();
		}
		
		/// <summary>
		/// The heartbeat writes a bare CRLF string rather than a built command, and does nothing
		/// without a connection.
		/// </summary>
		public void sendHeartBeatCommand()
		{
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send("\r\n");
		}
		
		public DialogStatus DialogStatus {
			get {
				return this.dialogStatus;
			}
			set {
				dialogStatus = value;
			}
		}
		
		/// <summary>
		/// Like most senders below, this builds the command from tableData first and checks the
		/// connection afterwards, so the command is discarded when there is no link.
		/// </summary>
		public void sendShowPrivateCardCommand(Card[] cards)
		{
			ShowPrivateCardCommand cmd = new ShowPrivateCardCommand(tableData.ID, tableData.ContestID);
			cmd.setPrivateCardList(cards);
			
			if(TableConnection == null)
			{
				return;
			}
			TableConnection.Send(cmd.Data());
		}
		
		public void sendChatCommand(string message)
		{
			ChatCommand cmd = new ChatCommand(tableData.ID, tableData.ContestID);
			cmd.setMessage(message);
			
			if(TableConnection == null)
			{
				return;
			}
			TableConnection.Send(cmd.Data());
		}
		
		/// <summary>
		/// Reuses ChatCommand and sets only the message type instead of message text.
		/// </summary>
		public void sendEmotionCommand(int type)
		{
			ChatCommand cmd = new ChatCommand(tableData.ID, tableData.ContestID);
			cmd.setMessageType(type);
			
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send(cmd.Data());
		}
		
		/// <summary>
		/// Carries only the contest ID. The reply arrives as case 93, and it is also sent from the
		/// confirm button shown for breaking type 1 in case 49.
		/// </summary>
		public void sendContestRebuyCommand()
		{
			ContestRebuyCommand cmd=new ContestRebuyCommand(tableData.ContestID);
			if(TableConnection==null){
				return;
			}
			TableConnection.Send(cmd.Data());
			
		}
		
		/// <summary>
		/// Asks for contest detail; the reply is cached and applied to the player count in case 57.
		/// </summary>
		public void sendGetContestDetailInfoCommand()
		{
			GetContestDetailInfoCommand cmd = new GetContestDetailInfoCommand(tableData.ContestID);
			cmd.setFrom(1);
			if(TableConnection == null)
			{
				return;
			}
			TableConnection.Send(cmd.Data());
		}
		
		/// <summary>
		/// Asks for contest prize info; the reply is cached in case 58 and shown only on the table
		/// view.
		/// </summary>
		public void sendGetContestPrizeInfoCommand() 
		{
			GetContestPrizeInfoCommand cmd = new GetContestPrizeInfoCommand(tableData.ContestID);
			cmd.setFrom(1);
			if(TableConnection == null)
			{
                return;
            }
            TableConnection.Send(cmd.Data());
        }
		
		/// <summary>
		/// Carries only the contest ID; case 80 sends it right after reconnecting to a newly
		/// allocated server.
		/// </summary>
		public void sendGetContestInfoCommand() 
		{
			GetContestInfoCommand cmd = new GetContestInfoCommand(tableData.ContestID);
			if(TableConnection == null)
			{
				return;
			}
			TableConnection.Send(cmd.Data());
		}
		
		/// <summary>
		/// Unlike the other senders, this one tolerates a missing player or missing tableData by
		/// leaving those fields unset. The contest-table flag comes from ContestID &gt; 0, so a
		/// ContestID of 0 marks a non-contest table. The reply is handled in case 20.
		/// </summary>
		public void sendGameTableStatusCommand()
		{
			GetGameTableStatusCommand cmd = new GetGameTableStatusCommand();
			
			Player player = GameContext.Instance.Player;
			if(player != null)
			{
				cmd.setPlayerID(player.getID());
			}
			
			if(tableData != null)
			{
				cmd.setTableID(tableData.ID);
				cmd.setContestID(tableData.ContestID);
				cmd.setContestTable(tableData.ContestID > 0);
			}
			
			if(TableConnection == null)
			{
				return;
			}
						
			TableConnection.Send(cmd.Data());
		}
		
		/// <summary>
		/// Call, raise, bet, all-in, check and fold all carry the table ID and contest ID. Their
		/// replies come back as cases 13, 16, 12, 14 and 15, where the scene stops the action timer
		/// and records the last action.
		/// </summary>
		public void sendCallCommand(long callAmount)
		{
			CallCommand cmd = new CallCommand(tableData.ID);
			cmd.setCallAmount(callAmount);
			cmd.setContestID(tableData.ContestID);
			
			if(TableConnection == null)
			{
				return;
			}
			
			
			TableConnection.Send(cmd.Data());
		}
		
		public void sendRaiseCommand(long raiseAmount)
		{
			RaiseCommand cmd = new RaiseCommand(tableData.ID);
			cmd.setRaiseAmount(raiseAmount);
			cmd.setContestID(tableData.ContestID);
			
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send(cmd.Data());
		}
		
		public void sendBetCommand(long betAmount)
		{
			BetCommand cmd = new BetCommand(tableData.ID);
			cmd.setBetAmount(betAmount);
			cmd.setContestID(tableData.ContestID);
						
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send(cmd.Data());
		}
		
		public void sendAllInCommand()
		{
			AllinCommand cmd = new AllinCommand(tableData.ID);
			cmd.setContestID(tableData.ContestID);
			
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send(cmd.Data());
		}
		
		public void sendCheckCommand()
		{
			CheckCommand cmd = new CheckCommand(tableData.ID);
			cmd.setContestID(tableData.ContestID);
			
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send(cmd.Data());
		}
		
		public void sendFoldCommand()
		{
			FoldCommand cmd = new FoldCommand(tableData.ID);
			cmd.setContestID(tableData.ContestID);
			
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send(cmd.Data());
		}
		
		/// <summary>
		/// This is the only sender that returns early when tableData is null; the reply is cached
		/// in case 55.
		/// </summary>
		public void sendGetContestPlayerRankCommand()
		{
			if(tableData == null)
			{
				return;
			}
			
			GetContestPlayerRankCommand cmd = new GetContestPlayerRankCommand(tableData.ContestID);
			cmd.setFrom(1);
			
			if(TableConnection == null)
			{
				return;
			}
			TableConnection.Send(cmd.Data());
		}
		
		public void sendOpenBoxCommand()
		{
			OpenBoxCommand cmd = new OpenBoxCommand(tableData.ID);
			
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send(cmd.Data());
		}
		
		public void sendAssignDealerCommand()
		{
			AssignDealerCommand cmd = new AssignDealerCommand(tableData.ID);
			cmd.setContestID(tableData.ContestID);
			
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send(cmd.Data());
		}
		
		public void sendBigBlindCommand(long amount)
		{
			BigBlindCommand cmd = new BigBlindCommand(tableData.ID);
			cmd.setBigBlindAmount(amount);
			cmd.setContestID(tableData.ContestID);
			
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send(cmd.Data());
		}
		
		public void sendSmallBlindCommand(long amount)
		{
			SmallBlindCommand cmd = new SmallBlindCommand(tableData.ID);
			cmd.setSmallBlindAmount(amount);
			cmd.setContestID(tableData.ContestID);
			
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send(cmd.Data());
		}
		
		/// <summary>
		/// site is passed as the seat position and money as the amount brought to the table; the
		/// reply is handled in case 4.
		/// </summary>
		public void sendJoinTableCommand(int site, long money)
		{			
			JoinGameTableCommand cmd = new JoinGameTableCommand(tableData.ID);
			cmd.setSeatPosition(site);
			cmd.setMoneyTaken(money);
						
			if(TableConnection == null)
			{
				return;
			}
			TableConnection.Send(cmd.Data());
		}
		
		/// <summary>
		/// Also sent from case 35. The reply, case 5, opens the add-money panel when the table view
		/// is showing.
		/// </summary>
		public void sendJoinTableCommandPrerequisite()
		{
			JoinGameTablePrerequisiteCommand cmd = new JoinGameTablePrerequisiteCommand(tableData.ID);
			
			if(TableConnection == null)
			{
				return;
			}

			TableConnection.Send(cmd.Data());
		}
		
		public void sendBackToGameCommand()
		{
			BackToGameCommand cmd = new BackToGameCommand(tableData.ContestID, tableData.ID);
			
			if(TableConnection == null)
			{
				return;
			}
			TableConnection.Send(cmd.Data());
		}
		
		/// <summary>
		/// Sent automatically from case 33 after the table is reset, to reply to the server's
		/// reset.
		/// </summary>
		public void sendReplyResetCommand()
		{
			ReplyResetCommand cmd = new ReplyResetCommand(tableData.ID);
			cmd.setContestID(tableData.ContestID);
			
			if(TableConnection == null)
			{
				return;
			}
			TableConnection.Send(cmd.Data());
		}
		
		public void sendRefreshMoneyCommand(long money)
		{
			RefreshMoneyCommand cmd = new RefreshMoneyCommand(tableData.ID);
			cmd.setRenewAmount(money);
			cmd.setContestID(tableData.ContestID);
			
			if(TableConnection == null)
			{
				return;
			}
			TableConnection.Send(cmd.Data());
		}
		
		/// <summary>
		/// reason is passed through unchanged; HandleJoinArenaResponse uses
		/// QuitGameTableCommand.MAX_IDLE when it leaves a table for a new one.
		/// </summary>
		public void sendQuitGameTableCommand(int reason)
		{	
			QuitGameTableCommand cmd = new QuitGameTableCommand(tableData.ID);
			cmd.setContestID(tableData.ContestID);
			cmd.setQuitReason(reason);
						
			if(TableConnection == null)
			{
				return;
			}
			TableConnection.Send(cmd.Data());
		}
		
		public void sendStandUpCommand()
		{
			StandUpCommand cmd = new StandUpCommand(tableData.ID);
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send(cmd.Data());
		}
		
		public void sendTempAwayCommand()
		{
			TempAwayCommand cmd = new TempAwayCommand(tableData.ID);
			cmd.setContestID(tableData.ContestID);
			
			if(TableConnection == null)
			{
				return;
			}
			TableConnection.Send(cmd.Data());
		}
		
		/// <summary>
		/// The connection is checked before the command is built. lastCmd is updated only after a
		/// send, so with no connection the previous lastCmd stays in place.
		/// </summary>
		public void sendJoinArena(long id, MTexasPokerFrame.GameType type, bool isAllIn)
		{
			if(TableConnection == null)
				return;
			
			JoinArenaCommand cmd = new JoinArenaCommand(id, type, isAllIn);
			TableConnection.Send(cmd.Data());
			lastCmd = cmd;
		}
		
		/// <summary>
		/// The slot senders need no tableData; their replies are cases 20001, 20011 and 20012 and
		/// are routed to LobbyPresenter's slot scene.
		/// </summary>
		public void sendJoinSlotTable()
		{
			if(TableConnection == null)
				return;
			
			JoinSlotServerCommand cmd = new JoinSlotServerCommand();
			TableConnection.Send(cmd.Data());
		}
		
		public void sendSlotRoll(long arenaID, long amount)
		{
			if(TableConnection == null)
				return;
			
			SlotRollCommand cmd = new SlotRollCommand(arenaID, amount);
			TableConnection.Send(cmd.Data());
		}
		
		public void SendRedBlackCommand(long arenaID, long amount, int type)
		{
			if(TableConnection == null)
				return;
			
			SlotRedBlackCommand cmd = new SlotRedBlackCommand(arenaID, amount, type);
			TableConnection.Send(cmd.Data());
		}
		
		/// <summary>
		/// The reply is case 329, which shows a success or failure message on the table view.
		/// </summary>
		public void sendAddMoneyCommand()
		{
			AddMoneyCommand cmd = new AddMoneyCommand(tableData.ID);
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send(cmd.Data());
		}
		
		/// <summary>
		/// Replays the stored join-arena or fast-find command. The reply goes back through
		/// HandleJoinArenaResponse or HandleFastFindResponse, which switch tables or just hide the
		/// loading indicator when the server returns the same table ID.
		/// </summary>
		public void sendChangeTable()
		{
			if(TableConnection == null)
			{
				return;
			}
			
			// With nothing to replay, the change-table loading indicator is hidden so the table
			// scene is not left waiting for a reply that will never come.
			if(lastCmd == null)
			{
				Debug.LogWarning(this.GetType().Name + ">>> lastCmd = null");
				if(tableScene != null)
				{
					tableScene.hideLoading_ChangeTable();
				}
				return;
			}
			TableConnection.Send(lastCmd.Data());
		}
		
		/// <summary>
		/// Unlike sendJoinArena, the command is built before the connection check, but lastCmd is
		/// still set only after the bytes are sent.
		/// </summary>
		public void sendFastFindCommand(MTexasPokerFrame.FastFindType type, MTexasPokerFrame.GameCategory category)
		{
			FastFindTableCommand cmd = new FastFindTableCommand(type, category);
			if(TableConnection == null)
			{
				return;
			}
			
			TableConnection.Send(cmd.Data());
			lastCmd = cmd;
		}
		
		/// <summary>
		/// Setting TableData does not reconnect. Callers assign it and then call Connect, which
		/// reads Ip and Port from it.
		/// </summary>
		public GameTableData TableData {
			get {
				return this.tableData;
			}
			set {
				tableData = value;
			}
		}
		
		
        
        GameTableData tableData;
        /// <summary>
        /// Dispatches on the numeric command ID and casts the response to the type that ID carries.
        /// IDs not listed fall to default and are ignored. Most branches act only if the relevant
        /// scene is set, and several also require PuppetMaster's current view.
        /// </summary>
        public override void HandleResponse(BaseResponse response)
        {
            switch (response.GetCommandID())
            {
                case 20: // UPDATE_GAME_TABLE_STATUS
                    // Table data and capacity are copied into the scene before the status is
                    // applied, so the update works against the current table.
                    if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Table && tableScene != null)
                    {
                        tableScene.TableData = TableData;
						tableScene.Capacity  = TableData.Capacity;
						
						tableScene.updateGameTableStatus((GetGameTableStatusResponse)response);
                    }
                    break;
                case 4:
				{
					JoinGameTableResponse r4 = (JoinGameTableResponse) (response);
					// A command status of 2 takes the failure path. On the table-list view this
					// drops the connection and shows a dialog; on other views nothing happens.
					if(r4.getCommandStatus() == 2)
					{
						if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.TableList)
						{
							TableConnection = null;
							
							if(tableListScene != null)
							{
								CommonDialog fail = CommonDialog.ShowCommonDialog(tableListScene.transform, "加入牌桌失败！", "提示");
								
								fail.setButton(CommonDialog.CommonButton.ButtonMiddle, "确定", null);
							}
							
						}
					}
					else
					{
						Player player = r4.getPlayer();
						if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.TableList)
						{
							// On the table list, only the local player's own join moves the list
							// into the table. On the table view, every join, including other
							// players' joins, updates the seats.
							if(GameContext.Instance.Player.getID() == player.getID())
							{
								if(tableListScene != null)
								{
									tableListScene.DoJoinGameTable();
								}
							}
						}
						else if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Table)
						{
							if(tableScene != null)
							{
								tableScene.joinTable(player);
							}
						}
					}
				}
					break;
                case 82://GET_REMAIN_TABLE_TIME_RESPONSE
                    isReadyBackToGame = true;
                    break;
                case 35://REFRESH_MONEY_PREREQUISITE_RESPONSE
                    // Sets the dialog status and then requests the join prerequisites again; the
                    // case 5 reply opens the add-money panel on the table view.
                    DialogStatus = DialogStatus.QuitDialog;
					{
						tableScene.IsRenew = true;
					}
                    this.sendJoinTableCommandPrerequisite();
                    break;
                case 36://REFRESH_MONEY_RESPONSE
                    if (tableScene != null)
                    {
                        RefreshMoneyResponse response36 = (RefreshMoneyResponse)(response);
                        tableScene.showRefreshMoneyResult(response36);                  
                    }
                    
                    break;
                case 21://CALCULATE_POT_RESPONSE
                {
                    CalculatePotResponse r21 = (CalculatePotResponse)(response);
					if( tableScene )
                    	tableScene.updateCalculatePot(r21);
                    break;
                }
                case 34://PLAYER_ANTE_INFO_RESPONSE
                {
                    PlayerAnteInfoResponse r34 = (PlayerAnteInfoResponse)(response);
                    PlayerAnteData[] datas   = r34.getAnteStatus();
					// The loop runs only when a scene exists and the ante array is non-empty, and
					// each entry is applied with false as the last argument.
					if(tableScene && datas != null && datas.Length > 0)
	                    for(int i = 0; i < datas.Length; i++)
                        {
	                        tableScene.updatePlayerAnteInfo(datas[i].playerID, datas[i].ante, datas[i].anteStatus, false);
                    	}
                }  
                    break;
                case 7://PLAYER_ACTION_RESPONSE
                {
                    PlayerActionResponse r7 = (PlayerActionResponse)(response);
					if( tableScene )
	                    tableScene.updatePlayerAction(r7);
                    break;
                }
                case 8://ASSIGN_DEALER_RESPONSE
                {
                    AssignDealerResponse r8 = (AssignDealerResponse)(response);
					if( tableScene )
                    	tableScene.UpdateAssignDealer(r8);
                    break;
                }
                case 9://SMALL_BLIND_RESPONSE
                {
                    SmallBlindResponse r9 = (SmallBlindResponse)(response);
                    
					if( tableScene )
                    	tableScene.updateSiteAnteInfo(r9.getSeatNo(), r9.getSmallBlindAmount(), r9.isAllIn());

                    break;
                }
                case 10://BIG_BLIND_RESPONSE
                {
                    BigBlindResponse r10 = (BigBlindResponse)(response);
					if( tableScene )
                   		tableScene.updateSiteAnteInfo(r10.getSeatNo(), r10.getBigBlindAmount(), r10.isAllIn());
                    break;
                }
                case 11://DISPATCH_CARD_RESPONSE
                {
                    DispatchCardResponse r11 = (DispatchCardResponse)(response);
                    if (tableScene != null)
                    {
                    	tableScene.updateCards(r11.getCardType(), r11.getCards());
                    }
                    break;
                }
                case 13://CALL_RESPONSE
                {
                    CallResponse r13 = (CallResponse)(response);

                    if (tableScene != null)
                    {
							// The amount is applied before the timer stops and the last action is
							// recorded. An all-in flag overrides the call label; bet and raise
							// below follow the same pattern.
							tableScene.updatePlayerAnteInfo(r13.getPlayerId(), r13.getCallAmount(), r13.isAllIn());
							tableScene.stopActionTimer();
							tableScene.setLastAction(r13.getPlayerId(), r13.isAllIn()?TexasPokerAction.TexasPokerAction_AllIn:TexasPokerAction.TexasPokerAction_Call);
                    }
                    break;
                }
                case 14://CHECK_RESPONSE
                {
                    CheckResponse r14 = (CheckResponse)(response);
                    if (tableScene != null)
                    {
						tableScene.stopActionTimer();
					
                        tableScene.setLastAction(r14.getPlayerId(), TexasPokerAction.TexasPokerAction_Check);
                        // Check and fold also mark the player as free-hosting when the response
                        // carries that flag.
                        if (r14.isFreeHosting())
                        {
								tableScene.setFreeHosting(r14.getPlayerId());
                        }
                        
                    }
                    break;
                }
                case 12://BET_RESPONSE
                {
                    BetResponse r12 = (BetResponse)(response);
                    if (tableScene != null)
                    {						
							tableScene.updatePlayerAnteInfo(r12.getPlayerId(), r12.getBetAmount(), r12.isAllIn());
							tableScene.stopActionTimer();
							tableScene.setLastAction(r12.getPlayerId(), r12.isAllIn() ? TexasPokerAction.TexasPokerAction_AllIn : TexasPokerAction.TexasPokerAction_Bet);
                    }
                    break;
                }
                case 16://RAISE_RESPONSE
                {
                    RaiseResponse r16 = (RaiseResponse)(response);
                    if (tableScene != null)
                    {
							tableScene.updatePlayerAnteInfo(r16.getPlayerId(), r16.getRaiseAmount(), r16.isAllIn());
							tableScene.stopActionTimer();
							tableScene.setLastAction(r16.getPlayerId(), r16.isAllIn()?TexasPokerAction.TexasPokerAction_AllIn:TexasPokerAction.TexasPokerAction_Raise);
                    }
                    break;
                }
                case 15://FOLD_RESPONSE
                {
                    FoldResponse r15 = (FoldResponse)(response);
                    if (tableScene != null)
                    {
							tableScene.foldPoker(r15.getPlayerId());
							tableScene.stopActionTimer();
							tableScene.setLastAction(r15.getPlayerId(), TexasPokerAction.TexasPokerAction_Fold);
							if (r15.isFreeHosting())
							{
								tableScene.setFreeHosting(r15.getPlayerId());
							}
                    }
                    break;
                }
                case 19://WINNER_RESPONSE
                {
                    SetWinnerResponse r19 = (SetWinnerResponse)(response);
                    if (tableScene != null)
                    {
                        tableScene.setWinner(r19.getWinner());
                    }
                    break;
                }
                case 26://WIN_MONEY_RESPONSE 
                {
                    WinMoneyResponse r26 = (WinMoneyResponse)(response);
                    if (tableScene != null)
                    {
						tableScene.showWinMoney(r26);
                    }
                    break;
                }
                case 18://SHOW_FINAL_RESPONSE
                {
                    ShowFinalResponse r18 = (ShowFinalResponse)(response);
                    if (tableScene != null)
                    {
                        // Final cards arrive as a dictionary keyed by a long ID and are handed to
                        // the scene whole.
                        Dictionary<long, Card[]> cardList = r18.getFinalCards();
							tableScene.setWinnerCard(cardList);
                    }
                    break;
                }
				case 30://QUIT_GAME_TABLE_RESPONSE
				{
					QuitGameTableResponse r30 = (QuitGameTableResponse)response;
					if(r30!=null){
						if(tableScene!=null){
								tableScene.resetSeatInfo(r30.getPlayerID());
						}
					}
					break;
				}
                case 52://STAND_UP_RESPONSE
                {
					StandUpResponse r52 = (StandUpResponse)response;
					// Stand-up type 0 shows a dialog, 1 shows a message, and 2 returns to the
					// lobby; any other value does nothing.
					switch(r52.getStandUpType())
					{
						case 0:
						{
							CommonDialog cd = CommonDialog.ShowCommonDialog(tableScene.transform, "站起失败！", "提示");
							//you need to add collider when use commonDialog in 3D scene.
							cd.gameObject.layer = 8;
							cd.setButton(CommonDialog.CommonButton.ButtonMiddle, "确定", null); 
							break;
						}
						case 1:
						{
							if(tableScene != null)
							{
		                        tableScene.showMessage("您将在下一局离座！");
		                    }
							break;
						}
						case 2:
						{
							if(tableScene != null)
							{
								tableScene.backToLobby();
							}
							break;
						}
					}
					
                    break;
                }
				// Cases 83 and 95 are matched but take no action, the same as default.
				case 83:
				{
					break;
				}
                case 45://MANDATORY_BLIND_RESPONSE
                    MandatoryBlindResponse response45 = (MandatoryBlindResponse)(response);
                    Dictionary<long, long> blindList = response45.getBlindList();
					if(tableScene)
					{
	                    // Each key/value pair in the blind list is applied as ante info with the
	                    // all-in flag set to false.
	                    foreach (KeyValuePair<long, long> pair in blindList)
	                    {
	                        tableScene.updatePlayerAnteInfo(pair.Key, pair.Value, false);
	                    }
					}
                    break;
                case 55:
                    {
                        // Cached whatever the current view is, so the latest rank data stays in
                        // the cache even when the scene cannot be updated.
                        contestPlayerRank = (GetContestPlayerRankResponse)response;
                        
                        // update only if we are on table
                        if((tableScene != null) && PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Table)
                            tableScene.SetContestRankData(this.contestPlayerRank);
                    }
                    break;
                case 58:
                    {
                        this.contestPrize = (GetContestPrizeInfoResponse)response;
                        // update only if we are on table
                        if((tableScene != null) && PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Table)
                            this.tableScene.showCai_dan_da_kaiBoxContent(this.contestPrize);
                    }
                    break;

                 case 57:
                       {
                             this.contestDetail = (GetContestDetailInfoResponse)response;


                             // update only if we are on table
                            if((tableScene != null) && PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Table)
                            	this.tableScene.SetContestPlayerCount(this.contestDetail);
                        }
                        break;
				case 93://CONTEST_REBUY_RESPONSE
				{
					ContestRebuyResponse cdr=(ContestRebuyResponse)response;
					// Shows the server's error description text from the rebuy response whatever
					// the outcome.
					CommonDialog cd = CommonDialog.ShowCommonDialog(tableScene.gameObject.transform, cdr.getErrorDesc(),"提示");
					//you need to add collider when use commonDialog in 3D scene.
					cd.gameObject.layer = 8;
					cd.setButton(CommonDialog.CommonButton.ButtonMiddle, "确定", null);
					
					
					break;
				}
				case 37://CONTEST_RESULT_RESPONSE
				{
					ContestResultResponse rp = (ContestResultResponse)response;
					// The congratulation dialog appears only when the command succeeded, a table
					// scene exists, and the table view is showing.
					if(rp.IsCommandSuccess() && tableScene !=null && (PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Table))
					{
						tableScene.ShowCongratulationDlg(rp);
					}
					break;
				}
				case 29://CHAT_RESPONSE
				{
					ChatResponse chatResponse = (ChatResponse) response;
					
					if(tableScene != null)
					{
						tableScene.updateChatHistory(chatResponse);
					}
					
					break;
				}
                case 33://RESET_RESPONSE
                {	
					if(tableScene)
					{
						// The scene reset is skipped when there is no scene, but the reply to the
						// server is still sent.
						tableScene.ResetTable();
					}
					
                    this.sendReplyResetCommand();
                    break;
                }
                case 95://NOTIFY_MESSAGE_RESPONSE
                    break;
                case 80://GET_ALLOCATED_SERVER_INFO_RESPONSE
                    {
						GetAllocatedServerInfoResponse r80=(GetAllocatedServerInfoResponse)response;
						if(tableScene!=null){
		                    tableScene.showMessage("正在重新分配牌桌，请稍候。。。");
						}
						// The order matters: Connect replaces and disconnects the old connection
						// first, so the contest-info request that follows goes to the newly
						// allocated host.
						Connect(r80.getHost(),(short)r80.getPort());
						this.sendGetContestInfoCommand();
                        break;
                    }
				case 49://BREAKING_TIME_RESPONSE
				{
					BreakingTimeResponse r49=(BreakingTimeResponse)response;
					// Breaking type 1 asks to confirm a rebuy, and its right button sends the
					// rebuy command. Types 2 and 3 show a reassigning message. Types 4 and 5 show
					// dialogs whose button returns to the lobby, and other values do nothing.
					switch(r49.getBreakingType()){
						case 1:
							
							CommonDialog cd  = CommonDialog.ShowCommonDialog(tableScene.transform, "您是否最终加买？", "提示");
							cd.gameObject.layer = 8;
							cd.setButton(CommonDialog.CommonButton.ButtonLeft, "取消", null);  
							cd.setButton(CommonDialog.CommonButton.ButtonRight, "确定", delegate(){
								this.sendContestRebuyCommand();
							});
							
				
					
							break;
						case 2:
						case 3:
						{
							if(tableScene !=null){
								tableScene.showMessage("正在重新分配牌桌，请稍候。。。");
							}
							break;
						}
						case 4:
						{
							CommonDialog cancel = CommonDialog.ShowCommonDialog(tableScene.transform, "比赛已经取消", "提示");
							cancel.gameObject.layer = 8;
							cancel.setButton(CommonDialog.CommonButton.ButtonMiddle, "确定", delegate(){
								// The scene is checked again inside the delegate because it runs
								// only when the button is pressed, possibly after the scene is
								// gone.
								if(tableScene != null)
								{
									tableScene.backToLobby();
								}
							});
							break;
						}
						case 5:
						{
							CommonDialog cancel = CommonDialog.ShowCommonDialog(tableScene.transform, "对不起，当前牌桌的租用期限已到。", "提示");
							cancel.gameObject.layer = 8;
							cancel.setButton(CommonDialog.CommonButton.ButtonMiddle, "确定", delegate(){
								if(tableScene != null)
								{
									tableScene.backToLobby();
								}
							});
							break;
						}
						default:
						{
							break;
						}
					}
					break;
				}
				case 50://ADD_BLIND_RESPONSE
				{
					AddBlindResponse r50=(AddBlindResponse)response;
					// The same info string is shown as a message and passed to the contest bet
					// count; the second step happens only on the table view.
					string info=r50.getAddBlindInfo();
					if(tableScene !=null)
					{
						tableScene.showMessage("盲注增加至" + info);
					}
					if(tableScene != null && PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Table)
                        tableScene.SetContestBetCount(info);
					break;
				}
				case 94://NOTIFY_REBUY_RESPONSE
				{
					NotifyRebuyResponse r94=(NotifyRebuyResponse)response;
					// The contest shown comes from GameContext, looked up by the current table's
					// contest ID, rather than from the response.
					Contest c	=	GameContext.Instance.getContestById(tableData.ContestID);
					if(tableScene !=null)
					{
						tableScene.showNotifyRebuy(c); 
					}
					break;
				}
				case 5://JOIN_GAME_TABLE_PREREQUISITE_RESPONS
				{
					JoinGameTablePrerequisiteResponse r5 = (JoinGameTablePrerequisiteResponse)response;
					
					if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.TableList)
					{ 
						
					}
					else if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Table)
					{
						if(tableScene != null)
						{
							tableScene.showAddMoneyPanel(r5.getMinMoney(), r5.getMaxMoney(), r5.getBalance(), r5.getUserMoney());
						}
					}
					break;
				}
				case 75://CARD_TYPE_RESPONSE
				{
					CardTypeResponse r75 = (CardTypeResponse)response;
					
					if(tableScene != null)
					{
						tableScene.showCardPattern(r75.getPlayerId(), r75.getType());
					}
					break;
				}
				case 304:
				{
					HandleJoinArenaResponse(response);
					break;
				}
				case 90:
				{
					HandleFastFindResponse(response);
					break;					
				}
				case 20001://JOIN_SLOTSERVER_RESPONSE
				{
					JoinSlotServerResponse r20001 = (JoinSlotServerResponse)response;
					// Slot replies use LobbyPresenter's slot scene, not this class's slotScene
					// field.
					if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Slot && LobbyPresenter.Instance.SlotScene != null)
					{
						// Success needs the success flag, an arena ID above zero and a balance
						// above zero; for example, a balance of 0 sends null to joinSlotDone.
						if(r20001.IsCommandSuccess() && r20001.arenaID > 0 && r20001.balance > 0)
						{
							LobbyPresenter.Instance.SlotScene.joinSlotDone(r20001);
						}
						else
						{
							LobbyPresenter.Instance.SlotScene.joinSlotDone(null);
						}
					}
					break;
				}
				
				case 20011://ROLL_RESPONSE
				{
					SlotRollResponse r20011 = (SlotRollResponse)response;
					if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Slot && LobbyPresenter.Instance.SlotScene != null)
					{
						List<SlotResult> list = r20011.parseHistory();
						
						LobbyPresenter.Instance.SlotScene.handleResult(list);
					}
					break;
				}
				
				case 20012://RED_BLACK_RESPONSE
				{
					SlotRedBlackResponse r20012 = (SlotRedBlackResponse)response;
					
					if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Slot && LobbyPresenter.Instance.SlotScene != null)
					{
						// The scene is checked through SlotScene, but the result goes to
						// LobbyPresenter's BackRed.
						LobbyPresenter.Instance.BackRed.UpdateRedBlackUI(r20012.getSlotRedBlackResult());
					}
					break;
				}
				case 329://ADD_MONEY_RESPONSE
				{
					AddMoneyResponse r329 = (AddMoneyResponse) response;
					
					if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Table && tableScene != null)
					{
						string info;
						if(r329.IsCommandSuccess())
						{
							// Success shows the money taken, formatted by Util.numberToStringChar;
							// failure shows a fixed message.
							info = string.Format("成功带入{0}游戏币！", Util.numberToStringChar(r329.moneyTaken));
						}
						else
						{
							info = "增加游戏币失败！";
						}
						
						tableScene.showMessage(info);
					}
					break;
				}
				case 99909://	InnerConnectionStatusResponse		
				{
					InnerConnectionStatusResponse statusResponse = (InnerConnectionStatusResponse) response;
					// The status is ignored when there is no table connection. Its connection info
					// must match this presenter's connection, so status changes on other links
					// leave the table untouched.
					if (tableConnection == null)
						break;
					
					if (statusResponse.connInfoStatus.GetConnectionInfo().IsEqualTo(tableConnection.GetConnectionInfoStatus().GetConnectionInfo()))
					{
						// isReconnecting is true only for the RECONNECTING status, and the same
						// flag is passed to both the table and slot scenes.
						bool isReconnecting = (statusResponse.connInfoStatus.ConnectionStatus == ConnectionInfoStatus.CONNECTION_STATUS.CONNECTION_STATUS_RECONNECTING);
						if (tableScene && tableScene.gameObject) 
							UIUtils.CreateNetworkIssue(tableScene.gameObject, isReconnecting);
						
						if (slotScene && slotScene.gameObject)
							UIUtils.CreateNetworkIssue(slotScene.gameObject, isReconnecting);
					}
					
				} break;
                default:
                    break;
            }
        }
        
		/// <summary>
		/// Handles case 304 along three paths: the same table on the table view, a different table,
		/// or a null table meaning the join failed.
		/// </summary>
		private void HandleJoinArenaResponse(BaseResponse response)
		{
			JoinArenaResponse r304 = (JoinArenaResponse) response;
			
			if(r304.table != null)
			{
				if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Table)
				{
					Debug.Log("-----Table----");
					// When the server returns the table already in use, only the loading indicator
					// is hidden and the current connection is kept.
					if(TablePresenter.Instance.TableData.ID == r304.table.ID)
					{
						Debug.Log("-----Table----same ID >>" + r304.table.ID);
						if(tableScene != null)
						{
							tableScene.hideLoading_ChangeTable();
						}
						return;
					}
					
					// Order matters: quit is sent over the old connection, then TableData is
					// swapped, then Connect disconnects the old link and opens the new one, and
					// the status request goes to the new server.
					TablePresenter.Instance.sendQuitGameTableCommand(QuitGameTableCommand.MAX_IDLE);
					TablePresenter.Instance.TableData = r304.table;
					TablePresenter.Instance.Connect();
					TablePresenter.Instance.sendGameTableStatusCommand();
								
                    
                    
					if(tableScene != null)
					{
						tableScene.hideLoading_ChangeTable();
						
						CommonDialog cd = CommonDialog.ShowCommonDialog(tableScene.transform, "牌桌已成功切换到：" + r304.table.Name + "(ID:" + r304.table.ID + ")", "提示");
                        cd.setButton(CommonDialog.CommonButton.ButtonMiddle, "确定", null); 
					}
				}
				else
				{
					// Off the table view, TableData is always replaced, but a connection is opened
					// and the join carried out only when a table-list scene exists and the
					// table-list view is showing.
					TablePresenter.Instance.TableData = r304.table;
					
					if(tableListScene != null && PuppetMaster.Instance.ViewPlace == VIEW_PLACE.TableList)
					{
						Debug.Log("----TableList-----");
						TablePresenter.Instance.Connect();
						tableListScene.DoJoinGameTable();
					}
				}
			}
			else
			{
				// With no table returned, each scene that exists clears its loading state, the
				// list shows its tip dialog, and the connection is dropped.
				Transform tf = null;
				
				if(tableScene != null)
				{
					tableScene.hideLoading_ChangeTable();
					tf = tableScene.transform;
				}
				
				if(tableListScene != null)
				{
					tableListScene.stopLoading();
					
					tf = tableListScene.transform;
					
					tableListScene.ShowTipDialog();
				}
				TablePresenter.Instance.TableConnection = null;
			}
		}
		             
		/// <summary>
		/// Handles case 90. Success with a table type either keeps the current table or switches to
		/// the new one; success with another type, or a failure, clears the connection and
		/// TableData. A failure while in the lobby also retries the fast find.
		/// </summary>
		private void HandleFastFindResponse(BaseResponse response)
		{
			FastFindTableResponse r90=(FastFindTableResponse)response;
			if(r90.IsCommandSuccess())
			{
				if(r90.getFastFindType() == FastFindType.Table)
				{
					// TableData is null-checked here, unlike in HandleJoinArenaResponse, because a
					// fast find can start from the lobby with no table set.
					if(TablePresenter.Instance.TableData != null && TablePresenter.Instance.TableData.ID == r90.getTableID())
					{
						Debug.Log("-----Table----same ID >>" + r90.getTableID());
						if(tableScene != null)
						{
							tableScene.hideLoading_ChangeTable();
						}
						return;
					}
					
					// The local tableData hides the field of the same name; the field changes only
					// through the TableData assignment below, and the contest ID is not set on
					// this new object.
					GameTableData tableData = new GameTableData();
					tableData.ID = r90.getTableID();
					tableData.Ip = r90.getIp();
					tableData.Port = r90.getPort();
					tableData.Capacity = r90.getTableCapacity();
					tableData.Type = r90.getTableType();
					tableData.Name = r90.getTableName();
					tableData.LocaleNames = r90.getLocaleNames();
					tableData.LimitType = r90.getLimit();
					
					TablePresenter.Instance.TableData = tableData;	
					// Connect runs before any navigation or status request, so the table scene
					// reached next talks to the new server.
					TablePresenter.Instance.Connect();
					
					if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Lobby && LobbyPresenter.Instance.LobbyScene != null)
					{
						LobbyPresenter.Instance.LobbyScene.gotoTable();
					}
					
					if(tableScene != null)
					{
						// The status is requested only when a table scene already exists; going
						// from the lobby relies on gotoTable instead.
						TablePresenter.Instance.sendGameTableStatusCommand();
						tableScene.hideLoading_ChangeTable();
						CommonDialog cd = CommonDialog.ShowCommonDialog(tableScene.transform, "牌桌已成功切换到：" + r90.getTableName() + "(ID:" + r90.getTableID() + ")", "提示");
						cd.setButton(CommonDialog.CommonButton.ButtonMiddle, "确定", null); 
					}
				}
				else
				{
					// A successful reply whose type is not Table clears the connection and the
					// table data.
					TablePresenter.Instance.TableConnection = null;
					TablePresenter.Instance.TableData = null;
				}
			}
			else
			{
				TablePresenter.Instance.TableConnection = null;
				TablePresenter.Instance.TableData = null;
				
				// After a failed fast find started from the lobby, the lobby scene tries again
				// through tryFastFind.
				if(PuppetMaster.Instance.ViewPlace == VIEW_PLACE.Lobby && LobbyPresenter.Instance.LobbyScene != null)
				{
					LobbyPresenter.Instance.LobbyScene.tryFastFind();
				}
			}
		}
    }
}
