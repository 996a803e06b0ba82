/*
 * Lists the player's properties and stones as mall item widgets in a grid split over two lines,
 * each widget set to open either a send or a buy popup. RequestAllMyProperty records the panel's
 * mode, fetches the inventory from the server into the PropertyPresenter singleton and rebuilds
 * the grid from it. The mode and UserId are passed to every widget as it is built. Update pumps
 * the shared EventDispatcher every frame.
 */
using UnityEngine;

public class PropertySendShowMallPanel : MonoBehaviour {

    /// <summary>
    /// Only Property_Send changes behavior: widgets get Pop_Send for it and Pop_Buy for every other
    /// value.
    /// </summary>
    public enum State
    {
        Property_NO = 0,
        Property_Show = 1,
        Property_Send = 2
    };

    public GameObject baseRoot;
	GameObject propertyGrid;

	State propertyState = State.Property_Show;

	/// <summary>
	/// Handed to each widget when it is built, so set it before the inventory reply arrives.
	/// </summary>
	public ulong UserId { get; set; }

    // Use this for initialization
	void Awake () 
	{
		propertyGrid = transform.FindChild("back/Scroll View/Grid").gameObject;
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Ticks the global dispatcher from this panel, so queued events are processed each frame
        // while this panel exists.
        EventDispatcher.Instance().OnTick();
	}
	
	void OnDestroy()
	{
	}

	/// <summary>
	/// Stores the mode first so the callback builds widgets with it. The grid is cleared after the
	/// request starts, and updateMallItems clears it again before refilling, so widgets from an
	/// earlier load do not remain. On error nothing is rebuilt.
	/// </summary>
	public void RequestAllMyProperty(State panelState)
	{
		propertyState = panelState;

		StartCoroutine(MTexasPokerFrame.WWWHelper.GetMyProperties(0, 100, delegate(string error, string response)
		{
			if (error == null)
			{
                MTexasPokerUI.PropertyPresenter.Instance.MyPropertyArray = MTexasPokerFrame.HttpHelper.ParseMyProperties(response);
                updateMallItems();
			}
		}));

        AnimationWaiting();
	}

    void AnimationWaiting()
    {
        UIUtils.removeAllChild(propertyGrid);
    }

	void updateMallItems()
	{
		Debug.Log("GetMyPropertiesCallBack");
		if( propertyGrid != null )
		{
			UIUtils.removeAllChild(propertyGrid);

			UIGrid uigrid = propertyGrid.GetComponent<UIGrid>();

            int PropertiesCount = 0;
            if (MTexasPokerUI.PropertyPresenter.Instance.MyPropertyArray != null)
            {
                PropertiesCount = MTexasPokerUI.PropertyPresenter.Instance.MyPropertyArray.PropertiesCount();
            }
            int StonesCount = 0;
            if (MTexasPokerUI.PropertyPresenter.Instance.MyPropertyArray != null)
            {
                StonesCount = MTexasPokerUI.PropertyPresenter.Instance.MyPropertyArray.StonesCount();
            }
            
            int count = PropertiesCount + StonesCount;

			if (count == 0)
			{
				// No placeholder is shown for an empty inventory; the grid just stays empty.
				return;
			}

			// Ceiling of half the total, which splits the widgets across two lines: 5 items give 3
			// per line, and 4 give 2.
			int maxPerLine = (count % 2) == 0 ? count / 2 : count / 2 + 1;
			propertyGrid.GetComponent<UIGrid>().maxPerLine = maxPerLine;

			for (int i = 0; i < PropertiesCount; ++i)
			{
				GameObject prefab = Resources.Load("MyPropertyItem") as GameObject;
				if( prefab == null )
				{
					Debug.LogError("PropertyItem is null");
					// A missing prefab returns at once, which skips the stone loop and the
					// reposition.
					return;
				}
				else
				{
					Debug.Log("PropertyItem is not null");
				}
				GameObject bagitemGo = NGUITools.AddChild(propertyGrid, prefab);
				if( bagitemGo != null )
				{
					bagitemGo.transform.position = new Vector3(0, 0, 0);
					bagitemGo.transform.localScale = new Vector3(1, 1, 1);

					MyPropertyMallItemScript script = bagitemGo.GetComponent<MyPropertyMallItemScript>();
                    script.MyPropertyItem = (MTexasPokerFrame.MyProperty)MTexasPokerUI.PropertyPresenter.Instance.MyPropertyArray.Properties[i];

                    PropertyPopWindow.PopType popType = (State.Property_Send == propertyState) ? PropertyPopWindow.PopType.Pop_Send : PropertyPopWindow.PopType.Pop_Buy;
					script.setPopType(popType);
					script.UserId = UserId;
					script.setBaseRoot(baseRoot);
					script.updateData();
				}
				else
				{
					Debug.LogError("dialog == null");
				}
			}
            for (int i = 0; i < StonesCount; ++i)
            {
                GameObject prefab = Resources.Load("MyPropertyItem") as GameObject;
                if (prefab == null)
                {
                    Debug.LogError("PropertyItem is null");
                    return;
                }
                else
                {
                    Debug.Log("PropertyItem is not null");
                }
                GameObject bagitemGo = NGUITools.AddChild(propertyGrid, prefab);
                if (bagitemGo != null)
                {
                    bagitemGo.transform.position = new Vector3(0, 0, 0);
                    bagitemGo.transform.localScale = new Vector3(1, 1, 1);

                    MyPropertyMallItemScript script = bagitemGo.GetComponent<MyPropertyMallItemScript>();
                    script.StonePropertyItem = (MTexasPokerFrame.StoneProperty)MTexasPokerUI.PropertyPresenter.Instance.MyPropertyArray.Stones[i];
                    
                    PropertyPopWindow.PopType popType = (State.Property_Send == propertyState) ? PropertyPopWindow.PopType.Pop_Send : PropertyPopWindow.PopType.Pop_Buy;
                    script.setPopType(popType);
                    script.UserId = UserId;
                    script.setBaseRoot(baseRoot);
                    script.updateData();
                }
                else
                {
                    Debug.LogError("dialog == null");
                }
            }
			// Lays out all new widgets immediately, in the same call that added them.
			uigrid.repositionNow = true;
			uigrid.Reposition();
			Debug.Log("update ok");
		}
    }

	/// <summary>
	/// Takes an EventBase like an event handler, ignores it, and rebuilds from the cached array.
	/// </summary>
	void GetMallGoodsCallBack(EventBase eb)
	{
		updateMallItems();
	}
}
