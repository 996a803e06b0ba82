/*
 * Runs the login screen. It switches between the quick-login, login, relogin and register panels,
 * checks what the user typed, and logs in in two stages. First a WWWHelper account call answers
 * with JSON, then the lobby credentials from that answer go to LobbyPresenter.UserLogin. Start
 * registers this object as LobbyPresenter's LoginScene, and the public LoginSuccess and LoginFail
 * methods turn the lobby result into stored PlayerPrefs credentials, a scene change or an error
 * dialog. Update pumps ResponseDelegate and EventDispatcher every frame and sends heartbeats every
 * 30 seconds.
 */
using UnityEngine;
using System.Collections;
using LanraVio;
using MTexasPokerFrame;
using MTexasPokerUI;
using LitJson;

public class Scene_Login : MonoBehaviour
{

    /// <summary>
    /// showQuickLoginPanel, showLoginPanel and showReloginPanel each leave exactly one of
    /// quickLoginPanel, loginPanel and reloginPanel active.
    /// </summary>
    public GameObject loginPanel = null;
    public GameObject reloginPanel = null;
    public GameObject quickLoginPanel = null;
    public GameObject registerPanel = null;
    public UIWidget logoWidget = null;

    /// <summary>
    /// startLoading creates this overlay only when it is null, and stopLoading closes it and clears
    /// the field. Repeated start or stop calls therefore neither stack overlays nor close one
    /// twice.
    /// </summary>
    private CommonLoading loadingDialog = null;

    public GameObject AutoLoginButton;
    public GameObject BackPaoPao;
    public GameObject BottonPanel;
    private ButtonGroup btnsGroup = null;

    /// <summary>
    /// clickButton casts these values to int and uses them as indexes for
    /// ButtonGroup.ToHightLightAt. Login is 0 and Help is 4.
    /// </summary>
    private enum ButtonState
    {
        ButtonState_No = -1,
        ButtonState_Login = 0,
        ButtonState_Register = 1,
        ButtonState_WeiXin = 2,
        ButtonState_WeiBo = 3,
        ButtonState_Help = 4,
    };
    ButtonState CurrentButtonState;

    /// <summary>
    /// userName and userPwd are the lobby credentials taken from the account server's reply.
    /// mtUserName and mtUserPwd are the account credentials that were typed or stored, and
    /// LoginSuccess writes them back to PlayerPrefs.
    /// </summary>
    private string userName = "";
    private string userPwd = "";
    private string mtUserName = "";
    private string mtUserPwd = "";

    private string register_userName = "";
    private string register_pwd = "";
    private string register_repeatPwd = "";
    /// <summary>
    /// Only checkRegister sets this flag. It is true when all three register inputs are non-empty.
    /// </summary>
    private bool canregister = false;

    private AsyncOperation asyncLoginWait;
    private AsyncOperation async = null;

    /// <summary>
    /// This flag chooses the message LoginFail shows. It also decides whether LoginSuccess resets
    /// the stored key_isGuest flag to 0.
    /// </summary>
    private bool isLoginByGuest = false;
    private AsyncOperation asyncLoginWaitByGuest;

    /// <summary>
    /// Seconds left until the next heartbeat. Update counts it down and resets it to 30.
    /// </summary>
    float heartbeatTimer = 30.0f;

    /// <summary>
    /// Final y of the slide-in tween for the login and register panels, which starts at (0, 780).
    /// </summary>
    private float ToY = 76.0f;


    void Awake()
    {
        CurrentButtonState = ButtonState.ButtonState_No;
    }

    // Use this for initialization
    void Start()
    {
        LobbyPresenter.Instance.LoginScene = this;
        PuppetMaster.Instance.ViewPlace = VIEW_PLACE.Login;

        UIUtils.resetBackgroundMusicVolume (this.gameObject);

        UIUtils.ResetModalWidgetRefCount(this.gameObject);

        // Connects only when no lobby connection exists, so coming back to this scene keeps a
        // connection that is already open.
        if (LobbyPresenter.Instance.LobbyConnection == null)
        {
            Debug.Log("start to connecting......");
            LobbyPresenter.Instance.Connect();
        }

        EventDispatcher.Instance().RegistEventListener(HttpHelper.CallBack_Register, RegisterCallBack);

        // For example, a screen width of 1280 with the logo's right edge at 400 gives gapSpace =
        // 640 - 400 = 240 and newWidth = 640 - 240/2 = 520. The logo width is scaled by
        // getMinScale first.
        Vector3 screenSize = new Vector3(UIUtils.getScreenXinScene(this.gameObject), UIUtils.getScreenYinScene(this.gameObject));
        float scale = UIUtils.getMinScale(this.gameObject); 
        Vector3 logoPosition = logoWidget.transform.localPosition;        
        Vector2 logoSize = new Vector2(logoWidget.localSize.x * scale, logoWidget.localSize.y * scale);
        float logoRight = logoPosition.x + logoSize.x;
        float gapSpace = screenSize.x / 2 - logoRight;
        float newWidth = screenSize.x / 2 - gapSpace / 2;

        this.showQuickLoginPanel();
    }

    public void copyUserName2UserNick()
    {
        // Puts the typed register name into the nickname input.
        registerPanel.transform.FindChild("register_nickname").GetComponent<UIInput>().value = registerPanel.transform.FindChild("register_name").GetComponent<UIInput>().value;
    }

    // Update is called once per frame
    void Update()
    {
        // Handles queued responses once per frame. Without this call, server replies such as the
        // login result would wait here.
        MTexasPokerFrame.ResponseDelegate.Instance.HandleResponse();

        heartbeatTimer -= Time.deltaTime;
        if (heartbeatTimer <= 0)
        {
            // The timer is reset to 30 rather than having 30 added, so one long frame sends a
            // single heartbeat instead of several catch-up beats.
            heartbeatTimer = 30;
            LobbyPresenter.Instance.sendHeartBeatCommand();
            TablePresenter.Instance.sendHeartBeatCommand();
        }

        EventDispatcher.Instance().OnTick();
    }


    void OnApplicationPause(bool paused)
    {
    }

    /// <summary>
    /// Highlights the button only when its state differs from CurrentButtonState. The ButtonGroup
    /// lookup is cached the first time it is needed.
    /// </summary>
    void clickButton(ButtonState st)
    {
        if (CurrentButtonState != st)
        {
            if (btnsGroup == null)
            {
                btnsGroup = BottonPanel.transform.GetComponent<ButtonGroup>();
            }

            btnsGroup.ToHightLightAt((int)st);
        }
    }

    /// <summary>
    /// The stored flag defaults to 1 (on), and the toggle writes its inverse. Stored 1 becomes off
    /// (0), and stored 0 becomes on (1).
    /// </summary>
    public void OnClickAutoLoginButton()
    {
        //如果开关是二进制的话 第一次 切换之后应该处于关的状态
        int nAutoLogin = PlayerPrefs.GetInt(ScriptVariable.key_autoLogin, 1);
        bool nOn = (nAutoLogin == 1) ? false : true;
        updateOnOffButton(nOn);
    }
    /// <summary>
    /// Keeps the OnOffButton component, the panel's onoff/Sprite indicator and the PlayerPrefs
    /// value (1 or 0) in step with each other.
    /// </summary>
    private void updateOnOffButton(bool on)
    {
        OnOffButton nOnOffButton = AutoLoginButton.transform.GetComponent<OnOffButton>();
        nOnOffButton.bOn = on;
        nOnOffButton.updateOnOffButton();
        loginPanel.transform.FindChild("onoff/Sprite").gameObject.SetActive(on);
        PlayerPrefs.SetInt(ScriptVariable.key_autoLogin, on ? 1 : 0);
    }
    /// <summary>
    /// Weibo, WeiXin and Help only move the highlight and hide both forms; none of them starts a
    /// login.
    /// </summary>
    public void OnClickWeiboButton()
    {
        clickButton(ButtonState.ButtonState_WeiBo);
        ReginsterPanmeShow (false);
        LoginPanmeShow (false);
    }
    public void OnClickWeiXinButton()
    {
        clickButton(ButtonState.ButtonState_WeiXin);
        ReginsterPanmeShow (false);
        LoginPanmeShow (false);
    }
    public void OnClickLoginButton()
    {
        clickButton(ButtonState.ButtonState_Login);
        ReginsterPanmeShow (false);
        LoginPanmeShow (true);
    }
    /// <summary>
    /// Showing activates the panel and replays its tween from (0, 780) to (0, ToY), then refreshes
    /// the auto-login toggle from PlayerPrefs. Hiding an active panel does not deactivate it: the
    /// panel snaps to the tween's start position and the tween is disabled. BackPaoPao follows
    /// bShow in both cases.
    /// </summary>
    void LoginPanmeShow(bool bShow)
    {
        if (bShow) {
            loginPanel.SetActive(bShow);
            TweenPosition pos = loginPanel.GetComponent<TweenPosition> ();
            pos.from.x = 0;
            pos.from.y = 780;
            pos.to.x = 0;
            pos.to.y = ToY;            
            pos.enabled = bShow;            
            pos.ResetToBeginning();
            pos.PlayForward();
            int nAutoLogin = PlayerPrefs.GetInt(ScriptVariable.key_autoLogin, 1);
            updateOnOffButton(nAutoLogin == 1);
        } else {
            if (loginPanel.activeSelf == true) {
                Vector3 originPos = loginPanel.GetComponent<TweenPosition> ().from;
                loginPanel.transform.localPosition = originPos;
                TweenPosition pos = loginPanel.GetComponent<TweenPosition> ();
                pos.from.x = 0;
                pos.from.y = 780;
                pos.to.x = 0;
                pos.to.y = ToY;
                pos.enabled = false;
            }
        }
        BackPaoPao.SetActive(bShow);
    }
    /// <summary>
    /// Works the same way as LoginPanmeShow for the register panel, but leaves the auto-login
    /// toggle alone.
    /// </summary>
    void ReginsterPanmeShow(bool bShow)
    {
        if (bShow) {
            registerPanel.SetActive(true);
            TweenPosition pos = registerPanel.GetComponent<TweenPosition> ();
            pos.from.x = 0;
            pos.from.y = 780;
            pos.to.x = 0;
            pos.to.y = ToY;      
            pos.enabled = true;            
            pos.ResetToBeginning();
            pos.PlayForward();
        } else {
            if (registerPanel.activeSelf == true) {                
                Vector3 originPos = registerPanel.GetComponent<TweenPosition> ().from;
                registerPanel.transform.localPosition = originPos;
                TweenPosition pos = registerPanel.GetComponent<TweenPosition> ();
                pos.from.x = 0;
                pos.from.y = 780;
                pos.to.x = 0;
                pos.to.y = ToY;
                pos.enabled = false;
            }
        }
        BackPaoPao.SetActive(bShow);
    }
    public void OnClickRegesterButton()
    {
        clickButton(ButtonState.ButtonState_Register);
        LoginPanmeShow (false);
        ReginsterPanmeShow (true);
    }

    /// <summary>
    /// Both inputs are trimmed, then checked by Util. A non-null result is an error message and
    /// stops the submit. If the typed name and password equal the stored ones and the stored flag
    /// says guest, the attempt counts as a guest login, so a failure shows the guest message.
    /// </summary>
    public void OnLoginSubmitButton()
    {
        isLoginByGuest = false;

        UIInput input = loginPanel.transform.FindChild("UserName").GetComponent<UIInput>();
        mtUserName = input.value.Trim();

        UIInput pwdinput = loginPanel.transform.FindChild("Password").GetComponent<UIInput>();
        mtUserPwd = pwdinput.value.Trim();

        string err = Util.checkMTUsername(mtUserName);
        if (err != null)
        {
            CommonDialog.showMsg(this.transform, err); return;
        }
        err = Util.checkMTPassword(mtUserPwd);
        if (err != null)
        {
            CommonDialog.showMsg(this.transform, err); return;
        }

        string lastName = PlayerPrefs.GetString(ScriptVariable.key_playername);
        string lastPwd = PlayerPrefs.GetString(ScriptVariable.key_playerpwd);
        bool isGuest = PlayerPrefs.GetInt(ScriptVariable.key_isGuest, 0) == 1;

        if(isGuest && mtUserName == lastName && mtUserPwd == lastPwd){
            isLoginByGuest = true;
        }
        startLoading();
        StartCoroutine(WWWHelper.LoginMTAccount(mtUserName, mtUserPwd, LoginMT_Callback));
    }

    /// <summary>
    /// Handles the first-stage reply. A transport error shows a fail dialog whose button leads to
    /// the relogin panel. A reply with success=true passes the returned username and password to
    /// the lobby through LoginLobby. If parsing throws, the relogin panel opens directly.
    /// </summary>
    void LoginMT_Callback(string error, string response)
    {
        if (error != null)
        {
            Debug.Log("WWWHelper.LoginMTAccount  >> error:" + error);
            stopLoading();
            showLoginFailMsg(error);
            return;
        }
        try
        {
            JsonData json = JsonMapper.ToObject(response);

            bool success = JsonUtil.getBoolValue(json, "success");
            if (success)
            {
                string username = JsonUtil.getStringValue(json, "username");
                string password = JsonUtil.getStringValue(json, "password");
                string loginTicket = JsonUtil.getStringValue(json, "authticket");

                bool isGuest = JsonUtil.getBoolValue(json, "isguest");
                // Only the server-side guest key is written here. key_isGuest keeps its old value,
                // and LoginSuccess may reset it afterwards.
                PlayerPrefs.SetInt("key_isGuest_Server", isGuest ? 1 : 0);
                this.userName = username;
                this.userPwd = password;

                // The overlay from the submit is still open here, so this call adds no second one.
                startLoading();
                StartCoroutine(LoginLobby());
            }
            else
            {
                stopLoading();
                string msg = JsonUtil.getStringValue(json, "msg");
                showLoginFailMsg(msg);
            }
            
        }
        catch (System.Exception e)
        {
            Debug.Log("login error " + e.ToString());
            stopLoading();
            showReloginPanel();
        }
    }

    /// <summary>
    /// Checks run in this order: all three fields must be filled, then the two passwords must
    /// match. A successful registration logs in with the new account and continues along the normal
    /// LoginMT_Callback path.
    /// </summary>
    public void OnRegisterSubmitButton()
    {
        isLoginByGuest = false;
        
        checkRegister();

        if (canregister == false)
        {
            CommonDialog.showMsg(this.transform, "信息填写不完整");
        }
        else
        {
            Debug.Log("OnRegisterSubmitButton");
 
            if (register_pwd.Equals(register_repeatPwd))
            {
                Debug.Log("begin to register");
                StartCoroutine(WWWHelper.RegisterMTAccount(register_userName, register_pwd, (response) =>
                {
                    Debug.Log("RegisterMT_Callback:" + response.ToJson());

                    bool success = JsonUtil.getBoolValue(response, "success");
                    if (success)
                    {
                        // The new credentials are stored in mtUserName and mtUserPwd so
                        // LoginSuccess saves them to PlayerPrefs.
                        mtUserName = register_userName; mtUserPwd = register_pwd;
                        StartCoroutine(WWWHelper.LoginMTAccount(register_userName, register_pwd, LoginMT_Callback));                        
                    }
                    else
                    {
                        string msg = JsonUtil.getStringValue(response, "msg");
                        CommonDialog dlg = CommonDialog.ShowCommonDialog(this.transform, msg, "失败");
                        dlg.setButton(CommonDialog.CommonButton.ButtonMiddle, "ok", null);
                    }
                }));
            }
            else
            {
                Debug.LogError("the password is not same.");
                CommonDialog.showMsg(this.transform, "密码输入不一致");
            }
        }
    }
    void OnGUIDialog(int windowId)
    {
    }
    /// <summary>
    /// The values are read without trimming, so a field holding only spaces counts as filled.
    /// </summary>
    public void checkRegister()
    {
        register_userName = registerPanel.transform.FindChild("register_name").GetComponent<UIInput>().value;
        register_pwd = registerPanel.transform.FindChild("register_pwd").GetComponent<UIInput>().value;
        register_repeatPwd = registerPanel.transform.FindChild("register_repeatpwd").GetComponent<UIInput>().value;
        if (string.IsNullOrEmpty(register_userName) || string.IsNullOrEmpty(register_pwd) || string.IsNullOrEmpty(register_repeatPwd))
        {
            canregister = false;
        }
        else
        {
            canregister = true;
        }
    }
    public void OnClickHelpButton()
    {
        clickButton(ButtonState.ButtonState_Help);
        ReginsterPanmeShow(false);
        LoginPanmeShow(false);
    }

    public void button1Click()
    {
        Debug.Log("click button1");
    }
    void RegisterCallBack(EventBase eb)
    {
        Debug.Log("EventCallback:" + eb.eventValue.ToString());

        // eventValue is cast straight to bool, so any other payload type throws here.
        bool success = (bool)eb.eventValue;
        if (success)
        {
            Debug.Log("RegisterCallBack success:" + success);     
            startLoading();
            // The lobby login uses the credentials from the register form, and LoginWait then adds
            // the suffix.
            userName = register_userName;
            userPwd = register_pwd;

            try
            {
                StartCoroutine(LoginWait());
            }
            catch (System.Exception ex)
            {
                Debug.LogWarning(GetType().Name + ">> RegisterCallBack " + ex.ToString());
            }
        }
        else
        {
            Debug.Log("RegisterCallBack failed" + success);
			CommonDialog.showMsg(this.transform, "注册失败");
            stopLoading();
        }
    }
    public IEnumerator LoginWait()
    {
        userName = userName + "@999";
        LobbyPresenter.Instance.UserLogin(userName, userPwd);
        yield return asyncLoginWait;
    }

    /// <summary>
    /// Sends the lobby credentials unchanged. The result comes back later through LoginSuccess or
    /// LoginFail.
    /// </summary>
    public IEnumerator LoginLobby()
    {
        LobbyPresenter.Instance.UserLogin(userName, userPwd);
        yield return asyncLoginWait;
    }

    public void LoginFail()
    {
        if (isLoginByGuest)
        {
            stopLoading();
            CommonDialog.showMsg(this.transform, "游客登录失败！ 请稍后重试");
        }
        else
        {
            Debug.Log("LoginFail");
            stopLoading();
			CommonDialog.showMsg(this.transform, "用户名或密码错误");
        }
    }

    /// <summary>
    /// Saves the account credentials for the next LoginByGuest. key_isGuest is reset only for
    /// non-guest logins; a guest login keeps what QuickLoginMT_Callback stored. The object then
    /// unregisters from LobbyPresenter, marks the login done, and goes to the guide on the first
    /// run or through Scene_Switch to the lobby afterwards.
    /// </summary>
    public void LoginSuccess()
    {
        stopLoading();

        if (mtUserName != null && mtUserPwd != null)
        {
            PlayerPrefs.SetString(ScriptVariable.key_playername, mtUserName);
            PlayerPrefs.SetString(ScriptVariable.key_playerpwd, mtUserPwd);
        }

        if (!isLoginByGuest) 
        {
            PlayerPrefs.SetInt(ScriptVariable.key_isGuest, 0);
        }

        LobbyPresenter.Instance.LoginScene = null;
        PuppetMaster.Instance.ViewPlace = VIEW_PLACE.Lobby;
        PuppetMaster.Instance.LoginDone = true;

        if (PlayerPrefs.GetInt("key_first_CG", 0) == 0)
        {
            startGC();
        }
        else
        {
            PortraitPresenter.UserChanged = true;
            Scene_Switch.SwtichToScene(ScriptVariable.Scene_Lobby);
        }
    }

    /// <summary>
    /// key_first_CG is set to 1 before the guide loads, so the guide plays only once per install.
    /// </summary>
    public void startGC() 
    {
        Scene_Guide.setCG(true);
        PlayerPrefs.SetInt("key_first_CG", 1);
        StartCoroutine(SwitchSceneGuide());
    }
    IEnumerator SwitchSceneGuide()
    {
        async = Application.LoadLevelAsync(ScriptVariable.Scene_Guide);
        yield return async;
    }

    string randomGUIDString()
    {
        System.Guid guid = System.Guid.NewGuid();
        return guid.ToString();
    }

    /// <summary>
    /// With no stored credentials, the quick-login request creates an account. With stored ones, it
    /// logs in normally. In that case the guest flag survives only if the stored key_isGuest is 1.
    /// </summary>
    public void LoginByGuest()
    {
        isLoginByGuest = true;
        mtUserName = PlayerPrefs.GetString(ScriptVariable.key_playername); 
        mtUserPwd = PlayerPrefs.GetString(ScriptVariable.key_playerpwd);
        bool isGuest = PlayerPrefs.GetInt(ScriptVariable.key_isGuest, 0) == 1;

        startLoading();
        if (string.IsNullOrEmpty(mtUserName) || string.IsNullOrEmpty(mtUserPwd))
        {
            StartCoroutine(WWWHelper.QuickLoginMTAccount(QuickLoginMT_Callback));
        }
        else
        {
            if (!isGuest) 
            {
                isLoginByGuest = false;
            }

            StartCoroutine(WWWHelper.LoginMTAccount(mtUserName, mtUserPwd, LoginMT_Callback));
        }

    }

    /// <summary>
    /// Differs from LoginMT_Callback by storing both guest keys and by taking the account
    /// credentials (mtusername and mtpassword) from the reply. LoginSuccess then saves those
    /// credentials, so the next LoginByGuest reuses the account.
    /// </summary>
    void QuickLoginMT_Callback(string error, string response)
    {
        if (error != null)
        {
            Debug.Log("WWWHelper.QuickLoginMTAccount  >> error:" + error);
            stopLoading();
            showLoginFailMsg(error);
            return;
        }
        
        try
        {
            JsonData json = JsonMapper.ToObject(response);

            bool success = JsonUtil.getBoolValue(json, "success");
            if (success)
            {
                string username = JsonUtil.getStringValue(json, "username");
                string password = JsonUtil.getStringValue(json, "password");
                string loginTicket = JsonUtil.getStringValue(json, "authticket");

                string regName = JsonUtil.getStringValue(json, "mtusername");
                string regPswd = JsonUtil.getStringValue(json, "mtpassword");
                bool isGuest = JsonUtil.getBoolValue(json, "isguest");
                PlayerPrefs.SetInt(ScriptVariable.key_isGuest, isGuest ? 1 : 0);
                PlayerPrefs.SetInt("key_isGuest_Server", isGuest ? 1 : 0);

                userName = username;
                userPwd = password;
                this.mtUserName = regName;
                this.mtUserPwd = regPswd;

                startLoading();
                StartCoroutine(LoginLobby());
            }
            else
            {
                stopLoading();
                string msg = JsonUtil.getStringValue(json, "msg");
                stopLoading();
                showLoginFailMsg(msg);
            }

        }
        catch (System.Exception e)
        {
            stopLoading();
            Debug.Log("parse quick login response error" + e.ToString());
            showReloginPanel();
        }
    }

    void sendGuestLoginRequest(string account, string pswd, string nick)
    {
        // Whether registration fails or not, regPlayerCallback goes on to the lobby login.
        StartCoroutine(WWWHelper.RegisterPlayer(account, nick, pswd, regPlayerCallback));
    }

    void regPlayerCallback(string err, string resp)
    {
        if (err != null)
        {
            Debug.Log("regPlayerCallback ERR!!!");
        }
        StartCoroutine(LoginWaitByGuest());
    }
    public IEnumerator LoginWaitByGuest()
    {
        userName = userName + "@999";
        LobbyPresenter.Instance.UserLogin(userName, userPwd);
        yield return asyncLoginWaitByGuest;
    }
    void startLoading()
    {
        if (this.loadingDialog == null)
        {
            loadingDialog = CommonLoading.ShowCommonLoading(this.transform);
        }
    }
    void stopLoading()
    {
        if (this.loadingDialog != null)
        {
            this.loadingDialog.Close();
            this.loadingDialog = null;
        }
    }

    public void showQuickLoginPanel()
    {
        this.quickLoginPanel.SetActive(true);
        this.loginPanel.SetActive(false);
        this.reloginPanel.SetActive(false);
    }
    public void showLoginPanel()
    {
        this.quickLoginPanel.SetActive(false);
        this.loginPanel.SetActive(true);
        this.reloginPanel.SetActive(false);
    }

    public void showReloginPanel() {
        this.quickLoginPanel.SetActive(false);
        this.loginPanel.SetActive(false);
        this.reloginPanel.SetActive(true);
    }

    /// <summary>
    /// Closing this dialog always leads to the relogin panel.
    /// </summary>
    public void showLoginFailMsg(string msg)
    {
        CommonDialog mDlg = CommonDialog.ShowCommonDialog(this.transform, msg, "失败");
        mDlg.setButton(CommonDialog.CommonButton.ButtonMiddle, "确定", delegate {
            showReloginPanel();
        });
        
    }

}
