/*
 * Builds a panel from a prefab resource where the user enters a name and a phone number for an
 * award, picks one of three buttons and submits the details to the server. A ButtonGroup on the
 * same object, fetched in Awake, highlights the picked button, while btnState records which
 * handler ran. Callers create the panel with CreateAwardRechargePanel and must call setAward and
 * setContextIdAndRank first, since submitting reads the award and both ids from fields. The reply
 * is shown in a dialog, and the back button destroys the panel.
 */
using System.Collections.Specialized;
using UnityEngine;

public class AwardRecharge : MonoBehaviour {
	public GameObject ReceiveManLabel;
	public GameObject PhoneLabel;
	
	private Award item;
	private ButtonGroup btnsGroup;
	private long context_id;
	private int rank_id;

	/// <summary>
	/// Holds Button_ChinaMobile, the enum's zero value, until one of the three handlers runs.
	/// </summary>
	private ButtonEnum btnState;
	private enum ButtonEnum {
		Button_ChinaMobile = 0, Button_ChinaUnion = 1,  Button_ChinaTelecom = 2,
	}

	private GameObject baseRoot;

	/// <summary>
	/// Returns the AwardRecharge component of the new child, or null when the resource fails to
	/// load, AddChild yields nothing or the component is absent.
	/// </summary>
	public static AwardRecharge CreateAwardRechargePanel(Transform parent) {
		GameObject res = Resources.Load ("shou_huo_di_zhi") as GameObject;
		if (res == null) {
			Debug.LogError ("MailAwardInfoPanelScript is null");
			return null;
		}

		Debug.Log ("MailAwardInfoPanelScript is not null");

		GameObject retGameObject = NGUITools.AddChild(parent.gameObject, res);
		if (retGameObject != null) {
			AwardRecharge mailAwardInfo = retGameObject.GetComponent<AwardRecharge> ();
			if (mailAwardInfo != null) {
				retGameObject.transform.localScale = Vector3.one;
				retGameObject.name = retGameObject.name;
				retGameObject.transform.localPosition = Vector3.zero;
				
				UIUtils.resetModalSize(retGameObject);
			}
			else {
				Debug.LogError ("dialog == null");
			}
			
			return mailAwardInfo;
		}


		return null;
	}

	public void setAward(Award awardItem) {
		this.item = awardItem;
	}

	public void setContextIdAndRank(long contextid, int rankid) {
		this.context_id = contextid;
		this.rank_id = rankid;
	}

	public void setBaseRoot(GameObject baseroot) {
		this.baseRoot = baseroot;
	}

	void Awake() {
		// Fetched in Awake, so btnsGroup is ready before any button handler can be called.
		btnsGroup = transform.GetComponent<ButtonGroup> ();
	}

	void Start () {
	}
	
	/// <summary>
	/// The number passed to ToHightLightAt is an index into the group's buttonGroup array; that
	/// entry is highlighted and all others are set back to normal.
	/// </summary>
	public void onChinaMobile() {
		btnsGroup.ToHightLightAt(0);
		btnState = ButtonEnum.Button_ChinaMobile;
	}

	public void onChinaTelecom() {
		btnsGroup.ToHightLightAt(1);
		btnState = ButtonEnum.Button_ChinaTelecom;
	}
	
	public void onChinaUnion() {
		btnsGroup.ToHightLightAt(2);
		btnState = ButtonEnum.Button_ChinaUnion;
	}
	
	public void onSubmitButton() {
		// Without an award, submitting does nothing: no request is sent and no dialog is shown.
		if (item != null) {
			switch (btnState) {
					case ButtonEnum.Button_ChinaMobile:
						break;
					case ButtonEnum.Button_ChinaTelecom:
						break;
					case ButtonEnum.Button_ChinaUnion:
						break;
					default:
						break;
			}

			// The payload carries three keys: the award id and the text of the Label child under
			// each of the two inputs.
			NameValueCollection values = new NameValueCollection();
			values.Add("awardId", item.id.ToString());
			values.Add("userFullname", ReceiveManLabel.transform.FindChild("Label").GetComponent<UILabel>().text);
			values.Add("mobileNumber", PhoneLabel.transform.FindChild("Label").GetComponent<UILabel>().text);
			StartCoroutine(MTexasPokerFrame.WWWHelper.CommitAward(context_id, rank_id, values, (error, response) => {
				// The dialog text defaults to failure and switches to success only when there is
				// no error and ParseResultSuccess accepts the response.
				string result_text = "兑换话费失败";
				if (error == null) {
					bool result = MTexasPokerFrame.HttpHelper.ParseResultSuccess (response);
					if (result) {
						result_text = "兑换话费成功";
					}
				} 

				CommonDialog commonDialog = CommonDialog.ShowCommonDialog(this.transform, result_text, string.Empty);
				if (commonDialog != null) {
					commonDialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
				}
			}));
		}
	}

	public void onBackbutton() {
		// destory this panel and back lottery list panel
		MonoBehaviour.Destroy(this.gameObject);
	}
}
