/*
 * Lists the lobby events and shows the chosen one's title, info and table. CreateActivityPanel
 * adds the prefab under a parent, behind a modal backing. RequestEvents fetches the events and
 * passes the reply to WWWHelper.ParseEvent. ShowEvents then rebuilds one button per EventPresenter
 * entry and shows the first. OnCloseButton releases the backing and destroys the panel.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using MTexasPokerUI;
using MTexasPokerFrame;

//活动面板：列出活动，选中的活动显示标题、说明和表格
public class ActivityPanel : MonoBehaviour {

	public UILabel titleLabel;		//活动标题
	public UILabel infoLabel;		//活动说明
	public UILabel tableLabel;		//活动表格，每行一条

	private GameObject eventGrid;	//活动列表
	private CommonLoading loading;

	/// <summary>
	/// Returns null if the prefab can't be loaded. A prefab with no ActivityPanel is still added,
	/// and null is returned.
	/// </summary>
	public static ActivityPanel CreateActivityPanel(Transform parent){
		GameObject prefab = Resources.Load("prefabs/ActivityPanel") as GameObject;
		if (prefab == null) {
			Debug.LogError("ActivityPanel is null");
			return null;
		}
		GameObject go = NGUITools.AddChild(parent.gameObject, prefab);
		go.name = prefab.name;
		ActivityPanel panel = go.GetComponent<ActivityPanel>();
		if (panel != null) {
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			UIUtils.CreateModalBack(go);
		} else {
			Debug.LogError("dialog == null");
		}
		return panel;
	}

	void Awake(){
		eventGrid = transform.FindChild("Scroll View/Grid").gameObject;
	}

	//请求活动列表
	public void RequestEvents(){
		loading = CommonLoading.ShowCommonLoading(transform, 5f);
		StartCoroutine(WWWHelper.RequestEvents(delegate(string error, string response) {
			// The spinner closes before the error check, so it goes away on failure too.
			if (loading != null) {
				loading.Close();
				loading = null;
			}
			if (error != null) {
				Debug.Log("RequestEvents error: " + error);
				CommonDialog.showMsg(transform, "获取活动失败！");
				return;
			}
			WWWHelper.ParseEvent(response);
			ShowEvents();
		}));
	}

	public void ShowEvents(){
		UIUtils.removeAllChild(eventGrid);
		List<EventItem> events = EventPresenter.Instance.EventsList;
		GameObject prefab = Resources.Load("prefabs/ActivityItem") as GameObject;
		foreach (EventItem item in events) {
			GameObject row = NGUITools.AddChild(eventGrid, prefab);
			row.name = "ActivityItem" + item.eid;
			row.transform.FindChild("Label").GetComponent<UILabel>().text = item.title;
			// A fresh copy for each row, so each click handler keeps its own event. Older C#
			// compilers share the foreach variable across passes.
			EventItem selected = item;
			EventDelegate.Add(row.GetComponent<UIButton>().onClick, delegate { ShowEventDetail(selected); });
		}
		UIGrid grid = eventGrid.GetComponent<UIGrid>();
		if (grid != null) {
			grid.repositionNow = true;
			grid.Reposition();
		}
		// An empty list shows the no-event text and blank labels.
		ShowEventDetail(events.Count > 0 ? events[0] : null);
	}

	//显示一个活动的详情
	public void ShowEventDetail(EventItem item){
		if (item == null) {
			titleLabel.text = "暂无活动";
			infoLabel.text = string.Empty;
			tableLabel.text = string.Empty;
			return;
		}
		titleLabel.text = item.title;
		EventDetailItem detail = item.EventDetail;
		infoLabel.text = (detail != null && detail.info != null) ? detail.info : string.Empty;
		StringBuilder sb = new StringBuilder();
		if (detail != null) {
			foreach (List<string> row in detail.tableList) {
				// Each table row becomes one line of tab-separated cells. For example, cells 1 and
				// 100 give 1, a tab, 100 and a newline.
				sb.Append(string.Join("\t", row.ToArray())).Append("\n");
			}
		}
		tableLabel.text = sb.ToString();
	}

	public void OnCloseButton(){
		// Frees the backing made by CreateModalBack before the panel goes.
		UIUtils.ReleaseModalBack(gameObject);
		Destroy(gameObject);
	}
}
