/*
 * Shows incoming system messages one at a time in a single-line label and keeps the newest
 * historyLength of them for a history panel. addMessage strips one font tag pair and stores the
 * message as a [type, text] pair. It then either appends the message to the open history or shows
 * it as the current message, drawn red for type "0" and white otherwise. Update scrolls an
 * over-wide label for a computed time or counts down a fixed display time, and disables the
 * component when either runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SystemMessage : MonoBehaviour
{

	public float scrollSpeed = 35;

	public int labelWidth = 480;

	public GameObject current;

	public UILabel msgLabel;

	public GameObject history;

	public UITable grid;

	public int historyLength = 20;

	private bool isScroll = false;

	private float scrollTime = 0;

	private float currentShowTime = 4;

	private Vector3 labelPos;

	private GameObject msgPrefab;

	/// <summary>
	/// Each entry is {type as text, filtered message}, oldest first, trimmed to historyLength by
	/// addMessage.
	/// </summary>
	private List<String[]> msgList = new List<String[]>();


	void Start()
	{

	}

	void Update()
	{
		if (isScroll)
		{
			if (scrollTime > 0.01)
			{
				scrollTime -= Time.deltaTime;

				labelPos = msgLabel.transform.localPosition;
				labelPos.x -= scrollSpeed * Time.deltaTime;
				// Once the label's right edge passes the left side of the labelWidth area it
				// restarts just beyond the right side, so long text loops until scrollTime runs
				// out.
				if (labelPos.x < -msgLabel.width / 2)
				{
					labelPos.x = labelWidth / 2 + msgLabel.width / 2;
				}
				msgLabel.transform.localPosition = labelPos;
			}
			else
			{
				current.SetActive(false);
				isScroll = false;
				scrollTime = 0;
				this.enabled = false;
			}
		}
		else
		{
			if (currentShowTime > 0.01)
			{
				currentShowTime -= Time.deltaTime;
				if (currentShowTime < 0.01)
				{
					current.SetActive(false);
					this.enabled = false;
				}
			}
		}
	}


	public void onCurrentClicked()
	{
		if (msgList != null && msgList.Count == 0)
		{
			Debug.Log("msgList.Count == 0");
			return;
		}
		current.SetActive(false);
		isScroll = false;
		scrollTime = 0;
		currentShowTime = 0;
		showHistory();
	}

	public void onHideClicked()
	{
		history.SetActive(false);
		isScroll = false;
		scrollTime = 0;
		currentShowTime = 0;
		this.enabled = false;

	}

	/// <summary>
	/// Set by every addMessage and cleared by showHistory, so reopening the history with no new
	/// messages keeps the existing rows.
	/// </summary>
	bool needUpdateUI = false;


	[HideInInspector]
	public void addMessage(String msg, int type)
	{
		if (String.IsNullOrEmpty(msg)) return;

		needUpdateUI = true;
		bool removeFirst = false;
		msg = filterChars(msg);
		string[] item = new string[] { type.ToString(), msg };
		msgList.Add(item);
		if (msgList.Count > historyLength)
		{
			removeFirst = true;
			msgList.RemoveAt(0);
		}

		if (history.activeSelf)
		{
			updateHistory(removeFirst);
		}
		else
		{
			showCurrent(item);
		}
	}

	/// <summary>
	/// Removes the first "&lt;font...&gt;" tag, then the first closing tag located through
	/// "font&gt;". For "a&lt;font color=red&gt;b&lt;/font&gt;c" this gives "ab&lt;/font&gt;c", then
	/// "font&gt;" is at 4, the '&lt;' search starts at 1 and finds 2, and 7 characters are cut,
	/// leaving "abc".
	/// </summary>
	private string filterChars(string msg)
	{
		int index = msg.IndexOf("<font");
		if (index < 0) return msg;
		int index2 = msg.IndexOf('>', index);
		if (index2 < 0) return msg;
		msg = msg.Remove(index, index2 + 1 - index);

		index = msg.IndexOf("font>");
		if (index < 0) return msg;
		int begin = index - 3;
		if (begin < 0) begin = 0;
		begin = msg.IndexOf('<', begin);
		if (begin < 0) return msg;
		msg = msg.Remove(begin, (index + 5) - begin);

		return msg;
	}


	private void showCurrent(String[] msg)
	{
		current.SetActive(true);
		msgLabel.text = msg[1];
		if (msg[0] == "0")
		{
			msgLabel.color = Color.red;
		}
		else
		{
			msgLabel.color = Color.white;
		}

		if (msgLabel.width > labelWidth)
		{
			currentShowTime = 0;
			startScroll();
		}
		else
		{
			currentShowTime = 5;
			isScroll = false;
			scrollTime = 0;
		}
	}

	private void startScroll()
	{
		labelPos = msgLabel.transform.localPosition;
		// Widths are ints, so the halves truncate. With width 800 and labelWidth 480, x starts at
		// 400 - 240 + 60 = 220 and scrollTime is (1600 + 60) / 35, about 47.4 seconds.
		labelPos.x = msgLabel.width / 2 - labelWidth / 2 + 60;
		msgLabel.transform.localPosition = labelPos;
		scrollTime = (msgLabel.width * 2 + 60) / scrollSpeed;
		isScroll = true;
	}

	int historyHeight = 0;

	private void add2UI(String[] msg)
	{
		if (msgPrefab == null) msgPrefab = Resources.Load("prefabs/message") as GameObject;
		GameObject prefab = GameObject.Instantiate(msgPrefab) as GameObject;
		if (prefab != null)
		{
			Transform tr = prefab.transform;
			tr.parent = grid.transform;
			tr.localPosition = Vector3.zero;
			tr.localRotation = Quaternion.identity;
			tr.localScale = Vector3.one;
			prefab.layer = grid.gameObject.layer;
			UILabel label = prefab.GetComponent<UILabel>();
			label.text = msg[1];
			if (msg[0] == "0")
			{
				label.color = Color.red;
			}
			else
			{
				label.color = Color.white;
			}
			historyHeight += label.height;
		}
	}

	private void repositionGrid()
	{
		var pos = grid.transform.localPosition;
		pos.y = 310;
		// Up to 400 of content the table sits at y 310; beyond that it moves up with the overflow,
		// e.g. historyHeight 600 gives 600 - 400 + 320 = 520.
		if (historyHeight > 400)
		{
			pos.y = historyHeight - 400 + 320;
		}
		grid.transform.localPosition = pos;
	}

	private void showHistory()
	{
		history.SetActive(true);
		if (!needUpdateUI) return;
		needUpdateUI = false;

		UIUtils.removeAllChild(grid.gameObject);
		if (msgPrefab == null) msgPrefab = Resources.Load("prefabs/message") as GameObject;
		historyHeight = 0;
		foreach (String[] msg in msgList)
		{
			add2UI(msg);
		}
		grid.Reposition();
		repositionGrid();
	}


	private void updateHistory(bool removeFirst)
	{
		String[] msg = msgList[msgList.Count - 1];
		add2UI(msg);

		// addMessage has already dropped the oldest entry, so the first row is removed to match,
		// its height subtracted first.
		if (removeFirst)
		{
			historyHeight -= grid.transform.GetChild(0).GetComponent<UILabel>().height;
			UnityEngine.Object.DestroyObject(grid.transform.GetChild(0).gameObject);
		}

		grid.Reposition();
		repositionGrid();
	}
}
