/*
 * Lists mall goods and the player's own items in one NGUI grid, with three tabs: an
 * interactive-goods tab, a ticket tab and a my-properties tab. Each tab handler first writes its
 * tab into the shared PropertyDataCenter.Instance.subPanleState and then loads or fetches data.
 * The fill methods read that same state, so a response that arrives for a tab that is no longer
 * current is dropped or routed to the right list. Each fill empties the grid, adds one item prefab
 * per entry, splits the items into two lines, repositions the grid and selects the first child.
 * Items are wired to propertyLeftWindow, which is refreshed instead of reloaded when the active
 * tab is clicked again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MTexasPokerFrame;
using MTexasPokerUI;

public class PropertyMallPanel: MonoBehaviour
{
	private GameObject propertyGrid;
	public GameObject baseRoot=null;
	private ButtonGroup btnsGroup;
	public PropertyLeftWindow propertyLeftWindow;
	/// <summary>
	/// Loads the panel prefab, adds it as a child of parent, scales it uniformly by
	/// UIUtils.getMinScale, names it after the prefab and centres it. Returns null if the prefab is
	/// missing or AddChild fails. If the prefab lacks this component, it logs an error and returns
	/// null.
	/// </summary>
	public static PropertyMallPanel CreatePropertyMallPanel(Transform parent)
	{
		GameObject prefab = Resources.Load("prefabs/PropertyMallPanelNew") as GameObject;
		if (prefab == null){
			Debug.LogError("PropertyMallPanel is null");
			return null;
		}
		Debug.Log("PropertyMallPanel is not null");
		GameObject obj = NGUITools.AddChild( parent.gameObject , prefab);
		if (obj != null){
			PropertyMallPanel dialog = obj.GetComponent<PropertyMallPanel>();
			if (dialog != null){
				float minScale = UIUtils.getMinScale(obj);
				obj.transform.localScale = new Vector3(minScale,minScale,minScale);
				obj.name = prefab.name;
				obj.transform.localPosition = Vector3.zero;
			}else{
				Debug.LogError("dialog == null");
			}
			return dialog;
		}
		return null;
	}
	void Awake()
	{
		
		// Caches the tab ButtonGroup under "kuang" and the item grid. Every fill and clear method
		// below works on this grid.
		btnsGroup = transform.FindChild("kuang").transform.GetComponent<ButtonGroup>();
		propertyGrid = transform.FindChild("Scroll View/Grid").gameObject;
	}
	void Start()
	{
	}
	// Update is called once per frame
	void Update ()
	{
		// Calls the shared EventDispatcher's OnTick every frame for as long as this panel exists.
		EventDispatcher.Instance().OnTick();
	}
	void OnDestroy()
	{
	}
	public void ClearUI()
	{
		propertyLeftWindow.ClearUI();
	}
	public void OnCloseButton()
	{
		// Resets the tab state before destroying the panel. Otherwise a later panel's tab handlers
		// would see their tab as already active and return early without loading anything.
		PropertyDataCenter.Instance.subPanleState = PropertyDataCenter.SubPanelType.SubPanel_NO;
		Destroy(this.gameObject);
		// Runs after Destroy on the same object; Unity defers the destruction to the end of the
		// frame, so the object is still valid here.
		UIUtils.ReleaseModalBack(this.gameObject);
	}
	public void OnInterActivePropertyButton()
	{
		// Clicking the tab that is already active only refreshes the left window. The grid is not
		// rebuilt.
		if (PropertyDataCenter.Instance.subPanleState == PropertyDataCenter.SubPanelType.SubPanel_InterActiveProperty)
		{
			propertyLeftWindow.updateUI();
			return;
		}
		propertyLeftWindow.ClearUI();
		// Looks the ButtonGroup up again if the cached reference is null.
		if (btnsGroup == null)
		{
			btnsGroup = transform.FindChild("kuang").transform.GetComponent<ButtonGroup>();
		}
		// Tab indices are 0 for interactive goods, 1 for tickets and 2 for my properties.
		btnsGroup.ToHightLightAt(0);
		AnimationWaiting();
		Debug.Log("OnInterActivePropertyButton");
		// Set before the request starts, so updateMallItems in the callback finds this tab active.
		PropertyDataCenter.Instance.subPanleState = PropertyDataCenter.SubPanelType.SubPanel_InterActiveProperty;
		// Goods already cached in PropertyPresenter are shown at once; otherwise they are fetched.
		if (PropertyPresenter.Instance.InterActiveProperty != null)
		{
			updateMallItems();
		}else
		{
			// The parsed goods are stored as MallPropertyArray and the grid is filled. On an error
			// the callback does nothing and the grid stays empty.
			StartCoroutine(WWWHelper.GetMallGoods(0 , 0 , 100 , delegate(string error , string response){
				if (error == null){
					MallProperties mallProperties = HttpHelper.ParseMallGoods(response);
					Debug.Log("start to parse Goods");
					PropertyPresenter.Instance.MallPropertyArray = mallProperties;
					updateMallItems();
				}
			})
			);
		}
	}
	public void OnTicketPropertyButton()
	{
		if (PropertyDataCenter.Instance.subPanleState == PropertyDataCenter.SubPanelType.SubPanel_TicketProperty)
		{
			propertyLeftWindow.updateUI();
			return;
		}
		propertyLeftWindow.ClearUI();
		if (btnsGroup == null)
		{
			btnsGroup = transform.FindChild("kuang").transform.GetComponent<ButtonGroup>();
		}
		btnsGroup.ToHightLightAt(1);
		AnimationWaiting();
		Debug.Log("OnTicketPropertyButton");
		PropertyDataCenter.Instance.subPanleState = PropertyDataCenter.SubPanelType.SubPanel_TicketProperty;
		// Shares the fetch with the interactive tab. Which list is shown is decided later in
		// startUpdateMallItems from subPanleState.
		if (PropertyPresenter.Instance.InterActiveProperty != null)
		{
			updateMallItems();
		}else
		{
			StartCoroutine(WWWHelper.GetMallGoods(0 , 0 , 100 , delegate(string error , string response){
				if (error == null){
					MallProperties mallProperties = HttpHelper.ParseMallGoods(response);
					Debug.Log("start to parse Goods");
					PropertyPresenter.Instance.MallPropertyArray = mallProperties;
					updateMallItems();
				}
			})
			);
		}
		
	}
	/// <summary>
	/// Sets repositionNow and also calls Reposition, so the grid lays out the new children
	/// immediately.
	/// </summary>
	private void updateGrid()
	{
		if (propertyGrid != null){
			UIGrid grid = propertyGrid.GetComponent<UIGrid>();
			grid.repositionNow = true;
			grid.Reposition();
		}
	}
	/// <summary>
	/// Has no same-tab check, so it always refetches the player's items from the server. It can be
	/// called directly to refresh that tab.
	/// </summary>
	public void UpdateMyProperties()
	{
		btnsGroup.ToHightLightAt(2);
		AnimationWaiting();
		Debug.Log("OnMyPropertiesButton");
		PropertyDataCenter.Instance.subPanleState = PropertyDataCenter.SubPanelType.SubPanel_MyProperty;
		StartCoroutine(WWWHelper.GetMyProperties(0 , 0 , 100 , delegate(string error , string response){
			if (error == null){
				MyProperties myPropertis = HttpHelper.ParseMyProperties(response); 
				PropertyPresenter.Instance.MyPropertyArray = myPropertis;
				updateMyPropertiesItems();
			}
		})
		);
	}
	public void OnMyPropertiesButton()
	{
		if (PropertyDataCenter.Instance.subPanleState == PropertyDataCenter.SubPanelType.SubPanel_MyProperty)
		{
			propertyLeftWindow.updateUI();
			return;
		}
		propertyLeftWindow.ClearUI();
		UpdateMyProperties();
	}
	/// <summary>
	/// Empties the grid while new data loads.
	/// </summary>
	private void AnimationWaiting()
	{
		UIUtils.removeAllChild(propertyGrid);
	}
	
	/// <summary>
	/// Unselects every grid child that has a PropertyMallItemScript and skips the rest.
	/// </summary>
	public void UnSelectedAllMallItem()
	{
		int childCount = propertyGrid.transform.childCount;
		for (int i = 0 ; i < childCount ;i++)
		{
			GameObject child = propertyGrid.transform.GetChild(i).gameObject;
			PropertyMallItemScript propertyItemNode = child.GetComponent<PropertyMallItemScript>();
			if (propertyItemNode != null){
				propertyItemNode.setUnSelected();
			}
		}
	}
	/// <summary>
	/// Same as above for children that have a MyPropertyMallItemScript.
	/// </summary>
	public void UnSelectedAllMyPropertyItem()
	{
		int childCount = propertyGrid.transform.childCount;
		for (int i = 0 ; i < childCount ;i++)
		{
			GameObject child = propertyGrid.transform.GetChild(i).gameObject;
			MyPropertyMallItemScript propertyItemNode = child.GetComponent<MyPropertyMallItemScript>();
			if (propertyItemNode != null){
				propertyItemNode.setUnSelected();
			}
		}
	}
	/// <summary>
	/// Builds the mall grid one fixed-update step after it is started. The tab state decides
	/// whether the interactive or the ticket list is shown.
	/// </summary>
	public IEnumerator startUpdateMallItems()
	{
		yield return new WaitForFixedUpdate();
		if (propertyGrid != null)
		{
			propertyGrid.transform.hasChanged = true;
			ArrayList mallPropertyList = null;
			if (PropertyDataCenter.Instance.subPanleState == PropertyDataCenter.SubPanelType.SubPanel_InterActiveProperty)
			{
				mallPropertyList = PropertyPresenter.Instance.InterActiveProperty;
			}else if (PropertyDataCenter.Instance.subPanleState == PropertyDataCenter.SubPanelType.SubPanel_TicketProperty)
			{
				mallPropertyList = PropertyPresenter.Instance.TicketProperty;
			}
			int propertycount = mallPropertyList.Count;
			
			// maxPerLine is half the count rounded up, which splits the items over two lines. For
			// example, 5 goods give 5/2+1 = 3 and 6 goods give 3.
			int cellcount = propertycount % 2 ==0 ? propertycount / 2 : propertycount /2 + 1 ;
			propertyGrid.GetComponent<UIGrid>().maxPerLine = cellcount;
			for (int i = 0 ; i < propertycount ;i++)
			{
				
				GameObject prefab = Resources.Load("PropertyMallItem") as GameObject;
				if (prefab == null){
					Debug.LogError("PropertyItem is null");
				}else{
					Debug.Log("PropertyItem is not null");
				}
				GameObject obj = NGUITools.AddChild(propertyGrid.gameObject , prefab);
				if (obj != null){
					obj.name = prefab.name;
					obj.transform.position = new Vector3(0 , 0 , 0);
					obj.transform.localScale = new Vector3(1 , 1 , 1);
					PropertyMallItemScript itemNode = obj.GetComponent<PropertyMallItemScript>();
					// Each list entry is cast to MallProperty.
					itemNode.MallProperty = (MallProperty)mallPropertyList[i];
					itemNode.setBaseroot(baseRoot);
					itemNode.setUnSelected();

					// Items report selection changes to the left window's GameObject.
					itemNode.NotificationObject = propertyLeftWindow.gameObject;
					itemNode.updateData();
				}else{
					Debug.LogError("dialog == null");
				}
			}
			updateGrid();
			// After layout, the first child in hierarchy order is selected so the left window
			// shows an item at once.
			if (propertycount > 0){
				GameObject obj = propertyGrid.transform.GetChild(0).gameObject;
				PropertyMallItemScript itemNode = obj.GetComponent<PropertyMallItemScript>();
				if (itemNode != null){
					itemNode.setSelected();
				}
			}
		}
	}
	/// <summary>
	/// Has the EventBase handler signature and only refills the mall grid.
	/// </summary>
	private void GetMallGoodsCallBack(EventBase eb)
	{
		updateMallItems();
	}
	private void updateMallItems()
	{
		// A mall response that arrives while the my-properties tab is active is ignored, so it
		// cannot overwrite that grid.
		if (PropertyDataCenter.Instance.subPanleState == PropertyDataCenter.SubPanelType.SubPanel_MyProperty)
			{
				return;
			}
			Debug.Log("GetMallGoodsCallBack");
			if (propertyGrid != null){
				UIUtils.removeAllChild(propertyGrid);
				StartCoroutine_Auto(startUpdateMallItems());
			}
	}
	private void updateMyPropertiesItems()
	{
		// The mirror guard: a my-properties response is ignored unless that tab is still active.
		if (PropertyDataCenter.Instance.subPanleState != PropertyDataCenter.SubPanelType.SubPanel_MyProperty)
		{
			return;
		}
		Debug.Log("GetMyPropertiesCallBack");
		if (propertyGrid != null){
			UIUtils.removeAllChild(propertyGrid);
			int propertyCount = 0;
			int stoneCount = 0;
			if (PropertyPresenter.Instance.MyPropertyArray != null)
			{
				propertyCount = PropertyPresenter.Instance.MyPropertyArray.PropertiesCount();
			}
			if (PropertyPresenter.Instance.MyPropertyArray != null)
			{
				stoneCount = PropertyPresenter.Instance.MyPropertyArray.StonesCount();
			}
			int totalCount = propertyCount + stoneCount;
			// With no properties and no stones, the grid stays empty and nothing is selected.
			if ( totalCount == 0)
			{
				return ;
			}else
			{
				// Uses the same two-line split on the combined count. For example, 3 properties
				// and 2 stones give 5 items, so maxPerLine is 3.
				int cellCount = totalCount % 2 == 0 ? totalCount /2 : totalCount / 2 + 1;
				propertyGrid.GetComponent<UIGrid>().maxPerLine = cellCount;
				// Properties are added before stones, so children are properties first and then
				// stones. A missing prefab stops the current loop with break.
				for (int i = 0 ; i < propertyCount ;i++)
				{
					GameObject prefab = Resources.Load("MyPropertyItem") as GameObject;
					if (prefab == null){
						Debug.LogError("PropertyItem is null");
						break;
					}
					Debug.Log("PropertyItem is not null");
					GameObject obj = NGUITools.AddChild(propertyGrid.gameObject , prefab);
					if (obj != null){
						obj.transform.position = new Vector3(0 , 0 , 0);
						obj.transform.localScale = new Vector3(1 , 1 , 1);
						MyPropertyMallItemScript itemNode = obj.GetComponent<MyPropertyMallItemScript>();
						
						itemNode.MyPropertyItem = (MyProperty)PropertyPresenter.Instance.MyPropertyArray.Properties[i];
						itemNode.setBaseRoot(baseRoot);
						itemNode.NotificationObject = propertyLeftWindow.gameObject;
						itemNode.updateData();
					}else{
						Debug.LogError("dialog == null");
					}
				}
				// Stones use the same prefab, filled through StonePropertyItem instead of
				// MyPropertyItem.
				for (int i = 0 ; i < stoneCount; i++)
				{
					GameObject prefab = Resources.Load("MyPropertyItem") as GameObject;
					if (prefab == null){
						Debug.LogError("PropertyItem is null");
						break;
					}
					Debug.Log("PropertyItem is not null");
					GameObject obj = NGUITools.AddChild(propertyGrid.gameObject , prefab);
					if (obj != null){
						obj.transform.position = new Vector3(0 , 0 , 0);
						obj.transform.localScale = new Vector3(1 , 1 , 1);
						MyPropertyMallItemScript itemNode = obj.GetComponent<MyPropertyMallItemScript>();
						itemNode.StonePropertyItem = (StoneProperty)PropertyPresenter.Instance.MyPropertyArray.Stones[i];
						itemNode.setBaseRoot(baseRoot);
						itemNode.NotificationObject = propertyLeftWindow.gameObject;
						itemNode.updateData();
					}else{
						Debug.LogError("dialog == null");
					}
				}
				updateGrid();
				// Both branches select child 0: the first property if there is one, otherwise the
				// first stone.
				if (propertyCount > 0){
					GameObject obj = propertyGrid.transform.GetChild(0).gameObject;
					MyPropertyMallItemScript itemNode = obj.GetComponent<MyPropertyMallItemScript>();
					itemNode.setSelected();
				}else if (stoneCount > 0)
				{
					GameObject obj = propertyGrid.transform.GetChild(0).gameObject;
					MyPropertyMallItemScript itemNode = obj.GetComponent<MyPropertyMallItemScript>();
					itemNode.setSelected();
				}
				Debug.Log("update ok");
			}	
		}
	}
}
