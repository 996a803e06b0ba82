/*
 * Runs a card-guessing round: the player picks a choice code, the server returns a result from 0
 * to 3, and a face-down card flips to show that PokerName sprite, then shrinks into a row that
 * keeps the last four results. A button handler sends the code and blocks input through isClick.
 * UpdateRedBlackUI stores the reply and starts the flip, which RotatePoker advances each frame
 * from Update. When the flip ends, CheckGame applies the win or loss, then a two-second win or
 * lose display plays. The row's sprite names persist in PlayerPrefs under poker_0 to poker_3, and
 * a loss or a collect ends the round through OnReturn, which hides the panel.
 */
using System;
using System.Collections;
using MTexasPokerUI;
using UnityEngine;
using MTexasPokerFrame;
public class Black_Red_Message : MonoBehaviour 
{


	/// <summary>
	/// The card being dealt and flipped; each CreatePoker call replaces it with a new instance.
	/// </summary>
	private GameObject m_InitPoker;
	/// <summary>
	/// Keeps hold of the revealed card after CreatePoker replaces m_InitPoker, so the revealed card
	/// can still be shrunk into the row.
	/// </summary>
	private GameObject m_AtPoker;
	private bool isCreate;
	private bool isMove;
	private bool isStop;
	public float speed=5f;
	/// <summary>
	/// Target size of the dealt card when it is shown large; the Min pair is the size of cards in
	/// the row and their starting size.
	/// </summary>
	public float ToWithMax=158f,ToHighMax=220f;
	public float ToWithMin=116f,ToHighMin=165f;
	private bool isClick=true;
	public bool isSort;
	public GameObject poker;	
	public float target;
	private Vector3 toMaxPos=new Vector3(-3,39,0);
	private Vector3 toMinPos=new Vector3(231,34,0);
	/// <summary>
	/// Index order matches choice codes 0 to 3 and the server result, which is used directly as an
	/// index here.
	/// </summary>
	private string []PokerName={"Spades","hearts","club","diamond"};
	public GameObject pokerGround;
	private string[] savePoker=new string[4];
	/// <summary>
	/// Counter shown in BetNum after a win; it drops by one for each accepted result, for example 5
	/// becomes 4 after the first flip.
	/// </summary>
	private int NumTimer=5;
	public GameObject lose;
	public GameObject win;
	private string my_name="poker_";
	public UILabel WinNum;	public long m_WinNum;
	public UILabel TwoMultiple;	public long m_TwoMultiple;
	public UILabel FourMultiple;	public long m_FourMultiple;
	public UILabel LastWinNum;
	private float m_AtWith,m_AtHith;
	public UILabel BetNum;
	public GameObject effects;
	public long arenaID;
	public long betAmount;
	private SlotRedBlackResult SRBR;
	private bool isShowWinEffect;
	private bool isShowLoseEffect;
	private bool isShowEffect;
	bool bStarted=false;
	/// <summary>
	/// Flip state machine: the first flip turns the card edge-on, and the second turns it back
	/// face-on showing the result.
	/// </summary>
	bool bFirstFlip = false;
	bool bFirstFlipStarted = false;
	bool bSecondFlip = false;
	bool bSecondFlipStarted = false;
	float firstFlip = 0;
	float secondFlip = 0;
	UISprite[] m_poker = new UISprite[4];
	private float col_A = 1f;
	private bool isYouWin;
	static int ClickCount = 0;
	private bool isRed;
	private bool isBack;
	private bool isClub;
	private bool isDiamond;
	private bool isHearts;
	private bool isSpades;


	// Use this for initialization
	IEnumerator Start () 
	{	
		Init();
		CreatePoker();		
		for(int i=0;i<4;i++)
		{
			// PlayerPrefs.GetString returns an empty string for a missing key, which selects the
			// random sprite below.
			savePoker[i]=PlayerPrefs.GetString(my_name+i);
		}
		yield return new WaitForFixedUpdate();
		for(int i=0;i<4;i++)
		{
			GameObject us=UnityEngine.Object.Instantiate(poker) as GameObject;	
			us.transform.parent = pokerGround.transform ;		
			us.transform.name =i.ToString();
			us.transform.localScale =new Vector3(1,1,1);
			// Row slot i sits at x = 230 + 70i, so the slots fall at 230, 300, 370 and 440; depth
			// 6 - i draws slot 0 above slot 3.
			us.transform.localPosition=new Vector3(230+70*i,34,0);		
			us.GetComponent<UISprite>().width =(int)ToWithMin;
			us.GetComponent<UISprite>().height =(int)ToHighMin;
			if(savePoker[i]==string.Empty)
			{
				us.GetComponent<UISprite>().spriteName=PokerName[UnityEngine.Random.Range(0,PokerName.Length)];
			}
			else
			{
				us.GetComponent<UISprite>().spriteName=savePoker[i];
			}
			us.GetComponent<UISprite>().depth =6-i;	
			PlayerPrefs.SetString(my_name+i,us.GetComponent<UISprite>().spriteName);
		}
	}
	public void Init()
	{
		win.GetComponent<Animation>()["you_win"].time=0;
		lose.GetComponent<Animation>()["youlose"].time=0;
		LobbyPresenter.Instance.BackRed=this;
		lose.SetActive(false);
		effects.SetActive(false);
		win.SetActive(false);		
		NumTimer=5;
		// For example, an m_WinNum of 1000 shows 2000 and 4000 on the two multiple labels.
		m_TwoMultiple=m_WinNum*2;
		TwoMultiple.text =MTexasPokerFrame.Util.numberToString(m_TwoMultiple);
		m_FourMultiple=m_WinNum*4;
		FourMultiple.text =MTexasPokerFrame.Util.numberToString(m_FourMultiple);
		isClick = true;
		isStop = false;
	}
	// Update is called once per frame
	void Update () 
	{
		// The flip is advanced first, so a flip that ends this frame sets isYouWin and isMove,
		// which the steps below act on in the same frame.
		RotatePoker();
		if(isYouWin)
		{
			// A new face-down card is spawned only when none is still growing.
			if(!isCreate)
				CreatePoker();
			isYouWin = false;
		}
		if(isCreate)
		{
			MoveTo(m_InitPoker,toMaxPos,ToWithMax,ToHighMax,0.28f);
			// Growth finishes when the integer width reaches the max width, at which point the
			// effects are shown.
			if(m_InitPoker.GetComponent<UISprite>().width ==(int)ToWithMax)
			{
				effects.SetActive(true);
				isCreate =false;isMove =false;
			}
		}
		// m_AtPoker stays null until the first second flip, so no shrink runs before a card has
		// been revealed.
		if(isMove&&m_AtPoker)
		{
			MoveTo(m_AtPoker,toMinPos,ToWithMin,ToHighMin,0.12f);
			if(m_AtPoker.GetComponent<UISprite>().width ==(int)ToWithMin)
			{
				effects.SetActive(false);
				MovePoker();
				isSort =true;
			}
		}
		// isSort stays true until the next accepted result, so every frame it lays out the row
		// from each card's name, saves each sprite name and destroys any card named above 3, which
		// caps the row at four.
		if(isSort)
		{
			m_poker = pokerGround.GetComponentsInChildren<UISprite>();			
			for(int i=0;i<m_poker.Length;i++)
			{
				int index=int.Parse(m_poker[i].name);
				PlayerPrefs.SetString(my_name+index,m_poker[i].GetComponent<UISprite>().spriteName);
				m_poker[i].transform.localPosition=new Vector3(230+70*index,34,0);
				m_poker[i].GetComponent<UISprite>().depth =6-index;
				if(index>3||m_poker[i].transform.localPosition.x >440)							
					Destroy(m_poker[i].gameObject);
			}	
		}				
		// Checking activeSelf keeps Win from restarting every frame while the win display is
		// visible.
		if(isShowWinEffect&&!win.activeSelf)
		{
			Win(false);
		}
		if(isShowLoseEffect&&!lose.activeSelf)
		{
			Lose();
		}
		
	}
	void CheckGame()
	{	
		isStop = SRBR.stop;
		// Counts as a win when the server did not stop the round, or stopped it with currentWin
		// above zero; any other reply takes the loss branch.
		if(!isStop||(isStop&&SRBR.currentWin >0))
		{		
			SoundPresenter.PlaySoundEffect("sound/Red_Black_win",this.transform.parent.gameObject);	
			m_WinNum =SRBR.win;
			// The next bet stakes the whole win, for example a win of 500 makes betAmount 500 and
			// shows 1000 and 2000 as the multiples.
			betAmount=SRBR.win;
			m_TwoMultiple=m_WinNum*2;
			m_FourMultiple=m_WinNum*4;
			FourMultiple.text =MTexasPokerFrame.Util.numberToString(m_FourMultiple);
			TwoMultiple.text =MTexasPokerFrame.Util.numberToString(m_TwoMultiple);
			LastWinNum.text =MTexasPokerFrame.Util.numberToString(SRBR.win);
			WinNum.text =MTexasPokerFrame.Util.numberToString(m_WinNum);
			// Copies the win amount and, below, the balance onto the Slot_Machine component found
			// at that scene path.
			GameObject.Find("UI Root/Camera").GetComponent <Slot_Machine>().ULWinAmount.text=MTexasPokerFrame.Util.numberToString(m_WinNum);
			if(GameContext.Instance != null && GameContext.Instance.Player != null)
			{
				GameContext.Instance.Player.setBalance(SRBR .balance);
			}
			GameObject.Find("UI Root/Camera").GetComponent<Slot_Machine>().s_balance =MTexasPokerFrame.Util.numberToString(SRBR .balance);
			BetNum.text =NumTimer.ToString ();
			isShowWinEffect = true;
		}		
		else
		{
			SoundPresenter.PlaySoundEffect("sound/slot_cha_dian",this.transform.parent.gameObject);			
			m_WinNum =0;
			m_TwoMultiple=0;
			m_FourMultiple=0;
			GameObject.Find("UI Root/Camera").GetComponent <Slot_Machine>().ULWinAmount.text="0";
			FourMultiple.text ="0";
			TwoMultiple.text ="0";
			WinNum.text ="0";
			if(GameContext.Instance != null && GameContext.Instance.Player != null)
			{
				GameContext.Instance.Player.setBalance(SRBR .balance);
			}
			GameObject.Find("UI Root/Camera").GetComponent<Slot_Machine>().s_balance =MTexasPokerFrame.Util.numberToString(SRBR .balance);
			isShowLoseEffect = true;
		}		
	}
	public void UpdateRedBlackUI(SlotRedBlackResult resp)
	{
		SRBR = resp;
		// Only results 0 to 3 can index PokerName; any other reply starts no flip and just
		// re-enables input.
		if(SRBR.result >= 0 && SRBR.result < 4)
		{
			bStarted = true;
			isSort =false;
			NumTimer--;
		}
		else
		{
			isClick = true;
		}
	}
	void RotatePoker()
	{
		// While idle, the flags are held at the start state, so setting bStarted always begins
		// with the first flip.
		if(!bStarted)
		{
			bFirstFlip = true;
			bFirstFlipStarted = false;
			bSecondFlip = false;
			bSecondFlipStarted = false;
		} 
		else
		{
			if(bStarted)
			{				
				if(bFirstFlip)
				{
					// Reset to one second on each frame of the first flip, so the second flip's
					// countdown always starts from 1.
					secondFlip = 1;
					if(!bFirstFlipStarted)
					{
						SoundPresenter.PlaySoundEffect("sound/Poker_rot",gameObject);
						bFirstFlipStarted = true;
						firstFlip = 0.1f;
						transform.eulerAngles = new Vector3(0,0,0);
						// Turning -90 degrees around Y over 0.1 seconds leaves the card edge-on;
						// its sprite is swapped only after that, while the face is hidden.
						iTween.RotateAdd(m_InitPoker,new Vector3(0,-90,0),firstFlip);
						
						
					}
					else
					{
						firstFlip -= Time.deltaTime;
					    if(firstFlip <= 0)
						{
							bFirstFlip = false;
							bFirstFlipStarted = false;
							bSecondFlip = true;
							bSecondFlipStarted = false;
							firstFlip = 0.1f;							
							m_InitPoker.GetComponent<UISprite>().spriteName = PokerName[SRBR.result];
						}
					    
					}
				}
				else if(bSecondFlip)
				{
					if(!bSecondFlipStarted)
					{	
						bSecondFlipStarted = true;
						m_AtPoker=m_InitPoker;
			            // -270 degrees equals +90, so the card starts edge-on from the other side,
			            // and the -90 turn over secondFlip brings it face-on showing the result.
			            m_AtPoker.transform.eulerAngles=new Vector3(0,-270,0);			
			            iTween.RotateAdd(m_AtPoker,new Vector3(0,-90,0),secondFlip);
						StartCoroutine(rank());	
					}
					else
					{
						isShowEffect=true;
						secondFlip -= Time.deltaTime;					
						if(secondFlip <= 0)
						{	
							// After the one-second countdown the result is settled; isYouWin
							// spawns the next face-down card, and isMove shrinks the revealed card
							// into the row.
							CheckGame();
							bStarted = false;
							bFirstFlip = true;
							bFirstFlipStarted = false;
							bSecondFlip = false;
							bSecondFlipStarted = false;
							isYouWin = true;
							isMove = true;
						}
					}								
				}
			}	
		}
	}
	private IEnumerator rank()
	{
		yield return new WaitForFixedUpdate();
		m_AtPoker.GetComponent <UISprite>().spriteName=PokerName[SRBR.result];
		UISprite[] my_poker=pokerGround.GetComponentsInChildren<UISprite>();
		for(int i=0;i<my_poker.Length;i++)
		{
			// Each row card's name is shifted up by one, so 0 to 3 become 1 to 4; the revealed
			// card, still named 0 from CreatePoker, then takes slot 0 when the layout runs, and
			// the card named 4 is destroyed.
			int index=int.Parse(my_poker[i].name);
			my_poker[i].transform.name=(index+1).ToString();
		}
		m_AtPoker.transform.parent =pokerGround.transform ;
		PlayerPrefs.SetString("poker_"+"0",PokerName[SRBR.result]);		
	}
	void MoveTo(GameObject current,Vector3 target,float ToWith,float ToHigh,float scaleSpeed)
	{
		// Position moves at speed units per second, and size moves at speed times scaleSpeed,
		// truncated to whole pixels.
		current.transform.localPosition = Vector3.MoveTowards( current.transform.localPosition, target, speed*Time.deltaTime);
		current.GetComponent <UISprite>().width=(int)Mathf.MoveTowards(current.GetComponent <UISprite>().width,ToWith,speed*Time.deltaTime*scaleSpeed);
		current.GetComponent <UISprite>().height=(int)Mathf.MoveTowards(current.GetComponent <UISprite>().height,ToHigh,speed*Time.deltaTime*scaleSpeed);
	}
	void MovePoker()
	{
		m_poker =pokerGround.GetComponentsInChildren<UISprite>();
		// Slides the whole row toward x 70, one slot width, then snaps it back to 0 and clears
		// isMove.
		pokerGround.transform.localPosition = new Vector3(Mathf.MoveTowards( pokerGround.transform.localPosition.x,70f, speed*Time.deltaTime),0,0);
		if(pokerGround.transform.localPosition.x  == 70)
		{
			pokerGround.transform.localPosition=new Vector3(0,0,0);
			isMove =false;
		}
	}
	void CreatePoker()
	{
		m_InitPoker = UnityEngine.Object.Instantiate(poker) as GameObject;	
		m_InitPoker.transform.name="0";	
		// Parented beside the row rather than inside it, so the row layout ignores the new card
		// until rank reparents it.
		m_InitPoker.transform.parent = pokerGround.transform.parent ;	
		m_InitPoker.transform.localPosition=new Vector3(-244.24f,26,0);		
		m_InitPoker.transform.localScale =new Vector3(1,1,1);
		isCreate=true;
	}
	void Win(bool bStop)
	{
		win.SetActive(true);
		StartCoroutine(SleepWin(bStop));
	}
	IEnumerator SleepWin(bool bStop)
	{		
		yield return new WaitForSeconds(2f) ;
		win.SetActive(false);
		isShowWinEffect = false;
		isShowEffect =false;
		win.SetActive(false);			
		// After a win, input comes back only if the server did not stop the round; bStop, set by a
		// collect, closes the panel instead.
		if(!isStop)
			isClick =true;			
		else
			isClick =false;		
		if(bStop)
		{
			isClick =false;
			OnReturn();
		}
	}
	void Lose()
	{
		lose.SetActive(true);
		StartCoroutine(SleepLose());
	}
	IEnumerator SleepLose()
	{	
		yield return new WaitForSeconds(2f) ;
		// A loss always ends the round: input stays blocked, the panel closes, and the counter
		// goes back to 5.
		isClick =false;
		isShowLoseEffect = false;
		isShowEffect =false;
		lose.SetActive(false);
		OnReturn();
		NumTimer =5;
	}
	
	public void OnRedButton()
	{
		// isClick stays false until a reply or an end-of-round display re-enables it, so one press
		// sends only one command.
		if(isClick==true)
		{
			isClick=false;
			Debug.Log("Send Red Button"+ClickCount);
			// Code 5 is sent here and 4 by the black handler; the suit handlers send 0 to 3,
			// matching PokerName's order.
			TablePresenter.Instance .SendRedBlackCommand(arenaID, betAmount, 5);
			isRed = true;
			
		}
	}
	public void OnBlackButton()
	{
		if(isClick==true)
		{
			isClick=false;
			Debug.Log("Send Black Button"+ClickCount);
			TablePresenter.Instance .SendRedBlackCommand(arenaID, betAmount,4);
			isBack = true;
		}
	}
	public void OnClubButton()
	{
		if(isClick==true)
		{
			isClick=false;
			TablePresenter.Instance .SendRedBlackCommand(arenaID, betAmount,2);
			isClub = true;
		}
	}	
	public void OnDiamondButton()
	{
		if(isClick==true)
		{
			isClick=false;
			TablePresenter.Instance .SendRedBlackCommand(arenaID, betAmount,3);
			isDiamond = true;
		}
	}
	public void OnHeartsButton()
	{
		if(isClick==true)
		{
			isClick=false;
			TablePresenter.Instance .SendRedBlackCommand(arenaID, betAmount,1);
			isHearts = true;
			
		}
	}
	public void OnSpadesButton()
	{
		if(isClick==true)
		{
			isClick=false;
			TablePresenter.Instance .SendRedBlackCommand(arenaID, betAmount,0);
			isSpades = true;
			
		}
	}
	public void OnRayWinNum()
	{
		// Ends the round keeping the winnings: Win(true) shows the win display and then closes the
		// panel two seconds later.
		isShowWinEffect=true;
		NumTimer=0;
		Win(true);
	}
	public void OnReturn()
	{
		win.GetComponent<Animation>()["you_win"].time = 0;
		lose.SetActive(false);
		effects.SetActive (false);
		win.SetActive(false);		
		// The counter is set to 6 here, while Init and SleepLose set it to 5.
		NumTimer =6;
		m_WinNum = 0;
		gameObject.SetActive(false);
		playGroundSound();
	}
	private void playGroundSound() {
		SoundPresenter.Instance.Play ("sound/Zesu_score1");
	}
}
