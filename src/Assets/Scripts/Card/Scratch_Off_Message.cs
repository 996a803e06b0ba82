/*
 * Runs a scratch-card panel: it lays out a grid of numbered card buttons and asks the server how
 * many scratches are available and when the next one unlocks. Start requests both the count and
 * the award list. Update then refreshes the time label every second and asks for the count again
 * every 60 seconds. The count response sets status and startTime, which updateTime and ShowTime
 * turn into an mm:ss countdown or a state text. Award-list and ticket responses fill AwardList and
 * the two ticket ids, from which produceTicket draws eight award indices and puts the ticket's
 * award at three random positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LanraVio;
using LitJson;
using MTexasPokerFrame;
using MTexasPokerUI;

public class Scratch_Off_Message : MonoBehaviour 
{
	public GameObject Scratch_Off_Menu;
	public GameObject Scratch_Off_Content;
	public Transform Grid;
	public GameObject Gua_Gua_Ka;
	public UILabel Explain;
	/// <summary>
	/// Cards per grid line. OnScratchOffButton sets it before CreateCount, which uses it to split
	/// the cards into odd and even numbering.
	/// </summary>
	private int maxPerLine;

	public GameObject m_Scratch_Off;
	public UILabel TimeLabel;

	private int Scratch_Off_Count = 20;
	
	/// <summary>
	/// Seconds left until the next label refresh and the next count request. Update counts both
	/// down and resets them to 1 and 60.
	/// </summary>
	private float delayTime = 1f;
	private float delayTime_updateCount = 60f;
	/// <summary>
	/// Moment the next scratch becomes available: now plus the seconds from the count response.
	/// </summary>
	private DateTime startTime;
	private AwardsStatus status = AwardsStatus.Empty;
	/// <summary>
	/// Both stay -1 until a ticket response sets them. produceTicket places the ticket's award only
	/// when TicketSiteID is above 0.
	/// </summary>
	private int TicketSiteID = -1;
	private int TicketID = -1;
	
	

	/// <summary>
	/// Static, so every instance draws from one generator in getRandom.
	/// </summary>
	private static System.Random rand = new System.Random();

	private void OnAwake()
	{
		
	}
	
	// Use this for initialization
	void Start () 
	{
		if (m_Scratch_Off) 
		{
			// The scratch view stays hidden until OnScratchOffButton shows it.
			m_Scratch_Off.SetActive(false);
		}
		
		Explain.text = "说明：以上是你所持有的刮刮卡。";
		connectGGK_Count();
		connectGGK_List();
	}
	
	// Update is called once per frame
	void Update () 
	{
		delayTime -= Time.deltaTime;
		if(delayTime<=0)
		{
			delayTime = 1f;
			updateTime();
		}
		
		delayTime_updateCount -= Time.deltaTime;
		if (delayTime_updateCount <= 0)
		{
			delayTime_updateCount = 60f;
			connectGGK_Count();
		}
	}
	
	public void OnScratchOffButton()
	{
		if (m_Scratch_Off != null) 
		{
			m_Scratch_Off.SetActive(true);
			// With the default 20, ScratchRow is 10 and 20 % 10 is 0, so maxPerLine is 10. A count
			// of 21 leaves a remainder of 1 and gives 11.
			int ScratchRow = Scratch_Off_Count / 2;
			if (Scratch_Off_Count % ScratchRow == 0) 
			{
				maxPerLine = ScratchRow;
				Grid.GetComponent<UIGrid> ().maxPerLine = maxPerLine;
			} 
			else 
			{
				maxPerLine = ScratchRow + 1;
				Grid.GetComponent<UIGrid> ().maxPerLine = maxPerLine;
			}
			CreateCount (Scratch_Off_Count);
		}
	}
	
	/// <summary>
	/// 生成刮刮卡
	/// </summary>
	/// <param name="count">Count.</param>
	private void CreateCount(int count)
	{
		int i = 1;
		int k = 2;
		for(int l=0;l<count;l++)
		{
			GameObject Gua_Gua = Instantiate(Gua_Gua_Ka) as GameObject;
			Gua_Gua.transform.parent = Grid;
			Gua_Gua.transform.localPosition = new Vector3(0,0,0);
			// Routes the card's first click delegate to OnClickButton on this component.
			Gua_Gua.GetComponent<UIEventTrigger>().onClick[0].Set(this,"OnClickButton");
			Gua_Gua.transform.localScale = new Vector3(1,1,1);
			// l / maxPerLine is 0 only for the first maxPerLine cards, which get odd numbers 1, 3,
			// 5 and so on. Each later card takes the next even number, so with 20 cards and 10 per
			// line the first ten read 1 to 19 and the rest 2 to 20.
			if(l/maxPerLine==0)
			{
				Gua_Gua.transform.FindChild("Sprite/Label").GetComponent<UILabel>().text = i.ToString(); 
				i += 2;
			}
			else
			{
				Gua_Gua.transform.FindChild("Sprite/Label").GetComponent<UILabel>().text = k.ToString(); 
				k += 2;
			}
		}
		Grid.GetComponent<UIGrid>().Reposition();
	}
	
	public void OnClickButton()
	{
		Scratch_Off_Menu.SetActive(false);
		Scratch_Off_Content.SetActive(true);
		
	}
	
	public void OnCloseButton()
	{
		this.gameObject.SetActive(false);
	}
	
	
	private void ShowTime()
	{
		if (null == TimeLabel)
		{
			return;
		}
		
		int s=0, m=0;
		// The time still to wait: 125 seconds gives m 2, s 5 and the label 02:05.
		TimeSpan span = startTime.Subtract(DateTime.Now);
		int seconds = (int)span.TotalSeconds;
		if (seconds <= 0)
		{
			// The label is left as it is here; the next updateTime tick shows the ready text.
			status = AwardsStatus.Ready;
			return;
		}
		
		m = seconds / 60;
		s = seconds % 60;
		string ret = m.ToString("D2") + ":" + s.ToString("D2");
		TimeLabel.text = ret;
	}

	private void updateTime()
	{
		if (null == TimeLabel)
		{
			Debug.LogWarning(("" + GetType().Name) +" >> TimeLabel = null");
			return;
		}
		
		// Empty and Error have no case and fall to the dashed placeholder.
		switch (status)
		{
			case AwardsStatus.Wait:
				ShowTime();
				break;
			case AwardsStatus.Ready:
				TimeLabel.text = "点击领取";
				break;
			case AwardsStatus.Success:
				TimeLabel.text = "已领取";
				break;
			case AwardsStatus.Illegal:
				TimeLabel.text = "无法领取";
				break;
			default:
				TimeLabel.text = "----";
				break;
		}
	}

	/// <summary>
	/// 请求服务器，当前可刮奖的数量
	/// </summary>
	private void connectGGK_Count()
	{
		StartCoroutine(WWWHelper.getGGK_Count((string error, string result) =>
		{
			if (error == null)
			{
				List<int> list = WWWHelper.ParseGetGGK_Count(result);
				if (list != null)
				{
					// The parsed list holds the available count first and the seconds until unlock
					// second. A count of 0 or less leaves status unchanged.
					int count = list[0];
					int time = list[1];
					if (count > 0)
					{
						status = AwardsStatus.Wait;
						startTime = DateTime.Now.AddSeconds(time);
						connectGGK_List();
					}
				}
			}
			else
			{
				status = AwardsStatus.Illegal;
			}
		}));
	}
	
	/// <summary>
	///	请求服务器，当前可刮奖的ID
	/// </summary>
	private void connectGGK_List()
	{
		StartCoroutine(WWWHelper.getGGK_Award(onAwardList));
	}
	
	/// <summary>
	/// 请求服务器，获取刮奖的内容
	/// </summary>
	private void connectGGK_Ticket()
	{
		StartCoroutine(WWWHelper.getGGK_Ticket((JsonData json) =>
		{
			TicketSiteID = JsonUtil.getIntValue(json, "hjid");
			TicketID = JsonUtil.getIntValue(json, "awardId");
			produceTicket();
		}));
	}
	
	/// <summary>
	/// 确认刮奖成功，请求服务器
	/// </summary>
	private void connectGGK_Confirm(int awardid)
	{
		StartCoroutine(WWWHelper.getGGK_Confirm(awardid.ToString(), onConfirm));
	}

	/// <summary>
	/// 生成奖品
	/// </summary>
	private void produceTicket()
	{
		if (null == AwardList || AwardList.Count == 0)
		{
			return;
		}
		
		int excludeIndex = -1;
		int[] siteList = null;
		// When the ticket names an award, pick three positions out of 0 to 7 and find that award's
		// index in AwardList.
		if (TicketSiteID > 0)
		{
			siteList = getRandom(0, 8, 3, -1);
			for (int index=0; index<AwardList.Count; index++)
			{
				if (TicketSiteID == AwardList[index].id)
				{
					excludeIndex = index;
					break;
				}
			}
		}

		// Eight indices into AwardList, none equal to excludeIndex, so the ticket's award appears
		// only at the positions written next.
		int[] result = getRandom(0, AwardList.Count, 8, excludeIndex);
		if (null != siteList && excludeIndex > -1)
		{
			for (int i=0; i<siteList.Length; i++)
			{
				result[siteList[i]] = excludeIndex;
			}
		}
	}
	
	/// <summary>
	/// 在一定范围内，取出多个不能重复的随机数
	/// </summary>
	/// <param name="st">开始的位置。</param>
	/// <param name="ed">结束的位置。（不包含）</param>
	/// <param name="num">一共取多少个数。</param>
	private int[] getRandom(int st, int ed, int num, int exclude)
	{
		int[] ret = new int[num];
		int t;
		for (int i=0; i<num; i++)  
		{  
			do  
			{  
				// A draw is retried while it equals exclude. A draw matching an earlier entry is
				// replaced by exclude to force a retry. The scan of earlier entries stops at the
				// first one that is not above 0.
				t = rand.Next(st, ed);
				
				for (int j=0; j<num; j++)
				{
					if (ret[j] > 0)
					{
						if (t == ret[j])
						{
							t = exclude;
							break;
						}
					}
					else
					{
						break;
					}
				}
			}while(t == exclude);
			
			ret[i] = t;
		}
		
		return ret;
	}
	
	private void onAwardList(string error, string result)
	{
		if (error == null)
		{
			WWWHelper.ParseGetGGK_Award(result);
			// Replaced on each successful response with copies of the presenter's parsed awards.
			AwardList = new List<AwardItem>();
			foreach (MTexasPokerUI.AwardItem item in GGLPresenter.Instance.AwardsList)
			{
				AwardList.Add(new AwardItem { id = item.id, url = item.url });
			}
		}
	}
	
	private static void onConfirm(JsonData json)
	{
		bool success = JsonUtil.getBoolValue(json, "success");
		string reason = JsonUtil.getStringValue(json, "reason");
		if (success)
		{
		}
	}

	private List<AwardItem> AwardList;
	class AwardItem
	{
		public int id;
		public string url;
	}
	
	
	private enum AwardsStatus : int
	{
		Empty = 0,
		Wait = 1,
		Ready = 2,
		Error = 3,
		Success = 4,
		Illegal = 5,
	}
}
