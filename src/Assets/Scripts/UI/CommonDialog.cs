/*
 * Builds a modal message dialog from a prefab in Resources, fills its title and content labels,
 * and hides all three buttons so that only buttons a caller later sets up through setButton
 * appear. A configured button's click runs the caller's handler and then Close. Close destroys the
 * dialog, releases the modal backing and unloads unused assets. showMsg chains these calls into a
 * single message box with one closing button.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonDialog : MonoBehaviour {

	/// <summary>
	/// setButton uses this to pick one of the three button children by name; the enum names match
	/// the child object names.
	/// </summary>
	public enum CommonButton{
		ButtonLeft,
		ButtonMiddle,
		ButtonRight
	};
	void Start () {
	
	}

	/// <summary>
	/// Returns null when the prefab cannot be loaded or the child cannot be created. The prefab is
	/// loaded from Resources on every call.
	/// </summary>
	public static CommonDialog ShowCommonDialog(Transform parent, string content, string title = null){
		GameObject dialogPrefab = Resources.Load("CommonDialogPrefab") as GameObject;
		if (dialogPrefab == null) {
			Debug.LogError("CommonDialogPrefab is null");
			return null;
		}
		GameObject newDialog = NGUITools.AddChild(parent.gameObject, dialogPrefab);
		if(newDialog != null){
			newDialog.name = dialogPrefab.name;
			CommonDialog dialog = newDialog.GetComponent<CommonDialog>();
			if(dialog != null){
				dialog.transform.position = new Vector3(0,0,0);
				dialog.transform.localScale = new Vector3(1.0F, 1.0F, 1.0F);
				// The modal backing is added under the same parent, and only when the prefab
				// carries a CommonDialog component.
				UIUtils.CreateModalBack(parent.gameObject);
			}else{
				Debug.LogError("dialog == null");
			}
			GameObject titleObj = newDialog.transform.FindChild("Title").gameObject;
			// A null or empty title hides the Title label; this is how showMsg, which passes an
			// empty string, gets a box with no title.
			if (!string.IsNullOrEmpty(title)){
				titleObj.SetActive(true);
				UILabel titleTxt = titleObj.GetComponent<UILabel>();
				titleTxt.text = title;
			}else{
				titleObj.SetActive(false);
			}

			GameObject contentObj = newDialog.transform.FindChild("Content").gameObject;
			if(!string.IsNullOrEmpty(content)){
				contentObj.SetActive(true);
				UILabel contentTxt = contentObj.GetComponent<UILabel>();
				contentTxt.text = content;
			}else{
				contentObj.SetActive(false);
			}

			List<string> buttonNames = new List<string>();
			buttonNames.Add("ButtonLeft");
			buttonNames.Add("ButtonMiddle");
			buttonNames.Add("ButtonRight");
			// All buttons start hidden, and setButton reactivates the one it configures, so the
			// dialog shows only buttons that were set up.
			foreach(string name in buttonNames){
				GameObject go = newDialog.transform.FindChild(name).gameObject;
				go.SetActive(false);
			}
			return dialog;
		}
		return null;
	}

	/// <summary>
	/// Both setButton overloads attach this as the last click handler, so it runs after the
	/// caller's own handler.
	/// </summary>
	public void Close(){
		if (transform != null) {
			Debug.Log ("parent is not null");
			Destroy (gameObject);
			UIUtils.ReleaseModalBack(gameObject);
		} else {
			Debug.Log (" parent is null");
		}
		Resources.UnloadUnusedAssets();		
	}

	public void setButton(CommonButton cbutton, MonoBehaviour target, string methodName, string buttonTitle){
		string buttonName = "ButtonLeft";
		if (cbutton == CommonButton.ButtonMiddle) {
			buttonName="ButtonMiddle";
		}else if(cbutton == CommonButton.ButtonRight){
			buttonName="ButtonRight";
		}
		GameObject button = transform.FindChild(buttonName).gameObject;
		button.SetActive(true);
		UIButton uibtn = button.GetComponent<UIButton>();
		if(uibtn != null){
			// This list replaces onClick entirely, so any handlers added earlier are dropped. The
			// target method, when one is named, runs before Close.
			List<EventDelegate> uiClicks = new List<EventDelegate>();
			if(!string.IsNullOrEmpty(methodName)){
				EventDelegate nextButton_delegate = new EventDelegate(target, methodName);
				uiClicks.Add(nextButton_delegate);
			}
			EventDelegate close_delegate = new EventDelegate(this, "Close");
			uiClicks.Add(close_delegate);
			uibtn.onClick = uiClicks;
		}
		UILabel label = button.transform.FindChild("Label").GetComponent<UILabel>();
		label.text = buttonTitle;
	}

	public void setButton(CommonButton cbutton, string title, EventDelegate.Callback callback){
		string buttonName = "ButtonLeft";
		if (cbutton == CommonButton.ButtonMiddle) {
			buttonName="ButtonMiddle";
		}else if(cbutton == CommonButton.ButtonRight){
			buttonName="ButtonRight";
		}
		GameObject button = transform.FindChild(buttonName).gameObject;
		button.SetActive(true);
		UIButton uibtn = button.GetComponent<UIButton>();
		if(uibtn != null){
			if(callback != null){
				// Unlike the other overload, this appends to the existing onClick list, with the
				// callback placed ahead of Close.
				EventDelegate.Add(uibtn.onClick, callback);
			}
			EventDelegate.Add(uibtn.onClick, Close);
		}
		UILabel label = button.transform.FindChild("Label").GetComponent<UILabel>();
		label.text = title;
	}

	public static void  showMsg(Transform transform, string msg){
		CommonDialog dialog = ShowCommonDialog (transform, msg, string.Empty);
		if (dialog != null) {
			// The middle button gets the close label and no callback, so clicking it only closes
			// the box.
			dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, "关闭", null);
		}
	}
}
