/*
 * Runs a slot-machine scene. On start it restores the saved bet step and joins the first slot
 * server. Each frame it processes pending responses, sends a heartbeat every 30 seconds and
 * advances the auto, ten-roll and fire sequences. A spin goes out through
 * TablePresenter.sendSlotRoll; handleResult then loads the first result's columns into the reel
 * panels, queues the remaining results in my_result and starts the reels with DoSlot. Each
 * Slot_Panel reports back through UpdateSlotDone, and the per-panel slotDone flags, read by
 * IsSlotDone, gate every next step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MTexasPokerFrame;
using MTexasPokerUI;

public class Slot_Machine : MonoBehaviour {

	private const string ROLLING_SOUND = "sound/Zesu_score1";
	
	/// <summary>
	/// Never stored: GetCurSession derives it from the panels' current steps.
	/// </summary>
	public enum Slot_Session 
	{
		Slot_Ready = 0,
		Slot_Running = 1
	}
	
	/// <summary>
	/// A doRoll press while the reels are spinning switches Normal to FastEnd, so only the first
	/// such press forces a stop; the next sent roll resets it to Normal.
	/// </summary>
	public enum Slot_State 
	{
		Slot_State_Normal = 0,
		Slot_State_FastEnd = 1
	}

	public Slot_Panel[] slotPanels;
	public Slot_UIScale slotScale;
	/// <summary>
	/// One flag per panel, at the same index as slotPanels; 1 means that panel has reported it
	/// stopped. It is reallocated in Start only when panels exist.
	/// </summary>
	public int[] slotDone;
	public GameObject Red_Back_Button;
	public GameObject Red_Back;
	public GameObject ShowWin;
	public UILabel ShowWinLabel;
	public GameObject WinEffects;
	public GameObject[] AutoButton;
	public GameObject bigplus_black_button;
	public GameObject bigminus_black_button;
	public GameObject hint_window;

	private bool isAuto;
	private const float defaultAutoRollTimer = 1f;
	/// <summary>
	/// Win total across a multi-result sequence. handleResult zeroes it, onAutoRollNum adds each
	/// replayed result's win, and OnRedBackClick stakes it instead of WinAmount whenever it is
	/// nonzero.
	/// </summary>
	private long WinLabelShow = 0;

	public UILabel stakeLabel;
	private long i_stake;

	public UILabel ULWinAmount;
	private string s_amount = string.Empty;
	public UILabel ULBalance;
	public string s_balance = string.Empty;
	public UILabel ULNickNameLabel;

	[HideInInspector]
	public bool isAutoRoll = false;
	private float curAutoRollTimer = 0f;
	public GameObject playReferral = null;
	public MTexasPokerFrame.SlotResult slotResult;
	private Slot_Effects se;
	public bool isAutoTen = false;
	public GameObject oddsButton;
	public int lineNum = 0;
	public int resultNum = 0;
	public float WaitStep_Time_Duration = 0.05f;
	/// <summary>
	/// Win of the last completed spin, written in UpdateSlotDone only outside a b_auoto sequence.
	/// It is static, so it belongs to the class rather than to this instance.
	/// </summary>
	public static long WinAmount = 0;
	private bool isTenStop = false;
	private bool isClickRedBlack = false;
	private int m_betIndex;
	/// <summary>
	/// Bet ladder walked by m_betIndex. The index is saved under "bet_index" and clamped to the
	/// minBet/maxBet range from the join response.
	/// </summary>
	private int[] m_bet = new int[]{ 50, 100, 250, 500, 1000, 2500, 10000, 25000, 50000,100000,250000,500000 ,1000000,2500000,5000000,10000000};

	private Slot_State slotState = Slot_State.Slot_State_Normal;
	private string s_stake = string.Empty;




	public bool isAutoTenRoll = false;




	/// <summary>
	/// Counts down in Update; at zero both presenters send a heartbeat and the timer restarts at 30
	/// seconds.
	/// </summary>
	private float heartbeatTimer = 30.0f;
	private CommonLoading loading;




	private long arenaID;
	private long minBet;
	private long maxBet;
	private long balance;
	private long betAmount;




	/// <summary>
	/// Set by handleResult when more than four queued results remain. While it is true,
	/// doRoll(long) sends no new spin and onAutoRollClick can only switch auto off, until
	/// onAutoRollNum ends the sequence.
	/// </summary>
	public bool b_auoto = false  ;
	/// <summary>
	/// Index of the next queued result that onAutoRollNum replays.
	/// </summary>
	public int autoRollIndex = 0;





	/// <summary>
	/// Set when two or three queued results remain; while it is true, Update calls PlayFire every
	/// frame.
	/// </summary>
	public bool isPlayFire = false;
	public int m_FireRonIndex = 0;
	private int resultCount;

	void Start () {

		if(SoundPresenter.Instance!= null )
		{
			SoundPresenter.Instance.Play(ROLLING_SOUND);
		}


		LobbyPresenter.Instance.SlotScene = this;
		TablePresenter.Instance.SlotScene = this;
		
		PuppetMaster.Instance.ViewPlace = VIEW_PLACE.Slot;
    
		hint_window.SetActive(false);

		// A missing key reads as 0, so the first run starts at the lowest bet. At either end of
		// the ladder the black overlay covers the plus or minus button that can no longer move.
		m_betIndex = PlayerPrefs.GetInt("bet_index");
		if(m_betIndex <= 0)
		{
			m_betIndex = 0;
			ShowPlusMinus(true,false);
		}
		else if(m_betIndex >= m_bet.Length -1)
		{
			m_betIndex = m_bet.Length-1;
			ShowPlusMinus(false,true);
		}
		else{ ShowPlusMinus(true,true);}

		se = slotScale.gameObject.GetComponent<Slot_Effects>();

		Red_Back.SetActive (false);


		// The referral panel appears only until the "isOne" flag has been saved once.
		int result = PlayerPrefs.GetInt("isOne");
		if(result != 1)
		{
			if(playReferral != null)
			{
				this.playReferral.SetActive(true);
			}
			
			PlayerPrefs.SetInt("isOne", 1);
		}

		// Without a cached server list it asks the lobby for one; with a list it joins right away.
		List<SlotServer> servers = GameContext.Instance.getSlotServers();
		if(servers == null || servers.Count == 0) {
			LobbyPresenter.Instance.sendGetSlotServerList();
		}
		else {
			joinSlotTable();
		}
		
		// slotDone is sized before any spin, so IsSlotDone checks exactly one flag per panel.
		if(slotPanels!= null && slotPanels.Length >0) {
			slotDone = new int[slotPanels.Length];
			ResetSlotDone();
		}
		Red_Back_Button.SetActive (false);
	}
	
	void Update () {
		ResponseDelegate.Instance.HandleResponse();
		
		heartbeatTimer -= Time.deltaTime;
		if(heartbeatTimer <= 0f) {
			heartbeatTimer = 30f;
			LobbyPresenter.Instance.sendHeartBeatCommand();
			TablePresenter.Instance.sendHeartBeatCommand();
		}

		// One-shot flag: it is consumed on the first frame it is seen.
		if(isAutoTen)
		{
			isAutoTen = false;
			resultCount++;
		    se.isShowlishtning = true;
			se.isShowYellow = true;
		}

		// During a ten-roll sequence, auto stays on and onAutoRollNum replays one queued result
		// each time the reels finish.
		if(isAutoTenRoll == true)
		{
			isAutoRoll = true;
			onAutoRollNum(my_result.Count);
		}

		// ShowWinTime counts down from 3. While it is between 0 and 3, the total-win banner and
		// looping win audio are shown; at zero they are hidden, the counters clear and the timer
		// returns to 3 for the next sequence.
		if(isTenStop)
		{

			ShowWinTime -= Time.deltaTime;
			if(ShowWinTime > 0 && ShowWinTime < 3)
			{
				ShowWin.SetActive(true);
				ShowWinLabel.text = Util.numberToString(this.WinLabelShow);
				WinEffects.SetActive(true);
				if (!WinEffects.audio.playOnAwake) {
					WinEffects.audio.Play();
				}
				WinEffects.audio.loop = true;
			}
			if(ShowWinTime <= 0)
			{
				ShowWinTime = 3f;
				autoRollIndex = 0;
				lineNum = 0;
				se.isShowYellow = false;
				isTenStop = false;
				ShowWin.SetActive(false);
				WinEffects.SetActive(false);
			}
		}
		if(isPlayFire)
		{
			PlayFire(my_result.Count);
		}
		AutoRoll();



		// The start sound plays once per spin. isPlayAudio is re-armed only when the session is
		// back to Ready, and SleepTime starts the looping roll sound after one second.
		if(GetCurSession() == Slot_Session.Slot_Running)
		{
			if(isPlayAudio)
			{
				isPlayAudio = false;
				SoundPresenter.PlaySoundEffect("sound/Slots_Run",this.gameObject);
				isStartAudio = true;
			}
			StartCoroutine(SleepTime(1));

		}

		if(GetCurSession() == Slot_Session.Slot_Ready)
		{
			isPlayAudio = true;
		}
	}

	bool isPlayAudio = true;
	bool isStartAudio = true;
	/// <summary>
	/// The first coroutine to finish clears isStartAudio, so later ones started in the same spin
	/// play nothing.
	/// </summary>
	IEnumerator SleepTime(float time )
	{
		yield return new WaitForSeconds(time);
		if(isStartAudio)
		{
			isStartAudio = false;
			SoundPresenter.PlaySoundEffect("sound/slot_rot_ing",this.gameObject,true);
		}
	}
	float ShowWinTime = 3;
	/// <summary>
	/// With auto on and every reel stopped, frame time accumulates until it reaches one second;
	/// then the flags are cleared and another spin is requested. At 60 fps that is about 60 frames
	/// between spins.
	/// </summary>
	private void AutoRoll() {
		if(isAutoRoll == true && IsSlotDone() == true) {
			curAutoRollTimer += Time.deltaTime;
			if(curAutoRollTimer >= defaultAutoRollTimer) {
				curAutoRollTimer = 0;
				ResetSlotDone();
				doRoll();
			}
		}
	}

	/// <summary>
	/// Only one loading overlay exists at a time; a second call keeps the existing one.
	/// </summary>
	public void showLoading() {
		if(loading != null) {
			return;
		}
		loading = CommonLoading.ShowCommonLoading(transform, 6);
	}
	
	public void stopLoading() {
		if(loading != null) {
			loading.Close();
			loading = null;
		}
	}
	
	/// <summary>
	/// Connects to the first server in the cached list. An empty list closes the loading overlay
	/// and shows a dialog whose button returns to the lobby.
	/// </summary>
	public void joinSlotTable() {
		List<SlotServer> servers = GameContext.Instance.getSlotServers();
		if(servers == null || servers.Count == 0) {
			stopLoading();
			
			CommonDialog dialog = CommonDialog.ShowCommonDialog(transform, 
			                                                    "获取服务器数据失败！点击返回大厅！",
			                                                    "提示");
			if(dialog != null) {
				dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, "确定", delegate() {
					back2Lobby();
				});
			}
			return;
		}
		
		SlotServer server = servers[0];
		TablePresenter.Instance.Connect(server.IP, (short)server.Port);
		TablePresenter.Instance.sendJoinSlotTable();
	}
	
	public void joinSlotDone(JoinSlotServerResponse resp) {
		stopLoading();
		// A null response is treated as a failed join and leads back to the lobby.
		if(resp == null) {
			CommonDialog dialog = CommonDialog.ShowCommonDialog(transform, 
			                                                    "加入牌桌失败！点击返回大厅！",
			                                                    "提示");
			if(dialog != null) {
				dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, "确定", delegate() {
					back2Lobby();
				});
			}
			return;
		}
		
		arenaID = resp.arenaID;
		minBet = resp.minBet;
		maxBet = resp.maxBet;
		balance = resp.balance;
		if(GameContext.Instance!=null && GameContext.Instance.Player!=null){
			GameContext.Instance.Player.setBalance(resp.balance);
		}



		// Clamps the saved bet into the arena range. For example, if minBet were 300, m_bet[0]=50
		// is at or below it, so GetIndexValue(…,300,true) returns index 3 (500) and the minus
		// button is blocked.
		bool isShow = true;
		if(m_bet[m_betIndex] <= minBet)
		{
			m_betIndex = GetIndexValue(m_bet,(int)minBet,true);
			ShowPlusMinus(true,false);
			isShow = false;
		} 
		if( m_bet[m_betIndex] >= maxBet)
		{
			m_betIndex = this.GetIndexValue(m_bet,(int)maxBet,false);
			ShowPlusMinus(false,true);
			isShow = false;
		}

		betAmount = m_bet[m_betIndex];
		if(isShow)
		{
			ShowPlusMinus(true,true);
		}
		this.i_stake = betAmount;
		s_stake = Util.numberToString(i_stake);
		if(s_stake != string.Empty)
		{
			stakeLabel.text = s_stake;
		}



		s_balance = Util.numberToString(balance);
		ULBalance.text = s_balance;

		

		Player player = GameContext.Instance.Player;
		if(player == null) {
			Debug.LogError("player is null ");
			return;
		}
		string nickName = player.getNick();
		nickName = Util.disposeUserNick(nickName);
		ULNickNameLabel.text = nickName;

	}

	
	/// <summary>
	/// Update calls this each frame with my_result.Count, but it acts only once every reel has
	/// stopped. Until the index reaches count, it loads the next queued result, adds its win and
	/// spins. After that, it shows the total, switches auto off, starts the banner countdown and
	/// clears the queue.
	/// </summary>
	public void onAutoRollNum(int count) {
		if(autoRollIndex >= count)
		{
				if(IsSlotDone() == true)
				{
					if(WinLabelShow > 0 )
					{
						Red_Back_Button.SetActive (true);
					}
					this.ULWinAmount.text = Util.numberToString(WinLabelShow);
					isAutoRoll = false;
					isAutoTenRoll = false;
					isTenStop = true;
					AutoButton[0].SetActive(true);
					AutoButton[1].SetActive(false);
					my_result.Clear();
					b_auoto = false;
				}
		}
		else
		{
			if(IsSlotDone() == true)
			{
				slotResult = my_result[autoRollIndex]; 
				for(int i = 0; i < slotResult.Cols.Count && i <= slotPanels.Length; i++) {
					slotPanels[i].result = slotResult.Cols[i];
					slotPanels[i].result.Reverse();
				}
				WinLabelShow += slotResult.WinAmount;
				if(slotScale != null) {
					slotScale.result = slotResult.Lines;
				}
				lineNum = slotResult.Lines.Count;
				DoSlot();
				SoundPresenter.PlaySoundEffect("sound/slot_rot_ing",this.gameObject,true);
				autoRollIndex++;

			}
		}

		
	}
	/// <summary>
	/// Replays queued results like onAutoRollNum, adding a camera shake and slotScale.MyCheck to
	/// each replay. After the last one it calls DeleteCheck and clears the queue. A count below 1
	/// does nothing.
	/// </summary>
	public void PlayFire(int num)
	{
		if(num < 1)
		{
			return;
		}
		if(m_FireRonIndex >= num)
		{
			if(IsSlotDone() == true)
			{
				slotScale.DeleteCheck();
				isPlayFire = false;
				my_result.Clear();
				m_FireRonIndex = 0;
			}
		}
		else
		{
			if(IsSlotDone() == true)
			{
				slot_shakeCamera.shakeCamera();
				slotResult = my_result[m_FireRonIndex]; 
				for(int i = 0; i < slotResult.Cols.Count && i <= slotPanels.Length; i++) {
					slotPanels[i].result = slotResult.Cols[i];
					slotPanels[i].result.Reverse();
				}
				if(slotScale != null) {
					slotScale.result = slotResult.Lines;
				}
				DoSlot();
				slotScale.MyCheck();
				m_FireRonIndex++;

			}
		}
	}
	
	/// <summary>
	/// If the bet exceeds the balance, it opens the hint and forces auto off. During b_auoto or
	/// fire sequences a click only switches auto off. AutoButton[0] is shown while auto is off and
	/// AutoButton[1] while it is on.
	/// </summary>
	public void onAutoRollClick() {
		SoundPresenter.PlaySoundEffect("sound/slot_lianji_button",GameObject.Find("UI Root/Content/auto").gameObject );
		if(betAmount > balance)
		{
			hint_window.SetActive(true);
			isAutoRoll = false;
			return;
		}
		if(b_auoto || isPlayFire )
		{
			isAutoRoll = false;
		}
		else{
			isAutoRoll = !isAutoRoll;
		}

		AutoButton[0].SetActive(!isAutoRoll);
		AutoButton[1].SetActive(isAutoRoll);

		// Enabling auto with idle reels spins at once. Disabling it resets the timer, so the next
		// enable waits a full second.
		if(isAutoRoll == true) {
			if(GetCurSession() == Slot_Session.Slot_Ready) {
				doRoll();
			}
		}
		else {
			curAutoRollTimer = 0;
		}
	}
	

	public void doRoll() {
		SoundPresenter.PlaySoundEffect("sound/slot_start_button",GameObject.Find("UI Root/Content/start").gameObject );

		// Start presses are ignored during a fire sequence, although the button sound still plays.
		if(isPlayFire)
		{
			return;
		}
		this.ULWinAmount.text = "0";
		doRoll(betAmount);

	}

	private void doRoll(long amount) {



		// From Ready and outside a b_auoto sequence, it checks the balance, shows the player
		// balance minus the stake before the server replies, then sends the roll. A press during a
		// Normal spin stops the reels instead.
		if(GetCurSession() == Slot_Session.Slot_Ready && !b_auoto)	
		{

			if( slotResult != null )
			{
				// Restores the last balance text confirmed by the server before applying the new
				// deduction.
				ULBalance.text = s_balance;
			}
			if(betAmount > balance)
			{
				hint_window.SetActive(true);
				return ;
			}


			slotState = Slot_State.Slot_State_Normal;
			if(GameContext.Instance!=null && GameContext.Instance.Player!=null){
				ULBalance.text = Util.numberToString(GameContext.Instance.Player.getBalance() - amount);;
			}
			TablePresenter.Instance.sendSlotRoll(arenaID, amount);
		}
		else if(GetCurSession() == Slot_Session.Slot_Running && this.slotState == Slot_State.Slot_State_Normal)
		{
			slotState = Slot_State.Slot_State_FastEnd;
			DoSlot();
		}

		slotScale.isShowEffects = true;
	}
	public List<SlotResult> my_result = new List<SlotResult>();
	/// <summary>
	/// Shows the first result now and queues the rest. For example, six results leave five queued,
	/// which starts a b_auoto sequence; three or four results leave two or three queued, which
	/// starts the fire sequence; one, two or five results start neither.
	/// </summary>
	public void handleResult(List<SlotResult> result) {
		if(my_result != null)
		{
			my_result.Clear();
		}
		WinLabelShow = 0;
		if(result == null) {
			return;
		}
		
		if(result.Count <= 0) 
		{
			return ;
		}
		
		slotResult = result[0]; 
		// With auto roll on, the extra results are dropped and only the first one is shown.
		if(isAutoRoll)
		{
			my_result.Clear ();
		}
		else
		{
			my_result = result;
			my_result.RemoveAt(0);
		}

		if (my_result != null)
		{
			resultNum = my_result.Count;
			if(resultNum > 4)
			{
				b_auoto = true;
				// The first result's win seeds the sequence total that onAutoRollNum keeps adding
				// to.
				WinLabelShow += slotResult.WinAmount;
			}
		    if(resultNum > 1 && resultNum < 4)
			{
				isPlayFire = true;
			}
		}
		else
		{
			resultNum = 0;
		}
		for(int i = 0; i < this.slotResult.Cols.Count && i <= slotPanels.Length; i++) {
			slotPanels[i].result = slotResult.Cols[i];
			slotPanels[i].result.Reverse();
			slotPanels[i].isFirePlay = isPlayFire;
		}

		if(slotScale != null) {
			slotScale.result = slotResult.Lines;
		}
		// Gives the double-up panel this spin's win before the reels stop.
		Red_Back.GetComponent<Black_Red_Message>().m_WinNum = slotResult.WinAmount;
		Red_Back.GetComponent<Black_Red_Message>().WinNum.text = Util.numberToString(slotResult.WinAmount);
		Red_Back.GetComponent<Black_Red_Message>().LastWinNum.text = Util.numberToString(slotResult.WinAmount);
		DoSlot();
		lineNum = slotResult.Lines.Count;
		// The server-reported balance replaces the stake-deducted figure shown by doRoll.
		if(GameContext.Instance!=null && GameContext.Instance.Player!=null){
			GameContext.Instance.Player.setBalance(slotResult.Balance)	;
		}
		s_balance = Util.numberToString(slotResult.Balance);
		balance = slotResult.Balance;



	}
	
	private void back2Lobby() {
		TablePresenter.Instance.TableScene = null;
		TablePresenter.Instance.TableConnection = null;
		Scene_Switch.SwtichToScene(LanraVio.ScriptVariable.Scene_Lobby);
	}
	
	private IEnumerator switchToLobby() {
		#pragma warning disable
		yield return Application.LoadLevelAsync(LanraVio.ScriptVariable.Scene_Lobby);
	}

	/// <summary>
	/// ORs every panel's step as an integer, so the session is Ready only when all steps are 0 and
	/// Running if any single panel is active.
	/// </summary>
	private Slot_Session GetCurSession() {
		int curSession = 0;
		for(int i = 0; i < slotPanels.Length; i++) {
			curSession |= (int)slotPanels[i].curStep;
		}
		return (Slot_Session)(curSession == 0 ? 0 : 1);
	}

	public void DoSlot() { 
		if(slotPanels == null)return;
		// Starting: clears the flags and result visuals, then moves each idle panel to Wait with a
		// delay of WaitStep_Time_Duration × index. With 0.05 s, panel 0 starts at once and panel 4
		// starts after 0.2 s.
		if(GetCurSession() == Slot_Session.Slot_Ready)
		{
			ResetSlotDone();
			Red_Back_Button.SetActive(false);
			if(slotScale != null) {
				slotScale.ShowResultLines(false);
				slotScale.hiddenEffetcs();
				slotScale.isCheck = false;
				se.win.transform.localPosition = new Vector3(0,-0.0208f,0);
			}
			for(int i = 0; i < slotPanels.Length; i++) {
				Slot_Panel slotPanel = slotPanels[i].GetComponent<Slot_Panel>();
				if(slotPanel != null && slotPanel.curStep == Slot_Panel.ReelStep.None)	{
					slotPanel.curStep = Slot_Panel.ReelStep.Wait;
					slotPanel.WaitStep_Time_Duration = this.WaitStep_Time_Duration * i;
					slotPanel.curTime = 0;
				}
			}
		}
		else if(GetCurSession() == Slot_Session.Slot_Running) {
			for(int i = 0; i < slotPanels.Length; i++) {
				Slot_Panel slotPanel = slotPanels[i].GetComponent<Slot_Panel>();
				if(slotPanel != null) {
					//変頻、始動段階停止可能
					if(slotPanel.curStep == Slot_Panel.ReelStep.Begin || slotPanel.curStep == Slot_Panel.ReelStep.Wait) {
						slotPanel.Accelerate_To_Discontinue = true;
					}
					//加速段階遅すぎる停止不能
					else if(slotPanel.curStep == Slot_Panel.ReelStep.Accelerate) {
						if(slotPanel.curSpeed < slotPanel.Accelerate_Speed_Min_Discontinue) {
							slotPanel.Accelerate_To_Discontinue = true;
						}
						else {
							slotPanel.curStep = Slot_Panel.ReelStep.Discontinue;
							slotPanel.curTime = 0;
						}
					}
					//一定以降直ちに停止
					else if(slotPanel.curStep == Slot_Panel.ReelStep.Uniform) {
						slotPanel.curStep = Slot_Panel.ReelStep.Discontinue;
						slotPanel.curTime = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// A stopping panel marks its own flag; a panel that is not in slotPanels marks nothing. When
	/// the last flag is set, the win and lines are shown. The double-up button is enabled only for
	/// a positive win outside a ten-roll sequence, and each earlier stop plays the stop sound
	/// instead.
	/// </summary>
	public void UpdateSlotDone(Slot_Panel panel) {
		for(int i = 0; i < slotPanels.Length; i++) {
			if(slotPanels[i] == panel) {
				slotDone[i] = 1;
				break;
			}
		}

		if(IsSlotDone()) {
			if(slotResult != null) {
				if(!b_auoto)
				{
					Slot_Machine.WinAmount = slotResult.WinAmount ;
					s_amount = Util.numberToString(WinAmount);
					ULWinAmount.text = s_amount;
				}
				slotScale.isShowEffects = true;
				if(slotResult.WinAmount > 0 && isAutoTenRoll == false)
				{
					Red_Back_Button.SetActive (true);
				}
				else
				{
					Red_Back_Button.SetActive (false);
				}
				Red_Back.GetComponent<Black_Red_Message>().m_WinNum = slotResult.WinAmount;
				if(slotScale != null) {
					slotScale.ShowResultLines(true);
					this.resultCount = slotScale.resultCount;
				}
				
			}
		}else{
			SoundPresenter.PlaySoundEffect("sound/slot_lose_stop",this.gameObject);
		}
	}

	/// <summary>
	/// An empty flag array counts as done.
	/// </summary>
	public bool IsSlotDone() {
		for(int i = 0; i < slotDone.Length; i++) {
			if(slotDone[i] == 0) {
				return false;
			}
		}
		
		return true;
	}

	public void ResetSlotDone() {
		for(int i = 0; i < slotDone.Length; i++) {
			slotDone[i] = 0;
		}
	}

	/// <summary>
	/// Effects stay visible only when the UI camera has no child transforms and no double-up, odds,
	/// mall or se.ain panel is open; otherwise they are hidden.
	/// </summary>
	void CheckWindow()
	{
		if(UICamera.mainCamera.GetComponentsInChildren<Transform>().Length == 1
		   && Red_Back.activeSelf == false
		   && this.oddsButton.activeSelf == false
		   && GameObject.Find("UI Root/PropertyMallPanelNew") == null
		   && se.ain.gameObject.activeSelf == false)
		{
			slotScale.isShowEffects = true;
			isClickRedBlack = false;
		}
		else
		{
			slotScale.hiddenEffetcs();
		}
	}
	
	/// <summary>
	/// Opens double-up and stops auto. The stake is the sequence total if it is nonzero, otherwise
	/// the last single win, with 2× and 4× payouts shown; a win of 500 shows 1000 and 2000.
	/// </summary>
	public void OnRedBackClick() {
		SoundPresenter.Instance.Play("sound/Red_Black_Beijing");
		isClickRedBlack = true;
		isAutoRoll = false;
		Red_Back.GetComponent<Black_Red_Message>().isSort = true;
		AutoButton[0].SetActive(true);
		AutoButton[1].SetActive(false);
		Red_Back.SetActive (true);
		Red_Back.GetComponent<Black_Red_Message>().arenaID = this.arenaID;
		Red_Back.GetComponent<Black_Red_Message>().Init();
		Red_Back.GetComponent<Black_Red_Message>().BetNum.text = "5";
		if(this.WinLabelShow != 0)
		{
			Red_Back.GetComponent<Black_Red_Message>().betAmount = WinLabelShow;
			Red_Back.GetComponent<Black_Red_Message>().m_WinNum = WinLabelShow;
			Red_Back.GetComponent<Black_Red_Message>().WinNum.text =Util.numberToString(WinLabelShow);
			Red_Back.GetComponent<Black_Red_Message>().m_TwoMultiple = WinLabelShow*2;
			Red_Back.GetComponent<Black_Red_Message>().TwoMultiple.text = Util.numberToString(WinLabelShow*2);
			Red_Back.GetComponent<Black_Red_Message>().m_FourMultiple = WinLabelShow*4;
			Red_Back.GetComponent<Black_Red_Message>().FourMultiple.text = Util.numberToString(WinLabelShow*4);
		}
		else
		{
			Red_Back.GetComponent<Black_Red_Message>().betAmount = WinAmount;
			Red_Back.GetComponent<Black_Red_Message>().m_WinNum = WinAmount;
			Red_Back.GetComponent<Black_Red_Message>().WinNum.text = Util.numberToString(WinAmount);
			Red_Back.GetComponent<Black_Red_Message>().m_TwoMultiple = WinAmount*2;
			Red_Back.GetComponent<Black_Red_Message>().TwoMultiple.text = Util.numberToString(WinAmount*2);
			Red_Back.GetComponent<Black_Red_Message>().m_FourMultiple = WinAmount*4;
			Red_Back.GetComponent<Black_Red_Message>().FourMultiple.text = Util.numberToString(WinAmount*4);
		}
		Red_Back_Button.SetActive(false);
	}
	
	public void OnOddsButton() {
		SoundPresenter.PlaySoundEffect("sound/slot_dian_ji",GameObject.Find("UI Root/Content/odds").gameObject );
		this.oddsButton.SetActive(true);
	}

	public void OnReturnPlayReferral()
	{
		SoundPresenter.PlaySoundEffect("sound/slot_dian_ji",GameObject.Find("UI Root/Content/top").gameObject );
		this.playReferral.SetActive(false);
	}

	public void OnReturn() {
		back2Lobby();
		SoundPresenter.Instance.Play("sound/music13");
	}

	/// <summary>
	/// Steps the bet down, clamping at the ladder's bottom and at minBet, then saves the index and
	/// refreshes the stake label.
	/// </summary>
	public void OnBigminus()
	{
		SoundPresenter.PlaySoundEffect("sound/slot_dian_ji",GameObject.Find("UI Root/Content/wager").gameObject );
		bool isShow = true;
		m_betIndex --;
		if(m_betIndex <= 0)
		{
			m_betIndex = 0;
			ShowPlusMinus(true,false);
			isShow = false;
		}
		if(m_bet[m_betIndex] <= minBet )
		{
			m_betIndex = GetIndexValue(m_bet,(int)minBet,true);
			ShowPlusMinus(true,false);
			isShow = false;
		} 


		betAmount = m_bet[m_betIndex];
		if(isShow)
		{
			ShowPlusMinus(true,true);
		}
	
		PlayerPrefs.SetInt("bet_index",m_betIndex);

		i_stake = betAmount;
		s_stake = Util.numberToString(i_stake);
		stakeLabel.text = s_stake;
	}

	/// <summary>
	/// With isPlus, it scans upward for the first step at or above value; otherwise it scans
	/// downward for the last step at or below value. No match returns 0, so a maxBet below 50
	/// yields index 0.
	/// </summary>
	private int GetIndexValue(int[] obj, int value,bool isPlus)
	{
		for(int i = 0; i < obj.Length; i ++)
		{
			if(isPlus)
			{
				if(obj[i] >= value)
				{
					return i;
				}
			}
			else
			{
				if ( obj[obj.Length - i - 1] <= value)
				{
					return obj.Length - i - 1;
				}
			}
		}
		return 0;
	}
	/// <summary>
	/// Steps the bet up, clamping at the top and at maxBet. For example, with maxBet 300, moving
	/// from 250 to 500 hits the cap, so GetIndexValue(…,300,false) returns 250's index and the plus
	/// button is blocked.
	/// </summary>
	public void OnBigplus()
	{
		SoundPresenter.PlaySoundEffect("sound/slot_dian_ji",GameObject.Find("UI Root/Content/wager").gameObject );
		bool isShow = true;
		m_betIndex ++;
		if(m_betIndex >= m_bet.Length)
		{
			m_betIndex = m_bet.Length -1;
			ShowPlusMinus(false,true);
			isShow = false;
		}
		if ( m_bet[m_betIndex] >= maxBet)
		{
			m_betIndex = this.GetIndexValue(m_bet,(int)maxBet,false);
			ShowPlusMinus(false,true);
			isShow = false;
		}



		betAmount = m_bet[m_betIndex];
		if(isShow)
		{
			ShowPlusMinus(true,true);
		}

		PlayerPrefs.SetInt("bet_index",m_betIndex);

		i_stake = this.betAmount;
		s_stake = Util.numberToString(this.i_stake);
		stakeLabel.text = s_stake;
	}

	/// <summary>
	/// Each argument says whether that button is usable; a black overlay is shown over each
	/// unusable one.
	/// </summary>
	private void ShowPlusMinus(bool bShowPlus , bool bShowMinus)
	{
		bigplus_black_button.SetActive(!bShowPlus);
		bigminus_black_button.SetActive(!bShowMinus);
	}

	/* @brief  setting button
	 * 
	 */
	public void OnSettingButtonClick(){
		SoundPresenter.PlaySoundEffect("sound/slot_dian_ji",GameObject.Find("UI Root/Content/top").gameObject );
		SettingPanel panel = SettingPanel.CreateSettingPanel(transform);
		panel.transform.localPosition = new Vector3(0,0,0.0f);
		panel.gameObject.layer = transform.gameObject.layer;
		panel.updateUI();
	}
	
	/* @brief on mall button click + call RechargeMaLLPanel class
	 * 
	 */
	public void OnPropertyButtonClick() {
		SoundPresenter.PlaySoundEffect("sound/slot_dian_ji",GameObject.Find("UI Root/Content/top").gameObject );
		// Parented to this object's parent rather than to this object; the low-balance hint closes
		// as well.
		RechargeMallPanel panel = RechargeMallPanel.CreateRechargeMallPanel(transform.parent);
		if(panel != null){
			panel.OnGoldPanel();
		}		
		hint_window.SetActive(false);
	}

	public void OnReturnHint()
	{
		hint_window.SetActive(false);
	}

	/// <summary>
	/// Clears the presenters' references to this scene and closes any loading overlay it still
	/// holds.
	/// </summary>
	private void OnDestroy() {
		stopLoading();
		LobbyPresenter.Instance.SlotScene = null;
		TablePresenter.Instance.SlotScene = null;
	}
}
