/*
 * Runs the startup loading screen. Awake creates portrait and sound presenter objects that survive
 * scene changes, and Start sets up sound effects, music, the tip label, picture preloading and a
 * network check, and registers this object as the lobby presenter's LoadingScene. After waitTime
 * seconds, LoginWait either tries an automatic login with saved credentials or falls back to the
 * login scene. Update pumps queued responses, sends heartbeats and loops the progress bar.
 * LoginSuccess starts the lobby load and clears the LoadingScene registration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using MTexasPokerUI;
using MTexasPokerFrame;
using LanraVio;
using UnityEngine;

public class Scene_Loading : MonoBehaviour {
	
	/// <summary>
	/// Length in seconds of one sweep of the progress bar from 0 to 1.
	/// </summary>
	public float switchTime = 3f;

	public Transform targetProgress;
	public Transform targetLabel;
	private UISlider slider;
	private UILabel label;

	private float elapseTiime;
	private float waitTime = 2f;

	public UI2DSprite[] loading_backs;

	/// <summary>
	/// Counts down from 30 seconds, so the first heartbeat is sent 30 seconds after the scene
	/// starts.
	/// </summary>
	private float heartbeatTimer = 30f;

	private AsyncOperation asynObj;
	private AsyncOperation async;

	private string[] randomString = new string[]{"切忌冲动，弃牌往往可以避免很多损失！",
		"三张牌边张顺子成手的机会仅有2%哦！", "多总结下你输大钱的那些牌，比一直不停的打下去更重要",
        "需要靠抽牌才能获胜的时候你通常很难抽到", "就算AA对27，也不是100%赢的",
        "专业的对手他们的行为是可以预测的，但我们的对手大多数不专业，所以对手的大部分行为不可预测的",
        "德州扑克不是赌，而是一种通过察言观色等技巧来博弈的竞技扑克游戏", "小输十把没关系，大赢一把就OK了",
        "比赛8字口诀---先紧后松,先软后硬",
    "你玩扑克的长期利润来自利用你的对手的错误和可预测的趋向。他们犯的错误越多越严重，你赚的钱就越多！",
    "通常我们管不会玩的人称之为“鱼”如果打了30分钟你没找到“鱼”，那么你就是那只“鱼”",
    "对于新手来说，不要随便ALL IN，请记住一句俗语“不见兔子不撒鹰”",
    "CALL=跟牌，FOLD=弃牌，RAISE=加注，CHECK=过牌，BET=押注"};
	void Start () {
        //log收集
        MTexasPokerFrame.AnalyticsHelper.Instance.onStart();
		iAPToiOS.GetApplicationVersion(); //获取当前应用版本号，检查网络

		if (notConnect != null) {
			notConnect.SetActive(false);
		}

		// Keeps the device screen from dimming while this scene runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		SettingPanel.initData();

		UIUtils.ResetModalWidgetRefCount(gameObject);

		LobbyPresenter.Instance.LoadingScene = this;
		MTexasPokerUI.PuppetMaster.Instance.ViewPlace = MTexasPokerUI.VIEW_PLACE.Loading;

		slider = targetProgress.GetComponent<UISlider>();
		label = targetLabel.GetComponent<UILabel>();

		preloadPics();

		//载入特效
		string configfile = "MTSE";
		// Loads config/MTSE from Resources as text; when it is absent, the sound effect center is
		// not initialized and only a log line is written.
		TextAsset configfilecontent = (TextAsset)Resources.Load("config/" + configfile, typeof(TextAsset));
		if (configfilecontent != null) {
			string content = configfilecontent.text;
			Debug.Log("parse file content ok:" + content);

			SoundEffectCenter.Instance().initContent(content);
		} else {
			Debug.Log("parse file content fail");
		}

		SoundPresenter.Instance.Play("sound/music13"); //大厅音乐

		StartCoroutine (LoginWait());

		//监测网络连接
		StartCoroutine (CheckConnection());

        // Random.Range with int arguments excludes the upper bound, so any index from 0 to
        // Length-1 can be picked.
        int ranIndex = UnityEngine.Random.Range(0, randomString.Length);
        String tip = randomString[ranIndex];
        UnityEngine.Debug.Log("label: " + tip);
        label.text = tip;

        //推送
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass demoPlayer = new AndroidJavaClass("org.androidpn.demoapp.DemoAppActivity");
            demoPlayer.CallStatic("StartNotification", 1);
        }	
	}
		
	void Awake()
	{
		//把PortraitPresenter作为一个GameObject存在不需要销毁
		GameObject portraitsPresenterGameObject = new GameObject("Portrait Presententer");
		portraitsPresenterGameObject.AddComponent<PortraitPresenter>();

		DontDestroyOnLoad(portraitsPresenterGameObject);

		//声音组件
		GameObject soundGameObject = new GameObject("Sound Presententer");
		soundGameObject.AddComponent<SoundPresenter>();
		DontDestroyOnLoad(soundGameObject);

	}

	void Update(){
		// Handles pending server responses once per frame, before the timers advance.
		MTexasPokerFrame.ResponseDelegate.Instance.HandleResponse ();

		heartbeatTimer -= Time.deltaTime;
		if(heartbeatTimer <= 0){
				heartbeatTimer = 30f;
		
			LobbyPresenter.Instance.sendHeartBeatCommand();
			TablePresenter.Instance.sendHeartBeatCommand();
		}

		elapseTiime += Time.deltaTime;

		if (slider != null) {
			// The bar loops instead of tracking real progress: with switchTime 3, the value is 0.5
			// after 1.5 seconds, and once the elapsed time passes 3 it resets to 0.
			if(elapseTiime > switchTime){
				elapseTiime = 0;
			} 

			slider.value = elapseTiime/switchTime;
		}


	}

	public GameObject notConnect;
	/// <summary>
	/// Waits 0.1 seconds, then checks reachability once; it does not keep polling.
	/// </summary>
	public IEnumerator CheckConnection(){
		yield return new WaitForSeconds (0.1f);

		NetworkReachability rechability = Application.internetReachability;
		Debug.Log ("NetworkReachability: --> " + rechability.ToString());
		bool bConnected = false;
		// Only mobile players and the editors can be marked connected; on any other platform
		// bConnected stays false and the notice is shown.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (NetworkReachability.ReachableViaCarrierDataNetwork == rechability ||
				NetworkReachability.ReachableViaLocalAreaNetwork == rechability) {
				     bConnected = true;
			}
		} else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
				bConnected = (NetworkReachability.ReachableViaLocalAreaNetwork == rechability || NetworkReachability.ReachableViaCarrierDataNetwork == rechability);
		}
			
		//网络无法连接
		if (!bConnected && notConnect != null) {
			notConnect.SetActive(true);
		}
	}

	public void AutoLogin(){
		string playerName = PlayerPrefs.GetString (ScriptVariable.key_playername, string.Empty);
		string playerPwd = PlayerPrefs.GetString (ScriptVariable.key_playerpwd, string.Empty);

		// A missing name or password goes straight to the login scene without any server request.
		if (string.IsNullOrEmpty(playerName) || string.IsNullOrEmpty(playerPwd)) {
			//直接进入登录界面
			StartCoroutine(SwitchSceneLogin());
		} else {
			//有保存账号，登录认证服务器
			StartCoroutine (MTexasPokerFrame.WWWHelper.LoginMTAccount (playerName, playerPwd, LoginMT_Callback));
		}
	}
		
	void LoginMT_Callback(string error, string response){
		//如果无法登陆，直接进入登录界面
		if (error != null) {
			StartCoroutine(SwitchSceneLogin());
			return;
		} else {
			try {
				JsonData jsonData = LitJson.JsonMapper.ToObject (response);

				bool success = JsonUtil.getBoolValue (jsonData, "success");
				if (success) {
					string userName = JsonUtil.getStringValue (jsonData, "username");
					string password = JsonUtil.getStringValue (jsonData, "password");
					string authticket = JsonUtil.getStringValue (jsonData, "authticket");
					bool isGuest = JsonUtil.getBoolValue (jsonData, "isguest");

					// Stored as 1 or 0 because PlayerPrefs has no bool type.
					PlayerPrefs.SetInt ("key_isGuest_Server", isGuest ? 1 : 0);
					//登录大厅
					LoginLobby (userName, password);
				} else {
					StartCoroutine (SwitchSceneLogin ());
				}
			} catch (Exception) {
				StartCoroutine (SwitchSceneLogin ());
			}
		}
	}
		
	public void LoginLobby(string name, string pwd){
		LobbyPresenter.Instance.UserLogin (name, pwd);
	}

	public IEnumerator SwitchSceneLogin(){
		async = Application.LoadLevelAsync (ScriptVariable.Scene_Login);
		yield return async;
	}
	public IEnumerator SwitchSceneLobby(){
		async = Application.LoadLevelAsync (ScriptVariable.Scene_Lobby);
		yield return async;
	}

	public IEnumerator LoginWait(){
		yield return new WaitForSeconds(waitTime);
		// A missing key counts as 1, so automatic login is on unless it was saved as off.
		int on = PlayerPrefs.GetInt (ScriptVariable.key_autoLogin, 1);
		if (on == 1) {
			AutoLogin ();
		} else {
			LoginFail();
		}
	}

	void preloadPics(){
		//下载预载入图片
		StartCoroutine(WWWHelper.RequestPreparePic((string error, string response) =>{
			// Each listed picture is downloaded in its own coroutine; on error, nothing is
			// downloaded.
			if (error == null){
				List<string> picList =  WWWHelper.ParseMtPicList(response);
				foreach (string urlstr in picList){
					StartCoroutine(WWWHelper.DownloadAndSaveFile(urlstr, null));
				}
			}
		}));
	}

	public void LoginFail(){
		Debug.Log ("LoginFail");
		StartCoroutine(SwitchSceneLogin());
	}

	public void LoginSuccess(){
		Debug.Log ("LoginSuccess");
		StartCoroutine(SwitchSceneLobby());
		// Cleared after the lobby load starts, so the presenter no longer refers to this scene.
		LobbyPresenter.Instance.LoadingScene = null;

		MTexasPokerUI.PuppetMaster.Instance.ViewPlace = MTexasPokerUI.VIEW_PLACE.Lobby;

		// 可进入大厅了
		MTexasPokerUI.PuppetMaster.Instance.LoginDone = true;
	}

	public void GetVersionFromiOS(string version){
		iAPToiOS.ApplicationVersion = version;
	}
}
