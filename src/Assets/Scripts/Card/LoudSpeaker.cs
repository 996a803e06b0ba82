/*
 * A loudspeaker message popup. It is created from a prefab under a parent and clears its label on
 * Start. sendMessage rejects blank text with a warning dialog. Otherwise it asks the server to
 * consume a property, and only after success sends the message through the lobby presenter,
 * refreshes the sibling mall panel's property list and closes itself.
 */
using UnityEngine;

public class LoudSpeaker : MonoBehaviour {

    public UILabel MessageLabel;	
    /// <summary>
    /// 创建弹出框
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static LoudSpeaker CreateLoudSpeaker(Transform parent)
    {
	    // Returns null if the prefab is missing. Returns the component, possibly null, after
	    // placing the instance at unit scale and zero offset.
	    GameObject Prefab = Resources.Load("LoudSpeakerPrefab") as GameObject;	
	    if(null == Prefab)
	    {
	        Debug.LogError("LoudSpeakerPrefab is null");
	        return null;
	    }
	
	    Debug.Log("LoudSpeakerPrefab is not null");
	    GameObject bj = NGUITools.AddChild(parent.gameObject, Prefab);
	    if (null != bj)
	    {
            bj.transform.localScale = Vector3.one;
            bj.transform.localPosition = Vector3.zero;
	        LoudSpeaker dialog = bj.GetComponent<LoudSpeaker>();
	        if (null != dialog)
	        {
	            dialog.gameObject.SetActive(true);       
	        }
	        else
	        {
	            Debug.LogError("dialog == null");
	        }
	        return dialog;
	    }
	    else
	    {
	        return null;
	    }
    }
    

    // Use this for initialization
    void Start () {
	    
         if (null != MessageLabel) {
            MessageLabel.text = string.Empty;
        }
    }

    public void CloseLoudSpeaker()
    {	    
	    GameObject.Destroy(this.gameObject);
    }

    public void sendMessage() {
	    string labelMessage = MessageLabel.text;

	    // Text made only of whitespace counts as empty, so the warning dialog is shown and nothing
	    // is sent.
	    if (labelMessage.Equals(string.Empty) || labelMessage.Trim().Equals(string.Empty))
	    {
		    CommonDialog dlg =CommonDialog.ShowCommonDialog(transform.parent, "喇叭消息不能为空", "警告");
            if (dlg != null)
            {
                // The dialog is parented to this popup's parent and raised to depth 10001 so other
                // panels do not cover it.
                dlg.GetComponent<UIPanel>().depth = 10001; //此处为解决此提示框会被包名等遮住的问题

                dlg.setButton(CommonDialog.CommonButton.ButtonMiddle, "关闭", null);
            }
	    }
	    else {
            // The message is sent only inside the success branch, after the server confirms the
            // property was consumed.
            StartCoroutine(MTexasPokerFrame.WWWHelper.ConsumeProperty(11, delegate(string error, string response)
		    {
			    if (error == null) {
				    Debug.Log("ConsumeProperty Suc");
				    MTexasPokerUI.LobbyPresenter.Instance.sendLoudSpeaker(labelMessage);	
				
				    // Expects a sibling named "PropertyMallPanelNew" so its property list can show
				    // the reduced count.
				    GameObject panel = this.transform.parent.FindChild("PropertyMallPanelNew").gameObject;		
				    panel.GetComponent<PropertyMallPanel>().UpdateMyProperties();
				
				    GameObject.Destroy(this.gameObject);
			    }
			    else
			    {
				    Debug.Log("ConsumeProperty Fail");
				    CommonDialog dlg =CommonDialog.ShowCommonDialog(transform, "发送消息失败", "警告");
                    if (dlg != null)
                    {
                        dlg.setButton(CommonDialog.CommonButton.ButtonMiddle, "关闭", null);
                    }
			    }
		    }
		    ));
	    }
    }
}
