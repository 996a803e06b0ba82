/*
 * Builds a panel from a prefab resource where the user fills in four text inputs for an award and
 * submits them to the server. A caller creates it with CreateAwardMoneyPanel, then calls setAward
 * and setContextIdAndRank before the submit button is used, because onSubmitButton reads the award
 * id and both ids from those fields. Submitting reads the text of a child named Label under each
 * input object, posts the values through CommitAward as a coroutine on this component, and shows a
 * dialog with the outcome. The back button destroys the panel.
 */
using System.Collections.Specialized;
using UnityEngine;

public class AwardMoney : MonoBehaviour {
	public GameObject ReceiveManLabel;
	public GameObject PhoneLabel;
	public GameObject BankInfoLabel;
	public GameObject BankCardLabel;

	private Award item;
	private long context_id;
	private int rank_id;

	private GameObject baseRoot;

	/// <summary>
	/// Returns the AwardMoney component of the new child of parent, or null when the resource fails
	/// to load, AddChild yields nothing or the instance has no such component.
	/// </summary>
	public static AwardMoney CreateAwardMoneyPanel(Transform parent) {
		GameObject res = Resources.Load ("shou_huo_di_zhi_2") as GameObject;
		if (res == null) {
			Debug.LogError ("MailAwardInfoPanelScript is null");
			return null;
		}

		Debug.Log ("MailAwardInfoPanelScript is not null");

		GameObject retGameObject = NGUITools.AddChild(parent.gameObject, res);
		if (retGameObject != null) {
			AwardMoney mailAwardInfo = retGameObject.GetComponent<AwardMoney> ();
			if (mailAwardInfo != null) {
				retGameObject.transform.localScale = Vector3.one;
				retGameObject.name = retGameObject.name;
				retGameObject.transform.localPosition = Vector3.zero;

				// Sizing runs only after scale and position are reset, so it works on a child at
				// unit scale and the origin.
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
	
	void Start () {
	}

	public void onSubmitButton() {
		NameValueCollection values = new NameValueCollection();
		// item must have been set through setAward; with no award set, item.id throws before any
		// request is made.
		values.Add("awardId", item.id.ToString());
		values.Add("userFullname", ReceiveManLabel.transform.FindChild("Label").GetComponent<UILabel>().text);
		values.Add("mobileNumber", PhoneLabel.transform.FindChild("Label").GetComponent<UILabel>().text);
		values.Add("rankInfo", BankInfoLabel.transform.FindChild("Label").GetComponent<UILabel>().text);
		values.Add("rankCard", BankCardLabel.transform.FindChild("Label").GetComponent<UILabel>().text);
		// The callback runs when the coroutine finishes, so the dialog appears after the server
		// replies, not when the button is pressed.
		StartCoroutine (MTexasPokerFrame.WWWHelper.CommitAward (context_id, rank_id, values, (error, response) => {
			// The message starts as the failure text and switches to the success text only when
			// there is no transport error and ParseResultSuccess accepts the response.
			string result_text = "兑换奖品失败";
			if (error == null) {
				bool result = MTexasPokerFrame.HttpHelper.ParseResultSuccess (response);
				if (result) {
					result_text = "兑换奖品成功";
				}
			} 

			// The dialog is parented to this panel's transform and gets one middle button with the
			// closing text.
			CommonDialog commonDialog = CommonDialog.ShowCommonDialog(this.transform, result_text, string.Empty);
			if (commonDialog != null) {
				commonDialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
			}
		}));
	}

	public void onBackbutton() {
		// destory this panel and back lottery list panel
		MonoBehaviour.Destroy(this.gameObject);
	}
}
