/*
 * Edits the player's profile. On start it copies gender, name, phone, email and address from the
 * GameContext player into NGUI toggles and inputs. On submit it reads them back, checks the email
 * and sends them through HttpHelper.UpdateUserInfo. Each frame it also calls EventDispatcher's
 * OnTick, so dispatched events are processed while this panel is active.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class DetailInformationPanel : MonoBehaviour {
	public GameObject    ManToggle;
	public GameObject    WomanToggle;
	public GameObject    NameInupt;
	public GameObject    PhoneInupt;
	public GameObject    EmailInupt;
	public GameObject    AddressInupt;
	private bool GenderMan = true;
	// Use this for initialization
	void Start () {
		updateDetailInformation ();
	}

	// Update is called once per frame
	void Update () {
		EventDispatcher.Instance().OnTick();
	}


	public void OnSubmitButton()
	{
		// Gender is read from the man toggle alone and sent as 1 for man, 0 otherwise.
		// updateGender keeps the woman toggle set to its opposite.
		bool bMan = ManToggle.transform.GetComponent<UIToggle>().value;
		string sName = NameInupt.GetComponent<UIInput>().value;
		string sPhone = PhoneInupt.GetComponent<UIInput>().value;
		string sEmail = EmailInupt.GetComponent<UIInput>().value;
		string sAddress = AddressInupt.GetComponent<UIInput>().value;


		string sValideEmail = @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$"; 
		Regex reg = new Regex(sValideEmail); 
		bool  bValidEmail = reg.IsMatch(sEmail);

			
		if( !bValidEmail )
		{
			// Shows an invalid-email notice with a single close button and sends nothing.
			CommonDialog dlg = CommonDialog.ShowCommonDialog(transform,"邮箱地址不合法，请认真查看！","提示");
			if(dlg != null)
			{
				dlg.setButton( CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭" );
			}

			return;
		}





		MTexasPokerFrame.HttpHelper.UpdateUserInfo (sName, sAddress, bMan? 1 : 0, sPhone, sEmail);
	}

	public void updateGender(bool bMan)
	{
		ManToggle.transform.GetComponent<UIToggle>().value = bMan;
		WomanToggle.transform.GetComponent<UIToggle>().value = !bMan;
	}

	public void OnValideChange()
	{
	}

	public void updateDetailInformation()
	{
		MTexasPokerFrame.Player player = MTexasPokerFrame.GameContext.Instance.Player;
		if (player != null) {
				updateGender (player.getGender());
				
				string sName = player.getFullName ();
				if(sName != null){

					int email = sName.LastIndexOf("@");
					if(email >= 0 && email + 1 < sName.Length)
					{
						sName = sName.Remove(email);
					}

					if(!string.IsNullOrEmpty (sName)) {
						NameInupt.transform.FindChild ("Label").GetComponent<UILabel> ().text =
								sName.ToString ();
						NameInupt.GetComponent<UIInput> ().value = sName.ToString ();
					}
				}
				
				if (!string.IsNullOrEmpty (player.getMobileNumber())) {
						PhoneInupt.transform.FindChild ("Label").GetComponent<UILabel> ().text =
								player.getMobileNumber() ;
				}
			
				if (!string.IsNullOrEmpty (player.getMobileNumber())) {
					PhoneInupt.GetComponent<UIInput> (). value = player.getMobileNumber();
				}

				string sEmail = player.getEmail ();
				if (!string.IsNullOrEmpty (sEmail)) {
						EmailInupt.transform.FindChild ("Label").GetComponent<UILabel> ().text =
								sEmail;
						EmailInupt.GetComponent<UIInput> ().value = sEmail;
				}
				
				if (!string.IsNullOrEmpty (player.getAddress())) {
						AddressInupt.transform.FindChild ("Label").GetComponent<UILabel> ().text =
								player.getAddress();
						AddressInupt.GetComponent<UIInput> ().value = player.getAddress();
				}
		}


	}
}
