/*
 * Drives one seat's action area at a poker table: manual buttons and bet slider, auto-action
 * toggles, overlays for fold, all-in, winner, join-wait and return-to-game, and a contest prize
 * box. Two fields hold the state: statusType names the overlay or button set currently shown, and
 * autoAction names the selected auto-action toggle. Each show*Status method calls clearStatus
 * first, which hides whatever statusType names and resets it, so one overlay is up at a time.
 * autoActionSendCommond maps the selected auto action onto the actions offered for the current
 * turn.
 */
using System;
using UnityEngine;
using MTexasPokerFrame;
using MTexasPokerUI;

public class Table_Action : MonoBehaviour
{

	#region 成员变量命名 gameObject名 or var用


	//第二层：下注选项｜让牌｜弃牌 || ...
	public UIImageButton foldButton;
	public UIImageButton checkButton;
	public UIImageButton betButton;
	public UIImageButton callButton;
	public UIImageButton raiseButton;
	public UIImageButton allinButton;

	//第三层："滚动条" || [数字]
	public UIScrollBar scrollBar;       //(拉条)ScrollBar
	public UILabel barLabel;						//(金额)ScrollBar 为[500]

	public GameObject Allin_light;


	//第二层： "回到游戏（返回房间）"      || "亮牌"
	public UIImageButton back2gameButton;
	public UIImageButton showHandCardsButton;

	//第三层 ： "让牌｜跟牌"  ||  "让牌/立即弃牌"  || "放弃一切" || "所有下注" || "[50000]筹码" || "[50000]筹码（默认1k到allin）" || Allin
	public AutoActionItem autoFoldButton;
	public AutoActionItem autoFoldCheckButton;
	public AutoActionItem autoCheckButton;
	public AutoActionItem autoCallButton;
	public AutoActionItem autoCallAnyButton;
	public AutoActionItem autoAllinButton;
	public UILabel callLabel;
	public UILabel autoCallLabel;

	public Transform joinWaitLabel;  

	//第二层： "恭喜获胜者-筹码-胜利方式"
	public Transform winnerTr;
	public UILabel winnerName;
	public UILabel winType;
	public UILabel winAmount;
	public GameObject Win_Youwin;

	//“放弃”标签   ||  allin标签 || "N点"
	public UISprite allinSprite;
	public UILabel foldLabel;
	public UILabel CardType;

	public GameObject AddMoneyBtn;
	public GameObject ChangeTableBtn;

	/// <summary>
	/// Slider range from setScollBarMax_Min; it must be set before showScrollbar or
	/// onScrollBarValueChanged read it.
	/// </summary>
	private long minBarAmount;
	private long maxBarAmount;

	#endregion


	// 比赛场用
	public GameObject cai_dan_da_kaiLayer;
	public UILabel averageChip;
	public UILabel betText;
	public UILabel betText2;
	public UILabel prize1st;
	public UILabel prize2nd;
	public UILabel prize3rd;

	/// <summary>
	/// Set only in setContest; every contest method except cleanCai_dan_da_kaiBoxlContent returns
	/// early while it is false.
	/// </summary>
	private bool isContestTable = false;

	private AutoAction action = AutoAction.Null;
	public AutoAction autoAction { set { action = value; } get { return action; } }
	private StatusType status = StatusType.Null;
	public StatusType statusType { set { status = value; } get { return status; } }

	void Start()
	{

	}

	void Update()
	{

	}
	/// <summary>
	/// Keeps the text after the first full-width colon and drops any later segment, so "A：B" and
	/// "A：B：C" both give "B"; text without that colon comes back as is.
	/// </summary>
	private string prizeNameFilter(string n)
	{
		if (n == null) return null;

		string result = n;
		if (n.Contains('：'.ToString()))
		{
			result = n.Split('：')[1];
		}

		return result;
	}

	public void showCai_dan_da_kaiBox()
	{
		if (isContestTable == false) return;
		// The prize request goes out and the labels are blanked before the box opens;
		// showCai_dan_da_kaiBoxContent fills them from a GetContestPrizeInfoResponse.
		TablePresenter.Instance.sendGetContestPrizeInfoCommand();
		cleanCai_dan_da_kaiBoxlContent();
		cai_dan_da_kaiLayer.SetActive(true);
	}

	public string getPrizeName(int i, GetContestPrizeInfoResponse resp)
	{
		// Uses the award text at index i when present, otherwise the prize for rank i from
		// getCurrentRankedPrize.
		string n = resp.getAwardByIndex(i);
		if (String.IsNullOrEmpty(n))
		{
			n = resp.getCurrentRankedPrize(i, false);
		}
		return prizeNameFilter(n);
	}

	public void showCai_dan_da_kaiBoxContent(GetContestPrizeInfoResponse resp)
	{
		if (isContestTable == false) return;
		prize1st.text = getPrizeName(1, resp);
		prize2nd.text = getPrizeName(2, resp);
		prize3rd.text = getPrizeName(3, resp);
	}

	public void closeCai_dan_da_kaiBox()
	{
		if (isContestTable == false) return;
		cai_dan_da_kaiLayer.SetActive(false);
	}

	public void cleanCai_dan_da_kaiBoxlContent()
	{
		prize1st.text = String.Empty;
		prize2nd.text = String.Empty;
		prize3rd.text = String.Empty;
	}

	public void SetContestPlayerCount(GetContestDetailInfoResponse resp)
	{
		if (isContestTable == false) return;
		averageChip.text = "平均筹码: " + resp.getAvgChip();   
		betText.text = "盲注: " + resp.getSmallBlind() + "/" + resp.getBigBlind();    
		betText2.text = "二分钟后盲注:" + resp.getNextSmallBlind() + "/" + resp.getNextBigBlind();
	}

	public void setContest(GameTableData data)
	{
		if (data == null) return;
		// Any positive ContestID marks a contest table, on which the add-money and change-table
		// buttons are disabled.
		isContestTable = data.ContestID > 0;
		if (isContestTable == true)
		{
			if (AddMoneyBtn != null)
			{
				UIImageButton btn = AddMoneyBtn.GetComponent<UIImageButton>();
				if (btn != null)
				{
					btn.isEnabled = false;
				}
			}
			if (ChangeTableBtn != null)
			{
				UIImageButton btn = ChangeTableBtn.GetComponent<UIImageButton>();
				if (btn != null)
				{
					btn.isEnabled = false;
				}
			}
		}
	}

	public void setCartType(string type)
	{
		if (CardType != null && !String.IsNullOrEmpty(type))
		{
			CardType.gameObject.SetActive(true);
			CardType.text = type;
		}
	}

	public void hideCardType()
	{
		if (CardType != null)
		{
			CardType.gameObject.SetActive(false);
		}
	}

	public void setScollBarMax_Min(long min, long max)
	{
		minBarAmount = min;
		maxBarAmount = max;
	}

	public void resetStatus()
	{
		hideAction();
		statusType = StatusType.Null;
	}


	/// <summary>
	/// True when statusType equals any listed value; a null or empty list gives false.
	/// </summary>
	public bool checkStatus_or(params StatusType[] type)
	{
		if (type != null)
		{
			foreach (StatusType s in type)
			{
				if (statusType == s) return true;
			}
		}
		return false;
	}

	public bool checkStatus(StatusType type)
	{
		return statusType == type;
	}

	public bool checkAction_or(params AutoAction[] type)
	{
		if (type != null)
		{
			foreach (AutoAction s in type)
			{
				if (autoAction == s) return true;
			}
		}
		return false;
	}

	public bool checkAction(AutoAction type)
	{
		return autoAction == type;
	}

	public void chooseAutoAction(AutoAction action)
	{
		switch (action)
		{
			case AutoAction.Allin:
				changeAutoAction(action, autoAllinButton);
				break;
			case AutoAction.AutoCall:
				changeAutoAction(action, autoCallButton);
				break;
			case AutoAction.AutoCallAny:
				changeAutoAction(action, autoCallAnyButton);
				break;
			case AutoAction.AutoFold:
				changeAutoAction(action, autoFoldButton);
				break;
			case AutoAction.AutoCheckFold:
				changeAutoAction(action, autoFoldCheckButton);
				break;
			case AutoAction.AutoCheck:
				changeAutoAction(action, autoCheckButton);
				break;
			// Any other value, including Null, clears the choice without touching the toggles.
			default:
				autoAction = AutoAction.Null;
				break;
		}
	}

	/// <summary>
	/// item.Change() toggles first. If the item ends up selected, uncheckButton runs while
	/// autoAction still holds the previous choice, so the old toggle is reset before the new one is
	/// recorded; deselecting just clears autoAction.
	/// </summary>
	private void changeAutoAction(AutoAction action, AutoActionItem item)
	{
		if (item == null) return;
		item.Change();
		if (item.IsSelected)
		{
			uncheckButton();
			autoAction = action;
		}
		else
		{
			autoAction = AutoAction.Null;
		}
	}



	/// <summary>
	///再所有自动动作隐藏后，在调用此方法显示自动动作。
	/// </summary>
	/// <param name="actions"></param>
	public void showAutoActionList(params AutoAction[] actions)
	{
		if (actions != null)
		{
			foreach (AutoAction action in actions)
			{
				showAutoAction(action, 0);
			}
		}
	}

	public void showAutoAction(AutoAction action, long amount)
	{
		AutoActionItem item = null;
		switch (action)
		{
			case AutoAction.Allin:
				item = autoAllinButton;
				break;
			case AutoAction.AutoCall:
				item = autoCallButton;
				// Only the AutoCall item shows an amount, written into its child
				// "auto_call_lable"; showAutoActionList passes 0 for every item.
				GameObject go = autoCallButton.gameObject.transform.FindChild("auto_call_lable").gameObject;
				go.GetComponent<UILabel>().text = Util.numberToStringChar(amount);
				break;
			case AutoAction.AutoCallAny:
				item = autoCallAnyButton;
				break;
			case AutoAction.AutoFold:
				item = autoFoldButton;
				break;
			case AutoAction.AutoCheckFold:
				item = autoFoldCheckButton;
				break;
			case AutoAction.AutoCheck:
				item = autoCheckButton;
				break;
			default:
				break;
		}

		if (item != null)
			item.SetActive(true);
	}

	public void hideAutoAction()
	{
		hideTransform(autoFoldButton, autoCheckButton, autoFoldCheckButton, autoCallButton, autoCallAnyButton, autoAllinButton);
	}

	public void hideAction()
	{
		hideImgBtn(foldButton, checkButton, betButton, callButton, raiseButton, allinButton);
		scrollBar.gameObject.SetActive(false);
	}

	public void hideNonAllinAction()
	{
		hideImgBtn(checkButton, betButton, callButton, raiseButton);
		scrollBar.gameObject.SetActive(false);
	}

	private void hideImgBtn(params UIImageButton[] btns)
	{
		if (btns != null)
		{
			foreach (UIImageButton btn in btns)
			{
				if (btn != null)
				{
					btn.gameObject.SetActive(false);
					// Turns off the button and its parent but leaves the grandparent that
					// showButton also activates.
					btn.transform.parent.gameObject.SetActive(false);
				}
			}
		}
	}

	private void hideTransform(params AutoActionItem[] btns)
	{
		if (btns != null)
		{
			foreach (AutoActionItem tr in btns)
			{
				if (tr != null)
				{
					tr.SetActive(false);
				}
			}
		}
	}


	public void clearStatus()
	{
		// Hides only the element tied to the current statusType, then resets it; for AutoAction it
		// also resets the selected toggle and clears autoAction.
		switch (statusType)
		{
			case StatusType.Action:
				hideAction();
				break;
			case StatusType.AutoAction:
				hideAutoAction();
				uncheckButton();
				autoAction = AutoAction.Null;
				break;
			case StatusType.Fold:
				if (foldLabel != null)
					foldLabel.gameObject.SetActive(false);
				break;
			case StatusType.Allin:
				if (allinSprite != null)
					allinSprite.gameObject.SetActive(false);
				break;
			case StatusType.Back2Game:
				hideImgBtn(back2gameButton);
				break;
			case StatusType.JoinWait:
				if (joinWaitLabel != null)
					joinWaitLabel.gameObject.SetActive(false);
				break;
			case StatusType.Winner:
				winnerTr.gameObject.SetActive(false);
				break;
			default:
				break;
		}
		statusType = StatusType.Null;
	}


	/// <summary>
	/// Unlike clearStatus, touches only the Action and AutoAction states and leaves the toggle
	/// selection and autoAction as they are.
	/// </summary>
	public void hideAllAction()
	{
		if (statusType == StatusType.AutoAction)
		{
			hideAutoAction();
			statusType = StatusType.Null;
		}
		else if (statusType == StatusType.Action)
		{
			hideAction();
			statusType = StatusType.Null;
		}
	}


	/// <summary>
	/// 解决选中下注和让牌、隐藏动作不能清除下注和让牌选中的bug
	/// </summary>
	public void uncheckButton()
	{

		switch (autoAction)
		{
			case AutoAction.AutoFold:
				autoFoldButton.Reset();
				break;
			case AutoAction.AutoCheck:
				autoCheckButton.Reset();
				break;
			case AutoAction.AutoCheckFold:
				autoFoldCheckButton.Reset();
				break;
			case AutoAction.AutoCall:
				autoCallButton.Reset();
				break;
			case AutoAction.AutoCallAny:
				autoCallAnyButton.Reset();
				break;
			case AutoAction.Allin:
				autoAllinButton.Reset();
				break;
			default:
				break;
		}
	}

	public AutoAction autoActionSendCommond(AutoAction chosenAction, TexasPokerAction[] action)
	{
		AutoAction actionToSend = AutoAction.Null;
		bool bCheck = false;
		bool bFold = false;
		bool bRaise = false;
		bool bBet = false;
		bool bCall = false;
		// Any dealer or blind marker among the offered actions returns Null at once, so nothing is
		// sent and the buttons stay as they are.
		for (int i = 0; i < action.Length; i++)
		{
			switch (action[i])
			{
				case TexasPokerAction.TexasPokerAction_Dealer:
					return AutoAction.Null;
				case TexasPokerAction.TexasPokerAction_BigBlind:
					return AutoAction.Null;
				case TexasPokerAction.TexasPokerAction_SmallBlind:
					return AutoAction.Null;
				case TexasPokerAction.TexasPokerAction_Fold:
					bFold = true;
					break;
				case TexasPokerAction.TexasPokerAction_Check:
					bCheck = true;
					break;
				case TexasPokerAction.TexasPokerAction_Raise:
					bRaise = true;
					break;
				case TexasPokerAction.TexasPokerAction_Call:
					bCall = true;
					break;
				case TexasPokerAction.TexasPokerAction_Bet:
					bBet = true;
					break;
				default:
					break;
			}

		}

		// Allin is sent whatever is offered; other choices are sent only when the offered list
		// allows them, else Null. Example: AutoCheckFold with offers {Fold, Call} has no check, so
		// AutoFold is sent; with {Check, Fold} check wins.
		if (chosenAction == AutoAction.Allin)
		{
			actionToSend = AutoAction.Allin;
		}
		else if (chosenAction == AutoAction.AutoFold)
		{
			if (bFold)
			{
				actionToSend = AutoAction.AutoFold;
			}
		}
		else if (chosenAction == AutoAction.AutoCheck)
		{
			if (bCheck)
			{
				actionToSend = AutoAction.AutoCheck;
			}
		}
		else if (chosenAction == AutoAction.AutoCheckFold)
		{
			if (bCheck && bFold)
			{
				actionToSend = AutoAction.AutoCheck;
			}
			else if (bCheck)
			{
				actionToSend = AutoAction.AutoCheck;
			}
			else if (bFold)
			{
				actionToSend = AutoAction.AutoFold;
			}
		}
		else if (chosenAction == AutoAction.AutoCallAny)
		{
			// Call-any becomes a plain AutoCall when a call is offered, stays AutoCallAny when
			// neither call nor check is, and sends nothing when only a check is open; the AutoCall
			// choice maps the same way.
			if (bCall)
			{
				actionToSend = AutoAction.AutoCall;
			}
			else if (!(bCheck))
			{
				actionToSend = AutoAction.AutoCallAny;
			}
		}
		else if (chosenAction == AutoAction.AutoCall)
		{
			if (bCall)
			{
				actionToSend = AutoAction.AutoCall;
			}
			else if (!(bCheck))
			{
				actionToSend = AutoAction.AutoCallAny;
			}
		}

		if (bFold)
		{
			hideImgBtn(foldButton);
		}
		if (bCheck)
		{
			showButton(checkButton);
		}

		return actionToSend;
	}

	public void showAllinBtn()
	{
		showButton(allinButton);
	}

	public void showBetBtn()
	{
		showButton(betButton);
	}

	public void showCallBtn()
	{
		showButton(callButton);
	}

	public void showRaiseBtn()
	{
		showButton(raiseButton);
	}

	public void showFoldBtn()
	{
		showButton(foldButton);
	}

	public void showCheckBtn()
	{
		showButton(checkButton);
	}

	private void showButton(UIImageButton btn)
	{
		if (btn != null)
		{
			btn.gameObject.SetActive(true);
			btn.transform.parent.gameObject.SetActive(true);
			// Activates the button, its parent and its grandparent, since a hidden container keeps
			// the button invisible.
			btn.transform.parent.transform.parent.gameObject.SetActive(true);
		}
	}


	/// <summary>
	///	隐藏亮牌按钮
	/// </summary>
	/// <param name="active"></param>
	public void setShowHandCardBtn(bool active)
	{
		if (showHandCardsButton == null) return;
		showHandCardsButton.transform.parent.gameObject.SetActive(false);
	}

	public void setBackGameBtn(bool active)
	{
		if (back2gameButton == null) return;
		back2gameButton.transform.parent.gameObject.SetActive(false);
	}


	/// <summary>
	/// 设置等待下一局提示
	/// </summary>
	/// <param name="active"></param>
	public void setJoinWait(bool active)
	{
		if (joinWaitLabel == null) return;
		joinWaitLabel.gameObject.SetActive(active);
	}

	public bool onShow_BetBtn()
	{
		return betButton.gameObject.activeSelf;
	}

	public void setCallLaber(long amount)
	{
		if (callLabel != null)
			callLabel.text = amount.ToString();
	}

	public void setAutoCallLaber(long amount)
	{
		if (autoCallLabel != null)
			autoCallLabel.text = amount.ToString();
	}

	/// <summary>
	/// These getters parse label text back to a number; long.Parse throws unless the label holds an
	/// integer, so setCallLaber or setAutoCallLaber must have written it first.
	/// </summary>
	public long getCallAmount()
	{
		if (callLabel != null)
			return long.Parse(callLabel.text);

		return 0;
	}

	public long getAutoCallAmount()
	{
		if (autoCallLabel != null)
			return long.Parse(autoCallLabel.text);

		return 0;
	}

	public long getScroolBarAmount()
	{
		if (barLabel == null) return 0;
		return long.Parse(barLabel.text);
	}

	public void showScrollbar(long amount)
	{
		scrollBar.gameObject.SetActive(true);
		// The slider always opens at its minimum, while the all-in light follows the amount passed
		// in, not the slider.
		scrollBar.value = 0;
		barLabel.text = minBarAmount.ToString();
		if (Allin_light != null) Allin_light.SetActive(amount == maxBarAmount);
	}

	public void onScrollBarValueChanged()
	{
		// Maps slider value 0..1 linearly onto min..max and truncates. With min 100, max 1000 and
		// value 0.5: 0.5 × 900 = 450, plus 100 gives 550. Only value 1 reaches max and lights the
		// all-in marker.
		long amount = (long)(scrollBar.value * (maxBarAmount - minBarAmount)) + minBarAmount;
		barLabel.text = amount.ToString();
		if (Allin_light != null) Allin_light.SetActive(amount == maxBarAmount);
	}

	public void setScrollBarEnabled(bool enabled)
	{
		if (scrollBar != null) scrollBar.enabled = enabled;
	}


	public void setGuideHelperTarget(CommonGuide Guide_ObjTarget)
	{
		// Registers five manual buttons with the guide, keyed by ActionType; the fold button is
		// not among them.
		Guide_ObjTarget.AddTargetObj(ActionType.CALL, callButton.gameObject);
		Guide_ObjTarget.AddTargetObj(ActionType.CHECK, checkButton.gameObject);
		Guide_ObjTarget.AddTargetObj(ActionType.BET, betButton.gameObject);
		Guide_ObjTarget.AddTargetObj(ActionType.ALLIN, allinButton.gameObject);
		Guide_ObjTarget.AddTargetObj(ActionType.RAISE, raiseButton.gameObject);
	}

	public void showWinnerStatus(Player p, CardPattern type, long amount, bool win)
	{
		// A shown return-to-game state blocks the winner overlay; an already shown winner overlay
		// is refreshed in place rather than cleared first.
		if (checkStatus(StatusType.Back2Game)) return;
		if (!checkStatus(StatusType.Winner))
		{
			clearStatus();
		}
		statusType = StatusType.Winner;

		winnerTr.gameObject.SetActive(true);
		// With no player the panel is shown but its labels keep their previous text.
		if (p == null) return;
		string n = Util.disposeUserNick(p.getNick());
		string t = Util.CardPatternToString(type);
		if (winnerName != null)
		{
			winnerName.text = n;
		}
		if (winType != null)
		{
			winType.text = t;
		}
		if (winAmount != null)
		{
			winAmount.text = amount.ToString();
		}
		if (Win_Youwin != null)
		{
			Win_Youwin.SetActive(win);
		}
	}

	public void showJoinWaitStatus()
	{
		// A repeated call is ignored, so the label is not cleared and reshown.
		if (checkStatus(StatusType.JoinWait)) return;
		clearStatus();
		statusType = StatusType.JoinWait;

		joinWaitLabel.gameObject.SetActive(true);
	}

	public void showFoldStatus()
	{
		if (statusType == StatusType.Fold) return;
		clearStatus();
		statusType = StatusType.Fold;
		if (foldLabel != null)
		{
			foldLabel.gameObject.SetActive(true);
		}
	}

	public void showAllinStatus()
	{
		if (statusType == StatusType.Allin) return;
		clearStatus();
		statusType = StatusType.Allin;
		if (allinSprite != null)
		{
			allinSprite.gameObject.SetActive(true);
		}
	}

}
