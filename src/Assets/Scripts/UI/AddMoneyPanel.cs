/*
 * Lets a player choose how many chips to bring to a table, either to take a seat or to top up
 * chips already there. initWithData sets the allowed range and the labels, the slider picks a
 * point in that range, and Update refreshes the amount label every frame. Confirm hides the panel
 * and sends either a seat join or a top-up through TablePresenter.
 */
using System;
using UnityEngine;
using MTexasPokerUI;
using MTexasPokerFrame;

public class AddMoneyPanel : MonoBehaviour
{
	public UILabel tableNameLabel;		//牌桌名
	public UILabel minLabel;			//最小带入
	public UILabel maxLabel;			//最大带入
	public UILabel moneyLabel;			//账户游戏币
	public UILabel takeLabel;			//本次带入
	public UISlider takeSlider;			//(拉条)选择带入数量

	/// <summary>
	/// Maps the client's seat index (0 to 5) to the server's seat number; for example, index 2
	/// sends seat 4.
	/// </summary>
	private static int[] serverSeats = { 1, 2, 4, 6, 8, 9 };	//六人桌服务器座位号

	private long minTake;
	private long maxTake;
	private bool isRenew;

	/// <summary>
	/// 打开带入面板
	/// </summary>
	/// <param name="min">牌桌最小带入</param>
	/// <param name="max">牌桌最大带入</param>
	/// <param name="balance">桌上已有筹码</param>
	/// <param name="money">账户游戏币</param>
	/// <param name="tableName">牌桌名</param>
	/// <param name="isRenew">补充筹码(true)或入座带入(false)</param>
	public void initWithData(long min, long max, long balance, long money, string tableName, bool isRenew)
	{
		this.isRenew = isRenew;
		// The range counts chips already on the table. With min 1000, max 5000, balance 400 and
		// money 3000, the range is 600 to 3000. maxTake never falls below minTake, even when money
		// is short.
		minTake = Math.Max(min - balance, 0);
		maxTake = Math.Max(Math.Min(max - balance, money), minTake);
		tableNameLabel.text = tableName;
		minLabel.text = Util.numberToString(min);
		maxLabel.text = Util.numberToString(max);
		moneyLabel.text = Util.numberToString(money);
		takeSlider.value = 1f;
		updateTakeLabel();
	}

	void Update()
	{
		updateTakeLabel();
	}

	private long getTakeAmount()
	{
		float value = takeSlider == null ? 1f : Mathf.Min(Mathf.Max(takeSlider.value, 0f), 1f);
		// The amount is linear in the clamped slider value: a range of 600 to 3000 at 0.5 gives
		// 600 + 2400 * 0.5 = 1800, and the cast drops any fraction.
		return minTake + (long)((maxTake - minTake) * value);
	}

	private void updateTakeLabel()
	{
		if (takeLabel != null)
		{
			takeLabel.text = Util.numberToString(getTakeAmount());
		}
	}

	/// <summary>
	/// 确定带入
	/// </summary>
	public void onConfirmClicked()
	{
		long amount = getTakeAmount();
		gameObject.SetActive(false);
		if (amount <= 0)
		{
			return;
		}
		if (isRenew)
		{
			TablePresenter.Instance.sendRefreshMoneyCommand(amount);
		}
		else
		{
			TablePresenter.Instance.sendJoinTableCommand(getSeatNo(), amount);
		}
	}

	/// <summary>
	/// 取消带入
	/// </summary>
	public void onCancelClicked()
	{
		gameObject.SetActive(false);
	}

	//玩家已入座时用其座位，否则为0由服务器安排
	private int getSeatNo()
	{
		Scene_Table table = TablePresenter.Instance.TableScene;
		if (table != null && table.PlayerMain != null && table.PlayerMain.getSeatInfo() != null)
		{
			int site = table.PlayerMain.getSite();
			if (site >= 0 && site < serverSeats.Length)
			{
				return serverSeats[site];
			}
		}
		return 0;
	}
}
