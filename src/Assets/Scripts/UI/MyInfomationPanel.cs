/*
 * Shows the signed-in player's nickname, user ID, stored account, password and portrait, and lets
 * a guest bind an account or a registered player open the password-change panel. Guest status is
 * read from PlayerPrefs in Start and again in updateMyInformationBase, and setGuest switches which
 * controls are live. Nickname edits go to the server through WWWHelper.UpdateNick. Binding goes
 * through WWWHelper.BindMTAccount, and its reply in bindAccountCallback rewrites the guest flags
 * and the stored credentials. Update pumps EventDispatcher every frame, so queued events are
 * dispatched while this panel is alive.
 */
using UnityEngine;
using MTexasPokerFrame;
using LitJson;
using LanraVio;

using MTexasPokerUI;
public class MyInfomationPanel : MonoBehaviour {

	public GameObject baseRoot = null;

	public UILabel NickNameLabel= null;

	public UILabel IDLabel = null;

	public UILabel pwdLabel = null;
	public UILabel accountLabel = null;
	public GameObject accountInput;
	public GameObject bindBtn;
	public GameObject changePwdBtn;
	public GameObject guestDesc;
	public GameObject PortraitTexture = null;
	

	/// <summary>
	/// Holds the trimmed values from OnBindClick so that bindAccountCallback can save them once the
	/// server reports success; they only matter between those two calls.
	/// </summary>
	string username;
	string password;
	// Use this for initialization
	void Start () {
	

		// A missing key counts as not a guest, since the default is 0 and only 1 means guest.
		bool isGuest = (PlayerPrefs.GetInt (ScriptVariable.key_isGuest_Server, 0) == 1);


		setGuest (isGuest);

	}
	
	// Update is called once per frame
	void Update () {
		EventDispatcher.Instance().OnTick();
	}

	void OnDestroy(){
		
	}

	/// <summary>
	/// Guests get an editable account field, the guest note and the bind button; registered players
	/// get only the change-password button.
	/// </summary>
	void setGuest(bool isGuest){
		BoxCollider bc = accountInput.GetComponent<BoxCollider> ();
		bc.enabled=isGuest;
		guestDesc.SetActive (isGuest);
		bindBtn.SetActive (isGuest);
		changePwdBtn.SetActive (!isGuest);
	}

    public void updateMyInformationBase()
    {
		Player player = GameContext.Instance.Player;
		if (player == null)
			return;

		string nickName = Util.disposeUserNick(player.getNick());
		NickNameLabel.text = nickName;

		IDLabel.text = player.getUserId().ToString ();

		// Both labels fall back to empty text when nothing has been stored yet.
		string account = PlayerPrefs.GetString (ScriptVariable.key_playername, string.Empty);
		string pwd = PlayerPrefs.GetString (ScriptVariable.key_playerpwd, string.Empty);
		accountLabel.text = account;
		pwdLabel.text = pwd;
		
		bool isGuest = (PlayerPrefs.GetInt (ScriptVariable.key_isGuest_Server, 0) == 1);
		// For registered players the stored password is replaced on screen by a fixed mask and the
		// inputs are disabled, so the values are shown but not editable; guests keep editable
		// fields for binding.
		if (!isGuest) {
			UIInput input = pwdLabel.transform.parent.GetComponent<UIInput>();
			if(input != null){
				pwdLabel.text="**********";
				input.inputType=UIInput.InputType.Password;
				input.enabled=false;
			}
			BoxCollider bc = pwdLabel.transform.parent.GetComponent<BoxCollider>();
			if(bc != null){
				bc.enabled=false;
			}

			UIInput input1 = accountInput.transform.parent.GetComponent<UIInput>();
			if(input1 != null){
				input1.enabled=false;
			}
		}

		// The portrait request waits until all portraits are loaded, and the texture object is
		// activated only in the last callback, which skips activation if PortraitTexture no longer
		// exists by then.
		PortraitPresenter.Instance.EnsureAllPortraitLoaded (() => {
			PortraitPresenter.Instance.RequstUserPortrait (MTexasPokerFrame.GameContext.Instance.Player.getID (), false, 
					(int avatarID) => {
					PortraitPresenter.Instance.UpdatePortrait (
						avatarID,
						AVATAR_PORTRAIT.TABLE_FACE,
						PortraitTexture.GetComponent<UI2DSprite>(),
						()=>{
							if(PortraitTexture)
								PortraitTexture.SetActive(true);
						}
						);
				});
		});
    }

	public void OnChangeNickName()
	{
		Player player = GameContext.Instance.Player;
		if (player == null)
			return;
		
		string nickName = Util.disposeUserNick(player.getNick());
		string strNewNickName = NickNameLabel.GetComponent<UIInput>().value;
		if(nickName.Equals(strNewNickName))
			return;
	}
	
	public void OnEditNickButton(){

		string nick = NickNameLabel.text;

		// Length is checked before any request is sent: a 3-character or 13-character nick shows
		// the limit message and nothing is sent.
		if (nick.Length < 4 || nick.Length > 12) {
			CommonDialog.showMsg (transform, "字符数量限制在4-12位");
			return;
		}

		StartCoroutine( WWWHelper.UpdateNick(
						nick, 
			            (string error, string response)=>{
				bool success = false;
				if (error == null) {
					// success stays false on a transport error or an unsuccessful result, and only
					// success refreshes the lobby's user information; either way exactly one
					// message is shown.
					success = HttpHelper.ParseResultSuccess (response);
					if (success) {
						baseRoot.transform.Find ("Camera").GetComponent<Scene_Lobby> ().RefreshUserInformation ();
					} 

				}

				string msg = "更新昵称成功!";
				if(!success)
					msg = "更新昵称失败!";

				CommonDialog.showMsg(baseRoot.transform, msg);
				
			}));
	}	

	public void OnBindClick(){
				
				username = accountLabel.text.Trim ();
				
		// Each check returns null for an acceptable value and a message otherwise; the first
		// failure is shown and stops the bind.
		string retMsg = Util.checkMTUsername (username);
		if (retMsg != null) {
			CommonDialog.showMsg (baseRoot.transform, retMsg);
			return;
		}
						
				password = pwdLabel.text.Trim ();
						
		retMsg = Util.checkMTPassword(password);
		if(retMsg != null){
			CommonDialog.showMsg(baseRoot.transform, retMsg);
			return;
		}
				
		// The loading indicator started here is stopped at the top of bindAccountCallback on every
		// path.
		CommonLoading.startLoading (transform);
		StartCoroutine( WWWHelper.BindMTAccount(
					username, 
		                          password, 
		                          bindAccountCallback));
	}

	void bindAccountCallback(string error, string response){
		CommonLoading.stopLoading ();
		if (error != null) {
			Debug.Log("bind account error "+error);
			CommonDialog.showMsg(baseRoot.transform, error);
		} else {
			try {
				// Any exception while parsing the reply falls to the catch and shows the generic
				// failure message.
				JsonData jd = JsonMapper.ToObject(response);
				bool success = JsonUtil.getBoolValue (jd, "success");
				if(success){
					setGuest(false);
					// Both guest keys are cleared so later reads treat the player as registered,
					// and the credentials saved here are what updateMyInformationBase displays
					// next time.
					PlayerPrefs.SetInt (ScriptVariable.key_isGuest, 0);
					PlayerPrefs.SetInt (ScriptVariable.key_isGuest_Server, 0);
					PlayerPrefs.SetString (ScriptVariable.key_playername, username);
					PlayerPrefs.SetString (ScriptVariable.key_playerpwd, password);
					CommonDialog.showMsg (baseRoot.transform, "账号绑定成功！");
				} else {
					// A server-supplied message is preferred; an empty or missing one falls back
					// to the generic failure text.
					string msg = JsonUtil.getStringValue(jd, "msg");
					if(string.IsNullOrEmpty(msg)){
						msg = "账号绑定失败！";
					}
					CommonDialog.showMsg (baseRoot.transform, msg);
				}
			} catch (System.Exception) {
				CommonDialog.showMsg (baseRoot.transform, "账号绑定失败！");
			}
		}
	}

	public void OnChangePwdClick(){
		// The prefab is instantiated as a new child of baseRoot on every call, then placed at the
		// world origin with unit scale.
		GameObject changePwdPanel = Resources.Load ("prefabs/xiu_gai_mima") as GameObject;
		if (changePwdPanel == null) {
			Debug.LogError ("xiu_gai_mima is null");
			return;
		}
		

		GameObject tempObjBase = NGUITools.AddChild (baseRoot, changePwdPanel);
		if (tempObjBase != null) {
			tempObjBase.name = changePwdPanel.name;
			ChangeMTPassword pswd = tempObjBase.GetComponent<ChangeMTPassword>();
			if(pswd != null){
				pswd.transform.position = new Vector3 (0f, 0f, 0f);
				pswd.transform.localScale = new Vector3 (1, 1, 1);
			}
		}
	}
}
