/*
 * Reacts each frame to the Slot_Machine on the main UI camera. It sets the fire flag for 2 to 3
 * results and the auto flag for 4 or more. It shows the win animator after more than two lines,
 * once the slot has finished, and hides it again at its upper position. The lightning, combo
 * sprite and yellow start area are updated every frame from the machine's result list.
 */
using UnityEngine;
using MTexasPokerUI;

public class Slot_Effects : MonoBehaviour {

    public Transform[] tex_yellow;
    public GameObject Lightning;
    public Animation ain;
    private Slot_UIScale sus;
    public Sprite[] lightningType;
    public Animator win;
    public UISprite lianJiNum;
    private Slot_Machine sm;
    public Slot_Fire sf;
    private bool isPlayEff;
    public bool isShowlishtning = true;
    public bool isShowYellow;
    private int randomIndex;

	// Use this for initialization
	void Start () {
        sus = gameObject.GetComponent<Slot_UIScale>();
        sm = UICamera.mainCamera.GetComponent<Slot_Machine>();
        if (win)
        {
            win.gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
        // Each branch resets resultNum, so it fires once per result. The 4-or-more branch waits
        // until IsSlotDone.
        if (sm.resultNum > 1 && sm.resultNum < 4)
        {
            sm.resultNum = 0;
            sf.b_Check_Play_frie = true;
        }
        else if (sm.resultNum >= 4)
        {
            if (sm.IsSlotDone())
            {
                sm.resultNum = 0;
                sm.isAutoTen = true;
            }
        }
        if (sm.lineNum > 2)
        {
            if (sm.IsSlotDone())
            {
                sm.lineNum = 0;
                win.gameObject.SetActive(true);
                SoundPresenter.PlaySoundEffect("sound/slot_fly",gameObject);
            }
        }
        if (win)
        {
            // Hides the win object once its animation has carried it to y 1.97 or above.
            if (win.transform.localPosition.y >= 1.97f)
            {
                win.gameObject.SetActive(false);
            }
        }
        ShowLightning(isShowlishtning);
        isShowYellowGround(isShowYellow);
	}
    
    
    /// <summary>
    /// 投注面板（中间黄色区）显示时，播放两边的闪电特效，发送服务器，返回投注结果后，根据投注连线的条数，来播放连接的条数特效
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowLightning(bool isShow)
    {
        if (isShow)
        {
            // The combo sprite is named after the result count, for example "lian_3" for three
            // results.
            string lj = "lian_" + sm.my_result.Count.ToString();
            lianJiNum.spriteName = lj;
        }
        if (ain != null)
        {
            ain.gameObject.SetActive(isShow);
            // When the clip has played to its end, it is rewound, and the next strike gets a
            // sound, a random sprite and a new position.
            if (ain["shan_dian"].time >= ain["shan_dian"].length)
            {
                SoundPresenter.PlaySoundEffect("sound/slot_Shandian", gameObject);
                ain["shan_dian"].time = 0;
                randomIndex = UnityEngine.Random.Range(0, lightningType.Length);
                // Both bounds are ints, so the integer overload is used and x is a whole number
                // from -294 to 293.
                float randomx = UnityEngine.Random.Range(-294,294);
                Lightning.transform.localPosition = new Vector3(randomx, 0, 0);
                Lightning.GetComponent<UI2DSprite>().nextSprite = lightningType[randomIndex];
                Lightning.GetComponent<UI2DSprite>().MakePixelPerfect();
            }
        }
    }

    public void starAutoRoll()
    { 
        // Hides the lightning and sets the machine's auto-roll flag.
        isShowlishtning = false;
        sm.isAutoTenRoll = true;
    }


    public void isShowYellowGround(bool isShow)
    {
        if(sm.my_result==null)
            return;
        // Remaining auto rolls: with 10 results and autoRollIndex 3, index is 6 and the sprite
        // becomes "s6".
        int index = sm.my_result.Count - sm.autoRollIndex -1;
        string indexStr = "s" + index.ToString();
        foreach (Transform yellow in tex_yellow)
        {
            yellow.gameObject.SetActive(isShow);
            if (isShow && yellow.name == "start_button_yellow")
            {
                UISprite[] spList = yellow.GetComponentsInChildren<UISprite>();
                // Writes into the second UISprite under the start button, which must have at least
                // two.
                spList[1].spriteName = indexStr;
            }
        }
    }
}
