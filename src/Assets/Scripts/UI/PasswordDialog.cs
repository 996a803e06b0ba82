/*
 * Builds a dialog from a Resources prefab under a given parent, fills an optional title and
 * content, and wires up to three buttons whose click handlers end by closing the dialog. Callers
 * get the dialog from ShowPasswordDialog, set buttons with either setButton overload, and read the
 * entered text through getPswd.
 */
using UnityEngine;
using System.Collections.Generic;
using MTexasPokerUI;
public class PasswordDialog : MonoBehaviour {

	public enum PasswordButton
	{
		ButtonLeft,
		ButtonMiddle,
		ButtonRight,
	}

	public UILabel inputText;
	public static PasswordDialog ShowPasswordDialog(Transform parent, string content, string title)
	{
		
		// Returns null when the prefab cannot be loaded or instantiated, so callers must check the
		// result before calling setButton.
		GameObject MTDialogPrefab = Resources.Load("PasswordDialogPrefab") as GameObject;
		if (MTDialogPrefab == null)
		{
			Debug.LogError("PasswordDialogPrefab is null");
			return null;
		}

		Debug.Log("PasswordDialogPrefab is not null");
		GameObject tempObj =NGUITools.AddChild(parent.gameObject, MTDialogPrefab);
		if (tempObj != null)
		{
			PasswordDialog dialog = tempObj.GetComponent<PasswordDialog>();
			if (dialog != null)
			{
				dialog.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
				dialog.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}else{
				Debug.LogError("dialog == null");
			}
			
			// The Title and Content children are changed only for non-empty strings; otherwise
			// they keep their prefab state.
			if (!string.IsNullOrEmpty(title))
			{
				GameObject go = tempObj.transform.FindChild("Title").gameObject;
				go.SetActive(true);
				go.GetComponent<UILabel>().text = title;
			}
			
			if (!string.IsNullOrEmpty(content))
			{
				GameObject go = tempObj.transform.FindChild("Content").gameObject;
				go.SetActive(true);
				go.GetComponent<UILabel>().text = content;
			}
		
			return dialog;
		}

		return null;
	}
	
	public void Close()
	{
		if (transform != null)
		{
			Debug.Log("parent is not null");
			Destroy(gameObject);
		}
		else
		{
			Debug.Log(" parent is null");
		}
		
		Resources.UnloadUnusedAssets();
	}

	// Use this for initialization
	void Start () {
	
	}

	public void setButton(PasswordButton cbutton, MonoBehaviour target, string methodName, string buttonTitle)
	{
		// Any value other than middle or right maps to the left button.
		string key = "ButtonLeft";
		if (cbutton == PasswordButton.ButtonMiddle)
		{
			key = "ButtonMiddle";
		}
		else if (cbutton == PasswordButton.ButtonRight)
		{
			key = "ButtonRight";
		}

		GameObject go = transform.FindChild(key).gameObject;

		if (go == null) {
			Debug.LogError (key + " obj is null");
		}
		go.SetActive (true);
		UIButton button = go.GetComponent<UIButton> ();
		if (button != null) {

			// This overload replaces the button's whole onClick list; the named target method, if
			// any, runs before Close.
			List<EventDelegate> eventdata = new List<EventDelegate>();


			if (!string.IsNullOrEmpty(methodName))
			{
				EventDelegate ed = new EventDelegate(target, methodName);
				eventdata.Add(ed);
			}
			EventDelegate ed2 = new EventDelegate(this, "Close");
			eventdata.Add(ed2);
			
			button.onClick = eventdata;
		}

		go.transform.FindChild ("Label").GetComponent<UILabel> ().text = buttonTitle;
	}

	public void setButton(PasswordButton cbutton, string title, EventDelegate.Callback callback){
		string key = "ButtonLeft";
		if (cbutton == PasswordButton.ButtonMiddle)
		{
			key = "ButtonMiddle";
		}
		else if (cbutton == PasswordButton.ButtonRight)
		{
			key = "ButtonRight";
		}
		
		GameObject go = transform.FindChild(key).gameObject;
		
		go.SetActive (true);
		UIButton button = go.GetComponent<UIButton> ();
		if (button != null) {
			
			// This overload appends to the existing onClick list, so calling it twice for one
			// button adds a second callback and a second Close.
			if(callback != null){
				EventDelegate.Add(button.onClick, callback);
			}
			EventDelegate.Add(button.onClick, new EventDelegate.Callback(Close));
		}
		
		go.transform.FindChild ("Label").GetComponent<UILabel> ().text = title;
	}

	/// <summary>
	/// Leading and trailing whitespace is trimmed from the entered text.
	/// </summary>
	public string getPswd(){
		return inputText.text.Trim ();
	}
}
