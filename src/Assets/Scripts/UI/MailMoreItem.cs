/*
 * Row shown after the mail list; clicking it asks the MailBoxPanel under baseRoot for the next
 * page of mail, so setBaseRoot must be called first or the click only logs.
 */
using UnityEngine;

public class MailMoreItem : MonoBehaviour
{
	private GameObject baseRoot;

	public MailMoreItem()
	{
	}

	// Use this for initialization
	void Start () 
	{

	}

	public void setBaseRoot(GameObject baseroot)
	{
		baseRoot = baseroot;
	}

	
	public void ClickMoreMail() 
	{
		if (baseRoot != null) 
		{
			Debug.Log("name" + baseRoot.name);
			GameObject mailBoxObject = baseRoot.transform.FindChild ("MailBoxPanel").gameObject;
			MailBoxPanel mailBoxPanel = mailBoxObject.GetComponent<MailBoxPanel> ();
			mailBoxPanel.ReuqestMoreMail();
		}
		else 
		{
			Debug.Log("need a baseroot.baseroot is null");
		}
	}
}
