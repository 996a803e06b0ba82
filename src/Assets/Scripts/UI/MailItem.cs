/*
 * Shows one mail as a grid row and handles its delete and open actions. updateMailItem fills the
 * labels, shows the unread tag while Status is 0, and disables the delete button for some recent
 * mails. Deleting removes the mail from the presenter's list, destroys the row and asks the
 * MailBoxPanel under baseRoot to refresh. Opening marks the mail read and creates a MailShowPanel
 * under baseRoot.
 */
using System;
using UnityEngine;
using MTexasPokerFrame;

public class MailItem : MonoBehaviour 
{
	private GameObject baseRoot;

	public MTexasPokerFrame.Mail mail{ get; set;}

	public GameObject Portrait;

	public GameObject DateLabel;

	public GameObject ContentLabel;

	void Start()
	{
	}
	
	void Update()
	{
	}
	public void setBaseRoot(GameObject baseroot)
	{
		baseRoot = baseroot;
	}
	
	public void updateMailItem()
	{
		// Mails with SenderId or TypeId 0 cannot be deleted until three days after their Date: one
		// 2.5 days old gets a disabled, grayed Delete button. DateTime.Parse throws if Date cannot
		// be parsed.
		if (mail.SenderId == 0 || mail.TypeId == 0) 
		{
			DateTime currDate = System.DateTime.Now;
			DateTime mailDate = System.DateTime.Parse(mail.Date);
			double howMuch = (currDate.Subtract(mailDate)).TotalDays;
			if (howMuch< 3.0) 
			{
				transform.FindChild("Delete").gameObject.GetComponent<BoxCollider>().enabled = false;
				transform.FindChild("Delete/Back").gameObject.GetComponent<UISprite>().color = Color.gray;
			}
		}

		DateLabel.transform.GetComponent<UILabel>().text = mail.Date.ToString();
		ContentLabel.transform.GetComponent<UILabel>().text = mail.Title;

		setUnReadMailTag (mail.Status == 0);
	}
	
	void GetUserPortraitURLCallBack(string e, string response)
	{
		if (e == null) 
		{			
			bool bRtn = WWWHelper.ParseGetMTSomeUserCartoon (response);
			if (bRtn) 
			{
				// The dictionary indexer throws if no URL is stored for this SenderId.
				string imgUrl = MTexasPokerUI.MailPresenter.Instance.UserPortraitDict[mail.SenderId];
				StartCoroutine(WWWHelper.DownloadAndSaveFile(imgUrl, PortraitUpdate));
			}
		}
	}
	
	void setUnReadMailTag(bool bRead)
	{
		transform.FindChild ("ReadTag").gameObject.SetActive (bRead);
	}
	
	void PortraitUpdate(string e, string texturePath)
	{
	}
	
	void DeleteMailItem()
	{
		GameObject gameObj = baseRoot.transform.FindChild ("Camera").gameObject;
		Scene_Lobby sceneLobby = gameObj.GetComponent<Scene_Lobby> ();
		sceneLobby.UpdatePlayerNewMail ();

		Debug.Log ("Delete Mail Item by selft");
		// Detached before Destroy, which only takes effect at the end of the frame, so
		// UpdateMailBox below no longer finds this row among the grid's children.
		transform.parent = null;
		Destroy (this.gameObject);		
		
		GameObject dialog = baseRoot.transform.FindChild("MailBoxPanel").gameObject;			
		MailBoxPanel mailBoxPanel = dialog.GetComponent<MailBoxPanel>();
		mailBoxPanel.UpdateMailBox();
	}

	public void OnDeleteMailItem()
	{
		Debug.Log("OnDeleteMailItem");
		if (mail == null) 
		{
			Debug.Log("mail is empty");
			return;
		}
		StartCoroutine(WWWHelper.DeleteMail(mail.Mid, delegate (string error,string response)
		{
			if (error == null)
			{
				bool bResult = HttpHelper.ParseResult(response);
				if (bResult)
				{
					Debug.Log("OnDeleteMailItem OK");
					// Removed from the list before DeleteMailItem so the grid refresh no longer
					// counts this mail.
					MTexasPokerUI.MailPresenter.Instance.MailList.Remove (mail);
					DeleteMailItem();
					// 更新全局红点
					Scene_Lobby.RefreshNewMail();
				}				
			}
			else
			{
				Debug.Log("OnDeleteMailItem error");
			}
		}));
	}

	public void OnclickMailItem()
	{
		Debug.Log ("OnclickMailItem");
		if (mail == null) 
		{
			Debug.Log("mail is empty");
			return;
		}
		Debug.Log("mail is not empty");
		// Marked read locally before the server replies, so the tag hides at once even if the
		// request fails.
		mail.Status = 1;
		updateMailItem ();
		
		StartCoroutine (WWWHelper.UpdateMailStatus(mail.Mid
		                  ,delegate (string error,string response)
		                  {
				if(error ==null)
				{
					Debug.Log("UpdateMailStatus response" + response);
					bool bResult = HttpHelper.ParseResult(response);
					if(bResult)
					{
						setUnReadMailTag(false);
						// 更新全局红点
						Scene_Lobby.RefreshNewMail();
					}
				}else
				{
					Debug.Log("UpdateMailStatus false");
				}
		}));

		MailShowPanel msp = MailShowPanel.CreateMailShowPanel (baseRoot.transform);
		msp.transform.localPosition = new Vector3 (0, 0, 0);
		msp.gameObject.layer = baseRoot.layer;
		msp.setBaseRoot (baseRoot);
		msp.mail = mail;
		msp.updateMailShowPanel ();
	}
}
