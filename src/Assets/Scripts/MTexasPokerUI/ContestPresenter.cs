/*
 * Routes contest-related server responses to the contest list screen and owns the connection used
 * for contest commands. Only the instance created through Instance registers itself with
 * ResponseDelegate, which then calls HandleResponse for each response. The send methods write
 * commands to ContestConnection and do nothing while it is null. Each response branch either keeps
 * the connection open for a follow-up exchange or closes it by assigning null, because the setter
 * disconnects the old connection. A successful contest start response offers a dialog whose
 * confirm button moves the player to the contest's table through TablePresenter.
 */
using System;
using UnityEngine;
using MTexasPokerUI;
using MTexasPokerFrame;

namespace MTexasPokerUI
{
    public class ContestPresenter : ResponseHandler
    {
        /// <summary>
        /// volatile so that the unlocked null check in Instance sees a fully constructed object.
        /// </summary>
        private static volatile ContestPresenter instance;
        private Connection contestConnection;
        private Scene_ContestList contestScene;
        
        /// <summary>
        /// Public, so an instance built directly is not registered with ResponseDelegate; only the
        /// one created by Instance is.
        /// </summary>
        public ContestPresenter()
        {
        }

        private static object syncRoot = new object();
        /// <summary>
        /// Creates the instance lazily and registers it with ResponseDelegate inside the lock, so
        /// registration happens once, for that single instance.
        /// </summary>
        public static ContestPresenter Instance
        {
            get {
                // Double check locking.   
                if(instance == null) {
                    lock(syncRoot) {
                        if (instance == null)
                        {
                            instance = new ContestPresenter();
                            ResponseDelegate.Instance.RegisterHandler(instance);
                        }
                    }
                }
                return instance;  
            }
        }
        /// <summary>
        /// Unregisters from ResponseDelegate and clears the static reference when the object is
        /// collected.
        /// </summary>
        ~ContestPresenter()
        {
            ResponseDelegate.Instance.RemoveHandler(instance);
            instance = null;
        }
        
        public Connection ContestConnection
        {
            get
            {
                return contestConnection;
            }
            // Disconnects the current connection before storing the new value, so assigning null
            // is how the response handling below closes the contest connection.
            set
            {
                if(contestConnection != null)
                {
                    contestConnection.Disconnect();
                }
                contestConnection = value;
            }
        }

        public Scene_ContestList ContestScene
        {
            get
            {
                return contestScene;
            }
            set
            {
                contestScene = value;
            }
        }


        
        /// <summary>
        /// Sends a bare CRLF through the contest connection as a keep-alive; with no connection it
        /// does nothing.
        /// </summary>
        public void sendHeartBeatCommand()
        {
            if (ContestConnection != null)
            {
                ContestConnection.Send("\r\n");
            }
        }
        
        /// <summary>
        /// Sends the Data() of a ContestPrePopCommand for contest cid, or does nothing without a
        /// connection; the join branch calls this to keep the connection in use during late
        /// registration.
        /// </summary>
        public void sendPrepopCommand(long cid)
        {
            if (contestConnection == null)
            {
                return;
            }

            ContestPrePopCommand cmd = new ContestPrePopCommand(cid);
            contestConnection.Send(cmd.Data());
        }

        public void sendReturnContestCommand(long cid)
        {
            if (contestConnection == null)
            {
                return;
            }

            ReturnContestCommand cmd = new ReturnContestCommand(cid);
            contestConnection.Send(cmd.Data());
        }


       
        
        /// <summary>
        /// Dispatches on command id and casts to the matching response class, so a response whose
        /// id and class disagree throws InvalidCastException. The view place is read once and used
        /// by every branch.
        /// </summary>
        public override void HandleResponse(BaseResponse response)
        {
            VIEW_PLACE viewplace = PuppetMaster.Instance.ViewPlace;
            switch (response.GetCommandID())
            {
                // The list is refreshed only while it is on screen; a failed response is ignored
                // and the connection is left as it is.
                case (int)CommandID.CMD_ID_GET_CONTEST_PRIZE_INFO:
                    GetContestPrizeInfoResponse getContestPrizeInfoResp = (GetContestPrizeInfoResponse)response;
                    if (getContestPrizeInfoResp.IsCommandSuccess())
                    {
                        if(viewplace == VIEW_PLACE.ContestList && contestScene != null)
                        {
                            contestScene.RefreshContestInfo(getContestPrizeInfoResp);
                        }

                    }
                    else
                    {
                    }
                    break;
                  
                // On success with the list showing, the prerequisite dialog opens and the
                // connection stays open; in every other case it is closed.
                case (int)CommandID.CMD_ID_GET_CONTEST_DETAIL_INFO:
                    Debug.Log("####### CommandID.CMD_ID_GET_CONTEST_DETAIL_INFO");
                    JoinContestPrerequisiteResponse preresp = (JoinContestPrerequisiteResponse)response;
                    if (preresp.IsCommandSuccess())
                    {
                        if (viewplace == VIEW_PLACE.ContestList)
                        {
                            contestScene.ShowContestPrerequisiteDlg(preresp);
                        }
                        else
                        {
                            ContestConnection = null;
                        }                        
                    }
                    else
                    {
                        ContestConnection = null;
                    }
                    break;

                // All three conditions must hold for any result to be shown; any other case,
                // including a failed command, closes the connection.
                case (int)CommandID.CMD_ID_JOIN_CONTEST:
                    Debug.Log("####### CommandID.CMD_ID_JOIN_CONTEST");
                    JoinContestResponse joinresp = (JoinContestResponse)response;
                    if (joinresp.IsCommandSuccess() && viewplace == VIEW_PLACE.ContestList && contestScene != null)
                    {
                        // JoinContestOK runs only for the OK error code, while the message dialog
                        // below is shown for every error code.
                        if (joinresp.getJoinErrorCode() == (int)JoinContestErrorCodes.OK)
                        {
                            contestScene.JoinContestOK();
                        }                       
                        
                        
                        string info = string.Empty;
                        // Only a late-registration success (error code OK with sub code
                        // LATE_REGISTER_OK) gets the fixed text; any other outcome, including a
                        // plain OK, uses the response's message for its error code.
                        if (joinresp.getJoinErrorCode() == (int)JoinContestErrorCodes.OK && joinresp.getRegSubCode() == (int)JoinContestErrorCodes.LATE_REGISTER_OK)
                        {
                            info = "延迟报名成功！";
                        }
                        else
                        {
                            info = joinresp.getMsg(joinresp.getJoinErrorCode());
                        }
                        
                        
                        // Single-button dialog parented to the contest list; the button is set
                        // only if a dialog was created.
                        CommonDialog dlg = CommonDialog.ShowCommonDialog(contestScene.transform, info, "消息");
                        if (dlg != null)
                            dlg.setButton(CommonDialog.CommonButton.ButtonMiddle, contestScene, null, "确定");

                        // This runs whatever the join error code was: a running contest with late
                        // registration open gets a prepop command and keeps the connection,
                        // otherwise the connection is closed.
                        if (contestScene.selectContest.getStatus() == ContestStatus.Run && (contestScene.selectContest.getLateRegStatus() == (int)LateRegistrationStatus.Open))
                        {
                            sendPrepopCommand(contestScene.selectContest.getID());
                        }
                        else
                        {
                            ContestConnection = null;
                        }
                        
                        
                    }
                    else
                    {
                        ContestConnection = null;
                    }
                    break;
                // A successful withdraw goes to the list when it is visible and leaves the
                // connection open; only a failure closes it.
                case (int)CommandID.CMD_ID_WITHDRAW_CONTEST:
               
                    Debug.Log("####### CommandID.CMD_ID_WITHDRAW_CONTEST");
                    WithdrawContestResponse wtresp = (WithdrawContestResponse)response;
                    if (wtresp.IsCommandSuccess())
                    {
                        if (viewplace == VIEW_PLACE.ContestList)
                        {
                            contestScene.WithdrawContestResult(wtresp);
                        }                        
                    }
                    else
                    {
                        ContestConnection = null;
                    }
                    break;

                // Prepop responses need no handling here.
                case (int)CommandID.CMD_ID_CONTEST_PREPOP:
                    break;
                
                // The switch dialog is offered only on success, but the contest connection is
                // closed either way; moving to the table goes through TablePresenter instead.
                case (int)CommandID.CMD_ID_CONTEST_START:
            
                    ContestStartResponse startResp = (ContestStartResponse)response;

                    
                    if(startResp.IsCommandSuccess())
                    {
                        ShowSwitchGameTableDlg(startResp);
                    }
                    ContestConnection = null;

                    
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Picks the parent transform from the scene for the current view place: LobbyPresenter's
        /// scenes for lobby, contest list and table list, and TablePresenter's scene for the table
        /// view. For any other view place, or a null scene, no dialog is shown. The contest list
        /// case uses LobbyPresenter's ContestScene, not this class's contestScene.
        /// </summary>
        public void ShowSwitchGameTableDlg(ContestStartResponse resp)
        {
            Transform parent = null;
            switch (PuppetMaster.Instance.ViewPlace)
            {
                case VIEW_PLACE.Lobby:
                    if (LobbyPresenter.Instance.LobbyScene != null)
                    {
                        parent = LobbyPresenter.Instance.LobbyScene.transform;
                    }
                
                    break;
                case VIEW_PLACE.ContestList:
                    if (LobbyPresenter.Instance.ContestScene != null)
                    {
                        parent = LobbyPresenter.Instance.ContestScene.transform;
                    }
                
                    break;
            
            
                case VIEW_PLACE.TableList:
                    if (LobbyPresenter.Instance.TableListScene != null)
                    {
                        parent = LobbyPresenter.Instance.TableListScene.transform;
                    }
                    break;
                case VIEW_PLACE.Table:
                    if (TablePresenter.Instance.TableScene != null)
                    {
                        parent = TablePresenter.Instance.TableScene.transform;
                    }
                    break;
            }

            if(parent == null)
                return;

            // The table is read now and captured by the confirm callback, so a later click uses
            // this response's table.
            GameTableData table = resp.getGameTable();
            
            CommonDialog dlg = CommonDialog.ShowCommonDialog(parent, "是否切换到比赛？", "消息");
            if (dlg != null)
            {
                dlg.setButton(CommonDialog.CommonButton.ButtonLeft, "确定", delegate() {
                    startContest(table);
                    });
                // Cancel has no callback, so no table switch happens.
                dlg.setButton(CommonDialog.CommonButton.ButtonRight, "取消", null);
            }
        }


        /// <summary>
        /// Hands the contest table to TablePresenter and connects before moving the UI. The view
        /// place is read again at click time, so it may differ from when the dialog opened. The
        /// table list scene uses DoJoinGameTable while the others use gotoTable, and nothing moves
        /// if the matching scene is null.
        /// </summary>
        private void startContest(GameTableData table)
        {
            TablePresenter.Instance.TableData = table;
            TablePresenter.Instance.Connect();
                       
            switch (PuppetMaster.Instance.ViewPlace)
            {
                case VIEW_PLACE.Lobby:
                    if (LobbyPresenter.Instance.LobbyScene != null)
                    {
                        LobbyPresenter.Instance.LobbyScene.gotoTable();
                    }
                
                    break;
                case VIEW_PLACE.ContestList:
                    if (LobbyPresenter.Instance.ContestScene != null)
                    {
                        LobbyPresenter.Instance.ContestScene.gotoTable();
                    }
                
                    break;
            
            
                case VIEW_PLACE.TableList:
                    if (LobbyPresenter.Instance.TableListScene != null)
                    {
                        LobbyPresenter.Instance.TableListScene.DoJoinGameTable();
                    }
                    break;
                case VIEW_PLACE.Table:
                    if (TablePresenter.Instance.TableScene != null)
                    {
                        TablePresenter.Instance.TableScene.gotoTable();
                    }
                    break;
            }
        }
    }
}
