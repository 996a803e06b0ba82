/*
 * Drives a step-by-step tutorial overlay. GuideHelper passes each step's JSON to Handle_Json,
 * which sets the hint text, shows or hides the next button, and places a highlight box either at
 * explicit coordinates or around a registered action button. Action buttons must be registered
 * through AddTargetObj before a step refers to them by keyword. Clicking such a button, or the
 * next button, calls Click_NextButton, which advances GuideHelper; once the guide has ended, it
 * loads the lobby scene and destroys the overlay.
 */
using MTexasPokerFrame;
using UnityEngine;
using System.Collections;
using LitJson;
public class CommonGuide : MonoBehaviour {

	public GameObject ShadowPanel;
	public UISprite ShowBox;
	public UILabel ShowText;
	public GameObject ShowNextButton;
	/// <summary>
	/// Created once and then reused, so the Contains check in Handle_Json finds it and never adds
	/// it to a button twice.
	/// </summary>
	EventDelegate nextButton_delegate = null;

	/// <summary>
	/// gotoLobby clears this when the guide finishes.
	/// </summary>
	public static bool StartGuideHelp = false;

	private CommonGuide(){
	}

	~CommonGuide(){
	}

	/// <summary>
	/// Maps each ActionType to the button GameObject registered for it.
	/// </summary>
	private Hashtable targetObj=new Hashtable();
	// Use this for initialization
	void Start () {
		// restBox anchors to this target to replace any earlier anchor.
		emptyTarget = new GameObject();
	}

	public void Handle_Json(JsonData json){
		// Every step starts with the box reset, so a step without a focusRect keeps the 1x1 reset
		// box.
		restBox ();
		string delayTime = JsonUtil.getStringValue (json, "delayNextTime");
		if (!string.IsNullOrEmpty (delayTime)) {
			// float.Parse throws on a non-numeric value. The delay is only logged here.
			float time = float.Parse(delayTime);
			if(time >0)
			{
				Debug.Log(this.GetType().Name + " delayNextTime = " + time +"ms");		
			}
		}

		string showText = JsonUtil.getStringValue (json, "text");
		if (!string.IsNullOrEmpty (showText)) {
			setShowText(showText);
		}
		if (ShowNextButton != null) {
			bool showButtonNext = JsonUtil.getBoolValue (json, "showNext");
			ShowNextButton.SetActive (showButtonNext);
		}

		if (ShadowPanel != null) {
			bool isShowBG = JsonUtil.getBoolValue (json, "bgVisible");
		}

		string focusRect = JsonUtil.getStringValue (json, "focusRect");
		// focusRect is either four comma-separated integers, x,y,width,height such as
		// "10,20,100,50", or a keyword that getActionType resolves.
		if (!string.IsNullOrEmpty (focusRect)) {
			string[] rect = focusRect.Split(new char[]{','});
			if(rect.Length == 4){
				Rect rectAct = new Rect(int.Parse(rect[0]), int.Parse(rect[1]), int.Parse(rect[2]), int.Parse(rect[3]));
				setBox(rectAct);
			}else{
				ActionType actionType = getActionType();
				// An INVALID or unregistered action reads null from the Hashtable, and the step
				// then leaves the box at its reset position.
				GameObject actionTypeButton = (GameObject)targetObj[actionType];
				if(actionTypeButton != null){
					if(actionType == ActionType.RAISE){
						// The box is anchored to the button's parent. For RAISE it extends 400
						// units above and below instead of 1.
						setTargetGameObject(actionTypeButton.transform.parent.gameObject, 1, 400);
					}else{
						setTargetGameObject(actionTypeButton.transform.parent.gameObject);
					}
					UIEventTrigger eventOnClick = actionTypeButton.GetComponent<UIEventTrigger>();
					EventDelegate nextButtonDelegate = getNextButton_Delegate();
					// Ties the action button to Click_NextButton, so pressing the real button also
					// advances the guide.
					if(!eventOnClick.onClick.Contains(nextButtonDelegate)){
						eventOnClick.onClick.Add(nextButtonDelegate);
					}
				}
			}
		}
	}

	private EventDelegate getNextButton_Delegate(){
		if (nextButton_delegate == null) {
			nextButton_delegate = new EventDelegate();
			nextButton_delegate.target = this;
			nextButton_delegate.methodName = "Click_NextButton";
		}
		return nextButton_delegate;
	}

	public ActionType getActionType(){
		// Reads focusRect from GuideHelper's current step, not from the JSON passed to
		// Handle_Json, and maps the four keywords to CALL, CHECK, RAISE and ALLIN. Anything else
		// gives INVALID.
		JsonData json = GuideHelper.Instance.getCurrentJson ();
		if (json != null) {
			string focusRect = JsonUtil.getStringValue (json, "focusRect");
			if (!string.IsNullOrEmpty (focusRect)) {
				if (focusRect.Equals ("gengzu")) {
					return ActionType.CALL;
				}else if (focusRect.Equals ("guopai")) {
					return ActionType.CHECK;
				}else if (focusRect.Equals ("jiazhu")) {
					return ActionType.RAISE;
				}else if (focusRect.Equals ("allin")) {
					return ActionType.ALLIN;
				}
			}
		}
		return ActionType.INVALID;
	}

	public void AddTargetObj(ActionType type, GameObject obj){
		// Hashtable.Add throws if the same ActionType is registered twice. hide clears the table.
		targetObj.Add (type, obj);
	}

	public void show(){
		this.gameObject.SetActive (true);
		// Registers Handle_Json as the callback for each step.
		GuideHelper.Instance.StartHelp (Handle_Json);
	}

	public void hide(){
		targetObj.Clear ();
		Close ();
	}


	public void Click_NextButton(){
		GuideHelper.Instance.NextStep ();
		// InGuideHelper reading false after NextStep marks the end of the guide.
		if (!GuideHelper.Instance.InGuideHelper) {
			gotoLobby ();
			hide();
		}
	}

	public void gotoLobby(){
		CommonLoading loading = CommonLoading.ShowCommonLoading(transform.root.transform);
		loading.setCloseTime (30.0f); //30秒后强制关闭,是为了防止切换不了场景,让客户无法进入游戏
		StartGuideHelp = false;
		StartCoroutine(SwitchSceneLobby());
	}
	
	public IEnumerator SwitchSceneLobby()
	{
		// The handle is kept in the async field while the lobby scene loads in the background
		// behind the loading overlay.
		async = Application.LoadLevelAsync(LanraVio.ScriptVariable.Scene_Lobby);
		yield return async;
	}

	private GameObject emptyTarget;
	private AsyncOperation async = null;

	public void restBox(){	//恢复初始位置
		setBox (new Rect (-Screen.width / 2, Screen.height / 2, 1, 1));
		// Re-anchors the box to the empty target created in Start, replacing any anchor set by
		// setTargetGameObject.
		ShowBox.SetAnchor (emptyTarget);
	}

	public void setBox(Rect rect){		
		if (ShowBox == null) {
			Debug.LogWarning(this.GetType().Name + " >> setBox Error");
			return;
		}

		ShowBox.transform.localPosition = new Vector3 (rect.x, rect.y, 0);
		ShowBox.width = (int)rect.width;
		ShowBox.height = (int)rect.height;
	}

	public void setTargetGameObject(GameObject obj){
		setTargetGameObject (obj, 1, 1);
	}

	public void setTargetGameObject(GameObject obj, int width, int height){		
		if (obj == null || ShowBox == null) {
			Debug.LogWarning(this.GetType().Name + " >> setTargetGameObject Error");
			return;
		}

		// The anchor offsets are left, bottom, right and top, so the box extends width units past
		// each side of obj and height units past its top and bottom.
		ShowBox.SetAnchor (obj, -width, -height, width, height);
	}

	public void setShowText(string text){
		if (string.IsNullOrEmpty (text) || ShowText == null) {
			Debug.LogWarning(this.GetType().Name + " >> setShowText Error");
			return;
		}
		
		ShowText.text = text;
	}

	public void setCloseTime(float time){
		// Schedules Close to run after time seconds.
		Invoke ("Close", time);
	}

	public void Close(){
		if (transform != null) {
			this.transform.parent = null;
			Destroy (gameObject);
		} else {
			Debug.Log (" parent is null");
		}
		Resources.UnloadUnusedAssets();		
	}
}
