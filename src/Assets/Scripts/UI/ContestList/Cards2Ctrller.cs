/*
 * Controls one contest card in a list. Selecting a card deselects its siblings, plays a random hit
 * sound, starts a bubble effect, and starts a repeating highlight flash with randomly chosen light
 * beams. UpdateUI fills the card from contest data and picks colour sprites by registration fee.
 * OnCardClick records the card as the scene's selection and requests the contest's prize
 * information over a new connection to that contest's server.
 */
using UnityEngine;
using System.Collections;

public class Cards2Ctrller : MonoBehaviour
{

	public UI2DSprite imgSprite;
	public UIPanel titlePanel;
	public UISprite nameBgColor;
	public UILabel magicStoneCnt;
	public UISprite magicStoneICon;
	public UILabel startCountdownText;	//倒计时
	public UILabel startCountdownTime;
	public UILabel regCntLabel; //参加人数

	/// <summary>
	/// Fee tiers returned by GetTypeByFreeCount. UpdateUI uses the numeric value as the suffix of
	/// sprite names.
	/// </summary>
	public enum ContestType
	{
		Contest_0,
		Contest_1,
		Contest_5,
		Contest_25,
		Contest_COUNT	
	};

	public UISprite[] lightnings;
	/// <summary>
	/// Start sets this to 2 raised to (number of beam sprites plus one), and Lightning uses it as
	/// the modulus for random beam masks.
	/// </summary>
	[HideInInspector]
	public int lightningNumber;		//光柱的种数
	
	public string imageButtonNormalSpriteName = null; 
	public string imageButtonHilgihtSpriteName = null;
	/// <summary>
	/// Tracks the current selection so that SetCardSelected can skip repeated calls with the same
	/// state.
	/// </summary>
	public bool imageButtonSelected = false;
	public float lightningInterval = 0.3f;			//经过多长时间第一道光柱亮起
	public float lightningDelay = 0.5f;				//经过多长时间第一道光柱熄灭
	
	public Scene_ContestList contestScene = null;	//场景
	public MTexasPokerFrame.Contest curContest = null;

	/// <summary>
	/// True while the card is selected; Update runs the flash cycle only then.
	/// </summary>
	private bool bLightning = false;
	private bool bLight = false;					//区分光柱显示暗区间
	private float curInterval = 0.0f;
	/// <summary>
	/// Index passed to GetSoundNames; it starts at 0.
	/// </summary>
	private int imageName = 0;
	public bool LightningOnStart {
		get;
		set;
	}

	// Use this for initialization
	void Start ()
	{
		// Doubling once per sprite gives 2^(n+1), so with three beam sprites lightningNumber is
		// 16.
		lightningNumber = 2;
		if(lightnings != null)
		{
			for(int i=0; i<lightnings.Length; ++i)
			{
				lightningNumber *= 2;
			}
		}
		
		// Null or empty sprite names fall back to the default pair.
		if(imageButtonNormalSpriteName==null || (imageButtonNormalSpriteName!=null && imageButtonNormalSpriteName==string.Empty))
		{
			imageButtonNormalSpriteName = "pai_guang0";
		}
		if(imageButtonHilgihtSpriteName==null || (imageButtonHilgihtSpriteName!=null && imageButtonHilgihtSpriteName==string.Empty))
		{
			imageButtonHilgihtSpriteName = "pai_guang1";
		}
		if(LightningOnStart)
		{
			OnCardPress();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(bLightning)
		{
			// Each cycle lights the beams once curInterval passes lightningInterval, then darkens
			// them and restarts once it passes lightningDelay. With 0.3 and 0.5 they flash on at
			// about 0.3 s and off at about 0.5 s, over and over.
			if(curInterval>lightningDelay)
			{
				Lightning(false);
				curInterval =0.0f;
				bLight = false;
			}
			else if(curInterval > lightningInterval && !bLight)
			{
				Lightning(true);
				bLight = true;
			}
			curInterval += Time.deltaTime;
		}
		else
		{
			// Holds the timer at zero so that a new selection starts a full cycle.
			curInterval =0.0f;
		}
	}
	
	public void Lightning(bool bLighting)
	{
		Hilight2DSprite imgHS = null;
		if (imgSprite != null)
			imgHS = imgSprite.GetComponent<Hilight2DSprite>();
		if (imgHS != null)
		{
			if (bLighting)
				imgHS.Hilight();
			else
				imgHS.Normal();
		}
		
		if(lightnings != null)
		{
			if(bLighting)
			{
				// The low bits of the random value form a mask. With three sprites, a state of 5
				// (binary 101) shows sprites 0 and 2 and hides sprite 1.
				int lightningState = (MTexasPokerFrame.Util.getRandomInt())%lightningNumber;
				for(int i=0; i<lightnings.Length; ++i)
				{
					lightnings[i].gameObject.SetActive((((1<<i)&lightningState)!=0));
				}
			}
			else
			{
				for(int i=0; i<lightnings.Length; ++i)
				{
					lightnings[i].gameObject.SetActive(false);
				}
			}
		}
	}

	//当前按钮按下准备，其他按钮准备取消
	public void OnCardPress()
	{
		// Only siblings that carry Cards2Ctrller are touched, including this card, which is the
		// only one passed true.
		Transform trans = this.transform.parent;
		if (trans != null)
		{
			for (int i = 0; i < trans.childCount; ++i)
			{
				Transform child = trans.GetChild(i);
				Cards2Ctrller c2c = child.GetComponent<Cards2Ctrller>();
				if(c2c!=null)
				{
					c2c.SetCardSelected(child == this.gameObject.transform);
				}
			}
		}
	}
	
	public void SetCardSelected(bool bSelected)
	{
		if(bSelected)
		{
			// The sound plays on every selection, even when the card is already selected; the
			// state changes below happen only on an actual change.
			playerSoundEffect();
		}
		if(imageButtonSelected == bSelected)
		{
			return;
		}
		bLightning = bSelected;
		Lightning(bSelected);
		EasyBubble easyBubble = this.gameObject.GetComponent<EasyBubble>();
		if(easyBubble != null)
		{
			if(bSelected)
			{
				easyBubble.BeginBubble();
			}
			else
			{
				easyBubble.StopBubble();
			}
		}
		UISprite cardtext= this.gameObject.GetComponent<UISprite>();
		if (cardtext)
		{
			// Uses the highlight sprite while selected and the normal sprite otherwise.
			cardtext.spriteName = bSelected ? imageButtonHilgihtSpriteName : imageButtonNormalSpriteName;
		}

		imageButtonSelected = bSelected;
	}

	public void OnCardClick()	//当前选中的卡牌
	{
		// Needs contestScene, curContest and regCntLabel to be set; UpdateUI assigns regCntLabel.
		contestScene.cards2Ctrller = this;
		contestScene.selectContest = this.curContest;
		regCntLabel.text = curContest.getRegisterCount ().ToString ();
		
		MTexasPokerFrame.GetContestPrizeInfoCommand cmd = new MTexasPokerFrame.GetContestPrizeInfoCommand(curContest.getID());
		cmd.setFrom(0);		//0代表从比赛列表，1代表从报名面板,2 代表从领取比赛
		
		// Every click creates and connects a new Connection to the contest's own host and port,
		// replacing the presenter's previous one, before the command is sent.
		MTexasPokerUI.ContestPresenter.Instance.ContestConnection = new MTexasPokerFrame.Connection(curContest.getHost(), (short)curContest.getPort());
		MTexasPokerUI.ContestPresenter.Instance.ContestConnection.Connect();
		MTexasPokerUI.ContestPresenter.Instance.ContestConnection.Send(cmd.Data());
	}

	private void flickerText()
	{
	}

	ContestType GetTypeByFreeCount(long value)
	{
		// Negative values stay Contest_0, while 10000 and 50000 are Contest_1 and 250000 is
		// Contest_5. For example, 30000 gives Contest_1, so UpdateUI uses "pai_piao_ti1" and
		// "background/pai_nei1".
		ContestType ret = ContestType.Contest_0;
		if(value >= 0 && value <10000)
		{
			ret = ContestType.Contest_0;
		}
		else if(value >= 10000 && value <= 50000)
		{
			ret = ContestType.Contest_1;
		}
		else if(value>50000 && value <= 250000)
		{
			ret = ContestType.Contest_5;
		}
		else if (value > 250000)
		{
			ret = ContestType.Contest_25;
		}
		return ret;
	}

	public void UpdateUI(UILabel regLabel)
	{
		UpdateUI(curContest, regLabel);
	}

	public void UpdateUI(MTexasPokerFrame.Contest data, UILabel regLabel)
	{
		// Data with a name replaces curContest. Data without a name is treated as a status update
		// and copied onto the existing curContest, which must therefore already be set.
		if (data.getName () != null && data.getName ().Length != 0) {
			curContest = data;
		}
		// The tier comes from the fee in data, while the fee text below reads curContest.
		ContestType contestType = GetTypeByFreeCount(data.getRegisterFeeValue());
		if (data.getName () != null && data.getName ().Length != 0) {
			ScrollLabel scrollLabel = titlePanel.GetComponent<ScrollLabel> ();
			scrollLabel.setTitleContent (curContest.getName ());
		} else {			
			curContest.setId(data.getID());
			curContest.setRegCount(data.getRegisterCount());
			curContest.setStatus(data.getStatus());
			curContest.setLateRegStatus(data.getLateRegStatus());
			curContest.setLateRegRemainTime(data.getLateRegRemainTime());
		}

		regCntLabel=regLabel;	
			
		if (curContest.getRegisterFeeValue() == 0)
		{
			// A zero fee shows a free label instead of the number.
			magicStoneCnt.text = "免费";
		}
		else
		{
			magicStoneCnt.text = curContest.getRegisterFeeValue().ToString();	
		}
		startCountdownTime.text = curContest.getStartTime();
		int typeValue = (int)contestType;
		nameBgColor.spriteName = "pai_piao_ti" + typeValue;
		UIUtils.updateUI2DSprite(imgSprite, "background/pai_nei" + typeValue);
	}
	public void playerSoundEffect()
	{
		string strResourcePath = null;
		System.Collections.ArrayList al = GetSoundNames(imageName);
		if (null != al)
		{
			// Picks a random entry from the list, or uses 0 when the list is null. The value is
			// zero-padded to four digits, so 7 becomes "sound/skill_strHitSound_0007".
			int soundIndex = (MTexasPokerFrame.Util.getRandomInt()) % al.Count ;
			strResourcePath = string.Format("sound/skill_strHitSound_{0:D4}", al[soundIndex]);     //获取资源path
		}
		else
		{
			strResourcePath = string.Format("sound/skill_strHitSound_{0:D4}", 0);     //获取资源path
		}
		AudioClip  clip = Resources.Load(strResourcePath) as AudioClip;
		AudioSource source = this.gameObject.GetComponent<AudioSource>();
		if (null == source)
		{
			// The AudioSource is created on first use, with its volume taken from the saved effect
			// setting and defaulting to 1.
			source  = this.gameObject.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.volume = PlayerPrefs.GetFloat(LanraVio.ScriptVariable.key_settingEffect,1);
		}		
		if(null != source)
		{
			if(source.isPlaying)
			{
				// Stopping first makes rapid repeated selections restart the sound.
				source.Stop();
			}
			source.clip = clip;
			source.Play();
		}
	}
	/// <summary>
	/// 获取声音列表
	/// </summary>
	private System.Collections.ArrayList GetSoundNames( int imageName )
	{
		// Values 0 to 5 map to fixed role sound lists, and any other value uses a random role.
		switch (imageName)
		{
		case 0:
			return SoundEffectCenter.Instance().GetValue(SoundEffectCenter.Role_10);
		case 1:
			return SoundEffectCenter.Instance().GetValue(SoundEffectCenter.Role_13);
		case 2:
			return SoundEffectCenter.Instance().GetValue(SoundEffectCenter.Role_11);
		case 3:
			return SoundEffectCenter.Instance().GetValue(SoundEffectCenter.Role_15);
		case 4:
			return SoundEffectCenter.Instance().GetValue(SoundEffectCenter.Role_12);
		case 5:
			return SoundEffectCenter.Instance().GetValue(SoundEffectCenter.Role_14);
		default:
			return SoundEffectCenter.Instance().GetValue(SoundEffectCenter.Role_Random());
		}
	}
	int GetImageName()
	{
		// Gives a value from 1 to 5 when the random value is non-negative.
		return ( MTexasPokerFrame.Util.getRandomInt() ) % 5 + 1;
		
	}
}
