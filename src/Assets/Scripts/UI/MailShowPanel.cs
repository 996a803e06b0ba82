/*
 * Shows the body of one mail in a UniWebView and turns action links in that HTML into server
 * requests. updateMailShowPanel sizes the view from ContentWidget and unescapes the stored HTML.
 * It then rewrites action links so that clicking one starts loading a URL carrying the action name
 * and its parameters, and loads the page. OnEvalBeginLoad, hooked to the view's load-begin event,
 * matches those URLs against the Key_ strings. Friend links call RequestFriend; award links call
 * GetAwardInfo and then open an award panel or a dialog. The panel destroys itself after these
 * actions or on closepanel.
 */
using System;
using UnityEngine;
using System.Collections;
using MTexasPokerFrame;
using LitJson;
using MTexasPokerUI;

public class MailShowPanel : MonoBehaviour 
{
	public GameObject FromLabel;	
	private GameObject baseRoot;
	public UIWidget ContentWidget;
	public UniWebView _webView;
	private string _errorMessage;			
	/// <summary>
	/// Private and not assigned in this class, so it stays false and the new-protocol rewrites run
	/// for every mail.
	/// </summary>
	private bool bOldProtocal;
	
	// key for recognize webview actions.
	private string Key_submitAwardUSerInfo = "submitAwardUSerInfo";
	private string Key_sexchangeAwardMoney = "exchangeAwardMoney";
	private string Key_acceptfriend = "acceptfriend";
	private string Key_refusefriend = "refusefriend";

	void Start()
	{
	}
	
	/// <summary>
	/// Returns null when the prefab is missing or AddChild fails, and also when the instance
	/// carries no MailShowPanel component.
	/// </summary>
	public static MailShowPanel CreateMailShowPanel (Transform parent)
	{		
		var temp = Resources.Load("MailShowWebPanel") as GameObject;
		if(temp == null)
		{
			Debug.LogError("MailShowPanel is null");
			return null;
		}		

		GameObject dialog=NGUITools.AddChild(parent.gameObject,temp);				
		if (dialog != null)
		{
			dialog.transform.localScale = Vector3.one;
			dialog.transform.localPosition = Vector3.zero;
			MailShowPanel msp = dialog.GetComponent<MailShowPanel>();
			if(msp == null)
			{
				Debug.LogError("dialog == null");
			}
			return msp;
		}else{
			return null;
		}
	}
	
	public void setBaseRoot(GameObject baseroot)
	{
		baseRoot = baseroot;
	}

	public MTexasPokerFrame.Mail mail 
	{
		get;
		set;
	}

	public void updateMailShowPanel()
	{
		int factor = UniWebViewHelper.RunningOnRetinaIOS() ? 2 : 1;
		if (_webView == null) 
		{
			// The web view and its message, load and close handlers are created once per panel and
			// reused on later calls.
			_webView = gameObject.AddComponent<UniWebView>();
			_webView.OnReceivedMessage += OnReceivedMessage;
			_webView.OnLoadComplete += OnLoadComplete;
			_webView.OnWebViewShouldClose += OnWebViewShouldClose;
			_webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
			Debug.Log("OnLoadBegin function");
		}
		
		_webView.OnLoadBegin += OnEvalBeginLoad;
		
		Debug.Log("screen: width:" + Screen.width.ToString() + "  height: " + Screen.height.ToString());
		Debug.Log("ContentWidget: width:" + ContentWidget.width.ToString() + "  height: " + ContentWidget.height.ToString());
		Debug.Log("scale X:" + UIUtils.getScaleX(ContentWidget.gameObject).ToString() + " y:" + UIUtils.getScaleY(ContentWidget.gameObject).ToString());
		
		
		Vector2 v = iAPToiOS.GetScreenSize ();
		Debug.Log ("GetScreenSize: width:" + v.x.ToString () + "  height: " + v.y.ToString ());
		
		
		// The insets centre the content. With a 1136x640 screen and a 900x500 ContentWidget, top =
		// (640 - 500*640/640)*0.5 = 70 and left = (1136 - 900*640/640)*0.5 = 118, using integer
		// arithmetic up to the 0.5 factor.
		int top = (int)((Screen.height - ContentWidget.height * Screen.height / 640) * 0.5);
		int left=(int)((Screen.width-ContentWidget.width*Screen.height/640)*0.5);
		
		// On iPhone, left uses the screen width, and top is left scaled by GetScreenSize's
		// height-to-width ratio. Width 500 on a 1136-wide screen gives 500*1136/640 = 887 and left
		// = (1136 - 887)*0.5 = 124; with v = (568, 320), top = 124*320/568 = 69.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			left=(int)((Screen.width-ContentWidget.width*Screen.width/640)*0.5);
			top = (int)(left*v.y/v.x);
		}
		Debug.Log("Offset: width:" + left.ToString() + "  height: " + top.ToString());
		_webView.insets = new UniWebViewEdgeInsets(top,left,top,left);
		
		if (mail != null)
		{
			FromLabel.transform.GetComponent<UILabel>().text = mail.Date;
			
			Debug.Log("Content 0:" + mail.Content);
			// Entities are decoded before the link rewrites, because those search for literal id="
			// text that would otherwise still read &quot;.
			string testContent = replaceHtml(mail.Content);
			Debug.Log("Content 1:" + testContent);
			testContent = replaceHtml(mail.Content);
			Debug.Log("Content 2:" + testContent);
			testContent = handleExchangePrize(testContent);
			Debug.Log("Content 3:" + testContent);
			testContent = handleGetPrize(testContent);
			Debug.Log("Content:" + testContent);
			testContent = handleRefuseFriend(testContent);
			testContent = handleAcceptFriend(testContent);
			
			if(!bOldProtocal)
			{
				testContent = handleExchangePrizeNewProtocal(testContent);
				testContent = handleGetPrizeNewProtocal(testContent);
				testContent = handleRefuseFriendNewProtocal(testContent);
				testContent = handleAcceptFriendNewProtocal(testContent);
			}
			// Wraps the body in a minimal page with a fixed font size, font and colour and no
			// background.
			string rawstr =null;
			rawstr = "<html><head><style type=\"text/css\">" +
			         "body {font-size: 12px; font-family: \"Tahoma\"; color: black;" +
			         "background:none;}</style> \n" +
			         "</head> \n" +
			         "<body >" + testContent + "</body></html>";
			
			_webView.LoadHTMLString(rawstr, null);
			
			_webView.Show();
		}
	}
	
	void OnEvalJavaScriptFinished(UniWebView webView, string result) {
		Debug.Log("js result: " + result);
	}

	/// <summary>
	/// Called as the view starts loading a URL; clicks on the rewritten links arrive here as that
	/// URL, and any URL containing closepanel closes the panel.
	/// </summary>
	void OnEvalBeginLoad(UniWebView webView, string result) {
		Debug.Log("OnEvalBeginLoad: " + result);
		
		if( result.IndexOf("closepanel")>-1 ){
			CloseMailBox();
			return;
		}
		
		if (result.IndexOf (Key_acceptfriend) > -1 || result.IndexOf (Key_refusefriend) > -1) 
		{
			bool accept = result.IndexOf(Key_acceptfriend) > -1;
			long requestId = 0;
			string[] linkParts = result.Split(new char[]{','});
			if (linkParts.Length >= 2)
			{
				requestId = Convert.ToInt64(linkParts[1]);
			}
			long mailId = mail.Mid;			
			StartCoroutine(WWWHelper.RequestFriend(accept,requestId,mailId,delegate (JsonData callback)
			                                       {                                                       
                    // The panel closes whatever the result. Unknown msg codes leave tips empty, so
                    // no dialog appears. The dialog is parented to the scene object named Camera
                    // because this panel is being destroyed.
                    bool bProcessOK = JsonUtil.getBoolValue(callback, "result");
                    string tips = string.Empty;
                    if (bProcessOK) 
					{
                        tips = "好友处理成功！";
                    }
                    else
                    {
                        string resultCode = JsonUtil.getStringValue(callback, "msg");
                        if (resultCode.Equals("1"))
                        {
                            tips = "该请求已失效";
                        }
                        else if (resultCode.Equals("2"))
                        {
                            tips = "该用户已经是您的好友";
                        }
                        else if (resultCode.Equals("3"))
                        {
                            tips = "您已经对该信件做了操作";
                        }
                        else if (resultCode.Equals("99"))
                        {
                            tips = "参数有误";
                        }
                    }
                    CloseMailBox();
					
                    if (!string.IsNullOrEmpty(tips))
                    {
                        CommonDialog.ShowCommonDialog(GameObject.Find("Camera").transform, tips, "确定");
                    }
                })
            );
			
		}
		else if( result.IndexOf( Key_submitAwardUSerInfo ) >-1){
			
			//result:submitAwardUSerInfo,1,11,2
			string[] linkParts = result.Split(new char[]{','});
			// Needs at least four parts; the example above gives contest 1, rank 11 and prize 2.
			// Shorter URLs are ignored and the panel stays open.
			if (linkParts.Length > 3)
			{
				long prizeContestId = Convert.ToInt64(linkParts[1]);
				int prizeRank = Convert.ToInt32(linkParts[2]);
				int prize = Convert.ToInt32(linkParts[3]);
				StartCoroutine(WWWHelper.GetAwardInfo(prizeContestId, prizeRank, prize, delegate (string error, string response)
				                                      {
					if (error == null)
					{
						Debug.Log(response);
						JsonData j;
						try
						{
							j = JsonMapper.ToObject(response);
						}
						catch (Exception ex)
						{
							// A response that is not JSON returns before the Destroy below,
							// leaving this panel open.
							return;
						}
						try
						{
							if (JsonUtil.hasKey(j, "hasConfirm"))
							{
								//if have info return '0'
								//else return '1'
								int statusInt = JsonUtil.getIntValue(j, "hasConfirm");
								// hasConfirm 0: builds an Award from each entry in awards and
								// hands the list, contest, rank and money-exchange option to a new
								// award info panel.
								if (statusInt == 0)
								{
									bool canEchangeMoney = JsonUtil.getBoolValue(j, "canEchangeMoney");
									long echangeMoney = JsonUtil.getLongValue(j, "echangeMoney");
									
									JsonData awards = j["awards"];
									
									ArrayList awardlist = new ArrayList();
									for (int i = 0; i < awards.Count; ++i) 
									{
										JsonData award = awards[i];
										int aid = JsonUtil.getIntValue(award, "id");
										string name = JsonUtil.getStringValue(award, "award");
										string imgurl = JsonUtil.getStringValue(award, "imgurl");

										int awardtype = JsonUtil.getIntValue(award, "type");
										Award awardItem = new Award();
										awardItem.id = aid;
										awardItem.name = name;
										awardItem.imgurl = imgurl;
										awardItem.awardtype = awardtype;
										awardlist.Add(awardItem);
									}
									
									MailAwardInfoPanelScript msp = MailAwardInfoPanelScript.CreateMailAwardInfoPanel(baseRoot.transform);
									msp.transform.localPosition = new Vector3(0, 0, 0);
									msp.gameObject.layer = baseRoot.layer;
									msp.setBaseRoot(baseRoot);
									msp.setContestAndRank(prizeContestId, prizeRank);
									msp.updateChangeMoney(canEchangeMoney, echangeMoney);
									msp.updateAwardPanel(awardlist);
								}
								else if (statusInt == 1)
								{
									// hasConfirm 1: operateType 0 reports an earlier money
									// exchange. Type 1 reports the first entry in awards with the
									// contact details stored for its award type (0, 1 or 3). Any
									// other award type leaves the text null.
									int optype = JsonUtil.getIntValue(j, "operateType");
									string fillPrizeinfo = null;
									if (optype == 0)
									{
										JsonData userinfo = j["userinfo"];
										string recordDate = JsonUtil.getStringValue(userinfo, "createAt");
										long recordExchangeMoney = JsonUtil.getLongValue(userinfo, "exchangeMoney");
										fillPrizeinfo = String.Format("您已经在{0}兑换了{1}游戏币！",recordDate,recordExchangeMoney);
									}
									else if (optype == 1)
									{
										string recordPrize = string.Empty;
										int recordAwardType = -1;
										JsonData awards = j["awards"];
										for (int i = 0; i < awards.Count; ++i)
										{
											JsonData award = awards[i];
											recordPrize = JsonUtil.getStringValue(award, "award");
											recordAwardType = JsonUtil.getIntValue(award, "type");
											break;
										}

										JsonData userinfo = j["userinfo"];
										string recordDate = JsonUtil.getStringValue(userinfo, "createAt");
										
										if (recordAwardType == 0)
										{
											string recordName = JsonUtil.getStringValue(userinfo, "userFullname");
											string recordAddress = JsonUtil.getStringValue(userinfo, "address");
											string recordPhone = JsonUtil.getStringValue(userinfo, "mobileNumber");
											
											fillPrizeinfo = String.Format("您已经在{0}领取了{1}。\n{2}",recordDate,recordPrize,"姓名："+recordName+"\n地址："+recordAddress+"\n电话："+recordPhone);
										}
										else if (recordAwardType == 1)
										{
											string recordName = JsonUtil.getStringValue(userinfo, "userFullname");
											string recordPhone = JsonUtil.getStringValue(userinfo, "mobileNumber");
											
											fillPrizeinfo = String.Format("您已经在{0}领取了{1}。\n{2}",recordDate,recordPrize,"姓名："+recordName+"\n电话："+recordPhone);
										}
										else if (recordAwardType == 3)
										{
											string recordName = JsonUtil.getStringValue(userinfo, "userFullname");
											string recordBank = JsonUtil.getStringValue(userinfo, "rankInfo");
											string recordBankNumber = JsonUtil.getStringValue(userinfo, "rankCard");
											fillPrizeinfo = String.Format("您已经在{0}领取了{1}。\n{2}", recordDate, recordPrize, "姓名：" + recordName + "\n银行卡信息：" + recordBank + "\n银行卡号：" + recordBankNumber + "\n电话：");
										}
									}

									CommonDialog dialog = CommonDialog.ShowCommonDialog(baseRoot.transform, fillPrizeinfo, "确定");
									dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, "退出", null);
								}
							}
						}
						catch (Exception ex)
						{
						}
						
						// Reached after any hasConfirm outcome, including a missing hasConfirm key
						// or an exception swallowed above.
						Destroy(gameObject);
					}
				}));
			}
		}
		
	}
		
	/// <summary>
	/// Shows the view only once the HTML has loaded; a failure is logged and its message kept in
	/// _errorMessage.
	/// </summary>
	void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
	{		
		if (success)
		{
			webView.Show();
		}
		else
		{			
			Debug.Log("Something wrong in webview loading: " + errorMessage);
			_errorMessage = errorMessage;
		}
	}
	
	void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
	{
		Debug.Log(message.rawMessage);
		// A close message tears the component down and clears _webView, so a later
		// updateMailShowPanel creates a fresh one.
		if (string.Equals(message.path, "close"))
		{
			webView.Hide();
			Destroy(webView);			
			webView.OnReceivedMessage -= OnReceivedMessage;
			webView.OnLoadComplete -= OnLoadComplete;
			webView.OnWebViewShouldClose -= OnWebViewShouldClose;
			webView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
			_webView = null;
		}
	}
	
	/// <summary>
	/// Only this panel's own view may close; clearing _webView lets updateMailShowPanel recreate
	/// it.
	/// </summary>
	bool OnWebViewShouldClose(UniWebView webView) {
		if (webView == _webView) {
			_webView = null;
			return true;
		}
		return false;
	}
	
	public void CloseMailBox()
	{
		gameObject.SetActive (false);		
		Destroy(gameObject);	
	}
	
	public string replaceHtml(string contentString) 
	{
		// Order matters: &amp; is decoded after &lt; and &gt;, so &amp;lt; becomes the text &lt;
		// rather than <. &ensp; gives one space, and &emsp; and &nbsp; give two.
		string content = contentString.Replace("&lt;", "<");
		content = content.Replace("&gt;", ">");
		content = content.Replace("&amp;", "&");
		content = content.Replace("&quot;", "\"");
		content = content.Replace("&ensp;", " ");
		content = content.Replace("&emsp;", "  ");
		content = content.Replace("&nbsp;", "  ");
		return content;
	}

	/// <summary>
	/// 处理html里面的兑现超链替换。
	/// </summary>
	/// <param name="contentString">Html字符串.</param>
	/// <returns>返回新的HTML.</returns>
	public string handleExchangePrize(string contentString) 
	{ 
		// id="exchangeAwardMoney
		return replacePattern(contentString, "id=\"exchangeAwardMoney");
	}
	
	public string handleRefuseFriend(string contentString) 
	{ 
		return replacePattern(contentString, "id=\"refusefriend");
		
	}
	
	public string handleAcceptFriend(string contentString) 
	{ 
		return replacePattern(contentString, "id=\"acceptfriend");
		
	}
	
	public string handleGetPrize(string contentString) 
	{ 
		// id="submitAwardUSerInfo
		return replacePattern(contentString, "id=\"submitAwardUSerInfo");
	}
	
	public string handleExchangePrizeNewProtocal(string contentString) 
	{ 
		// id="exchangeAwardMoney
		return replacePatternNewProtocal(contentString, "id=\"exchangeAwardMoney");
	}
	
	public string handleGetPrizeNewProtocal(string contentString) 
	{ 
		//get a prize
		return replacePatternNewProtocal(contentString, "id=\"submitAwardUSerInfo");
	}
	
	public string handleRefuseFriendNewProtocal(string contentString) 
	{ 
		return replacePatternNewProtocal(contentString, "id=\"refusefriend");
		
	}
	
	public string handleAcceptFriendNewProtocal(string contentString) 
	{ 
		return replacePatternNewProtocal(contentString, "id=\"acceptfriend");
		
	}
	

	/// <summary>
	/// 处理一个id超链接的替换. 它会将形如id="xxx"的超链中的javascript:;替换为http://xxx. 
	/// </summary>
	/// <param name="html">原始的Html.</param>
	/// <param name="pattern">模式串. 例如:id="exchangeAwardMoney.</param>
	/// <returns>替换后的Html.</returns>
	public string replacePattern(string html, string pattern)
	{
		string newHtml = html;
		
		// 查找最后一个id=""字符, 查找数据为"
		int firstPattern = html.LastIndexOf(pattern);
		// return the original value
		if (firstPattern == -1)
			return newHtml;

		int idFirstQuoteIndex = html.IndexOf("\"", firstPattern + 5);
		if (idFirstQuoteIndex == -1)
			return html;
		string patternCaption = html.Substring(firstPattern + 4, idFirstQuoteIndex - firstPattern - 4);

		// -20 是为了保证href可以可以被替换上.  参照物是以"开头
		int findPos = firstPattern - 20;
		// Clamped so that an id near the start of the string still yields a valid window.
		if (findPos < 0)
			findPos = 0;
		
		int endAPos = html.IndexOf(">", idFirstQuoteIndex);
		if (endAPos == -1)
			return html;				
		string firstPart = html.Substring(0, findPos);
		string middleStr = html.Substring(findPos, endAPos - findPos);
		string laterPart = html.Substring(endAPos, html.Length - endAPos);

		// Without javascript:; in the window the input is returned unchanged.
		if (middleStr.Contains("javascript:;" ))
		{
			newHtml = firstPart + middleStr.Replace("javascript:;", string.Format("http://{0}", patternCaption)) + laterPart;
		}

		return newHtml;
	}

	public string replacePatternNewProtocal(string html, string pattern)
	{
		// Same search as replacePattern, but it inserts an href before the id instead of replacing
		// javascript:;. id="acceptfriend,123" becomes href="http:acceptfriend,123"
		// id="acceptfriend,123", with no // after http:.
		string newHtml = html;
		
		// 查找最后一个id=""字符, 查找数据为"
		int firstPattern = html.LastIndexOf(pattern);
		// return the original value
		if (firstPattern == -1)
			return newHtml;
		
		int idFirstQuoteIndex = html.IndexOf("\"", firstPattern + 5);
		if (idFirstQuoteIndex == -1)
			return html;
		string patternCaption = html.Substring(firstPattern + 4, idFirstQuoteIndex - firstPattern - 4);
		
		// -20 是为了保证href可以可以被替换上.  参照物是以"开头
		int findPos = firstPattern - 20;
		if (findPos < 0)
			findPos = 0;
		
		int endAPos = html.IndexOf(">", idFirstQuoteIndex);
		if (endAPos == -1)
			return html;				
		string firstPart = html.Substring(0, findPos);
		string middleStr = html.Substring(findPos, endAPos - findPos);
		string laterPart = html.Substring(endAPos, html.Length - endAPos);
		
		if (middleStr.Contains(pattern ))
		{
			newHtml = firstPart + middleStr.Replace(pattern, string.Format("href=\"http:{0}\" {1}",  patternCaption, pattern)) + laterPart;
		}		
		Debug.Log(newHtml);
		return newHtml;
	}
}
