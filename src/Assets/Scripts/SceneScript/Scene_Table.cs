/*
 * Runs the poker table scene: it keeps the seat, card, pot and action-bar widgets in step with
 * server responses, and sends the player's choices back as commands. Start registers this
 * component with TablePresenter, caches where the public cards sit and asks the server for the
 * table status. Update then pumps queued responses through ResponseDelegate every frame, which
 * calls back into methods such as updateGameTableStatus, updatePlayerAction, updateCards and
 * showWinMoney. Server seat numbers are rotated through logic2UISeatIndexOffset so the main player
 * always sits at UI seat 0. Pot totals, the last server call and raise amounts, and the auto
 * action held in tableAction are shared across these calls, so the order of responses matters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MTexasPokerUI;

public class Scene_Table : MonoBehaviour {
	/// <summary>
	/// Modulus for the seat rotation in playerSiteIndex2UISiteIndex and
	/// uiSiteIndex2PlayerSiteIndex, and the lap length when dealing card backs; Start sends players
	/// back to the lobby when the table capacity is not Six.
	/// </summary>
	public int siteNum = 6;
	public GameObject[] siteInfo;

	public GameObject[] publicCards;
	[HideInInspector]
	public Vector3[] publicCardsPositions;

	public GameObject UserInfo;
	public GameObject ChatHistory;

	public UILabel tableName;
	public UILabel tableMinBuyIn;
	public UILabel tableMaxBuyIn;

	public UISprite dealerSprite;
	/// <summary>
	/// Counts down in Update; when it reaches zero, lobby and table heartbeats go out and it
	/// restarts at 30 seconds.
	/// </summary>
	private float heartbeatTimer = 30f;
	/// <summary>
	/// Counts down in Update; when it drops below zero, checkContest runs and it restarts at 5
	/// seconds.
	/// </summary>
	private float checkMyContestTime = 5f;

	public Table_Action tableAction;

	public UILabel totalPotAmountLabel;
	public UISprite mainPotContainerSprite;
	public UILabel mainPotAmountLabel;
	public UIWidget midTableWidget;
	public GameObject addMoneyPanel;
	public GameObject tableMenuPanel;

	public UISprite messageSprite;
	public UILabel messageLabel;

	public GameObject leaveButton;
	public GameObject joinButton;
	
	public GameObject Help_Obj;
	public CommonGuide Guide_ObjTarget;

	/// <summary>
	/// UI seat index of the dealer, or -1 before any is known; updateCards starts dealing card
	/// backs at the seat after it, so -1 makes dealing start at seat 0.
	/// </summary>
	public int dealerPosition = -1;
	/// <summary>
	/// Per-UI-seat occupancy flags rebuilt by updateGameTableStatus; seats still at 0 afterwards
	/// are reset. Only the first siteInfo.Length entries are read.
	/// </summary>
	private int[] noEmptySeats = new int[9];

	/// <summary>
	/// Running pot totals; updateSiteInfo adds antes, showWinMoney subtracts winnings, and
	/// updateAmount overwrites both with server values.
	/// </summary>
	private long totalPotAmount;
	private long mainPotAmount;
	/// <summary>
	/// Call amount last shown on the auto-call option; when a new amount differs, a pending
	/// AutoCall is cancelled. updateCalculatePot zeroes it at each round end.
	/// </summary>
	private long lastCallAmount;
	/// <summary>
	/// The four server values below are zeroed at the start of each updatePlayerAction that gets
	/// past its early exits, then refilled when it is the main player's turn; getCallAmount prefers
	/// serverCallAmount whenever it is nonzero.
	/// </summary>
	private long serverCallAmount;
	private long serverRaiseAmount;
	private long serverBalance;
	private long serverBetAmount;
	private EasyPlayerTimerCD actionTimer;
	/// <summary>
	/// Limits the win or lose sound to the first showWinMoney of a hand; updateGameTableStatus
	/// clears it.
	/// </summary>
	private bool playWinSoundOnce;

	#region Property
	/// <summary>
	/// Assigned in Start from TablePresenter.Instance.TableData; updateGameTableStatus writes IDs,
	/// bets and the hand state into the same object.
	/// </summary>
	public MTexasPokerFrame.GameTableData TableData
	{
		get;
		set;
	}
	/// <summary>
	/// Taken from GameContext on every updateGameTableStatus; its seat link and in-game flag are
	/// set there and in joinTable.
	/// </summary>
	public MTexasPokerFrame.Player PlayerMain
	{
		get;
		set;
	}
	public MTexasPokerFrame.GameCapacity Capacity
	{
		get;
		set;
	}
	#endregion 

	#region GuideHelp

	public void Click_GuideHelp()
	{
		if (Help_Obj != null)
		{
			Help_Obj.SetActive (true);
		}
	}
	public void Click_GuideHelp_Close()
	{
		if(Help_Obj!=null)
		{
			Help_Obj.SetActive (false);
		}
	}

	/// <summary>
	/// Builds a six-seat Texas hold'em GameTableData with fixed values and hands it to
	/// TablePresenter, then shows the guide and gives it to tableAction as its guide target.
	/// </summary>
	public void Start_GuideHelp()
	{
		Debug.Log(GetType().Name + ">> Click_GuideHelp");

		MTexasPokerFrame.GameTableData mGameTableData = new MTexasPokerFrame.GameTableData ();
		mGameTableData.ID=0; 
		mGameTableData.Ip="guideip";
		mGameTableData.Port=0;
		mGameTableData.Capacity=MTexasPokerFrame.GameCapacity.Six; 
		mGameTableData.Type=MTexasPokerFrame.GameType.GameType_TexasHD; 
		mGameTableData.Name="guidetablename";

		MTexasPokerUI.TablePresenter.Instance.TableData = mGameTableData;


		Guide_ObjTarget.show ();
		tableAction.setGuideHelperTarget (Guide_ObjTarget);
	}
	#endregion

	CommonLoading changeLoading;
	/// <summary>
	/// Contest tables (ContestID &gt; 0) cannot change table; the loading overlay is kept in
	/// changeLoading so hideLoading_ChangeTable can close it later.
	/// </summary>
	public void Click_ChangeTableButton(){
		if(TableData!=null && TableData.ContestID>0) return;
		
		changeLoading = CommonLoading.ShowCommonLoading(transform);

		TablePresenter.Instance.sendChangeTable();
	}

	public void hideLoading_ChangeTable(){
		if(changeLoading!=null) changeLoading.Close();
	}
	
	/// <summary>
	/// Opening the user window dims the main player's portrait to 0.2 alpha; closeFriendInfo
	/// restores it to 1.0.
	/// </summary>
	public void showFriendInfo(MTexasPokerFrame.Player friend){
		if (friend == null) {
			return;
		}
		Debug.Log("showFriendInfo  >> userid=" + friend.getID());
		if(UserInfo != null){
			UserInfo.SetActive(true);
			Table_User_window userInfoWindow = UserInfo.GetComponent<Table_User_window>();
			if(userInfoWindow != null){
				userInfoWindow.setUser(friend);
			}
			setPlayerMainPortraitAlpha(0.2f);
		}
	}

	/// <summary>
	/// UI seat 0 is always the main player's seat because of the seat rotation, so this dims or
	/// restores the main player's own portrait.
	/// </summary>
	public void setPlayerMainPortraitAlpha(float alpha){
		Table_SeatInfo playerMainSeatInfo = SeatInfo(0);
		if (playerMainSeatInfo != null && playerMainSeatInfo.playerPortraitTexture != null) {
			playerMainSeatInfo.playerPortraitTexture.alpha = alpha;
		}
	}

	public void closeFriendInfo(){
		if(UserInfo != null){
			UserInfo.SetActive(false);
			setPlayerMainPortraitAlpha(1.0f);
		}
	}

	/// <summary>
	/// Returns null for a missing array, an index outside 0..Length-1, or an empty slot; SeatInfo
	/// builds on this to get the Table_SeatInfo component.
	/// </summary>
	public GameObject SiteInfo (int index){
		if (siteInfo == null) {
			return null;
		}
		if (index >= 0 && index < siteInfo.Length && siteInfo[index] != null) {
			return siteInfo[index];
		}
		return null;
	}

	public Table_SeatInfo SeatInfo (int index){
		GameObject gobj = SiteInfo(index);
		if (gobj != null) {
			return gobj.GetComponent<Table_SeatInfo>();
		}
		return null;
	}

	/// <summary>
	/// Same bounds and null guard as SiteInfo, applied to the public card slots.
	/// </summary>
	public GameObject GetPublicCard(int index){
		if(index >= 0 && index < publicCards.Length && publicCards[index] != null){
			return publicCards[index];
		}
		return null;
	}

	public FlipCard GetPublicCardFlip(int index){
		GameObject gobj = GetPublicCard(index);
		if (gobj != null) {
			return gobj.GetComponent<FlipCard>();
		}
		return null;
	}

	/// <summary>
	/// Restores a public card to the position cached in Start; indexes outside the cache are
	/// ignored.
	/// </summary>
	public void ResetPublicCardPosition(int index){
		if(index >= 0 && index < publicCardsPositions.Length){
			GameObject gobj = GetPublicCard(index);
			if (gobj != null) {
				gobj.transform.localPosition = publicCardsPositions[index];
			}
		}
	}

	public void onShowMainPotButtonClick(){
		mainPotContainerSprite.gameObject.SetActive(!mainPotContainerSprite.gameObject.activeSelf);
	}

	/// <summary>
	/// Children are walked from last to first so that reparenting a chip, which removes it from
	/// chipsFrom, never shifts a child that has not been visited yet. Each target spot comes from
	/// chipsTo's current child count. Without ownership transfer that count stays fixed, so every
	/// chip flies to the same spot. With bRemoveChipAfterMove each chip gets its own RemoveMyself
	/// callback and del is ignored; otherwise del runs once per chip moved.
	/// </summary>
	public void MoveChips(Transform chipsFrom, Transform chipsTo, float moveDuration, bool bTransferOwnership, bool bRemoveChipAfterMove, UITweener.Method method, EventDelegate del){
		int chipCount = 0;
		for (int index = chipsFrom.childCount - 1; index >= 0; -- index) {
			Transform objTransform = chipsFrom.GetChild(index);
			if (bTransferOwnership) {
				objTransform.parent = chipsTo;
				objTransform.gameObject.layer = chipsTo.gameObject.layer;
			}
			Vector3 targetPostion = Chips_Widget.GetDefaultChipPosition(chipsTo.childCount); 
			UIUtils.MoveTo(objTransform, chipsTo, 
			               targetPostion,
			               moveDuration, 
			               0,
			               method, 
			               bRemoveChipAfterMove ? 
				new EventDelegate(EasyRemoveSelf.EnsureEasyAction(objTransform.gameObject), "RemoveMyself"):del);
			++ chipCount;
		}
	}

	#region TableStatus

	/// <summary>
	/// Rebuilds the whole table from a status snapshot: table labels, public cards, pots, seats,
	/// the dealer button, the main player's state and the hand cards. Other responses build on the
	/// seat layout this leaves behind.
	/// </summary>
	public void updateGameTableStatus(MTexasPokerFrame.GetGameTableStatusResponse response){
		PlayerMain = MTexasPokerFrame.GameContext.Instance.Player;
		// The action time from the response becomes the total countdown length used by
		// updatePlayerAction's seat timer.
		MTexasPokerFrame.Config.PLAYER_WAIT_TIME = response.getActionTime();
		TableData.ID = response.getGameTableID();
		TableData.ContestID = response.getContestID();
		if (tableName != null) {
			// A table name gives "Name ID", for example "Beginner 12". Without one, the contest
			// name is used when ContestID is not -1. If neither applies, the label keeps its old
			// text.
			if (TableData.Name != null && TableData.Name.Length > 0) {
				tableName.text = TableData.Name + " " + TableData.ID;
			}else if (TableData.ContestID != -1) {
				MTexasPokerFrame.Contest contest = MTexasPokerFrame.GameContext.Instance.getContestById(TableData.ContestID);
				if (contest != null) {
					string contestName = contest.getName();
					if (contestName != null && contestName.Length > 0) {
						tableName.text = contestName;
					}
				}
			}
		}
		TableData.BetHigh = response.getGameTableBetHigh();
		TableData.BetLow = response.getGameTableBetLow();
		if (tableMaxBuyIn != null) {
			tableMaxBuyIn.text = TableData.BetHigh.ToString();
		}
		if (tableMinBuyIn != null) {
			tableMinBuyIn.text = TableData.BetLow.ToString();
		}

		// Clears the running timer, action bar, card type, seat dimming, the contest waiting list
		// and the occupancy flags before anything is repopulated.
		stopActionTimer();
		tableAction.clearStatus();
		tableAction.setShowHandCardBtn(false);
		tableAction.hideCardType();
		resetSeatPlayerTextureColor();
		if (playersForContest != null) {
			PlayersForContest.Clear();
		}
		for (int i = 0; i < noEmptySeats.Length; i++) {
			noEmptySeats[i] = 0;
		}

		// 重置公共牌
		for (int index = 0; index < publicCards.Length; index ++) {
			// Every public card is flipped back first; the response then reveals only as many as
			// it carries, in slots 0..n-1.
			FlipCard flipCard = GetPublicCardFlip(index);
			flipCard.ResetFlipCard();
		}
		MTexasPokerFrame.Card[] cards = response.getCards();
		if (cards != null) {
			for (int i = 0; i < cards.Length; i++) {
				GameObject publicCardObj = GetPublicCard(i);
				if (publicCardObj != null) {
					publicCardObj.SetActive(true);
				}
				FlipCard flipCard = GetPublicCardFlip(i);
				if (flipCard != null) {
					flipCard.UpdateCard(cards[i]);
				}
			}
		}
		// A delay of 0 makes updateAmount refresh both pot labels at once instead of waiting for
		// chip animations.
		updateAmount(response.getPotAmount(), response.getMainPotAmount(), response.getSidePoolList(), 0);

		// Clears win highlights, titles and win card types left over from an earlier hand.
		for (int index = 0; index < siteInfo.Length; index ++) {
			Table_SeatInfo seat = SeatInfo(index);
			if (seat != null) {
				seat.hideAllHandCardsWin();
				seat.ResetPlayerTitle();
				seat.showWinCardType(false);
			}
		}

		bool mainPlayerSeated = false;
		MTexasPokerFrame.Player[] players = response.getSitePlayer();
		if (players != null) {
			// The main player's server seat must become the rotation offset before any seat index
			// is mapped, because playerSiteIndex2UISiteIndex depends on it.
			for (int i = 0; i < players.Length; i++) {
				if (isPlayerMainID(players[i].getID())) {
					logic2UISeatIndexOffset = players[i].getSite();
					mainPlayerSeated = true;
					break;
				}
			}
			// On a contest table with the main player not yet seated, the players are buffered
			// until joinTable sees the main player and can compute the rotation.
			if (!mainPlayerSeated) {
				if (TableData != null && TableData.ContestID > 0) {
					PlayersForContest.AddRange(players);
				}
			}else{
				for (int i = 0; i < players.Length; i++) {
					MTexasPokerFrame.Player player = players[i];
					if (player == null) {
						continue;
					}
					// With siteNum 6 and offset 2, server seat 4 maps to (4+6-2)%6 = 2, and the
					// main player's seat 2 maps to 0.
					int index = playerSiteIndex2UISiteIndex(player.getSite());
					noEmptySeats[index] = 1;
					Table_SeatInfo seatInfo = SeatInfo(index);
					if (seatInfo != null) {
						seatInfo.Site = index;
						seatInfo.Player = player;
					}
					if (player.getPlayerRole() == MTexasPokerFrame.PlayerRole.Dealer) {
						dealerPosition = index;
						SetDealerPosition(seatInfo, false);
					}
					if (isPlayerMainID(player.getID())) {
						mainPlayerSeated = true;
						seatInfo.drawHandCards(player.getCards(), true);
						PlayerMain.setSite(player.getSite(), false);
						PlayerMain.setSeatInfo(seatInfo);
						PlayerMain.setInGame(player.isInGame());
						// A status of 2 switches the bar to the back-to-game controls; otherwise a
						// main player not in the current hand sees the join-wait status.
						if (player.getStatus() == 2) {
							showBack2Game();
						}else if (!player.isInGame()) {
							tableAction.showJoinWaitStatus();
						}
						// All-in and fold statuses are restored so the action bar stays locked for
						// the rest of the hand.
						switch (player.getAction()) {
							case MTexasPokerFrame.TexasPokerAction.TexasPokerAction_AllIn:
								tableAction.showAllinStatus();
								break;
							case MTexasPokerFrame.TexasPokerAction.TexasPokerAction_Fold:
								tableAction.showFoldStatus();
								break;
						}
					}
				}
			}
		}
		// A main player who is not seated loses the in-game flag and the seat link. On a cash
		// table (ContestID < 1) the client also quits the table and leaves at once, while contest
		// tables keep showing the game.
		if (!mainPlayerSeated) {
			PlayerMain.setInGame(false);
			PlayerMain.setSeatInfo(null);
			if (TableData != null && TableData.ContestID < 1) {
				TablePresenter.Instance.sendQuitGameTableCommand(MTexasPokerFrame.QuitGameTableCommand.CLOSE_WINDOW);
				backToLobby_Confirm();
			}
		}
		// Seats that no player filled above are reset.
		for (int index = 0; index < siteInfo.Length; index ++) {
			if (noEmptySeats[index] == 0) {
				SeatInfo(index).reset();
			}
		}

		// When the parsed hand state is not the enum's default value, each seated player's known
		// cards are redrawn, and in-game players who have not folded get card backs. Otherwise
		// every seat's cards are cleared.
		TableData.State = MTexasPokerFrame.CTexasPokerGameState.fromString(response.getHand());
		if (TableData.State != default(MTexasPokerFrame.TexasPokerGameState)) {
			foreach (GameObject seatObj in siteInfo) {
				Table_SeatInfo seat = seatObj.GetComponent<Table_SeatInfo>();
				if (seat != null && seat.Player != null) {
					seat.drawHandCards(seat.Player.getCards(), false);
					if (seat.Player.isInGame() && seat.LastAction != MTexasPokerFrame.TexasPokerAction.TexasPokerAction_Fold) {
						seat.drawSmallCard(TableData.Type, false, null, 0, 0);
					}
				}
			}
		}else{
			foreach (GameObject seatObj in siteInfo) {
				Table_SeatInfo seat = seatObj.GetComponent<Table_SeatInfo>();
				if (seat != null) {
					seat.drawHandCards(null, true);
					seat.clearSmallCards();
				}
			}
		}
		playWinSoundOnce = false;
	}

	/// <summary>
	/// The dealer seat from the server is rotated into a UI index before the button slides there
	/// over 0.2 seconds.
	/// </summary>
	public void UpdateAssignDealer(MTexasPokerFrame.AssignDealerResponse response){
		if (response != null) {
			Table_SeatInfo seatInfo = searchSiteInfo(response.getPlayerID());
			if (seatInfo != null) {
				dealerPosition = playerSiteIndex2UISiteIndex(response.getDealerPosition());
				SetDealerPosition(seatInfo, true);
			}
		}
	}

	/// <summary>
	/// Overload for a UI seat index; the missing sprite and empty seat cases stop here before the
	/// seat overload runs.
	/// </summary>
	public void SetDealerPosition(int uiSeatIndex, bool bAnimation){
		if (dealerSprite == null || SeatInfo(uiSeatIndex) == null) {
			return;
		}
		Table_SeatInfo seatInfo = SeatInfo(uiSeatIndex);
		SetDealerPosition(seatInfo, bAnimation);
	}

	/// <summary>
	/// Moves the dealer sprite onto the seat's dealerWidget, animated over 0.2 seconds or placed
	/// instantly.
	/// </summary>
	public void SetDealerPosition(Table_SeatInfo seatInfo, bool bAnimation){
		if (dealerSprite == null || seatInfo == null) {
			return;
		}
		UIUtils.MoveTo(dealerSprite.transform, seatInfo.dealerWidget.transform, bAnimation ? 0.2f : 0f, 0f, UITweener.Method.Linear, null);
	}

	private void resetPlayerMain(){
		PlayerMain.setInGame(false);
		PlayerMain.setSeatInfo(null);
	}

	/// <summary>
	/// Clearing the main player's own seat on a cash table opens the back-to-lobby dialog instead
	/// of resetting the seat.
	/// </summary>
	public void resetSeatInfo(int playerID){
		if (isPlayerMainID(playerID) && TableData != null && TableData.ContestID < 1) {
			backToLobby();
			return;
		}
		Table_SeatInfo seatInfo = searchSiteInfo(playerID);
		if (seatInfo != null) {
			seatInfo.reset();
		}
	}

	/// <summary>
	/// Closes a betting round. Pot labels wait chip_move_duration so the numbers change as the
	/// chips arrive. Each bettor's chips fly to the table centre, and ResetBetAmount runs once per
	/// chip moved.
	/// </summary>
	public void updateCalculatePot(MTexasPokerFrame.CalculatePotResponse response){
		updateAmount(response.getPotAmount(), response.getMainPotAmount(), response.getSidePoolList(), LanraVio.ScriptVariable.chip_move_duration);
		lastCallAmount = 0;
		for (int index = 0; index < siteInfo.Length; index ++) {
			Table_SeatInfo seat = SeatInfo(index);
			if (seat != null && seat.Player != null) {
				if (seat.BetAmount > 0) {
					MoveChips(seat.chipsWidget.transform, midTableWidget.transform, LanraVio.ScriptVariable.chip_move_duration, false, false, UITweener.Method.EaseOut, new EventDelegate(seat, "ResetBetAmount"));
				}
				// All-in and fold stay set across rounds because later code checks them for card
				// backs and action status; any other last action returns to Invalid.
				if (seat.LastAction != MTexasPokerFrame.TexasPokerAction.TexasPokerAction_AllIn && seat.LastAction != MTexasPokerFrame.TexasPokerAction.TexasPokerAction_Fold) {
					seat.LastAction = MTexasPokerFrame.TexasPokerAction.TexasPokerAction_Invalid;
				}
			}
		}
	}

	/// <summary>
	/// Both amounts are stored at once, but with a positive delay the labels update through an
	/// EasyDelay on each label object. ClearOnFinished runs first so repeated calls do not stack
	/// callbacks. A hidden main pot container gets its label updated straight away. sidePool is not
	/// read here.
	/// </summary>
	public void updateAmount(long amount, long mainPool, long[] sidePool, float delayTime){
		mainPotAmount = mainPool;
		totalPotAmount = amount;
		if (delayTime <= 0) {
			UpdateMainPotAmoutLabel();
			UpdateTotalPotAmountLabel();
		}else{
			if (mainPotContainerSprite != null) {
				if (mainPotContainerSprite.gameObject.activeSelf) {
					if (mainPotAmountLabel != null) {
						EasyDelay mainPotDelay = EasyDelay.EnsureEasyAction(mainPotAmountLabel.gameObject);
						if (mainPotDelay != null) {
							mainPotDelay.ClearOnFinished();
							mainPotDelay.AddOnFinished(new EventDelegate(this, "UpdateMainPotAmoutLabel"));
							mainPotDelay.DelayAction(delayTime);
						}
					}
				}else{
					UpdateMainPotAmoutLabel();
				}
			}
			if (totalPotAmountLabel != null) {
				EasyDelay totalPotDelay = EasyDelay.EnsureEasyAction(totalPotAmountLabel.gameObject);
				if (totalPotDelay != null) {
					totalPotDelay.ClearOnFinished();
					totalPotDelay.AddOnFinished(new EventDelegate(this, "UpdateTotalPotAmountLabel"));
					totalPotDelay.DelayAction(delayTime);
				}
			}
		}
	}

	/// <summary>
	/// A negative total is clamped to 0 in the stored field as well as in the label;
	/// numberToStringCharShrink formats the shown text.
	/// </summary>
	public void UpdateTotalPotAmountLabel(){
		if (totalPotAmountLabel != null) {
			if (totalPotAmount < 0) {
				totalPotAmount = 0;
			}
			totalPotAmountLabel.text = MTexasPokerFrame.Util.numberToStringCharShrink(totalPotAmount);
		}
	}

	public void UpdateMainPotAmoutLabel(){
		if (mainPotAmountLabel != null) {
			if (mainPotAmount < 0) {
				mainPotAmount = 0;
			}
			mainPotAmountLabel.text = MTexasPokerFrame.Util.numberToStringCharShrink(mainPotAmount);
		}
	}

	#endregion

	#region ShowGameMode
	/***********************************************/
	// 游戏设备处理相关

	void Start () {
		// TableScene is set before the status request goes out; Update sets it again every frame.
		TablePresenter.Instance.TableScene = this;
		PuppetMaster.Instance.ViewPlace = VIEW_PLACE.Table;
		UIUtils.resetBackgroundMusicVolume(gameObject);
		UIUtils.ResetModalWidgetRefCount(gameObject);

		TablePresenter.Instance.sendGameTableStatusCommand();

		// 公共牌初始化
		if(null != publicCards){
			// Positions are cached before the cards are hidden; updateGameTableStatus and
			// updateCards show them again.
			publicCardsPositions = new Vector3[publicCards.Length];
			for (int i = 0; i < publicCards.Length; i++) {
				publicCardsPositions[i] = publicCards[i].transform.localPosition;
				publicCards[i].SetActive(false);
			}
		}

		// UI seat 0 is flagged as the main player's seat, matching the seat rotation.
		if (null != siteInfo && SeatInfo(0) != null) {
			SeatInfo(0).PlayerMainSeat = true;
		}

		// All seats start hidden with no hand cards drawn.
		for (int index = 0; index < siteInfo.Length; index ++) {
			siteInfo[index].SetActive(false);
			SeatInfo(index).drawHandCards(null, false);
		}

		IsRenew = false;

		bool bContest = false;
		TableData = TablePresenter.Instance.TableData;
		if (TableData != null) {
			// Cash tables hide the contest player counter. Contest tables show it, load the
			// register count and title, show blinds as BetLow/BetHigh and request contest details.
			if (TableData.ContestID <= 0) {
				bContest = false;
				contestPlayerCountSlider.gameObject.SetActive(false);
				playerCount.SetActive(false);
			}else{
				bContest = true;
				contestPlayerCountSlider.gameObject.SetActive(true);
				playerCount.SetActive(true);
				MTexasPokerFrame.Contest contest = MTexasPokerFrame.GameContext.Instance.getContestById(TableData.ContestID);
				if (contest != null) {
					registerCount = contest.getRegisterCount();
					tableContestTitle.text = contest.getName();
				}else{
					tableContestTitle.text = string.Empty;
				}
				tableBetCount.text = "盲注：" + TableData.BetLow.ToString() + "/"+ TableData.BetHigh.ToString();
				TablePresenter.Instance.sendGetContestDetailInfoCommand();
				CongratulationLayer.gameObject.SetActive(false);
				// Parks the player-count panel off the left edge: with a screen width of 1280, a
				// panel width of 200 and a scale of 1, x = (-1280-200)/1 = -1480.
				playerCount.transform.localPosition = new Vector3((-Screen.width - playerCount.GetComponent<UIWidget>().localSize.x)/UIUtils.getUnityScaleY(gameObject), 0);
			}
			// Any capacity other than Six opens the back-to-lobby dialog.
			if(TableData.Capacity != MTexasPokerFrame.GameCapacity.Six){
				backToLobby();
			}
		}


		if (tableAction != null) {
			tableAction.setContest(TableData);
		}
		SoundPresenter.Instance.Play(bContest?"sound/music01":"sound/music13");//play background music

		// In guide mode the bet scroll bar is disabled while the guide runs.
		if(CommonGuide.StartGuideHelp)
		{
			Start_GuideHelp();
			tableAction.setScrollBarEnabled(false);
		}
	}
	
	/// <summary>
	/// Server responses are handled here, in the frame loop, so every response callback above runs
	/// during Update.
	/// </summary>
	void Update () {
		TablePresenter.Instance.TableScene = this;
		MTexasPokerFrame.ResponseDelegate.Instance.HandleResponse();

		// Time is accumulated through deltaTime, so at most one heartbeat goes out per frame, even
		// after a long stall.
		heartbeatTimer -= Time.deltaTime;
		if (heartbeatTimer <= 0){
			heartbeatTimer = 30f;
			LobbyPresenter.Instance.sendHeartBeatCommand();
			TablePresenter.Instance.sendHeartBeatCommand();
		}

		checkMyContestTime -= Time.deltaTime;
		if (checkMyContestTime < 0) {
			checkMyContestTime = 5f;
			checkContest();
		}
	}

	/// <summary>
	/// Clears the presenter's reference so it no longer holds this destroyed component.
	/// </summary>
	void OnDestroy(){
		TablePresenter.Instance.TableScene = null;
	}

	void OnApplicationPause(bool paused){
		MTexasPokerFrame.GameContext.Instance.onPause (paused);	
	}
	/***********************************************/
	#endregion

	#region ShowCards
	public void ResetTable(){
		// Flips back every public card and clears every seat's hand cards and win highlights.
		for (int index = 0; index < publicCards.Length; index ++) {
			FlipCard flipCard = GetPublicCardFlip(index);
			flipCard.ResetFlipCard();
		}
		// 重置玩家手牌
		for (int index = 0; index < siteInfo.Length; index ++) {
			Table_SeatInfo seat = SeatInfo(index);
			seat.drawHandCards(null, true);
			seat.hideAllHandCardsWin ();
		}
	}
	#endregion

	#region SendActionCommand
	/***********************************************/
	// 给ProtocolHelper发送命令相关
	public void onFoldClicked(){
		// Fold and all-in hide the whole action bar and lock it in a status; check, bet and call
		// only reset it.
		TablePresenter.Instance.sendFoldCommand();
		tableAction.hideAction();
		tableAction.showFoldStatus();
		getPlayerMainSeatInfo().PlaySoundEffect("sound/table_fold");
	}
	
	public void onCheckClicked(){
		TablePresenter.Instance.sendCheckCommand();
		tableAction.resetStatus();
		getPlayerMainSeatInfo().PlaySoundEffect("sound/table_check");
	}
	
	public void onBetClicked(){
		// The bet amount is the current scroll bar value, whose range updatePlayerAction sets from
		// getMinBet to getMaxBet.
		TablePresenter.Instance.sendBetCommand(tableAction.getScroolBarAmount());
		tableAction.resetStatus();
		getPlayerMainSeatInfo().PlaySoundEffect("sound/table_bet");

	}
	
	public void onCallClicked(){
		TablePresenter.Instance.sendCallCommand(tableAction.getCallAmount());
		tableAction.resetStatus();
		getPlayerMainSeatInfo().PlaySoundEffect("sound/table_call");
	}
	
	public void onRaiseClicked(){
		if (PlayerMain != null && PlayerMain.getSeatInfo() != null) {
			// The scroll bar shows the player's total bet for the round, because its range starts
			// at BetAmount, so the amount already bet is taken off. With BetAmount 20 and the
			// slider at 100, the raise sent is 80.
			TablePresenter.Instance.sendRaiseCommand(tableAction.getScroolBarAmount() - PlayerMain.getSeatInfo().BetAmount);
		}
		tableAction.resetStatus();
		getPlayerMainSeatInfo().PlaySoundEffect("sound/table_bet");
	}
	
	public void onAllinClicked(){
		TablePresenter.Instance.sendAllInCommand();
		tableAction.hideAction();
		tableAction.showAllinStatus();
		getPlayerMainSeatInfo().PlaySoundEffect("sound/table_allin");
	}

	// 预操作
	public void onAutoFoldClicked(){
		// Pre-actions are only stored in tableAction; updatePlayerAction carries them out when the
		// main player's turn arrives.
		tableAction.chooseAutoAction(AutoAction.AutoFold);
		getPlayerMainSeatInfo().PlaySoundEffect("sound/table_fold");
	}
	
	public void onAutoCheckClicked(){
		tableAction.chooseAutoAction(AutoAction.AutoCheck);
		getPlayerMainSeatInfo().PlaySoundEffect("sound/table_check");
	}
	public void onAutoFoldCheckClicked(){
		tableAction.chooseAutoAction(AutoAction.AutoCheckFold);
		getPlayerMainSeatInfo().PlaySoundEffect("sound/table_fold");
	}
	public void onAutoCallClicked(){
		tableAction.chooseAutoAction(AutoAction.AutoCall);
		getPlayerMainSeatInfo().PlaySoundEffect("sound/table_call");
	}
	public void onAutoCallAnyClicked(){
		tableAction.chooseAutoAction(AutoAction.AutoCallAny);
		getPlayerMainSeatInfo().PlaySoundEffect("sound/table_call");
	}
	public void onAutoAllinClicked(){
		tableAction.chooseAutoAction(AutoAction.Allin);
		getPlayerMainSeatInfo().PlaySoundEffect("sound/table_allin");
	}
	/// <summary>
	/// Leaves the back-to-game state and swaps the leave and join buttons back.
	/// </summary>
	public void onBack2GameClicked(){
		TablePresenter.Instance.sendBackToGameCommand();
		tableAction.setBackGameBtn(false);
		tableAction.statusType = StatusType.Null;
		leaveButton.SetActive(true);
		joinButton.SetActive(false);
	}
	public void onShowHandCardsClicked(){
		// Asks the server to reveal the main player's hand cards; the button is hidden even when
		// no cards are sent.
		if (PlayerMain != null && PlayerMain.getSeatInfo() != null) {
			Table_SeatInfo seatInfo = PlayerMain.getSeatInfo();
			if (seatInfo.HandsCards != null) {
				TablePresenter.Instance.sendShowPrivateCardCommand(seatInfo.HandsCards);
			}
		}
		tableAction.setShowHandCardBtn(false);
	}
	// 操作条
	public void onScrollBarValueChanged(){
		tableAction.onScrollBarValueChanged();
	}
	
	public void on3bbClicked(){
		bbClicked(3);
	}
	public void on5bbClicked(){
		bbClicked(5);
	}
	public void on10bbClicked(){
		bbClicked(10);
	}

	/// <summary>
	/// Sends n big blinds (BetHigh) as a bet when the bet button is showing, otherwise as a raise,
	/// passed unchanged. With BetHigh 20, the 3bb button sends 60.
	/// </summary>
	private void bbClicked(int n){
		if (tableAction.onShow_BetBtn()){
			TablePresenter.Instance.sendBetCommand(n * TableData.BetHigh);
		}else{
			TablePresenter.Instance.sendRaiseCommand(n * TableData.BetHigh);
		}
		tableAction.hideAction();
		tableAction.statusType = StatusType.Null;
		getPlayerMainSeatInfo().PlaySoundEffect();
	}

	/***********************************************/
	#endregion

	#region DealWithResponse
	/***********************************************/
	// 处理响应
	public void updatePlayerAction(MTexasPokerFrame.PlayerActionResponse playerAction){
		if(PlayerMain == null){
			return;
		}

		tableAction.hideAllAction();
		stopActionTimer();
		// The acting seat is found by server seat number, so the seat layout from
		// updateGameTableStatus or joinTable must already exist.
		Table_SeatInfo seatInfo = searchSiteInfo_SiteNo(playerAction.getSeatNO());
		
		if(null == seatInfo)
		{
			return;
		}

		// 获取下个操作玩家的信息
		long currentPlayer = playerAction.getPlayerID();
		MTexasPokerFrame.TexasPokerAction[] availableActions = playerAction.getAvailableActions();
		if(availableActions == null){ return;}
		// A single dealer, small blind or big blind action is a forced post, so it gets no
		// countdown.
		bool blindAction = availableActions.Length == 1
		   && (availableActions[0] == MTexasPokerFrame.TexasPokerAction.TexasPokerAction_Dealer 
		    || availableActions[0] == MTexasPokerFrame.TexasPokerAction.TexasPokerAction_SmallBlind 
		    || availableActions[0] == MTexasPokerFrame.TexasPokerAction.TexasPokerAction_BigBlind);
		
		// 设置倒计时
		if (!blindAction && null != seatInfo) {
			int remainingTime = playerAction.getRemainingTime();
			actionTimer = EasyPlayerTimerCD.EnsureEasyAction(seatInfo.playerBalanceSprite.gameObject);
			// Remaining time counts down out of the full wait time taken from the last table
			// status.
			actionTimer.StartTimerCD(remainingTime, MTexasPokerFrame.Config.PLAYER_WAIT_TIME);
			seatInfo.ShowPlayerHilight(true);
			seatInfo.ShowPlayerBalanceHilight(true);
		}
		
		// Back-to-game, all-in and fold states keep the bar as it is.
		if (tableAction.checkStatus_or( StatusType.Back2Game, StatusType.Allin, StatusType.Fold)) {
			return;	
		}
		
		Table_SeatInfo mainPlayerSeatInfo = PlayerMain.getSeatInfo();
		if (null == PlayerMain.getSeatInfo()) {
			return;
		}
		
		serverCallAmount = 0;
		serverRaiseAmount = 0;
		serverBalance = 0;
		serverBetAmount = 0;
		// The server amounts were just zeroed, so this call amount comes from the seat bets shown
		// on screen.
		long callAmount = getCallAmount(PlayerMain);
		if (true != isPlayerMainID(currentPlayer)) {
			if (PlayerMain.isInGame()){
				if(mainPlayerSeatInfo.isFold()){
					tableAction.showFoldStatus();
				}else if(mainPlayerSeatInfo.isAllIn()){
					tableAction.showAllinStatus();
				}else{
					// A table with Allin == 1 offers only auto fold and auto all-in.
					if(TableData.Allin == 1){
						tableAction.showAutoActionList(new AutoAction[]{AutoAction.AutoFold, AutoAction.Allin});
						tableAction.statusType = StatusType.AutoAction;
					}else{
						if( callAmount > 0){
							tableAction.showAutoActionList(new AutoAction[]{AutoAction.AutoFold, AutoAction.AutoCallAny});
							// 若下注额发生变化
							if(lastCallAmount != callAmount) {
								if (tableAction.checkAction(AutoAction.AutoCall)) {
									//restore
									tableAction.uncheckButton();
									tableAction.autoAction = AutoAction.Null;
								}
							}
							lastCallAmount = callAmount;
							tableAction.showAutoAction(AutoAction.AutoCall, callAmount);	
							tableAction.statusType = StatusType.AutoAction;
						}else{
							// With nothing to call, the check-style list appears only when the
							// main player has not acted this round.
							if (PlayerMain.getSeatInfo().LastAction == MTexasPokerFrame.TexasPokerAction.TexasPokerAction_Invalid) {
								tableAction.showAutoActionList(new AutoAction[]{AutoAction.AutoFold, AutoAction.AutoCheck, AutoAction.AutoCallAny});
								tableAction.statusType = StatusType.AutoAction;
							}
						}
					}
				}
			}
			return;
		}
		
		serverBalance = playerAction.getPlayerBalance();
		serverBetAmount = playerAction.getBetAmount();
		
		// The seat widgets take the server's balance and bet so later slider limits use current
		// numbers.
		if (seatInfo.Balance != serverBalance) {
			seatInfo.Balance = serverBalance;
		}
		if (seatInfo.BetAmount != serverBetAmount) {
			seatInfo.BetAmount = serverBetAmount;
		}
		
		// 取得玩家可选操作集
		bool canCheck = false;
		bool canFold = false;
		bool canRaise = false;
		bool canBet = false;
		bool canCall = false;

		// 对操作集里的操作，进行分类处理

		foreach (MTexasPokerFrame.TexasPokerAction action in availableActions) {
			switch (action) {
				case MTexasPokerFrame.TexasPokerAction.TexasPokerAction_Dealer:
					return;
				case MTexasPokerFrame.TexasPokerAction.TexasPokerAction_BigBlind:
					return;
				case MTexasPokerFrame.TexasPokerAction.TexasPokerAction_SmallBlind:
					return;
				case MTexasPokerFrame.TexasPokerAction.TexasPokerAction_Fold:
					canFold = true;
					break;
				case MTexasPokerFrame.TexasPokerAction.TexasPokerAction_Check:
					canCheck = true;
					break;
				case MTexasPokerFrame.TexasPokerAction.TexasPokerAction_Raise:
					canRaise = true;
					serverRaiseAmount = playerAction.getRaiseAmount();
					break;
				case MTexasPokerFrame.TexasPokerAction.TexasPokerAction_Call:
					canCall = true;
					serverCallAmount = playerAction.getCallAmount();
					// The server's call amount overrides the one computed from the seat widgets.
					if (serverCallAmount != callAmount){
						callAmount = serverCallAmount;
					}
					break;
				case MTexasPokerFrame.TexasPokerAction.TexasPokerAction_Bet:
					canBet = true;
					break;
			}
		}
		
		// 如果预操作按钮已经选择
		tableAction.uncheckButton();
		
		// The stored auto action is taken and cleared, so it fires at most once.
		AutoAction autoAction = tableAction.autoAction;
		tableAction.autoAction = AutoAction.Null;
		// 若下注额发生变化， autoAction schange to default
		if (callAmount != lastCallAmount && autoAction == AutoAction.AutoCall) {
			autoAction = AutoAction.Null;
		}
		
		// Each auto action is sent only if the allowed actions permit it; otherwise control falls
		// through to the normal buttons. AutoCheckFold prefers checking. AutoCall and AutoCallAny
		// with neither call nor check allowed send the whole balance as a call.
		if (autoAction == AutoAction.Allin) {
			TablePresenter.Instance.sendAllInCommand();
			getPlayerMainSeatInfo().PlaySoundEffect();
			return;
		} else if (autoAction == AutoAction.AutoFold) {
			if (canFold) {
				TablePresenter.Instance.sendFoldCommand();
				return;
			}
		} else if (autoAction == AutoAction.AutoCheck) {
			if (canCheck){
				TablePresenter.Instance.sendCheckCommand();
				return;
			}
		} else if (autoAction == AutoAction.AutoCheckFold) {
			if (canCheck && canFold) {
				TablePresenter.Instance.sendCheckCommand();
				return;
			} else if (canCheck) {
				TablePresenter.Instance.sendCheckCommand();
				return;
			} else if (canFold) {
				TablePresenter.Instance.sendFoldCommand();
				return;
			}
		} else if (autoAction == AutoAction.AutoCallAny) {
			if (canCall) {
				TablePresenter.Instance.sendCallCommand(callAmount);
				return;
			} else if (!canCheck) {
				TablePresenter.Instance.sendCallCommand(seatInfo.Balance);//Allin
				return;
			}
		} else if (autoAction == AutoAction.AutoCall) {
			if (canCall) {
				TablePresenter.Instance.sendCallCommand(callAmount);
				return;
			} else if (!canCheck) {
				TablePresenter.Instance.sendCallCommand(seatInfo.Balance);//Allin
				return;
			}
		}
		
		if (canFold) {
			tableAction.showFoldBtn();
		}
		
		if (canCheck) {
			tableAction.showCheckBtn();
		}
		
		// Tables with Allin == 1 offer only fold, check and all-in.
		if (TableData.Allin == 1) {
			tableAction.showAllinBtn();
			tableAction.statusType = StatusType.Action;
			return;
		}
		if (canBet) {
			// The bet slider runs from getMinBet to getMaxBet and starts at 0.
			tableAction.setScollBarMax_Min(getMinBet(), getMaxBet());
			tableAction.showBetBtn();
			tableAction.showScrollbar(0);
			
		} else if (canCall && canRaise) {
			tableAction.showCallBtn();
			tableAction.showRaiseBtn();
			tableAction.setCallLaber(callAmount);
			
			// The slider is in total-bet terms: with BetAmount 20, a raise amount of 40 from the
			// server and a no-limit balance of 500, it runs from 60 to 520.
			long minCallAmount = seatInfo.BetAmount + getMinRaise();
			long maxCallAmount = seatInfo.BetAmount + getMaxRaise();
			
			tableAction.setScollBarMax_Min(minCallAmount, maxCallAmount);
			tableAction.showScrollbar(seatInfo.BetAmount);
			
		} else if (canCall) {
			tableAction.showCallBtn();
			tableAction.setCallLaber(callAmount);
			// Reason 2 adds an all-in button; reasons 3, 4 and any other value leave only call.
			switch (playerAction.getCannotRaiseReason()) { // 不能加注
				case 3:
				case 4:
					break;
				case 2:{
					tableAction.showAllinBtn();
				}
					break;
			}
		} else if (canRaise) {
			long minCallAmount = seatInfo.BetAmount + getMinRaise();
			long maxCallAmount = seatInfo.BetAmount + getMaxRaise();
			
			tableAction.setScollBarMax_Min(minCallAmount, maxCallAmount);
			tableAction.showRaiseBtn();
			tableAction.showScrollbar(seatInfo.BetAmount);
		} else if (!canCheck) {
			// call allin
			tableAction.showAllinBtn();
		} else {
			// null
			tableAction.showAllinBtn();
		}
		tableAction.statusType = StatusType.Action;
	}

	/// <summary>
	/// Does nothing unless a countdown is running; otherwise it stops it and clears every seat's
	/// highlight.
	/// </summary>
	public void stopActionTimer(){
		if (null != actionTimer) {
			actionTimer.StopTimerCD();
			actionTimer = null;
			for (int index = 0; index < siteInfo.Length; index ++) {
				Table_SeatInfo seat = SeatInfo(index);
				if (seat != null) {
					seat.ShowPlayerHilight(false);
				}
				seat.ShowPlayerBalanceHilight(false);
			}
		}
	}

	/***********************************************/
	#endregion
	#region TemporaryMethod
	/***********************************************/
	// 移除同步的临时方法
	
	// 本地添加，更改选项的 enableness 和 appearance
	private void updateBBButton(UIImageButton button, bool enable){
		if (button.enabled == enable) {
			return;
		}
		button.enabled = enable;
		BoxCollider boxCollider = button.transform.GetComponent<BoxCollider>();
		boxCollider.enabled = enable;
		UISprite buttonSprite = button.transform.GetComponent<UISprite>();
		Color spriteColor = buttonSprite.color;
		if (enable) {
			spriteColor.b = spriteColor.g = spriteColor.r = 1f;
		}else{
			spriteColor.b = spriteColor.g = spriteColor.r = 0.5f;
		}
		buttonSprite.color = spriteColor;
	}
	
	/// <summary>
	/// Running it again is harmless: an existing back-to-game status returns early.
	/// </summary>
	private void showBack2Game(){
		if (tableAction.checkStatus(StatusType.Back2Game)) {
			return;
		}
		tableAction.clearStatus();
		tableAction.statusType = StatusType.Back2Game;
		tableAction.setBackGameBtn(true);
		leaveButton.SetActive(false);
		joinButton.SetActive(true);
	}
	
	public void showCardPattern(long playerId, int type){
		Table_SeatInfo seatInfo = searchSiteInfo(playerId);
		if (seatInfo == null) {
			return;
		}
		// The int from the server is cast to CardPattern; only the main player also gets the
		// pattern name on the action bar.
		seatInfo.CardType = (MTexasPokerFrame.CardPattern)type;
		if (isPlayerMainID(playerId)) {
			tableAction.setCartType(MTexasPokerFrame.Util.CardPatternToString((MTexasPokerFrame.CardPattern)type));
		}
	}
	
	private void updateCallAmount(long amount)
	{
		tableAction.setCallLaber(amount);
	}
	
	private void updateAutoCallAmount(long amount)
	{
		tableAction.setAutoCallLaber(amount);
	}
	
	/// <summary>
	/// Matches server seat numbers, not UI indexes; the first seat whose player sits there is
	/// returned.
	/// </summary>
	private Table_SeatInfo searchSiteInfo_SiteNo(int siteNo){
		Table_SeatInfo seatInfo = null;
		for (int index = 0; index < siteInfo.Length; index ++) {
			seatInfo = SeatInfo(index);
			if (seatInfo != null && seatInfo.Player != null && siteNo == seatInfo.Player.getSite()) {
				return seatInfo;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Finds the first seat whose player ID equals playerID.
	/// </summary>
	private Table_SeatInfo searchSiteInfo(long playerID){
		Table_SeatInfo seatInfo = null;
		for (int index = 0; index < siteInfo.Length; index ++) {
			seatInfo = SeatInfo(index);
			if (playerID == seatInfo.getPlayerID()) {
				return seatInfo;
			}
		}
		return null;
	}
	
	// 跟注金额计算，注意跟注额为负的时候
	private long getCallAmount(MTexasPokerFrame.Player player) {
		if (player == null) {
			return 0;
		}
		Table_SeatInfo playerSeatInfo = searchSiteInfo(player.getID());
		if (playerSeatInfo == null) {
			return 0;
		}
		if (serverCallAmount != 0) {
			return serverCallAmount;
		}
		
		long callAmount = 0;
		
		long playerBet = playerSeatInfo.BetAmount;
		
		Table_SeatInfo tmpSeat;
		for (int index = 0; index < siteInfo.Length; index ++) {
			tmpSeat = SeatInfo(index);
			if (tmpSeat != null && tmpSeat.BetAmount > callAmount) {
				callAmount = tmpSeat.BetAmount;
			}
			
		}
		if (callAmount == 0) {
			return 0;
		}
		
		long playerBalance = playerSeatInfo.Balance;
		long callAmountDiff = callAmount - playerBet;
		
		if (callAmountDiff <= 0) {
			return 0;
		}
		
		long beting = TableData.BetHigh;
		if (playerBet + callAmountDiff < beting) {
			callAmountDiff = beting - playerBet;
		}
		
		return callAmountDiff <= playerBalance ? callAmountDiff : playerBalance;
	}
	
	/// <summary>
	/// The smaller of the balance and getMinGameBet, so a short stack can still bet everything it
	/// has.
	/// </summary>
	private long getMinBet(){
		if (PlayerMain == null) {
			return 0;
		}
		Table_SeatInfo playerSeatInfo = PlayerMain.getSeatInfo();
		if (playerSeatInfo == null) {
			return 0;
		}
		
		long mainBalance = playerSeatInfo.Balance;
		long minGameBet = getMinGameBet();
		return mainBalance > minGameBet ? minGameBet : mainBalance;
	}
	
	/// <summary>
	/// No-limit and pot-limit games, and any game preflop or on the flop, use BetHigh. Other limit
	/// types on the turn or river double it, so BetHigh 20 gives 40.
	/// </summary>
	private long getMinGameBet(){
		long minBet = TableData.BetHigh;
		MTexasPokerFrame.GameLimitType limitType = TableData.LimitType;
		MTexasPokerFrame.TexasPokerGameState state = TableData.State;
		if (limitType == MTexasPokerFrame.GameLimitType.UN_LIMIT || limitType == MTexasPokerFrame.GameLimitType.POOL_LIMIT||(state == MTexasPokerFrame.TexasPokerGameState.Flop || state == MTexasPokerFrame.TexasPokerGameState.Preflop)) {//TableData limitType
			minBet = TableData.BetHigh;
		} else if (state == MTexasPokerFrame.TexasPokerGameState.Turn || state == MTexasPokerFrame.TexasPokerGameState.River) {
			minBet = TableData.BetHigh * 2;
		}
		return minBet;
	}
	
	/// <summary>
	/// Fixed limit caps the bet at the minimum, no-limit at the balance, and pot limit at the
	/// smaller of balance and total pot. Any other limit type gives 0.
	/// </summary>
	private long getMaxBet(){
		if (PlayerMain == null) {
			return 0;
		}
		Table_SeatInfo playerSeatInfo = PlayerMain.getSeatInfo();
		if (playerSeatInfo == null) {
			return 0;
		}
		
		long userBalance = 0;
		MTexasPokerFrame.GameLimitType limitType = TableData.LimitType;
		switch (limitType) {
			case MTexasPokerFrame.GameLimitType.LIMIT:
			{
				long mainBalance = playerSeatInfo.Balance;
				long minGameBet = getMinGameBet();
				userBalance = mainBalance > minGameBet ? minGameBet : mainBalance;
			}
				break;
			case MTexasPokerFrame.GameLimitType.UN_LIMIT:
				userBalance = playerSeatInfo.Balance;
				break;
			case MTexasPokerFrame.GameLimitType.POOL_LIMIT:
			{
				userBalance = playerSeatInfo.Balance;
				long potAmount = totalPotAmount;
				userBalance = userBalance > potAmount ? potAmount : userBalance;
			}
				break;
		}
		return userBalance;
	}
	
	/// <summary>
	/// The minimum raise is exactly the server's raise amount from the latest action response.
	/// </summary>
	private long getMinRaise(){
		return serverRaiseAmount;
	}
	
	/// <summary>
	/// Pot limit allows the smaller of balance and twice the call plus the pot: a call of 20 and a
	/// pot of 100 give 140. Fixed limit allows only the minimum raise.
	/// </summary>
	private long getMaxRaise(){
		Table_SeatInfo playerSeatInfo = PlayerMain.getSeatInfo();
		if (playerSeatInfo == null) {
			return 0;
		}
		
		long userBalance = 0;
		MTexasPokerFrame.GameLimitType limitType = TableData.LimitType;
		switch (limitType) {
		case MTexasPokerFrame.GameLimitType.LIMIT:
			userBalance = getMinRaise();
			break;
		case MTexasPokerFrame.GameLimitType.UN_LIMIT:
			userBalance = playerSeatInfo.Balance;
			break;
		case MTexasPokerFrame.GameLimitType.POOL_LIMIT:
		{
			userBalance = playerSeatInfo.Balance;
			long potAmount = getCallAmount(PlayerMain) * 2 + totalPotAmount;
			userBalance = userBalance > potAmount ? potAmount : userBalance;
		}
			break;
		}
		return userBalance;
	}
	
	/// <summary>
	/// Server seat number of the main player; the rotation puts that seat at UI index 0.
	/// </summary>
	private int logic2UISeatIndexOffset = 0;
	private int Logic2UISeatIndexOffset{
		get{
			return logic2UISeatIndexOffset;
		}
		
		set
		{
			logic2UISeatIndexOffset = value;
		}
	}

	/// <summary>
	/// Adding siteNum keeps the left side non-negative for seats in range, since C# % keeps the
	/// sign. With 6 seats and offset 4, server seat 1 maps to (1+6-4)%6 = 3.
	/// </summary>
	public int playerSiteIndex2UISiteIndex(int playerSiteIndex){	
		return (playerSiteIndex + siteNum - Logic2UISeatIndexOffset) % siteNum;
	}

	/// <summary>
	/// Inverse rotation: UI seat 3 with offset 4 gives (3+6+4)%6 = 1.
	/// </summary>
	public int uiSiteIndex2PlayerSiteIndex(int uiSiteIndex){
		return (uiSiteIndex + siteNum + Logic2UISeatIndexOffset) % siteNum;
	}
	
	/// <summary>
	/// Seats one player by rotating their server seat into a UI index; the offset must already be
	/// set.
	/// </summary>
	public void setSeatInfo(MTexasPokerFrame.Player player){
		if (player == null) {
			return;
		}
		int index = playerSiteIndex2UISiteIndex(player.getSite());
		Table_SeatInfo seatInfo = SeatInfo(index);
		seatInfo.Site = index;
		seatInfo.Player = player;
	}
	
	/// <summary>
	/// Buffer for players announced on a contest table before the main player's own seat is known.
	/// It is created lazily and only when ContestID &gt; 0, so it stays null on cash tables.
	/// </summary>
	private List<MTexasPokerFrame.Player> playersForContest;
	private List<MTexasPokerFrame.Player> PlayersForContest{
		get{
			if (playersForContest != null) {
				return playersForContest;
			}

			if (TableData != null && TableData.ContestID > 0) {
				playersForContest = new List<MTexasPokerFrame.Player>();
			}
			return playersForContest;
		}
	}

	//play for contest
	public void joinTable(MTexasPokerFrame.Player player){
		if (PlayerMain == null || player == null) {
			return;
		}
		if (PlayerMain.isInTable()) {
			setSeatInfo(player);
		}else{
			if (TableData != null && TableData.ContestID > 0) {
				if (PlayerMain.getID() == player.getID()) {
					logic2UISeatIndexOffset = player.getSite();
					int index;
					Table_SeatInfo seatInfo = SeatInfo(0);
					seatInfo.Site = 0;
					seatInfo.Player = player;
					PlayerMain.setSite(player.getSite(), false);
					PlayerMain.setSeatInfo(seatInfo);
					PlayerMain.setInGame(player.isInGame());
					foreach (MTexasPokerFrame.Player p in PlayersForContest) {
						index = playerSiteIndex2UISiteIndex(p.getSite());
						seatInfo = SeatInfo(index);
						seatInfo.Site = index;
						seatInfo.Player = p;
						if (p.getPlayerRole() == MTexasPokerFrame.PlayerRole.Dealer) {
							dealerPosition = index;
							SetDealerPosition(seatInfo, false);
						}
					}
					PlayersForContest.Clear();
				}else{
					PlayersForContest.Add(player);
				}
			}
		}
	}
	
	/// <summary>
	/// A nonzero player ID counts as a seated player.
	/// </summary>
	private int getSeatedPlayerCount(){
		int seatedPlayerCount = 0;
		for (int i = 0; i < siteInfo.Length; i++) {
			if (SeatInfo(i).getPlayerID() != 0) {
				seatedPlayerCount ++;
			}
		}
		return seatedPlayerCount;
	}

	private int getInGamePlayerCount(){
		int inGamePlayerCount = 0;
		for (int i = 0; i < siteInfo.Length; i++) {
			if (SeatInfo(i).getPlayerID() != 0 && SeatInfo(i).Player.isInGame()) {
				inGamePlayerCount ++;
			}
		}
		return inGamePlayerCount;
	}
	
	private Table_SeatInfo getPlayerMainSeatInfo(){
		for (int i = 0; i < siteInfo.Length; i++) {
			if (isPlayerMainID(SeatInfo(i).getPlayerID())) {
				return SeatInfo(i);
			}
		}
		return null;
	}

	/// <summary>
	/// In guide mode the main player is identified only by the fixed ID -100; otherwise by the
	/// PlayerMain ID.
	/// </summary>
	private bool isPlayerMainID(long id){
		if(MTexasPokerFrame.GuideHelper.Instance.InGuideHelper){
			return id == -100;
		}

		return PlayerMain != null && id == PlayerMain.getID();
	}
	
	public void showRefreshMoneyResult(MTexasPokerFrame.RefreshMoneyResponse res){
		if (res == null) {
			return;
		}
		// Status 1 is treated as success. With two or more seated players the chips are held for
		// the next hand. Otherwise the main seat's balance becomes the money taken plus the
		// returned balance straight away.
		if (res.getCommandStatus() == 1) {
			int seatedPlayerCount = getSeatedPlayerCount();
			if (seatedPlayerCount >= 2) {
				showMessage("您的游戏币将会在下一局带入！");
			}else{
				long money = res.getMoneyTaken();
				Table_SeatInfo seatInfo = getPlayerMainSeatInfo();
				if (seatInfo != null) {
					seatInfo.Balance = money + res.GetBalance();
				}
				showMessage("您的游戏币带入成功！");
			}
		}else{
			showMessage("您的游戏币带入失败！");
		}
	}
	// update player ante
	public void updateSiteAnteInfo(int siteNO, long ante, bool isAll){
		if (siteNO < 0 || siteNO >= siteInfo.Length) {
			return;
		}
		Table_SeatInfo seatInfo = searchSiteInfo_SiteNo(siteNO);
		updateSiteInfo(ante, isAll, seatInfo, true);
	}
	
	public void updatePlayerAnteInfo(long playerID, long ante, bool isAll, bool animation){
		Table_SeatInfo seatInfo = searchSiteInfo(playerID);
		updateSiteInfo(ante, isAll, seatInfo, animation);
	}
	
	// update player ante
	public void updatePlayerAnteInfo(long playerID, long ante, bool isAll){
		Table_SeatInfo seatInfo = searchSiteInfo(playerID);
		updateSiteInfo(ante, isAll, seatInfo, true);
	}
	
	/// <summary>
	/// Moves the ante from balance to bet and adds it to the total pot right away; a missing seat
	/// leaves everything unchanged.
	/// </summary>
	private void updateSiteInfo(long ante, bool isAll, Table_SeatInfo seat, bool animation){
		if (seat != null) {
			seat.BetAmount += ante;
			seat.Balance -= ante;
			totalPotAmount += ante;
			UpdateTotalPotAmountLabel();
			if (animation) {
				Chips_Widget chipsWidget = seat.chipsWidget.GetComponent<Chips_Widget>();
				if (chipsWidget != null) {
					chipsWidget.ChipsJump();
				}
			}
		}
	}
	
	/// <summary>
	/// Watcher deals card backs round the table; User shows the main player's own hand; Flop, Turn
	/// and River reveal public cards.
	/// </summary>
	public void updateCards(MTexasPokerFrame.TexasPokerCardType cardType, MTexasPokerFrame.Card[] cards){
		switch (cardType) {
			case MTexasPokerFrame.TexasPokerCardType.TexasPokerCardType_Watcher:
			{
				int index = -1;
				int ii = 0;
				int number = getInGamePlayerCount();
				if (number <= 0) {
					break;
				}
				// Each in-game seat gets an equal share of card_dispatch_duration, starting after
				// the dealer and going round once. For 1.2 seconds and 3 players, each card takes
				// 0.4 with delays 0, 0.4 and 0.8.
				float duration = LanraVio.ScriptVariable.card_dispatch_duration / number;
				index = dealerPosition;
				for (int i = 0; i < siteNum; ++i) {
					index ++;
					index %= siteNum;
					Table_SeatInfo seatInfo = SeatInfo(index);
					if (seatInfo != null && seatInfo.Player != null && seatInfo.Player.isInGame()) {
						seatInfo.drawSmallCard(TableData.Type, 
						                       true, 
						                       midTableWidget.transform, 
						                       duration, 
						                       duration * ii);
						++ ii;
					}
				}
			}
				
				break;
			case MTexasPokerFrame.TexasPokerCardType.TexasPokerCardType_User:
				Table_SeatInfo mainSeatInfo = getPlayerMainSeatInfo();
				if (mainSeatInfo != null) {
					mainSeatInfo.clearSmallCards();
					mainSeatInfo.drawHandCards(cards, true);
				}
				break;
			case MTexasPokerFrame.TexasPokerCardType.TexasPokerCardType_Flop:
			case MTexasPokerFrame.TexasPokerCardType.TexasPokerCardType_Turn:
			case MTexasPokerFrame.TexasPokerCardType.TexasPokerCardType_River:
			{
				for (int i = 0; i < cards.Length; i++) {
					int index = 0;
					// The flop fills slots 0..n-1, the turn goes into slot 3 and the river into
					// slot 4; each card slides in from one screen width to the right of its cached
					// spot.
					if (cardType == MTexasPokerFrame.TexasPokerCardType.TexasPokerCardType_Flop) {
						index = i;
					} else if (cardType == MTexasPokerFrame.TexasPokerCardType.TexasPokerCardType_Turn) {
						index = 3;
					} else if (cardType == MTexasPokerFrame.TexasPokerCardType.TexasPokerCardType_River) {
						index = 4;
					}
					GameObject publicCardObj = GetPublicCard(index);
					if (publicCardObj) {
						Vector3 backPosition = publicCardsPositions[index];
						UIUtils.Move(publicCardObj.transform, 
						             backPosition + new Vector3(Screen.width, 0),
						             backPosition,
						             LanraVio.ScriptVariable.card_move_duration,
						             0,
						             UITweener.Method.Linear,
						             null);
					}
					FlipCard flipCard = GetPublicCardFlip(index);
					if(flipCard){
						flipCard.UpdateCard(cards[i]);
					}
				}
			}
				break;
		}
	}

	/// <summary>
	/// Other players' actions also pop a bubble on their seat; the main player's do not.
	/// </summary>
	public void setLastAction(long playerID, MTexasPokerFrame.TexasPokerAction action){
		Table_SeatInfo seatInfo = searchSiteInfo(playerID);
		if (seatInfo != null) {
			seatInfo.LastAction = action;
			if (PlayerMain != null && !isPlayerMainID(playerID)) {
				seatInfo.showBubbleAction(action);
			}
		}
	}
	
	public void setFreeHosting(long playerID){
		if (isPlayerMainID(playerID)) {
			showBack2Game();
		}
	}
	
	public void foldPoker(long playerID){
		Table_SeatInfo seatInfo = searchSiteInfo(playerID);
		if (seatInfo != null) {
			seatInfo.clearSmallCards();
		}
	}
	
	private void darkSeatPlayerHandCards(bool bDark){
		Table_SeatInfo seatInfo = null;
		foreach (GameObject seatObj in siteInfo) {
			if (seatObj != null) {
				seatInfo = seatObj.GetComponent<Table_SeatInfo>();
				if (seatInfo != null) {
					seatInfo.darkAllHandCards(bDark);
				}
			}
		}
	}
	
	private void resetSeatPlayerTextureColor(){
		Table_SeatInfo seatInfo = null;
		foreach (GameObject seatObj in siteInfo) {
			if (seatObj != null) {
				seatInfo = seatObj.GetComponent<Table_SeatInfo>();
				if (seatInfo != null) {
					seatInfo.darkPlayerTexture(false);
				}
			}
		}
	}

	private void showWinner(){
	}
	
	Table_SeatInfo previousWinMoneyPlayer = null;
	/// <summary>
	/// Clears previousWinMoneyPlayer so the next showWinMoney rebuilds the highlights. Winning card
	/// positions and card types (only when above 0) are stored per seat. A main player who is the
	/// sole winner gets the show-hand button.
	/// </summary>
	public void setWinner(MTexasPokerFrame.SetWinnerResponse.Winner[] winner){
		previousWinMoneyPlayer = null;
		if (winner == null || winner.Length == 0) {
			return;
		}
		Table_SeatInfo seatInfo = null;
		foreach (MTexasPokerFrame.SetWinnerResponse.Winner win in winner) {
			seatInfo = searchSiteInfo(win.playerID);
			if (seatInfo != null) {
				seatInfo.WinCardPosition = win.cardPosition;
				if (isPlayerMainID(win.playerID)) {
					if (winner.Length == 1) {
						tableAction.setShowHandCardBtn(true);
					}
					if (win.rank == 1) {
						showWinner();
					}
				}
				if (win.cardType > 0) {
					seatInfo.CardType = (MTexasPokerFrame.CardPattern)win.cardType;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Darkens every seat except the winner's; IDs of 0 or below are ignored.
	/// </summary>
	private void darkLostPlayer(long playerID){
		if (playerID <= 0) {
			return;
		}
		Table_SeatInfo seatInfo = null;
		for (int index = 0; index < siteInfo.Length; index ++) {
			seatInfo = SeatInfo(index);
			if (seatInfo != null && playerID != seatInfo.getPlayerID()) {
				seatInfo.darkPlayerTexture(true);
			}
		}
	}
	
	/// <summary>
	/// Runs once per pot paid out. The balance and title update each time, but card highlighting is
	/// redone only when the winning seat differs from the previous call.
	/// </summary>
	public void showWinMoney(MTexasPokerFrame.WinMoneyResponse win){
		Table_SeatInfo seatInfo = searchSiteInfo(win.getPlayerID());
		if (seatInfo == null) {
			return;
		}
			
		// 给牌加深，其他玩家变暗
		darkLostPlayer(win.getPlayerID());
		long winMoney = win.getWinAmount();
		seatInfo.Balance += winMoney;
		// show big win
		seatInfo.ShowBigPlayerTitle( winMoney);
		if (!playWinSoundOnce) {
			playWinSoundOnce = true;
			if (isPlayerMainID(win.getPlayerID())) {
				// A main-player win above 10000 plays the big win sound. A loss plays the lose-all
				// sound when the main player's money is 0.
				getPlayerMainSeatInfo().PlaySoundEffect(win.getWinAmount() > 10000 ? "sound/table_win_big" : "sound/table_win");
			}else if (getPlayerMainSeatInfo() != null) {
				getPlayerMainSeatInfo().PlaySoundEffect(PlayerMain.getMoney() == 0 ? "sound/table_lose_all" : "sound/table_lose");
			}
		}
		if (previousWinMoneyPlayer != seatInfo) {
			if (previousWinMoneyPlayer != null) {
				previousWinMoneyPlayer.hideAllHandCardsWin();
			}
			// Everything is darkened first; the winning hand and public cards are then lit again.
			darkSeatPlayerHandCards(true);

			for (int i = 0; i < publicCards.Length; i++) {
				WinCard.ShowWinShadow(GetPublicCard(i), false);
				WinCard.DarkPublicCard(GetPublicCard(i), true);
			}

			previousWinMoneyPlayer = seatInfo;
			if (seatInfo.WinCardPosition != null && seatInfo.WinCardPosition.Length > 0) {
				#region ShowWinCard
				seatInfo.showWinCardType(true);
				foreach (int index in seatInfo.WinCardPosition) {
					// Omaha positions 0-3 are hand cards and 4 upward are public card index-4.
					// Hold'em positions 5 and 6 are hand cards 0 and 1, and others are public
					// cards, so {0,2,5} lights public 0, public 2 and hand card 0.
					if (TableData.Type == MTexasPokerFrame.GameType.GameType_Omaha) {
						switch (index) {
						case 0:case 1:case 2:case 3:{
							seatInfo.showHandCardsWin(index);
							seatInfo.darkHandCard(index, false);
							break;
							}
						default:{
							WinCard.ShowWinShadow(GetPublicCard(index - 4), true);
							WinCard.DarkPublicCard(GetPublicCard(index - 4), false);
							break;
							}
						}
					} else {
						switch (index) {
						case 5:
						case 6:{
							seatInfo.showHandCardsWin(index - 5);
							seatInfo.darkHandCard(index - 5, false);
							break;
							}
						default:{
							WinCard.ShowWinShadow(GetPublicCard(index), true);
							WinCard.DarkPublicCard(GetPublicCard(index), false);
							break;
							}
						}
					}
				}
				#endregion
			}
		}
		// Pot type 0 also reduces the main pot; the total pot always drops by the win.
		if (win.getPotType() == 0) {
			mainPotAmount -= winMoney;
			UpdateMainPotAmoutLabel();
		}
		totalPotAmount -= winMoney;
		UpdateTotalPotAmountLabel();
		
		tableAction.showWinnerStatus(seatInfo.Player, seatInfo.CardType, winMoney, PlayerMain.getID() == seatInfo.Player.getID());
		// Chips for the win are drawn at the table centre, then moved into the winner's chip
		// widget and removed after the move.
		Chips_Widget.DrawChips(Chips_Widget.CalculateChips(winMoney), midTableWidget.gameObject, false);

		MoveChips(midTableWidget.transform, seatInfo.chipsWidget.transform, LanraVio.ScriptVariable.chip_move_duration, true, true, UITweener.Method.EaseOut, null);
	}
	
	/// <summary>
	/// Players found in the map get their hand cards stored; every seat's card backs are cleared
	/// either way.
	/// </summary>
	public void setWinnerCard(Dictionary<long, MTexasPokerFrame.Card[]> map){
		if(null == map){ return ;}
		Table_SeatInfo seatInfo = null;
		foreach (GameObject seatObj in siteInfo) {
			seatInfo = seatObj.GetComponent<Table_SeatInfo>();
			if (seatInfo != null) {
				if(map.ContainsKey(seatInfo.getPlayerID())) {
					seatInfo.HandsCards = map[seatInfo.getPlayerID ()];
				}
				seatInfo.clearSmallCards();
			}
		}
	}

	#endregion
	
	public void showNotifyRebuy(MTexasPokerFrame.Contest contest){
		if (contest == null) {
			return;
		}
		string rebuyStarFee = string.Empty;
		string tip = string.Empty;
		long starFee = contest.getRegStarFee();
		if (starFee > 0) {
			rebuyStarFee = "(" + starFee + "颗参赛星)";
			tip = "(优先使用参赛星加买)";
		}

		// The rebuy fee is shown when above 0, otherwise the registration fee; the star fee text
		// is added only when it is above 0. The right button sends the rebuy command.
		string hint = string.Format("您可以花费{0}游戏币{1}以购买{2}的筹码继续参与比赛。您是否愿意加买来继续比赛？{3}", contest.getRebuyFee() > 0? contest.getRebuyFee():contest.getRegisterFeeValue(), rebuyStarFee, contest.getRebuyChip(), tip);
		CommonDialog dialog = CommonDialog.ShowCommonDialog(transform, hint, "加买");
		dialog.gameObject.layer = 8;
		dialog.setButton(CommonDialog.CommonButton.ButtonLeft, "取消", null);
		dialog.setButton(CommonDialog.CommonButton.ButtonRight, "加买", delegate {
			TablePresenter.Instance.sendContestRebuyCommand();
		});
	}
	
	/// <summary>
	/// Asks for confirmation; only the right button closes the dialog and leaves.
	/// </summary>
	public void backToLobby(){
		CommonDialog dialog = CommonDialog.ShowCommonDialog(transform, "是否返回大厅", string.Empty);
		dialog.setButton(CommonDialog.CommonButton.ButtonLeft, "否", null);
		dialog.setButton(CommonDialog.CommonButton.ButtonRight, "是", delegate {
			dialog.Close();
			backToLobby_Confirm();
		});
	}

	/// <summary>
	/// Clears the presenter's scene and connection, then picks a destination: the contest list for
	/// contests, the table list when the current list type is hold'em or Omaha and its arena data
	/// has been retrieved, and the lobby otherwise.
	/// </summary>
	public void backToLobby_Confirm(){
		// clear TablePresenter TableConnection
		TablePresenter.Instance.TableScene = null;
		TablePresenter.Instance.TableConnection = null;
		if (TableData.ContestID > 0) {
			PuppetMaster.Instance.ViewPlace = VIEW_PLACE.ContestList;
			StartCoroutine(switchToContestList());
		}else if (LobbyPresenter.Instance.CurTableListType == MTexasPokerFrame.GameType.GameType_TexasHD && MTexasPokerFrame.GameContext.Instance.TexasArenaDataRetrieved) {
			PuppetMaster.Instance.ViewPlace = VIEW_PLACE.TableList;
			StartCoroutine(switchToTableList());
		}else if (LobbyPresenter.Instance.CurTableListType == MTexasPokerFrame.GameType.GameType_Omaha && MTexasPokerFrame.GameContext.Instance.OmahaArenaDataRetrieved) {
			PuppetMaster.Instance.ViewPlace = VIEW_PLACE.TableList;
			StartCoroutine(switchToTableList());
		}else {
			PuppetMaster.Instance.ViewPlace = VIEW_PLACE.Lobby;
			StartCoroutine(switchToLobby());
		}
	}

	public void gotoTable(){
		StartCoroutine(switchToTable());
	}

	IEnumerator switchToTableList(){
		// Waits one frame before switching scenes.
		yield return 0;
		Scene_Switch.SwtichToScene(LanraVio.ScriptVariable.Scene_TableList);
	}
	
	IEnumerator switchToContestList(){
		yield return 0;
		Scene_Switch.SwtichToScene(LanraVio.ScriptVariable.Scene_ContestList);
	}
	
	IEnumerator switchToLobby(){
		yield return 0;
		Scene_Switch.SwtichToScene(LanraVio.ScriptVariable.Scene_Lobby);
	}
	
	IEnumerator switchToTable(){
		yield return 0;
		Scene_Switch.SwtichToScene(LanraVio.ScriptVariable.Scene_Table);
	}

	public void updateChatHistory(MTexasPokerFrame.ChatResponse chat){
		// A chatban of 1 drops every chat message.
		if (SettingPanel.chatban == 1)
		{///< 如果屏蔽聊天信息，则直接返回
			return;
		}
		int chatType = chat.getChatMessageType();

		// Only message type 1 is handled. History always updates, while the bubble and sound need
		// the chat setting stored as 0.
		if(chatType == 1){
			Table_ChatHistory_window chatHistoryWindow = ChatHistory.GetComponent<Table_ChatHistory_window>();
			if(chatHistoryWindow != null){
				chatHistoryWindow.updateChatHistory(chat);
			}
			int playerId = chat.getPlayerId();
			int flag = PlayerPrefs.GetInt(LanraVio.ScriptVariable.key_settingChat);
			if (flag == 0) {
				showBubbleMsg(playerId, chat.getMessage());
				Table_SeatInfo mainSeatInfo = getPlayerMainSeatInfo();
				if (mainSeatInfo != null) {
					mainSeatInfo.PlaySoundEffect("sound/table_talk");
				}
			}
		}
	}

	private void showBubbleMsg(long player_id, string msg){
		// IDs of 0 or below get no bubble.
		if (player_id > 0) {
			Table_SeatInfo seatInfo = searchSiteInfo(player_id);
			if (seatInfo != null) {
				seatInfo.showBubbleChat(msg);
			}
		}
	}

	public void showCai_dan_da_kaiBoxContent(MTexasPokerFrame.GetContestPrizeInfoResponse resp){
		tableAction.showCai_dan_da_kaiBoxContent(resp);
	}
#region GameAction

	/// <summary>
	/// Toggles the menu together with the box in tableAction; the guide help is closed either way.
	/// </summary>
	public void menuClicked(){
		if (tableMenuPanel != null) {
			if (tableMenuPanel.activeSelf) {
				tableMenuPanel.SetActive(false);
				tableAction.closeCai_dan_da_kaiBox();
                Click_GuideHelp_Close();
			}else{
                Click_GuideHelp_Close();
				tableMenuPanel.SetActive(true);
				tableAction.showCai_dan_da_kaiBox();
			}
		}
	}
	
	public void hideMenu(){
		tableMenuPanel.SetActive(false);
	}

	public void back2LobbyClicked(){
		tableMenuPanel.SetActive(false);
		TablePresenter.Instance.sendQuitGameTableCommand(MTexasPokerFrame.QuitGameTableCommand.CLOSE_WINDOW);
		backToLobby_Confirm();
	}

	public bool IsRenew{
		get;
		set;
	}
	
	public void addMoneyClicked(){
		tableMenuPanel.SetActive(false);
		// Contest tables confirm a rebuy with its chip and fee details before sending it, with the
		// left button confirming; cash tables ask the server to add money directly.
		if (TableData.ContestID > 0) {
			MTexasPokerFrame.Contest contest = MTexasPokerFrame.GameContext.Instance.getContestById(TableData.ContestID);
			if (contest == null) {
				return;
			}
			string str = string.Empty;
			long starFee = contest.getRebuyStarFee();
			if (starFee > 0) {
				str = string.Format("(或者{0}颗参赛星，优先使用参赛星)", starFee.ToString());
			}
			string hint = string.Format("您可以花费{0}游戏币{1}以购买{2}的筹码继续参与比赛。您是否愿意加买？", contest.getRebuyFee().ToString(), str, contest.getRebuyChip().ToString() );
			CommonDialog dialog = CommonDialog.ShowCommonDialog(transform, hint, "提示");
			dialog.gameObject.layer = 8;
			dialog.setButton(CommonDialog.CommonButton.ButtonLeft, "确定", delegate {
				showMessage("您的加买操作即将被系统处理，请耐心等待！");
				TablePresenter.Instance.sendContestRebuyCommand();
			});
			dialog.setButton(CommonDialog.CommonButton.ButtonRight, "取消", null);
		} else {
			TablePresenter.Instance.sendAddMoneyCommand();
		}
	}
	
	/// <summary>
	/// Leave and join swap the two buttons and send temp-away or back-to-game; join also clears a
	/// back-to-game status.
	/// </summary>
	public void leaveClicked(){
		tableMenuPanel.SetActive(false);
		leaveButton.SetActive(false);
		joinButton.SetActive(true);
		TablePresenter.Instance.sendTempAwayCommand();
	}
	
	public void joinClicked(){
		tableMenuPanel.SetActive(false);
		leaveButton.SetActive(true);
		joinButton.SetActive(false);
		TablePresenter.Instance.sendBackToGameCommand();
		if (tableAction.checkStatus(StatusType.Back2Game)) {
			tableAction.setBackGameBtn(false);
			tableAction.statusType = StatusType.Null;
		}
	}
	
	public void rechargeClicked(){
		tableMenuPanel.SetActive(false);
	}
	// 设置 --（游戏内设置、音量、退出）
	public void settingClicked(){
		tableMenuPanel.SetActive(false);
		// The settings panel is created under this object's parent, centred, and given the
		// parent's layer.
		SettingPanel sp = SettingPanel.CreateSettingPanel(transform.parent.transform);
		sp.transform.localPosition = new Vector3(0,0,0);
		sp.gameObject.layer = transform.parent.transform.gameObject.layer;
		sp.updateUI();
	}

	public void helpClicked(){
		tableMenuPanel.SetActive(false);
		Click_GuideHelp ();
	}



#endregion

	/// <summary>
	/// Too little money (balance 30 plus money 50 against a minimum of 100 gives 80) opens a dialog
	/// where both buttons quit the table. A balance at or above the maximum opens a notice. Both
	/// cases drop the table connection; otherwise the add-money panel opens with these limits.
	/// </summary>
	public void showAddMoneyPanel(long min, long max, long balance, long money){
		if (balance + money < min) {
			TablePresenter.Instance.TableConnection = null;
			CommonDialog dialog = CommonDialog.ShowCommonDialog(transform, "游戏币不足！", "提示");
			dialog.gameObject.layer = 8;
			dialog.setButton(CommonDialog.CommonButton.ButtonLeft, "去充值", delegate {
				TablePresenter.Instance.sendQuitGameTableCommand(MTexasPokerFrame.QuitGameTableCommand.CLOSE_WINDOW);
			});
			dialog.setButton(CommonDialog.CommonButton.ButtonRight, "取消", delegate {
				TablePresenter.Instance.sendQuitGameTableCommand(MTexasPokerFrame.QuitGameTableCommand.CLOSE_WINDOW);
			});
			return;
		}
		if (balance >= max) {
			TablePresenter.Instance.TableConnection = null;
			CommonDialog dialog = CommonDialog.ShowCommonDialog(transform, "您的筹码已经达到带入上限！", "提示");
			dialog.gameObject.layer = 8;
			dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, "确定", null);
			return;
		}
		if (addMoneyPanel == null || PlayerMain == null) {
			return;
		}
		addMoneyPanel.SetActive(true);
		AddMoneyPanel panel = addMoneyPanel.transform.GetComponent<AddMoneyPanel>();
		panel.initWithData(min, max, balance, money, TableData.Name, IsRenew);
	}

	/// <summary>
	/// Both the sprite and the label are needed; every TweenAlpha under the sprite restarts, so a
	/// new message replays the fade from the start.
	/// </summary>
	public void showMessage(string msg){
		if (messageSprite == null || messageLabel == null) {
			return;
		}
		if (!messageSprite.gameObject.activeSelf) {
			messageSprite.gameObject.SetActive(true);
		}
		messageLabel.text = msg;
		TweenAlpha[] tweenAlphas = messageSprite.gameObject.GetComponentsInChildren<TweenAlpha>();
		for (int i = 0; i < tweenAlphas.Length; i++) {
			if (tweenAlphas[i] != null) {
				tweenAlphas[i].ResetToBeginning();
				tweenAlphas[i].PlayForward();
			}
		}
	}

	public void OnClickButtonShowContestRank(){
		TablePresenter.Instance.sendGetContestPlayerRankCommand();
		// Slides the rank panel to half a screen width left of centre and dims the main player's
		// portrait; closing slides it back off screen and restores the portrait.
		TweenPosition.Begin(playerCount, 0.3f, new Vector3(-Screen.width/2f/UIUtils.getUnityScaleY(gameObject),0,0)).method = UITweener.Method.EaseInOut;
		contestPlayerCountSlider.gameObject.SetActive(false);
		setPlayerMainPortraitAlpha(0.2f);
	}
	
	public void OnClickButtonCloseContestRank(){
		TweenPosition.Begin(playerCount, 0.3f, new Vector3((-Screen.width-playerCount.GetComponent<UIWidget>().localSize.x)/UIUtils.getUnityScaleY(gameObject), 0, 0)).method = UITweener.Method.EaseInOut;
		contestPlayerCountSlider.gameObject.SetActive(true);
		setPlayerMainPortraitAlpha(1.0f);
	}

	public UILabel tableBetCount;
	public UILabel tableContestTitle;

	public UISprite contestPlayerCountSlider;
	public GameObject playerCount;
	public UISprite spriteSlider;
	public UILabel miniPlayerCountLabel;

	public GameObject rankGrid;
	private GameObject lieBiaoPrefab;
	private int offset_Height = 30;
	private List<lie_biaoCtrller> itemList;
	/// <summary>
	/// Rows are created lazily and reused. A new row sits at y = 30 - 42*index, so row 0 is at 30
	/// and row 3 at -96. Callers ask for indexes in order, so a new index always equals the current
	/// count.
	/// </summary>
	private lie_biaoCtrller getListItem(int index){
		if (itemList == null) {
			itemList = new List<lie_biaoCtrller>();
		}
		if (index < itemList.Count) {
			return itemList[index];
		}
		if (lieBiaoPrefab == null) {
			lieBiaoPrefab = Resources.Load("prefabs/lie_biao") as GameObject;
		}
		GameObject obj = NGUITools.AddChild(rankGrid, lieBiaoPrefab);
		obj.transform.localPosition = new Vector3(12, offset_Height - 42*index, 0);
		obj.transform.localScale = new Vector3(1, 1, 1);
		lie_biaoCtrller listctrl = obj.GetComponentInChildren<lie_biaoCtrller>();
		itemList.Add(listctrl);
		return listctrl;
	}
	/// <summary>
	/// Fills up to listLen rows from the ranking. When the player's own rank is above listLen and
	/// below 31, the last row shows the player instead: with listLen 7 and rank 12, row index 6
	/// shows the player's nick and rank 12. Names longer than 10 characters are cut, and rows with
	/// no entry are hidden.
	/// </summary>
	public void SetContestRankData(MTexasPokerFrame.GetContestPlayerRankResponse resp){
		List<MTexasPokerFrame.GetContestPlayerRankResponse.ContestPlayer> list = resp.getRegisterPlayerList();
		bool top = false;
		long myRank = -1;
		long chips = -1;
		long playerId = MTexasPokerFrame.GameContext.Instance.Player.getID();
		foreach (MTexasPokerFrame.GetContestPlayerRankResponse.ContestPlayer cp in list) {
			if (playerId == cp.id) {
				myRank = cp.contestRank;
				chips = cp.contestChips;
				break;
			}
		}
		if (myRank > listLen && myRank < 31) {
			top = true;
		}
		for (int i = 0; i < list.Count && i < listLen; ++i) {
			MTexasPokerFrame.GetContestPlayerRankResponse.ContestPlayer entry = list[i];
			lie_biaoCtrller listItem = getListItem(i);
			string rank = null;
			string chip = null;
			bool showMyRank = false;
			if (top && i == listLen-1) {
				rank = MTexasPokerFrame.GameContext.Instance.Player.getNick();
				chip = chips.ToString();
				showMyRank = true;
			}else{
				rank = MTexasPokerFrame.Util.disposeUserNick(entry.nick);
				chip = entry.contestChips.ToString();
			}
			if (rank != null) {
				if (rank.Length > 10) {
					rank = rank.Substring(0, 10) + "...";
				}
				rank = "[ffa42f]" + (showMyRank ? myRank : i+1) + "[-]   " + rank; 
			}
			if (listItem != null) {
				listItem.SetContent(rank, chip);
			}
		}
		for (int i = list.Count; i < listLen; ++i) {
			lie_biaoCtrller listItem = getListItem(i);
			listItem.gameObject.SetActive(false);
		}
	}
	int listLen = 7;

	/// <summary>
	/// The register count is lifted to at least the alive count so the fill stays at or below 1: 40
	/// alive of 50 registered shows "40/50" and a fill of 0.8.
	/// </summary>
	public void SetContestPlayerCount(MTexasPokerFrame.GetContestDetailInfoResponse resp){
		MTexasPokerFrame.Contest contest = MTexasPokerFrame.GameContext.Instance.getContestById(TableData.ContestID);
		if (contest != null) {
			registerCount = contest.getRegisterCount();
		}
		aliveCount = resp.getAliveCount();
		registerCount = aliveCount >= registerCount ? aliveCount:registerCount;
		miniPlayerCountLabel.text = aliveCount + "/" + registerCount;
		spriteSlider.fillAmount = (float)aliveCount/(float)registerCount;
		tableAction.SetContestPlayerCount(resp);
	}

	int registerCount = 0;
	int aliveCount = 0;

	/// <summary>
	/// Replaces the blinds text that Start built from BetLow and BetHigh.
	/// </summary>
	public void SetContestBetCount(string s){
		tableBetCount.text = "盲注：" + s;
	}

	public GameObject CongratulationLayer;
	public UILabel CongratulationRank;
	public UILabel CongratulationAward;

	public void ShowCongratulationDlg(MTexasPokerFrame.ContestResultResponse resp){
		CongratulationLayer.gameObject.SetActive(true);
		CongratulationRank.text = resp.getRank();
		CongratulationAward.text = resp.getAward();
	}

	public void OnClickButtonPlayContestAgain(){
		backToLobby_Confirm();
	}


	public GameObject systemMessage;
	/// <summary>
	/// The SystemMessage component is enabled before each message is added.
	/// </summary>
	public void addMessage(string msg, int type){
		if (systemMessage != null) {
			SystemMessage message = systemMessage.GetComponent<SystemMessage>();
			message.enabled = true;
			message.addMessage(msg, type);
		}
	}

	private void checkContest(){
		LobbyPresenter.Instance.sendMyContestCommand(false, true);
	}
}
