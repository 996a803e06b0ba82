/*
 * Keeps the last 100 accepted chat messages in memory and renders them as labels in a UITable
 * while this window is open. updateChatHistory accepts only type 1 messages on channels 4 and 5,
 * storing [nick, text] or [sender, text, colour], with markup stripped from channel 5 text.
 * Opening the window rebuilds every row, each new message while open appends one row, and closing
 * destroys the rendered rows while the stored list stays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MTexasPokerUI;
using MTexasPokerFrame;

public class Table_ChatHistory_window : MonoBehaviour
{
	public GameObject chatHistoryGrid;
	public GameObject chatInputObj;
	public GameObject InputObj;

	private List<String[]> chatHistory = new List<String[]>();

	/// <summary>
	/// Sum of rendered row heights, used as the grid's target y position.
	/// </summary>
	private int height = 0;

	private GameObject chat_laber_prefab;

	void Start()
	{
	}	
	
	void OnDestroy()
	{

	}
	 /// <summary>
	 /// 发送聊天请求
	 /// </summary>
	public void sendChatMsgClicked()
	{
		Debug.Log("sendChatMsgClicked");
		if (InputObj != null)
		{ 
			String str = InputObj.GetComponent<UIInput>().value;
			// Empty input sends nothing and leaves the field alone; otherwise the text goes to
			// TablePresenter and the field is cleared.
			if (!String.IsNullOrEmpty(str))
			{
				TablePresenter.Instance.sendChatCommand(str);
				InputObj.GetComponent<UIInput>().value = string.Empty;
			}
		}else{
			Debug.Log("chatInputObj = null");
		}
	}
	/// <summary>
	/// 显示聊天历史窗口
	/// </summary>
	public void onShowChatClicked()
	{
		this.gameObject.SetActive(true);
		updateShowChatHistory(true);
	}

	/// <summary>
	///关闭聊天历史窗口
	/// </summary>
	public void onCloseChatClicked(){

		if (this.gameObject.activeSelf) {
			this.gameObject.SetActive (false);
			UIUtils.removeAllChild (chatHistoryGrid);
		}
	}

	/// <summary>
	/// 更新聊天历史
	/// </summary>
	/// <param name="chat">聊天响应</param>
	public void updateChatHistory(ChatResponse chat)
	{
		int chatType = chat.getChatMessageType();
		int chatChannel = chat.getChatMessageChannel();
		string[] labelData = null;

		if (chatType == 1)//聊天消息
		{
			if(chatChannel == 4){ //普通聊天
				labelData = new string[2];
                labelData[0] = Util.disposeUserNick(chat.getPlayerNick());
				labelData[1] = chat.getMessage();
			}
			else if(chatChannel == 5){//系统提示
				labelData = new string[3];
				// Player id 0 marks a system sender, labelled "系统" and drawn red; any other sender
				// is drawn yellow.
				labelData[0] = chat.getPlayerId() == 0 ? "系统" : Util.disposeUserNick(chat.getPlayerNick());
				string msg = chat.getMessage();
				labelData[1] = RemoveHtmlFlag(msg);
				labelData[2] = chat.getPlayerId() == 0 ? "red" : "yellow";
			}
		}

		if (labelData!=null)
		{
			chatHistory.Add(labelData);
			// Past 100 entries the oldest is dropped, so at most 100 are kept.
			if (chatHistory.Count > 100)
			{
				chatHistory.RemoveAt(0);
			}
			updateShowChatHistory(false);
		}
	}
	/// <summary>
	/// 移除字符串中的Html标识
	/// </summary>
	/// <param name="msg"></param>
	/// <returns></returns>
	public static string RemoveHtmlFlag(string msg)
	{
		// Removes "<...>" spans from the left until no '<' has a later '>'. Example: "<b>hi</b>"
		// becomes "hi</b>", then "hi"; "a<b" has no closing bracket and is returned unchanged.
		int indexLeft = msg.IndexOf("<");
		int indexRight = msg.IndexOf(">");
		if (indexLeft >= 0 && indexRight > 0) {
			do {
				indexLeft = msg.IndexOf ("<");
				indexRight = indexLeft >= 0 ? msg.IndexOf (">", indexLeft) : -1;
				if (indexRight - indexLeft > 0) {
					msg = msg.Remove (indexLeft, indexRight - indexLeft + 1);
				}
			} while(indexLeft >= 0 && indexRight > 0);
		}
		return msg;
	}

	/// <summary>
	/// 更新显示聊天历史窗口
	/// </summary>
	/// <param name="isFirstShow">当前是否为溢出历史窗口</param>
	private void updateShowChatHistory(bool isFirstShow)
	{
        // While the window is hidden nothing is drawn; messages are only stored and appear at the
        // next full rebuild.
        if (this.gameObject.activeSelf)
        {
            UITable grid = chatHistoryGrid.GetComponentInChildren<UITable>();

            if (isFirstShow)
            {
                UIUtils.removeAllChild(chatHistoryGrid);
            }

            if (chatHistory.Count > 0)
            {
                ///如果布局对象为空，则加载布局对象
                if (chat_laber_prefab == null)
                {
                    chat_laber_prefab = Resources.Load("prefabs/dui_hua_zi") as GameObject;
                }
                if(chat_laber_prefab == null)
                {
                    Debug.LogError("dui_hua_zi is null");
                    return;
                }
                //加载历史聊天信息的方法
                Func<string[], int> add2UI = (string[] laber_str)=>{
                    GameObject prefab = NGUITools.AddChild(grid.gameObject, chat_laber_prefab);
                    if (prefab != null)
                    {
                        UILabel label = prefab.GetComponent<UILabel>();
                        // Each row reads "[sender]:text"; only three-element entries carry a
                        // colour.
                        label.text = "[" + laber_str[0] + "]:" + laber_str[1];
                        if(laber_str.Length == 3 && laber_str[2] != null)
                        {
                            if(laber_str[2].Equals("red")){
                                label.color = Color.red;
                            }  
                            else if(laber_str[2].Equals("yellow")){
                                label.color = Color.yellow;
                            }
                        }
                        return label.height;
                    }
                    return 0;
                };
                
                if (isFirstShow)//首次显示
                {
                    height = 0;
                    for (int i = 0; i < chatHistory.Count; i++)//循环加载
                    {
                        height += add2UI(chatHistory[i]);
                    }
                }
                else//非首次显示
                {
                    int lastIndex = chatHistory.Count - 1;
                    int laber_height = add2UI(chatHistory[lastIndex]);
                    if (laber_height > 0)
                    {
                        // Beyond 15 rows the oldest row is destroyed and the running height is
                        // left unchanged; otherwise the new row's height is added.
                        int childCount = grid.transform.childCount;
                        if (childCount > 15)
                        {
                            UnityEngine.Object.DestroyObject(grid.transform.GetChild(0).gameObject);
                        }
                        else
                        {
                            height += laber_height;
                        }
                    }
                }

                // Moves the grid to y = height over 0.1 seconds, then re-lays out the table.
                TweenPosition.Begin(grid.gameObject, 0.1f, new Vector3(0, height, 0));
                grid.Reposition();
            }
        }
	}
}
