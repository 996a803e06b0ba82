/*
 * Runs the contest-list scene. It builds one card per open contest, shows prize and detail
 * information for the selected contest, and drives the two-step signup flow. Start stores this
 * scene on LobbyPresenter and ContestPresenter, then either builds the list from contest data
 * already in GameContext or requests it behind a loading indicator. The public methods that take
 * response objects update the UI from replies. Update calls
 * ResponseDelegate.Instance.HandleResponse every frame, so those updates run on Unity's main
 * thread. Signup, withdraw, join and the detail panel all act on getCurSelectedContestObject,
 * which returns selectContest or its next contest depending on isNextContestMark.
 */
using UnityEngine;
using System;
using System.Collections;

using MTexasPokerFrame;
using MTexasPokerUI;

public class Scene_ContestList : MonoBehaviour {

    /// <summary>
    /// The current signupButtonSprite.spriteName doubles as the button's state:
    /// OnClickButtonDetailBoxSignup compares it against these four names to decide whether to do
    /// nothing, withdraw or start a signup.
    /// </summary>
    private const string LABEL_HAD_SIGNUP = "btnTxt_yi_bao_ming";
    private const string LABEL_WITH_DRAW_CONTEST = "btnTxt_tui_sai";
    private const string LABEL_SIGNUP = "btnTxt_bao_ming_bi_sai";
    private const string LABEL_SIGNUP_DELAY = "btnTxt_yan_chi_bao_ming";

    const int showIndex = 1;
    const long offset_Height = 0;

    /// <summary>
    /// Counts down in Update. When it reaches zero it is reset to 30 seconds and a heartbeat is
    /// sent.
    /// </summary>
    private float heartbeatTimer = 30.0f;

    /// <summary>
    /// Countdown for the periodic checkContest call in Update, restarted at 5 seconds each time it
    /// fires.
    /// </summary>
    private float checkMyContestTime = 5.0f;

    public GameObject topNode;
    private UILabel nickNameLabel;
    private UILabel moneyLabel;

    public GameObject grid;

    public UILabel regCntLabel;

    public UILabel prizeInfo1;
    public UILabel prizeInfo2;
    public UILabel prizeInfo3;

    public UISprite signupButtonSprite;

    public UI2DSprite firstAwardImage;
    public Cards2Ctrller cards2Ctrller;
    public Contest selectContest;
    public UIPanel contestDetailPanel;
    /// <summary>
    /// Latest prize info reply. It stays null until RefreshContestInfo first runs, and
    /// OnClickButtonShowDetail refuses to open while it is null, because setPrizeName reads it
    /// without a null check.
    /// </summary>
    private GetContestPrizeInfoResponse contestPrizeInfoResp;
    private UnityEngine.Object cards2Prefab;

    /// <summary>
    /// At most one loading indicator exists at a time: showLoading returns early while this is set,
    /// and stopLoading closes it and clears it.
    /// </summary>
    private CommonLoading loading;

    public UILabel noContestLabel;
    public UILabel RefreshFailedLabel;
    // 没有比赛时隐藏的对象,隐藏后 GameObject.Find 找不到它们
    private GameObject userObj;
    private GameObject signUpObj;
    private GameObject prizePicObj;
    /// <summary>
    /// Starts true and is cleared only by RefreshContestList. waitShowNoContestLabel reads it after
    /// 5 seconds to decide whether to report that loading failed.
    /// </summary>
    private bool isRefreshContestFailed = true;

    void Start()
	{
        LobbyPresenter.Instance.ContestScene = this;
		ContestPresenter.Instance.ContestScene = this;
		SoundPresenter.Instance.Play("sound/music01");

		// Widens the scroll panel's clip region by the panel's own x scale; for example, a clip
		// width of 800 with localScale.x 1.5 becomes 1200. Height and offsets are kept.
		Transform parent = grid.transform.parent;
        UIPanel panel = parent.GetComponent<UIPanel>();
        Vector4 region = panel.baseClipRegion;
        panel.baseClipRegion = new Vector4(region.x, region.y, region.z * panel.transform.localScale.x, region.w);

        // Any cards left in the grid are removed before the list is built, and the detail panel
        // starts hidden.
        UIUtils.removeAllChild(grid.gameObject);
        contestDetailPanel.gameObject.SetActive(false);

		SetUIContent ();

        UIUtils.resetBackgroundMusicVolume(this.gameObject);
        UIUtils.ResetModalWidgetRefCount(this.gameObject);

        // Loaded once here and released in OnDestroy; loadPrefab performs its own Resources.Load
        // for each card.
        if (cards2Prefab == null) {
            cards2Prefab = Resources.Load("prefabs/cards2", typeof(UnityEngine.Object));
        }

        noContestLabel.gameObject.SetActive (true);
        noContestLabel.text = "正在加载中...";

        // The list is built at once only when both the Omaha and the Texas contest data are
        // already in GameContext. Otherwise the list is requested, and a 5-second watchdog is
        // started in case no refresh arrives.
        if (GameContext.Instance.OmahaContestDataRetrieved && GameContext.Instance.TexasContestDataRetrieved) {
            RefreshContestList (true);
        } else {
            showLoading ();
            LobbyPresenter.Instance.sendContestList();

            StartCoroutine(waitShowNoContestLabel ());
        }
    }
    /// <summary>
    /// Fires once, 5 seconds after the list request. If RefreshContestList has not run by then, it
    /// closes the loading indicator and shows the failure label; otherwise it makes sure that label
    /// is hidden.
    /// </summary>
    public IEnumerator waitShowNoContestLabel(){
        yield return new WaitForSeconds (5);
        if (isRefreshContestFailed) {
            stopLoading ();
            RefreshFailedLabel.gameObject.SetActive (true);
        } else {
            RefreshFailedLabel.gameObject.SetActive (false);
        }
    }

    /// <summary>
    /// Drops this scene from both presenters so they no longer hold a destroyed object.
    /// </summary>
    void OnDestroy(){
        cards2Prefab = null;
        LobbyPresenter.Instance.ContestScene = null;
        ContestPresenter.Instance.ContestScene = null;
    }
	void Update () {
		ResponseDelegate.Instance.HandleResponse();

		// Example: with 0.02 seconds left and a 0.033-second frame the timer goes negative, the
		// heartbeat is sent, and the timer restarts at a full 30 seconds. The overshoot is
		// discarded, so the real period is slightly longer.
		heartbeatTimer -= Time.deltaTime;
		if (heartbeatTimer <= 0f) {
			heartbeatTimer = 30.0f;
			LobbyPresenter.Instance.sendHeartBeatCommand ();
		}

        // Uses < 0 where the heartbeat uses <= 0, so an exact zero waits one more frame. The timer
        // likewise restarts at 5 seconds rather than carrying the overshoot.
        checkMyContestTime -= Time.deltaTime;

        if (checkMyContestTime < 0f) {
            checkMyContestTime = 5.0f;

            checkContest();
        }
    }

	/// <summary>
	/// Forwards the pause or resume state to GameContext.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		GameContext.Instance.onPause (paused);
	}

    public void OnPurchaseButtonClick()
    {
        RechargeMallPanel rechargeMallPanel = RechargeMallPanel.CreateRechargeMallPanel(this.transform);
        if (rechargeMallPanel != null)
        {
            rechargeMallPanel.OnGoldPanel();
        }
    }

	/// <summary>
	/// Finds the two top-bar labels again on every call. When there is no Player yet, the labels
	/// are found but keep their current text.
	/// </summary>
	public void SetUIContent()
	{
        Player me = GameContext.Instance.Player;

        //TopNode/NickNameLabel
        nickNameLabel = topNode.transform.FindChild("NickNameLabel").GetComponent<UILabel>();
        //TopNode/GoldMoneyLabel
        moneyLabel = topNode.transform.FindChild("GoldMoneyLabel").GetComponent<UILabel>();
        if(me != null)
        {
            moneyLabel.text = Util.numberToString(me.getMoney());
            // 邮件标题过长，在显示的时候，只显示前一部分
            string nick = me.getNick();
            int posOfAt = nick.LastIndexOf("@");
            int lenName = nick.Length;
            if (posOfAt != -1 && (posOfAt + 1) < lenName)
            {
                // 显示昵称里的@符号前面的部分
                nick = nick.Remove(posOfAt);
            }
            nickNameLabel.text = nick;
        }
    }

	public void OnClickButtonGoBack()
	{
        // Both presenter references are cleared before the lobby scene is loaded, matching
        // OnDestroy.
        LobbyPresenter.Instance.ContestScene = null;
        ContestPresenter.Instance.ContestScene = null;

        Scene_Switch.SwtichToScene (LanraVio.ScriptVariable.Scene_Lobby );
    }
 
    AsyncOperation async = null;
    public IEnumerator SwitchBackScene()
    {
        // Keeps the AsyncOperation in async while the lobby loads in the background.
        async = Application.LoadLevelAsync(LanraVio.ScriptVariable.Scene_Lobby);
        yield return async;
    }

    public void OnClickButtonSetting()
	{
        Debug.Log ("OnClickButton_Setting");
		// The panel is parented to this scene, centred at the local origin and put on the scene's
		// layer before its content is refreshed.
		SettingPanel panel = SettingPanel.CreateSettingPanel (this.transform);
        panel.transform.localPosition = new Vector3(0f, 0f, 0f);
        panel.gameObject.layer = this.transform.gameObject.layer;
        panel.updateUI();
    }

    /// <summary>
    /// Join options read by doJoinContest. ShowContestPrerequisiteDlg or one of its dialog
    /// callbacks sets all three before each doJoinContest call, because values from an earlier
    /// attempt would otherwise carry over.
    /// </summary>
    private string pswd;
    private int currencyType;
    private bool isUseTicket;
    /// <summary>
    /// Requires selectContest, which firstShowPrizeInfo sets from the first card. With
    /// isNextContestMark set, the result is GetNextContest(), which can be null;
    /// OnClickButtonShowDetail checks for that before offering the next-contest button.
    /// </summary>
    public Contest getCurSelectedContestObject()
    {
        Contest cur = isNextContestMark ? selectContest.GetNextContest() : selectContest;
        Debug.Log("getCurSelectedContestObject id:" + cur.getID());
        return cur;
    }
    /// <summary>
    /// First signup step: it replaces ContestPresenter's connection with a new one to the selected
    /// contest's own host and port and sends the prerequisite query. The reply is handled by
    /// ShowContestPrerequisiteDlg.
    /// </summary>
    public void OnClickButtonSignup(){
        JoinContestPrerequisiteCommand cmd = new JoinContestPrerequisiteCommand (getCurSelectedContestObject().getID());
		ContestPresenter.Instance.ContestConnection = new Connection (getCurSelectedContestObject().getHost(), (short)getCurSelectedContestObject().getPort());
		ContestPresenter.Instance.ContestConnection.Connect ();
		ContestPresenter.Instance.ContestConnection.Send (cmd.Data ());
	}

    /// <summary>
    /// Keeps contests that accept entries: those in Register or RegFull status, and running
    /// contests whose late registration is open. Fixed-top contests go to the first list and the
    /// rest to the second.
    /// </summary>
    private ArrayList[] sortContestList()
    {
        ArrayList hotlist = new ArrayList();
        ArrayList commonlist = new ArrayList();
        Hashtable contestList = GameContext.Instance.getContestBySNG(false);
        foreach (DictionaryEntry de in contestList)
        {
            Contest contest = (Contest)de.Value;
            if (contest.getStatus () == ContestStatus.Register || contest.getStatus () == ContestStatus.RegFull || 
				(contest.getStatus () == ContestStatus.Run && contest.getLateRegStatus () == (int)LateRegistrationStatus.Open)) {
                if (contest.isFixTop())
                {
                    hotlist.Add(contest);
                }
                else
                {
                    commonlist.Add(contest);
                }
            }
                
        }
        // Hashtable enumeration has no defined order, so sorting is what fixes the display order.
        // ArrayList.Sort is not stable, so contests with equal start times may swap between
        // refreshes.
        hotlist.Sort(new SortByStartTimeMsecondsComparer());
        commonlist.Sort(new SortByStartTimeMsecondsComparer());
        ArrayList[] ret = new ArrayList[2];
        ret[0] = hotlist;
        ret[1] = commonlist;
        return ret;
    }

    /// <summary>
    /// Orders contests by ascending start time: 1000 against 2000 gives -1, so the earlier contest
    /// comes first. It compares the long values directly instead of subtracting them, which would
    /// overflow an int result.
    /// </summary>
    private class SortByStartTimeMsecondsComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            Contest cx = x as Contest;
            Contest cy = y as Contest;

            if (cx.getStartTimeMseconds() > cy.getStartTimeMseconds())
            {
                return 1;
            }
            else if (cx.getStartTimeMseconds() < cy.getStartTimeMseconds())
            {
                return -1;
            }
            else
                return 0;
        }
    }

    /// <summary>
    /// The argument picks how many of the lower ranks to fill: 0 fills only the third label, 1
    /// fills the second and third, and 2 fills all three. A null or empty prize clears its label.
    /// </summary>
    private void setPrizeInfoNoAward(int i){
        string piStr = string.Empty;
        switch(i){
            case 0:
                piStr = contestPrizeInfoResp.getCurrentRankedPrize (3, false);
                prizeInfo3.text = (piStr != null && piStr.Length != 0) ? "第三名:" + piStr : string.Empty;
                break;
            case 1:
                piStr = contestPrizeInfoResp.getCurrentRankedPrize (2, false);
                prizeInfo2.text = (piStr != null && piStr.Length != 0) ? "第二名:" + piStr : string.Empty;
                piStr = contestPrizeInfoResp.getCurrentRankedPrize (3, false);
                prizeInfo3.text = (piStr != null && piStr.Length != 0) ? "第三名:" + piStr : string.Empty;
                break;
            case 2:
                piStr = contestPrizeInfoResp.getCurrentRankedPrize (1, false);
                prizeInfo1.text = (piStr != null && piStr.Length != 0) ? "第一名:" + piStr : string.Empty;
                piStr = contestPrizeInfoResp.getCurrentRankedPrize (2, false);
                prizeInfo2.text = (piStr != null && piStr.Length != 0) ? "第二名:" + piStr : string.Empty;
                piStr = contestPrizeInfoResp.getCurrentRankedPrize (3, false);
                prizeInfo3.text = (piStr != null && piStr.Length != 0) ? "第三名:" + piStr : string.Empty;
                break;
        }
    }

	/// <summary>
	/// Download callback. It wraps the whole texture in a sprite with a centred pivot, and
	/// MakePixelPerfect resizes the widget to the sprite's size. A null texture clears the sprite
	/// but leaves the widget's enabled state as it is.
	/// </summary>
	private void setPrizeImage(Texture2D pic){
		if (pic != null) {
            Vector2 pivot = new Vector2(0.5f, 0.5f);  
            Rect rect = new Rect(0, 0, pic.width, pic.height);  
            Sprite sprite = Sprite.Create(pic, rect, pivot);  

            firstAwardImage.enabled = true;
            firstAwardImage.sprite2D = sprite; 
            firstAwardImage.MakePixelPerfect ();
        } else {
            firstAwardImage.sprite2D = null;
            firstAwardImage.MakePixelPerfect ();
		}
    }

    public void RefreshContestInfo(GetContestPrizeInfoResponse resp){
        // Stored before the labels are filled, because setPrizeName reads this field.
        contestPrizeInfoResp = resp;

        prizeInfo1.text = setPrizeName (1, false);
        prizeInfo2.text = setPrizeName (2, false);
        prizeInfo3.text = setPrizeName (3, false);

        // The image arrives through a coroutine, so it can appear after the labels. A null URL
        // clears any image left from a previously selected contest.
        string cardBackURL = resp.getFirstAwardImgUrl();
		if (cardBackURL != null) {
            StartCoroutine (WWWHelper.DownloadTexture (cardBackURL, setPrizeImage));
		} else {
			setPrizeImage (null);
		}
    }

    /// <summary>
    /// iCnt is the counter after its increment, so 1 means the first card built in this refresh.
    /// That card gets the lightning effect, becomes the selection, shows its registration count and
    /// triggers the prize-info request whose reply reaches RefreshContestInfo.
    /// </summary>
    private void firstShowPrizeInfo(Cards2Ctrller cardItem, int iCnt, Contest data){
        if (iCnt == 1) {
            cardItem.LightningOnStart = true;
            cards2Ctrller = cardItem;
            selectContest = data;
            regCntLabel.text = getCurSelectedContestObject ().getRegisterCount ().ToString ();

            GetContestPrizeInfoCommand cmd = new GetContestPrizeInfoCommand (getCurSelectedContestObject().getID());
            cmd.setFrom (0);
            ContestPresenter.Instance.ContestConnection = new Connection (getCurSelectedContestObject().getHost(), (short)getCurSelectedContestObject().getPort());
            ContestPresenter.Instance.ContestConnection.Connect ();
            ContestPresenter.Instance.ContestConnection.Send (cmd.Data ());
        }
    }

	/// <summary>
	/// Loads the cards2 prefab on every call and adds it as a child of grid. Position and scale are
	/// reset to the origin and unit scale, and the grid's layer is copied so the card renders with
	/// it. Returns null when the prefab cannot be loaded.
	/// </summary>
	private GameObject loadPrefab(int iCnt){
        GameObject guaPre = Resources.Load ("prefabs/cards2") as GameObject;
        if (guaPre == null) {
            Debug.LogError ("GuaGuaCell is null");
            return null;
        }

        GameObject guaguaObj = NGUITools.AddChild (grid.gameObject, guaPre);
        if (guaguaObj != null) {
            guaguaObj.name = guaPre.name;
            guaguaObj.transform.position = new Vector3 (0.0f, 0.0f, 0.0f);
            guaguaObj.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
			guaguaObj.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			guaguaObj.layer = grid.layer;
		}
        return guaguaObj;
    }

    public void RefreshContestList(bool resetMark){
        // Clearing the failure flag here is what stops the 5-second watchdog from showing the
        // failure label once a list has arrived.
        stopLoading ();
        isRefreshContestFailed = false;

        UIUtils.removeAllChild (grid);
        ArrayList[] contestList = sortContestList();
        if ((contestList [0] == null || contestList [0].Count == 0) && (contestList [1] == null || contestList [1].Count == 0)) {
            noContestLabel.gameObject.SetActive (true);
            noContestLabel.text = "当前没有比赛";

            prizeInfo1.transform.parent.gameObject.SetActive (false);
            prizeInfo2.transform.parent.gameObject.SetActive (false);
            prizeInfo3.transform.parent.gameObject.SetActive (false);

            // These objects can only be looked up while they are still active, so the lookup
            // happens only while userObj is null, just before they are hidden for the first time.
            if (userObj == null) {
                userObj = GameObject.Find ("User");
                signUpObj = GameObject.Find ("SignUp");
                prizePicObj = GameObject.Find ("PrizePic");
            }
            userObj.SetActive (false);
            signUpObj.SetActive (false);
            prizePicObj.SetActive (false);

            // While this is true, OnClickButtonShowDetail does nothing, and the next non-empty
            // refresh turns the hidden objects back on.
            isSelectNull = true;
            return;
        } else {
            noContestLabel.gameObject.SetActive (false);
            if (isSelectNull) {
                prizeInfo1.transform.parent.gameObject.SetActive (true);
                prizeInfo2.transform.parent.gameObject.SetActive (true);
                prizeInfo3.transform.parent.gameObject.SetActive (true);
                userObj.SetActive (true);
                signUpObj.SetActive (true);
                prizePicObj.SetActive (true);
                isSelectNull = false;
            }

            // The counter runs across both lists. Example: with 2 fixed-top and 3 other contests,
            // the cards are numbered 1 to 5, and only the first fixed-top card becomes the
            // selection. With no fixed-top contests, the first ordinary card is selected.
            int iCnt = 0;
            if (contestList[0] != null && contestList[0].Count > 0) {
                foreach (object obj in contestList[0]) {
                    Contest contest = (Contest)obj;
                    GameObject ggObj = loadPrefab (iCnt++);
                    Cards2Ctrller ggItem = ggObj.GetComponentInChildren<Cards2Ctrller> ();
                    ggItem.contestScene = this;
                    firstShowPrizeInfo (ggItem, iCnt, contest);
                    ggItem.UpdateUI (contest, regCntLabel);
                }
            }
            if (contestList[1] != null && contestList[1].Count > 0) {
                foreach (object obj in contestList[1]) {
                    Contest contest = (Contest)obj;
                    GameObject ggObj = loadPrefab (iCnt++);
                    Cards2Ctrller ggItem = ggObj.GetComponentInChildren<Cards2Ctrller> ();
                    ggItem.contestScene = this;
                    firstShowPrizeInfo (ggItem, iCnt, contest);
                    ggItem.UpdateUI (contest, regCntLabel);
                }
            }
        }

        // The grid is moved back to the origin first. The UIGrid is then re-laid out only after
        // the next fixed update, once the new cards are in place.
        grid.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        StartCoroutine (updateGridPosition ());
    }

    private IEnumerator updateGridPosition(){
        yield return new WaitForFixedUpdate ();
        if (grid != null) {
            UIGrid gridTable = grid.GetComponent<UIGrid> ();
            if(gridTable != null){
                gridTable.enabled = true;
                gridTable.repositionNow = true;
                gridTable.Reposition ();
            }
        }
    }

    /// <summary>
    /// Updates the existing cards in place from an incremental reply. Cards are found by the
    /// "tagCards2" tag and matched to reply entries by contest ID; matches get the new registration
    /// count, late-registration remaining time, status and type. Cards with no entry stay as they
    /// are, and no cards are added or removed.
    /// </summary>
    public void RefreshContestList4INC(GetContestIncResponse resp){
        GameObject[] gGuaGuaObjList = GameObject.FindGameObjectsWithTag("tagCards2");

        ArrayList incList = resp.getContestInc ();
        if (incList == null) {
            return;
        }

        for (int i = 0; i < gGuaGuaObjList.Length; i++)
        {
            Cards2Ctrller ggItem = gGuaGuaObjList [i].GetComponentInChildren<Cards2Ctrller>();

            foreach (Contest contest in incList) {
                if (contest.getID () == ggItem.curContest.getID ()) {
                    ggItem.curContest.setRegCount (contest.getRegisterCount ());

                    ggItem.curContest.setRegCount (contest.getRegisterCount ());
                    ggItem.curContest.setLateRegRemainTime (contest.getLateRegRemainTime ());
                    ggItem.curContest.setStatus (contest.getStatus ());
                    ggItem.curContest.setType (contest.getGameType ());

                    ggItem.UpdateUI (regCntLabel);
                }
            }
        }
    }

    private void doRecharge(){
        RechargeMallPanel rechargeMallPanel = RechargeMallPanel.CreateRechargeMallPanel(this.transform);
        if (rechargeMallPanel != null)
        {
            rechargeMallPanel.OnGoldPanel();
        }
    }

    /// <summary>
    /// Used by the password dialog callbacks: the typed password is stored before the join command,
    /// which reads it, is built.
    /// </summary>
    private void doInputPswd(string strPswd){
        Debug.Log("*** doInputPswd");
        pswd = strPswd;
        doJoinContest ();
    }

    public void ShowContestPrerequisiteDlg(JoinContestPrerequisiteResponse resp)
    {
        // 没有报名成功
        if (resp.getErrorCode () != 0) {
            if (resp.getErrorCode() == 4) {
                CommonDialog dialog = CommonDialog.ShowCommonDialog(this.transform, "账户金币不足 请充值", "消息");
                if (dialog != null)
                {
                    dialog.setButton(CommonDialog.CommonButton.ButtonLeft, this, "doRecharge", "充值");
                    dialog.setButton(CommonDialog.CommonButton.ButtonRight, this, null, "取消");
                }
            } else {
                CommonDialog dialog = CommonDialog.ShowCommonDialog(this.transform, resp.getResult(), "消息");
                if (dialog != null)
                {
                    dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "确定");
                }
            }

            ContestPresenter.Instance.ContestConnection = null;
            return;
        }

        Contest contestItem = getCurSelectedContestObject ();

        // A usable contest card is used automatically; no ticket or currency choice is offered.
        // When a password is needed, only the password dialog is shown.
        if (resp.canUseContestCard())
        {
            string cardName = resp.getContestCardName();
            string msg = "自动使用" + cardName + "报名比赛";
            isUseTicket = false;
            currencyType = 0;
            if (resp.needPwd())
            {
                PasswordDialog dialog = PasswordDialog.ShowPasswordDialog(this.transform, "请输入比赛密码：", "消息");
                if (dialog != null)
                {
                    dialog.setButton(PasswordDialog.PasswordButton.ButtonRight, this, null, "取消");
                    dialog.setButton(PasswordDialog.PasswordButton.ButtonLeft, "确定", 
                        delegate ()
                        {
                            doInputPswd(dialog.getPswd());
                        }
                    );
                }
            }
            else
            {
                CommonDialog dialog = CommonDialog.ShowCommonDialog(this.transform, msg, "消息");
                if (dialog != null)
                {
                    pswd = string.Empty;
                    // doJoinContest is referenced by name here as well, so renaming it breaks this
                    // button.
                    dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, "doJoinContest", "确定");
                }
            }
        }
        else
        {
            // The choice dialog appears when a password is needed, or when the contest has a fee
            // and a ticket or currency can pay it. Example: a contest with fee 0 and no password
            // goes straight to the money branch below, even if tickets are available.
            if (resp.needPwd () || (contestItem.getRegisterFeeValue() > 0 && (resp.canUseTicket() || resp.canUseCurrency())))
            {
                // Example message: with 2 tickets named X, 500 of a currency named Y, and a
                // contest costing 100 Y, the text is "你有2张X。您总共有500Y。比赛需要花费100Y。".
                string msg = string.Empty;
                bool useTicket = false;
                if (resp.canUseTicket())
                {
                    useTicket = true;
                    msg = "你有" + resp.getTicketsCount() + "张" + resp.getTicketName() + "。";
                }

                bool cardCurrency = resp.canUseCurrency();
                if (cardCurrency)
                {
                    msg += "您总共有" + resp.getCurrencyCount() + resp.getCurrencyName();
                    long contestCoin = contestItem.getRegCurrencyCount();
                    if (contestCoin > 0)
                    {
                        msg += "。比赛需要花费" + contestCoin + resp.getCurrencyName() + "。";
                    }
                }

                if (resp.needPwd ())
                {
                    PasswordDialog dialog = PasswordDialog.ShowPasswordDialog(this.transform, msg, "消息");
                    if (dialog != null)
                    {
                        if (useTicket)
                        {
                            // Each button sets its own payment mode and then reads the password at
                            // click time through the captured dialog. The same dialog can
                            // therefore offer ticket, currency and money at once.
                            dialog.setButton(PasswordDialog.PasswordButton.ButtonLeft, "使用门票", 
                                delegate ()
                                {
                                    isUseTicket = true;
                                    currencyType = 0;
                                    doInputPswd(dialog.getPswd());
                                }
                            );
                        }
                        if (cardCurrency)
                        {
                            dialog.setButton(PasswordDialog.PasswordButton.ButtonMiddle, "使用", 
                                delegate ()
                                {
                                    isUseTicket = false;
                                    currencyType = resp.getCurrencyType();
                                    doInputPswd(dialog.getPswd());
                                }
                            );
                        }
                        if (resp.canUseMoney())
                        {
                            dialog.setButton(PasswordDialog.PasswordButton.ButtonRight, "使用游戏币", 
                                delegate ()
                                {
                                    isUseTicket = false;
                                    currencyType = 0;
                                    doInputPswd(dialog.getPswd());
                                }
                            );
                        }
                    }
                }
                else
                {
                    CommonDialog dialog = CommonDialog.ShowCommonDialog(this.transform, msg, "消息");
                    if (dialog != null)
                    {
                        if (useTicket)
                        {
                            dialog.setButton(CommonDialog.CommonButton.ButtonLeft, "使用门票", 
                                delegate ()
                                {
                                    isUseTicket = true;
                                    currencyType = 0;
                                    pswd = string.Empty;
                                    doJoinContest ();
                                }
                            );
                        }
                        if (cardCurrency)
                        {
                            dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, "使用" + resp.getCurrencyName(), 
                                delegate ()
                                {
                                    isUseTicket = false;
                                    currencyType = resp.getCurrencyType();
                                    pswd = string.Empty;
                                    doJoinContest ();
                                }
                            );
                        }
                        if (resp.canUseMoney())
                        {
                            dialog.setButton(CommonDialog.CommonButton.ButtonRight, "使用游戏币", 
                                delegate ()
                                {
                                    isUseTicket = false;
                                    currencyType = 0;
                                    pswd = string.Empty;
                                    doJoinContest ();
                                }
                            );
                        }
                    }
                }
            }
            else
            {
                // With nothing to choose, the player joins with money when that is allowed.
                // Otherwise the connection is dropped and no message is shown.
                if (resp.canUseMoney())
                {
                    pswd = string.Empty;
                    isUseTicket = false;
                    currencyType = 0;
                    doJoinContest();
                }
                else
                    ContestPresenter.Instance.ContestConnection = null;
            }
        }
    }

    private void doJoinContest(){
        // Opens yet another connection to the selected contest's host, or to the next contest's
        // host while isNextContestMark is still set.
        JoinContestCommand cmd = new JoinContestCommand (getCurSelectedContestObject().getID());
		cmd.setPassword (pswd);
		cmd.setUseTicket (isUseTicket);
		cmd.setCurrencyType (currencyType);
		ContestPresenter.Instance.ContestConnection = new Connection (getCurSelectedContestObject().getHost(), (short)getCurSelectedContestObject().getPort());
		ContestPresenter.Instance.ContestConnection.Connect ();
		ContestPresenter.Instance.ContestConnection.Send (cmd.Data ());
    }

    public void JoinContestOK(){
        // During late registration the button shows the already-signed-up sprite and is disabled.
        // Otherwise it switches to the withdraw sprite, so a second click on it withdraws.
        if (getCurSelectedContestObject().getLateRegStatus() == (int)LateRegistrationStatus.Open)
        {
            signupButtonSprite.spriteName = LABEL_HAD_SIGNUP;
            GameObject signGOB = signupButtonSprite.transform.parent.gameObject;
            UIImageButton signImageBtn = signGOB.GetComponent<UIImageButton>();
            signImageBtn.isEnabled = false;
        }
        else
        {
            signupButtonSprite.spriteName = LABEL_WITH_DRAW_CONTEST;
        }

        // 更新报名场次个数
        sendGetMyContestCmd();
    }

    /// <summary>
    /// Returns the text between the first and second full-width colon '：', which is not the ASCII
    /// colon, or the input unchanged when that colon is absent or the input is null. Example:
    /// "第1名：100金币" gives "100金币".
    /// </summary>
    private string filterNo_(string str, bool filter) {
		if (str != null && str.Contains ("：")) {
			return str.Split ('：') [1];
		}
		return str;
	}

    /// <summary>
    /// Uses the award text for rank i when it contains '：'. Otherwise it falls back to the current
    /// ranked prize, adding a rank prefix when clrFlg is false. Both results pass through
    /// filterNo_. Example with clrFlg true: "1：iPad" gives "iPad". A missing prize returns null.
    /// </summary>
    private string setPrizeName(int i, bool clrFlg){
        string awd = contestPrizeInfoResp.getAwardByIndex (i);

		if (awd != null && awd.Contains ("：")) {
			string[] proc = awd.Split ('：');
			if (clrFlg) {
				awd = proc [1];
			} else {
				awd = "第" + i + "名：" + proc [1];
			}
		} else {
			awd = null;
		}

		if (awd == null) {
			string piStr = contestPrizeInfoResp.getCurrentRankedPrize(i, false);
			if (!clrFlg) {
				if (piStr != null && piStr.Length != 0) {
					if (i == 1) {
						piStr = "第1名：" + piStr;
					} else if (i == 2) {
						piStr = "第2名：" + piStr;
					} else if (i == 3) {
						piStr = "第3名：" + piStr;
					}
				}
			}
            return filterNo_(piStr, true);
        }else{
			return filterNo_(awd, true);
        }
    }

    public UILabel totalPond;
    public UILabel prizeName1;
    public UILabel prizeName2;
    public UILabel prizeName3;
    public UILabel prizeName4;
    public UILabel prizeName5;
    public UILabel prizeName6;
    public UILabel prizeName7;
    public UILabel prizeName8;
    public UILabel contestName;
    public UILabel contestStartTime;
    public UILabel rebuyFee;
    public UILabel rebuyTime;
    public UILabel regFee;
    public GameObject nextButton;
    public UILabel nextStartTime;
    public UILabel nextStartTimeContent;
    /// <summary>
    /// True while the last refresh found no contests; it blocks the detail panel.
    /// </summary>
    private bool isSelectNull;

	/// <summary>
	/// Opening the panel is skipped while the list is empty or no prize reply has arrived yet.
	/// </summary>
	public void OnClickButtonShowDetail(){
		if (isSelectNull) {
			return;
		}
        // 实际的比赛奖励信息未到之前,不显示详细信息
		if (contestPrizeInfoResp == null) {
			return;
		}

		totalPond.text = contestPrizeInfoResp.getTotalString ();
		prizeName1.text = setPrizeName(1, true);
		prizeName2.text = setPrizeName(2, true);
		prizeName3.text = setPrizeName(3, true);
		prizeName4.text = setPrizeName(4, true);
		prizeName5.text = setPrizeName(5, true);
		prizeName6.text = setPrizeName(6, true);
		prizeName7.text = setPrizeName(7, true);
		prizeName8.text = setPrizeName(8, true);

		contestName.text = getCurSelectedContestObject ().getName ();
		contestStartTime.text = getCurSelectedContestObject ().getStartTime ();
		// A fee of 0 is shown as "免费" and any other amount gets the "游戏币" unit. A rebuy time of 0
		// is shown as "不限时"; otherwise the number is shown in minutes.
		rebuyFee.text = getCurSelectedContestObject ().getRebuyFee () == 0 ? "免费" : getCurSelectedContestObject ().getRebuyFee () + "游戏币";
		rebuyTime.text = getCurSelectedContestObject ().getRebuyTime () == 0 ? "不限时" : getCurSelectedContestObject ().getRebuyTime () + "分钟";
		regFee.text = getCurSelectedContestObject ().getRegisterFeeValue () == 0 ? "免费" : getCurSelectedContestObject ().getRegisterFeeValue () + "游戏币";

        GameObject signGOB = signupButtonSprite.transform.parent.gameObject;
        UIImageButton signImageBtn = signGOB.GetComponent<UIImageButton>();
        // Re-enabled here because JoinContestOK or an earlier opening of the panel may have
        // disabled it.
        signImageBtn.isEnabled = true;
        // For the player's own contest: if it is running with late registration open, the button
        // shows the already-signed-up sprite and stays disabled; otherwise it offers withdrawal.
        // For any other contest, Register or RegFull status gives the normal signup sprite, and
        // any other status gives the delayed-signup sprite.
        if (GameContext.Instance.isMyContest (getCurSelectedContestObject ().getID ())) {
            if (getCurSelectedContestObject().getLateRegStatus() == (int)LateRegistrationStatus.Open && getCurSelectedContestObject().getStatus () == ContestStatus.Run)
            {
                signupButtonSprite.spriteName = LABEL_HAD_SIGNUP;

                signImageBtn.isEnabled = false;
            }
            else
            {
                signupButtonSprite.spriteName = LABEL_WITH_DRAW_CONTEST;
            }
        } else {
            if (getCurSelectedContestObject ().getStatus () == ContestStatus.Register || getCurSelectedContestObject ().getStatus () == ContestStatus.RegFull) {
                signupButtonSprite.spriteName = LABEL_SIGNUP;
            } else {
                signupButtonSprite.spriteName = LABEL_SIGNUP_DELAY;
            }
        }

        // When a next contest exists, the main button moves left to make room and a countdown to
        // its start is shown, updated every second. It is parsed with DateTime.Parse, so the
        // string must be in a format the current culture accepts.
        if (getCurSelectedContestObject ().GetNextContest () != null) {
            nextButton.SetActive (true);

            setButtonPos (false);

            nextStartTime.gameObject.SetActive (true);
            nextStartTimeContent.gameObject.SetActive (true);

            string nextTimeStr = getCurSelectedContestObject ().GetNextContest ().getStartTime();
            countDownStartTime = DateTime.Parse(nextTimeStr);
            InvokeRepeating("updateCountDownTime", 0, 1);
        } else {
            nextButton.SetActive (false);

            setButtonPos (true);
            
            nextStartTime.gameObject.SetActive (false);
            nextStartTimeContent.gameObject.SetActive (false);
        }
        
        contestDetailPanel.gameObject.SetActive (true);
    }

    /// <summary>
    /// Only x changes: 0 centres the button, or leftPanelPos's x places it beside the next-contest
    /// button. y and z stay unchanged.
    /// </summary>
    private void setButtonPos(bool posCenter){
        GameObject signGOB = signupButtonSprite.transform.parent.gameObject;

        Vector3 posOfSignButton = signGOB.transform.localPosition;
        if (posCenter) {
            signGOB.transform.localPosition = new Vector3 (0.0f, posOfSignButton.y, posOfSignButton.z);
        } else {
            signGOB.transform.localPosition = new Vector3 (leftPanelPos.localPosition.x, posOfSignButton.y, posOfSignButton.z);
        }
    }

    public Transform leftPanelPos;

    public void OnClickButtonDetailBoxClose(){
        // Resetting the mark here makes the next plain signup act on selectContest again, and
        // cancelling the invoke stops the countdown.
        isNextContestMark = false;
        contestDetailPanel.gameObject.SetActive (false);
        CancelInvoke ("updateCountDownTime");
    }

    /// <summary>
    /// Set by OnClickButtonDetailBoxSignupNext and cleared by the main signup button and by closing
    /// the panel. It must stay set until the asynchronous prerequisite reply leads to
    /// doJoinContest, so that the join targets the same contest.
    /// </summary>
    private bool isNextContestMark = false;            //标记当前是圈中还是写一个比赛的报名标记

    public void OnClickButtonDetailBoxSignup(){      //detailBox中的signup控件
        isNextContestMark = false;
        string labString = signupButtonSprite.spriteName;   

        // The already-signed-up state sends nothing. Withdraw sends WithdrawContestCommand over a
        // new connection, and both signup states start the prerequisite step.
        if (labString.Equals (LABEL_HAD_SIGNUP)) {
            Debug.Log ("labString :" + labString);
        } else if (labString.Equals (LABEL_WITH_DRAW_CONTEST)) {  
            Debug.Log ("labString :" + labString);

            WithdrawContestCommand cmd = new WithdrawContestCommand (getCurSelectedContestObject().getID());
            ContestPresenter.Instance.ContestConnection = new Connection (getCurSelectedContestObject().getHost(), (short)getCurSelectedContestObject().getPort());
            ContestPresenter.Instance.ContestConnection.Connect ();
            ContestPresenter.Instance.ContestConnection.Send (cmd.Data ());
        } else if (labString.Equals (LABEL_SIGNUP)) {  
            Debug.Log ("labString :" + labString);
            OnClickButtonSignup ();
        } else if (labString.Equals (LABEL_SIGNUP_DELAY)) {  
            Debug.Log ("labString :" + labString);
            OnClickButtonSignup ();
        }
    }

    public void OnClickButtonDetailBoxSignupNext(){   //detailBox中的signup控件
        isNextContestMark = true;
        OnClickButtonSignup ();
    }

    public void WithdrawContestResult(WithdrawContestResponse resp){
        string result = resp.getResult();
        // A withdraw code of 0 refreshes the player's contest list and resets the button to
        // signup. The server's result text is shown either way.
        int code = JsonUtil.getIntValue(resp.Body, "CONTEST_WITHDRAW_CODE");
        if (code == 0) {
            // 更新报名场次个数
            sendGetMyContestCmd();

            signupButtonSprite.spriteName = LABEL_SIGNUP;
        }

        CommonDialog dialog = CommonDialog.ShowCommonDialog(this.transform, result, "消息");
        if (dialog != null){
            dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "确定");
        }
    }

    private void sendGetMyContestCmd(){
		// Differs from checkContest only in sending a single argument.
		LobbyPresenter.Instance.sendMyContestCommand (false);
    }

    public void gotoTable(){
		// Both presenter references are cleared before the table scene starts loading
		// asynchronously.
		LobbyPresenter.Instance.ContestScene = null;
		ContestPresenter.Instance.ContestScene = null;

		StartCoroutine (switch2Table ());
    }
    public IEnumerator switch2Table(){
        yield return Application.LoadLevelAsync(LanraVio.ScriptVariable.Scene_Table);
    }

    private DateTime countDownStartTime; 

	/// <summary>
	/// Runs only while the countdown label is active. Example: 3725 seconds left gives mm = 62 and
	/// ss = 5, then hh = 1 and mm = 2, shown as "01:02:05". "D2" is a minimum width, so 100 or more
	/// hours show three digits. Once the start time passes, the last text stays.
	/// </summary>
	private void updateCountDownTime(){
		if (nextStartTimeContent.gameObject.activeSelf) {
			int ss = 0;   
			int mm = 0; 
			int hh = 0;

			TimeSpan remain = countDownStartTime.Subtract (DateTime.Now);

			int remainSecond = (int)remain.TotalSeconds;

			if (remainSecond <= 0) {
				return;
			}

			mm = remainSecond / 60;  
			ss = remainSecond % 60;   
			hh = mm / 60;     
			mm = mm % 60;    

			string str = hh.ToString ("D2") + ":" + mm.ToString ("D2") + ":" + ss.ToString ("D2");

			nextStartTimeContent.text = str; 
		}
    }

    public void showLoading(){
        if (loading != null) {
            return;
        }
        // The indicator is attached to the UIRoot above the grid rather than to this object; 5f is
        // passed on to ShowCommonLoading.
        UIRoot uiRoot = NGUITools.FindInParents<UIRoot> (grid.gameObject);
        loading = CommonLoading.ShowCommonLoading (uiRoot.transform, 5f);
    }

    public void stopLoading(){
        if (loading != null) {
            loading.Close ();
            loading = null;
        }
    }

    /// <summary>
    /// Called from Update every 5 seconds. Unlike sendGetMyContestCmd, it passes true as a second
    /// argument.
    /// </summary>
    private void checkContest() {
        LobbyPresenter.Instance.sendMyContestCommand(false, true);
    }
}
