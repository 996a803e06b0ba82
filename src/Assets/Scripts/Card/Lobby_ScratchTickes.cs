/*
 * A scratch-card popup. RequestInfo asks the server for a ticket and stores hjid, the winning
 * award id, where 0 means no prize, and awardId. StartScratchData then fills eight cells from the
 * presenter's award list, builds a writable copy of the cover image, and sets the state to
 * Playing. While the pointer is pressed, Update erases a circular brush from that copy and marks
 * the cells hit by a raycast. The press and release handlers check for completion. After a delay
 * the result is confirmed with the server. hjid must be set before StartScratchData, because
 * PrepareScratchData, Assignment, CheckGameOver and the popup all branch on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One entry per cell. cellName matches the collider name "Sprite_i" so raycast hits can be mapped
/// back to a cell. isTouched is set by Update. bAward is true when the cell shows the item whose id
/// equals hjid.
/// </summary>
public class ScratchCellInfo
{
    public string cellName;
    public string cellPicture;
    public int index;
    public bool isTouched;
    public bool bAward;
}

public class Lobby_ScratchTickes : MonoBehaviour
{
    /// <summary>
    /// Prepare makes Update return at once. Playing is set at the end of StartScratchData. GameOver
    /// is set when completion is first detected, so the result popup and server confirm start only
    /// once.
    /// </summary>
    enum TicketState
    {
        State_Prepare = 0,
        State_Playing = 1,
        State_GameOver = 2
    }

    /// <summary>
    /// Size of the brush mask held in circle, which has 80 * 80 = 6400 entries. The circle test and
    /// the stamp offset use 40, half of this size, as the centre.
    /// </summary>
    private const int scratchWidth = 80;
    private const int scratchHeight = 80;

    public UI2DSprite frontground;
    public GameObject background1, background2;
    public GameObject gameObjects, closeButton;
    private TicketState GameState = TicketState.State_Prepare;
    public GameObject showWin, showLose;

    private List<ScratchCellInfo> cellInfoList = new List<ScratchCellInfo>();

    /// <summary>
    /// Last pointer position that was actually scratched. Starting at -1 means the first pressed
    /// frame always differs from it.
    /// </summary>
    private float lastX = -1;
    private float lastY = -1;

    /// <summary>
    /// Brush mask in row-major order (index = row * scratchWidth + column); 1 marks a pixel inside
    /// the circle.
    /// </summary>
    private char[] circle;
    /// <summary>
    /// Width and height in pixels of the cover texture, used to map the pointer into texture space
    /// and to clip the brush.
    /// </summary>
    private Vector2 spVect2 = Vector2.zero;
    /// <summary>
    /// True between createPressEffect and destroyPressEffect; Update scratches only while it is
    /// set.
    /// </summary>
    private bool bPress = false;

    /// <summary>
    /// Winning award id from the server; 0 means this ticket has no prize.
    /// </summary>
    [HideInInspector]
    public int hjid;
    /// <summary>
    /// Id of this ticket, sent back in connectGGK_Confirm.
    /// </summary>
    [HideInInspector]
    public int awardId;
    /// <summary>
    /// Three distinct cell positions that will show the winning item, filled only when hjid is
    /// non-zero.
    /// </summary>
    private List<int> winList = new List<int>(); //保存中奖的标签的index


    /// <summary>
    /// 创建弹出框
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static Lobby_ScratchTickes CreateLobby_ScratchTickes(Transform parent)
    {
        // Returns null if the prefab cannot be loaded. If the instance lacks this component, an
        // error is logged and null is returned, though the instance stays in the hierarchy.
        GameObject Prefab = Resources.Load("prefabs/GuaGuaKa") as GameObject;
        if (null == Prefab)
        {
            Debug.LogError("Lobby_ScratchTickes is null");
            return null;
        }

        Debug.Log("Lobby_ScratchTickes is not null");
        GameObject bj = NGUITools.AddChild(parent.gameObject, Prefab);
        if (null != bj)
        {           
            bj.name = Prefab.name;
            Lobby_ScratchTickes dialog = bj.GetComponent<Lobby_ScratchTickes>();
            if (null != dialog)
            {
                bj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                bj.name = Prefab.name;
                bj.transform.localPosition = Vector3.zero;
            }
            else
            {
                Debug.LogError("dialog == null");
            }
            return dialog;
        }
        else
        {
            return null;
        }
    }

    private void Awake()
    {
        // Everything starts hidden until StartScratchData. The brush effect prefab is loaded here
        // for createPressEffect to instantiate.
        gameObjects.SetActive(false);
        closeButton.SetActive(false);

        showWin.SetActive(false);
        showLose.SetActive(false);

        if (frontground != null)
        {
            frontground.gameObject.SetActive(false);
        }
        PressEffectObje = Resources.Load("prefabs/li_zi_Light_tiao") as GameObject;
    }

    public void StartScratchData()
    {
        // Both panels are reset to unit scale before background2 is hidden, so a second ticket on
        // the same popup starts from the same layout.
        background1.GetComponent<UI2DSprite>().transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        background2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // 假设有两个刮刮卡面板，尝试解决从兑换“再来一张”的问题
        background2.SetActive(false);
        gameObjects.SetActive(true);
        closeButton.SetActive(true);
        showWin.SetActive(false);
        showLose.SetActive(false);

        // Cells are assigned first, then the brush mask is built. Both must exist before GameState
        // becomes Playing at the end, since Update uses circle and cellInfoList.
        PrepareScratchData();
        initArea();

        // The cover pixels are copied into a new Texture2D, so scratching clears pixels in a fresh
        // per-ticket texture and every new ticket starts fully covered. spVect2 is set even when
        // there is no frontground.
        Texture2D logoAward = Resources.Load("background/scratch-off_2") as Texture2D; //前景遮盖图片
        spVect2.x = logoAward.width;
        spVect2.y = logoAward.height;
        if (frontground != null)
        {
            frontground.gameObject.SetActive(true);
            //alter texture pixel value
            Color[] colors = logoAward.GetPixels();
            Color[] tempcolors = new Color[colors.Length];

            for (int LoopCounter = 0; LoopCounter < colors.Length; LoopCounter++)
            {
                tempcolors[LoopCounter] = colors[LoopCounter];
            }

            Texture2D texture = new Texture2D(logoAward.width, logoAward.height, logoAward.format, false);
            texture.SetPixels(tempcolors);
            texture.Apply();

            Vector2 pivot = new Vector2(0.5f, 0.5f);
            Rect rect = new Rect(0, 0, logoAward.width, logoAward.height);
            Sprite sp = Sprite.Create(texture, rect, pivot);
            frontground.sprite2D = sp;
            frontground.MakePixelPerfect();
        }

        // Update starts scratching only from this point on.
        GameState = TicketState.State_Playing;
    }

    public void PrepareScratchData()
    {
        // 同一面板再来一张时，清掉上一张的格子和中奖位置
        winList.Clear();
        cellInfoList.Clear();
        // Draws until three distinct values are held. Random.Range with int arguments excludes the
        // maximum, so the values fall in 0 to 6. Example: draws 2, 5, 2, 0 give winList [2, 5, 0],
        // and the second 2 is skipped.
        if(hjid!=0){
            // 先随机三个不同的设计作为中奖项
            while (true)
            {
                if (winList.Count >= 3) { break; }
                int randomValue = Random.Range(0, 7);
                if (winList.Contains(randomValue)) { continue; }
                else { winList.Add(randomValue); }
            }
        }

        // 先从服务端获取要设置的奖品内容
        foreach (MTexasPokerUI.AwardItem itemInfo in MTexasPokerUI.GGLPresenter.Instance.AwardsList)
        {
            Debug.Log("AwardItem index id:" + itemInfo.id + "  url: " + itemInfo.url);
            StartCoroutine(MTexasPokerFrame.WWWHelper.DownloadAndSaveFile(itemInfo.url, null));
        }

        /**************随机排序算法****************/
        Assignment();
    }

	// Use this for initialization
	void Start ()
    {
    }

    /// <summary>
    /// 请求当前玩家的刮刮卡信息
    /// </summary>
    public void RequestInfo()
    {
        //开始刮奖按钮的音效,统一用ButtonAudio脚本控制
        ButtonAudio buttonAudio = transform.FindChild("ButtonAudio").GetComponent<ButtonAudio>();
        buttonAudio.ClickButton();


        background1.SetActive(true);
        background2.SetActive(true);
        frontground.gameObject.SetActive(false);

        // The request is asynchronous. hjid and awardId change only when error is null, taking the
        // first and second parsed values.
        StartCoroutine(MTexasPokerFrame.WWWHelper.getGGK_Ticket(
            delegate(string error, string result)
            {   if (error == null)
                {
                    List<int> reuslts = MTexasPokerFrame.WWWHelper.ParseGetGGK_Ticket(result);
                    hjid = reuslts[0];
                    awardId = reuslts[1];
                }
            }));
    }

    /// <summary>
    /// 随机生成奖池配置
    /// </summary>
    public void Assignment()
    {
        
        // 先找出中奖的项
        int firstWinindex = -1; //中奖项在奖池的哪个位置
        // Maps an index in the award list to the number of cells showing it. The winning item is
        // entered with 3 up front, while other items are capped at 2, so only the winning item can
        // appear three times. The cap keeps a losing card from showing any triple.
        Dictionary<int, int> itemCounts = new Dictionary<int, int>(); //记录每个物品的个数
        // 是否包含奖池
        if (hjid != 0)
        {
            // Finds the list index whose id equals hjid; that index is used for every position in
            // winList.
            for (int i = 0; i < MTexasPokerUI.GGLPresenter.Instance.AwardsList.Count; i++)
            {
                MTexasPokerUI.AwardItem itemInfo = MTexasPokerUI.GGLPresenter.Instance.AwardsList[i];
                if (hjid == itemInfo.id)    //如果服务器发过来的奖品id和服务起的奖池中的某一项id匹配，那么就是中奖的奖品
                {
                    firstWinindex = i;
                    itemCounts.Add(i, 3);
                    break;
                }
            }
        }
        

        // Example: with winList [2, 5, 0] and the winner at list index 4, cells 0, 2 and 5 get
        // index 4. The other five cells draw random indexes until one has been used fewer than 2
        // times.
        for (int i = 0; i < 8; ++i)
        {
            // 填充i号划奖卡片
            int assignIndex = 0;
            if (winList.Contains(i))    //winList包含了三个中奖位置，在初始化这三个位置的时候对奖池进行处理，否则不会执行最后的展示中奖
            {
                assignIndex = firstWinindex;
            }
            else
            {
                bool loop = true;
                // This loop ends only when it draws an index whose count is below 2. The list
                // therefore needs at least 4 items when there is no prize, or at least 3 items
                // besides the winner, whose count of 3 is never below 2.
                while (loop)
                {
                    // 随机到一个位置
                    assignIndex = Random.Range(0, MTexasPokerUI.GGLPresenter.Instance.AwardsList.Count);

                    // 看此物品在数组里边是不是已经出现过了
                    if(itemCounts.ContainsKey(assignIndex))
                    {
                        if(itemCounts[assignIndex] < 2)
                        {
                            itemCounts[assignIndex]++;
                            loop = false;
                        }
                    }
                    else
                    {
                        itemCounts.Add(assignIndex, 1);
                        loop = false;
                    }
                }
            }
            
            MTexasPokerUI.AwardItem itemInfo = MTexasPokerUI.GGLPresenter.Instance.AwardsList[assignIndex];
            ScratchCellInfo cellInfo = new ScratchCellInfo();
            cellInfo.cellName = "Sprite_" + i.ToString();
            cellInfo.cellPicture = itemInfo.url;
            cellInfo.index = i;
            // Hides every cell's win marker; showWinSprite shows them again for the winning cells
            // after a confirmed win.
            this.AwardsArray[i].transform.FindChild("win_" + i.ToString()).gameObject.SetActive(false);
            if (itemInfo.id == hjid)
            {
                cellInfo.bAward = true;                
            }
            cellInfoList.Add(cellInfo);

            Debug.Log("Going to fill item :" + i + " With Item Index: " + assignIndex.ToString());
            if (MTexasPokerUI.GGLPresenter.Instance.AwardsList != null && MTexasPokerUI.GGLPresenter.Instance.AwardsList.Count > assignIndex)
            {
                Debug.Log(itemInfo.url);
                // The image loads asynchronously, so the cell sprite changes when its download
                // callback runs.
                UI2DSprite sp = this.AwardsArray[i].transform.FindChild("Sprite_" + i.ToString()).GetComponent<UI2DSprite>();
                SetTextureTo2DSpriteAsync(itemInfo.url, sp);
            }
        }
        
        /**
         * 打印一下奖池的items
         */
        foreach (KeyValuePair<int, int> itemCount in itemCounts)
        {
            Debug.Log("awarditem.index :" + itemCount.Key.ToString() + " count:" + itemCount.Value.ToString());
        }
    }

    public void SetTextureTo2DSpriteAsync(string imageURL, UI2DSprite sprite)
    {
        // Does nothing for an empty URL or a missing sprite. The callback passes the path on
        // without checking the error argument.
        if (!string.IsNullOrEmpty(imageURL) && sprite != null)
        {
            StartCoroutine(MTexasPokerFrame.WWWHelper.DownloadAndSaveFile(imageURL, delegate(string error, string teturePath)
                {
                    UIUtils.updateUI2DSprite(sprite, teturePath);
                }));
        }
    }

    private void initArea()
    {
        // Sets mask entry (i, j) to 1 when its squared distance from (40, 40) is at most 40² =
        // 1600. Example: (40, 0) gives 1600, so it is inside; (0, 0) gives 3200, so it is outside.
        circle = new char[scratchWidth * scratchHeight];
        int i, j;
        float radius = Mathf.Pow(scratchWidth / 2, 2);
        for (i = 0; i < scratchHeight; i++)
        {
            for (j = 0; j < scratchWidth; j++)
            {
                bool bInOut = ((Mathf.Pow(((float)j - 40), 2) + Mathf.Pow(((float)i - 40), 2)) <= (radius));
                circle[i * scratchWidth + j] = (bInOut ? (char)1 : (char)0);
            }
        }
    }

    IEnumerator PopAlertWindow(bool bWin)
    {//弹出框延时
        // Waits one second before showing the result panel and confirming with the server. The
        // confirm callback may then switch between the win and lose panels.
        yield return new WaitForSeconds(1.0f);
        
        if (bWin)
        {
            showWin.SetActive(true);
            successOrFail();
        }
        else
        {
            showLose.SetActive(true);
            successOrFail();
            frontground.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 检测是否已经完成游戏
    /// </summary>
    /// <returns></returns>
    private bool CheckGameOver()
    {
        // 如果wanlist不为空，则必须确保每一个都被点击了
        if (hjid != 0)
        {
            for (int i = 0; i < winList.Count; i++)
            {
                int items = winList[i];
                if (cellInfoList[items].isTouched == false) { return false; }
            }
        }
        else
        {
            foreach (ScratchCellInfo cellInfo in cellInfoList)
            {
                if (cellInfo.isTouched == false)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// m_pressEffect is the live brush effect instance; PressEffectObje is the prefab loaded in
    /// Awake.
    /// </summary>
    GameObject m_pressEffect;
    GameObject PressEffectObje;

    void Update()
    {
        if (GameState == TicketState.State_Prepare)
        {
            return;
        }

        if (bPress)
        {
            // The effect follows the pointer every pressed frame, even when the early return below
            // skips scratching.
            m_pressEffect.transform.position = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);

            #region "特效"

            // Skips the frame when the pointer moved less than half a pixel on both axes since the
            // last scratch. This also skips the raycast below.
            if (Mathf.Abs(Input.mousePosition.x - lastX) < 0.5)
            {
                if (Mathf.Abs(Input.mousePosition.y - lastY) < 0.5)
                {
                    return;
                }
            }
            lastX = Input.mousePosition.x;
            lastY = Input.mousePosition.y;

            m_pressEffect.transform.position = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);

            #endregion

            #region "刮开"

            // Scales screen coordinates to a 640-high reference so they can be compared with
            // texture pixels. This assumes the cover is centred on screen at that scale. Example:
            // on a 1920x1080 screen with a 400x300 cover, fixRate is about 0.593 and fixWidth is
            // about 1137.8. The screen centre (960, 540) maps to midX ≈ 568.9 − 368.9 = 200 and
            // midY = 320 − 170 = 150, the texture centre.
            float androidMidHeight = 640;
            float fixRate = androidMidHeight / Screen.height;
            float fixWidth = fixRate * Screen.width;
            float newX = lastX * fixRate;
            float newY = lastY * fixRate;

            int midY = (int)(newY - (androidMidHeight - spVect2.y) / 2);
            if (midY < 0 || midY > (int)spVect2.y)
            {
                return;
            }
            int midX = (int)(newX - (fixWidth - spVect2.x) / 2);
            if (midX < 0 || midX > spVect2.x)
            {
                return;
            }

            // Stamps the mask centred on (midX, midY): offset (column − 40, row − 40) for each
            // inside entry. Pixels off the texture are skipped and the rest are set transparent.
            // Apply(false) uploads the changes without rebuilding mipmaps.
            for (int i = 0; i < scratchWidth * scratchHeight; i++)
            {
                if (circle[i] == 1)
                {
                    int convertX = i % scratchWidth - 40 + midX;
                    int convertY = i / scratchWidth - 40 + midY;
                    if (convertX < 0 || convertX >= spVect2.x)
                    {
                        continue;
                    }
                    if (convertY < 0 || convertY >= spVect2.y)
                    {
                        continue;
                    }
                    frontground.sprite2D.texture.SetPixel(convertX, convertY, Color.clear);
                    
                }
            }
            frontground.sprite2D.texture.Apply(false);

            // 获取被刮开成都
            getColorPercent();
            #endregion

            #region "检查是否完成游戏"
            // Casts a ray from the UI camera through the pointer, up to 100 units. A cell is
            // marked touched when its name equals the hit collider's name.
            RaycastHit hit;
            Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 100.0f))
            {
                foreach (ScratchCellInfo cellInfo in cellInfoList)
                {
                    if (string.Compare(cellInfo.cellName, hit.collider.name) == 0)
                    {
                        Debug.Log("Press:" + cellInfo.cellName + "ray:" + hit.collider.name);
                        cellInfo.isTouched = true;
                    }
                }
            }
            #endregion
        }
    }

    public void OnCloseButton()
    {
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// The effect is created only once while pressed. It is parented beside this popup and put on
    /// its layer so the same camera draws it, then placed at the first touch if there is one.
    /// </summary>
    public void createPressEffect()
    {
        if (m_pressEffect == null)
        {
            m_pressEffect = Instantiate(PressEffectObje) as GameObject;
            m_pressEffect.transform.parent = this.transform.parent;
            m_pressEffect.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            m_pressEffect.layer = this.gameObject.layer;
            m_pressEffect.SetActive(true);
        }
        if (Input.touches.Length > 0)
        {
            m_pressEffect.transform.position = UICamera.mainCamera.ScreenToWorldPoint(Input.GetTouch(0).position);
        }
        bPress = true;
    }
    public void destroyPressEffect()
    {
        // bPress is cleared only when an effect instance exists, together with destroying it.
        if (m_pressEffect != null)
        {
            Destroy(m_pressEffect);
            m_pressEffect = null;
            bPress = false;
        }
    }

    public void onScratcherPress()
    {
        createPressEffect();
        // The completion check runs in a coroutine after the next physics step instead of within
        // this call, so a single tap can also end the game.
        StartCoroutine(checkPress());
        Debug.Log("scratching is true");
    }

    /// <summary>
    /// 点击时检测，主要用于点击时只点一下，就检测游戏是否结束
    /// </summary>
    /// <returns></returns>
    IEnumerator checkPress()
    {
        yield return new WaitForFixedUpdate();

        // Completion is acted on only while Playing. Switching to GameOver first stops both this
        // path and onScratcherRelease from starting a second popup.
        if (GameState == TicketState.State_Playing && CheckGameOver())
        {
            GameState = TicketState.State_GameOver;
            closeButton.SetActive(false);

            StartCoroutine(PopAlertWindow(hjid != 0));//弹出框延时              
        }
        else
        {
            yield break;
        }
    }

    public void onScratcherRelease()
    {
        // Same completion check as checkPress, done on release before the brush effect is removed.
        if (GameState == TicketState.State_Playing && CheckGameOver())
        {
            GameState = TicketState.State_GameOver;
            closeButton.SetActive(false);

            StartCoroutine(PopAlertWindow(hjid != 0));//弹出框延时
        }
        destroyPressEffect();
    }

    public void onScratcherHoverOut()
    {
        
        destroyPressEffect();
        
    }

    /// <summary>
    /// The eight cell roots, indexed like cellInfoList. Each holds the children "Sprite_i" (item
    /// image) and "win_i" (win marker).
    /// </summary>
    public GameObject[] AwardsArray = new GameObject[8]; 

    public void getColorPercent()
    {
        // Samples every tenth pixel in each direction over a grid the size of the screen and
        // counts fully transparent ones. The count is then divided by one percent of the screen
        // area into a local value.
        Texture2D tempBuffer = this.frontground.sprite2D.texture;

        int count = 0;
        for (int i = 0; i < Screen.height; i += 10)
        {
            for (int j = 0; j < Screen.width; j += 10)
            {
                if (tempBuffer.GetPixel(j, i) == Color.clear)
                {
                    ++count;
                }
            }
        }

        float distance = (Screen.width * Screen.height) / 100;
        distance = count / distance;
    }

    void successOrFail()
    {
        connectGGK_Confirm();
    }

    void connectGGK_Confirm()
    {
        // The owned ticket count is reduced and the two award displays are refreshed on every
        // response, before the success flag is read.
        StartCoroutine(MTexasPokerFrame.WWWHelper.getGGK_Confirm(awardId.ToString(),
            delegate(LitJson.JsonData json)
            {
                // decrease one ggk ticket
                MTexasPokerUI.GGLPresenter.Instance.AwardOwnedCount--;
                GuaGuaScript.RefreshAward();
                GuaGuaTableScript.RefreshAward();

                bool bSucceed = MTexasPokerFrame.JsonUtil.getBoolValue(json, "success");

                // On success the win markers are revealed, the cover is hidden and the label shows
                // the name of the award whose id equals hjid. It stays empty if no award matches.
                if (bSucceed)
                {
                    showWinSprite();
                    showLose.SetActive(false);
                    showWin.SetActive(true);
                    frontground.gameObject.SetActive(false);

                    string awardItemName = string.Empty;
                    foreach(MTexasPokerUI.AwardItem awardItem in MTexasPokerUI.GGLPresenter.Instance.AwardsList)
                    {
                        if (awardItem.id == hjid)
                        {
                            awardItemName = awardItem.name;
                            break;
                        }
                    }

                    UILabel winLabel = showWin.transform.FindChild("Label").GetComponent<UILabel>();
                    winLabel.text = awardItemName;
                }
                else
                {
                    showWin.SetActive(false);
                    showLose.SetActive(true);
                }
            })
        );
    }

    void showWinSprite()
    {
        if (hjid != 0)
        {
            // Shows the win marker of each cell flagged bAward in Assignment.
            foreach (ScratchCellInfo cellInfo in cellInfoList)
            {
                if (cellInfo.bAward)
                {
                    int index = cellInfo.index;
                    this.AwardsArray[index].transform.FindChild("win_" + index.ToString()).gameObject.SetActive(true);
                }
            }
        }
    }

    public void OnDesroy()
    {
        GameObject.Destroy(this.gameObject);
    }
}
