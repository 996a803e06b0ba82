/*
 * A two-state toggle that shows the on or off graphic matching bOn and slides the button knob to a
 * fixed local x position.
 */
using UnityEngine;
using MTexasPokerUI;

public class OnOffButton : MonoBehaviour {

	GameObject offSwitch;
	GameObject onSwitch;
	GameObject buttonObj;

	public bool bOn = true;
	// Use this for initialization
	void Awake () {
		offSwitch = transform.FindChild ("off").gameObject;
		onSwitch = transform.FindChild ("on").gameObject;
		buttonObj = transform.FindChild("button").gameObject;
	}
	void Start () {
		updateOnOffButton ();
	}
	
	public void updateOnOffButton(){
		offSwitch.SetActive (!bOn);
		onSwitch.SetActive (bOn);
		Vector3 temp = buttonObj.transform.localPosition;
		// On puts the knob at x -43.2 and off at 24.6; y is kept and z is set to 0.
		if (bOn) {
			buttonObj.transform.localPosition = new Vector3 (-43.2f, temp.y, 0);
		} else {
			buttonObj.transform.localPosition = new Vector3 (24.6f, temp.y, 0);
		}
	}

	public void OnClickButton(){
		bOn = !bOn;
		updateOnOffButton ();
	}
}
