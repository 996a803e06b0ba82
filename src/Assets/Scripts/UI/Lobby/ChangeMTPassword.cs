/*
 * Password change form. OnChangeClick checks the three inputs, shows a loading indicator and
 * starts a WWWHelper request coroutine. changeCallback hides the indicator and reports the
 * server's JSON result in a CommonDialog, and on success the dialog's button also closes the form.
 */
using UnityEngine;
using MTexasPokerFrame;
using LitJson;

public class ChangeMTPassword : MonoBehaviour {

	public GameObject inputOldPwd;
	public GameObject inputNewPwd;
	public GameObject inputNewPwdConfirm;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnCloseClick(){
		this.gameObject.SetActive (false);
		NGUITools.Destroy (this.gameObject);
	}

	public void OnChangeClick(){
		if (inputOldPwd == null || inputNewPwd == null || inputNewPwdConfirm == null) {
			Debug.LogWarning(this.GetType().Name + ">>>OnChangeClick object = null");
			return;
		}
		UIInput uiOldPwd = inputOldPwd.GetComponent<UIInput>();
		UIInput uiNewPwd = inputNewPwd.GetComponent<UIInput>();
		UIInput uiNewPwdConfirm = inputNewPwdConfirm.GetComponent<UIInput>();
		string oldPwdStr = uiOldPwd.value;
		string newPwdStr = uiNewPwd.value;
		// The confirmation field is not checked for emptiness on its own; it only has to equal the
		// new password below.
		if (string.IsNullOrEmpty (oldPwdStr) || string.IsNullOrEmpty(newPwdStr)) {
			Debug.LogWarning(this.GetType().Name + ">>>OnChangeClick password is null");
			CommonDialog.showMsg(this.transform, "请输入密码!");
			return;
		}
		if (! uiNewPwd.value.Equals(uiNewPwdConfirm.value)) {
			Debug.LogWarning(this.GetType().Name + ">>>OnChangeClick different new password");
			CommonDialog.showMsg(this.transform, "新密码输入不一致!");
			return;
		}
		// changeCallback stops this loading indicator as its first step, on both success and
		// failure.
		CommonLoading.startLoading(this.transform);
		StartCoroutine(WWWHelper.ChangeMTPassword(oldPwdStr, newPwdStr, changeCallback));
	}

	private void changeCallback(string error, string response){
		CommonLoading.stopLoading ();
		// A non-null error means the request failed, and its text is shown unchanged.
		if (error != null) {
			Debug.Log("changeCallback error "+error);
			CommonDialog.showMsg(this.transform, error);
		}else{
			Debug.Log("changeCallback response "+response);
			try{
				JsonData json = JsonMapper.ToObject(response);
				bool success = JsonUtil.getBoolValue(json, "success");
				if(success){
					CommonDialog dialog = CommonDialog.ShowCommonDialog(this.transform, "密码修改成功！", string.Empty);
					if(dialog != null){
						// The button runs OnCloseClick before the dialog's own Close, so both the
						// dialog and this form go away.
						dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, "关闭", OnCloseClick);
					}
				}else{
					string msg = JsonUtil.getStringValue(json, "msg");
					// Falls back to a generic failure message when the server sends none.
					if(string.IsNullOrEmpty(msg)){
						msg = "密码修改失败！";
					}
					CommonDialog.showMsg(this.transform, msg);
				}
			}catch(System.Exception e){
				Debug.LogWarning("changeCallback "+e.Message);
				CommonDialog.showMsg(this.transform, "密码修改失败！");
			}
		}
	}
}
