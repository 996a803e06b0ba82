/*
 * Shows a panel for giving one of the player's own items to a friend. The static factory
 * instantiates the prefab under a parent, setFriend stores the recipient, and updatePanel fills in
 * the friend's name, id and portrait before reloading the player's inventory. The inventory is
 * fetched from the server into the PropertyPresenter singleton, then rebuilt as item widgets laid
 * out in one line inside the scroll-view grid. Submit stays hidden until an item widget calls the
 * static SelectedMyPropertyItem. OnSubmitButton then sends the first selected item, with its
 * chosen count, to the friend's user id; on success it reloads the inventory and opens a
 * confirmation window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PropertySendPanel : MonoBehaviour
{
	/// <summary>
	/// Grid under the scroll view that holds one widget per owned property or stone; found in
	/// Awake, then cleared and refilled on every inventory reload.
	/// </summary>
	GameObject propertyGrid;

	/// <summary>
	/// Passed on to every item widget created in the grid.
	/// </summary>
	public GameObject baseRoot;

	/// <summary>
	/// Only one of these two buttons is active at a time; ActiveSubmitButton always switches them
	/// together.
	/// </summary>
	public GameObject SubmitButton;
	public GameObject NoSubmitButton;
	
	/// <summary>
	/// Recipient of the gift. It stays null until setFriend is called, and updatePanel skips the
	/// friend widgets while it is null.
	/// </summary>
	MTexasPokerFrame.Player FriendPlayer = null;
    public GameObject FriendName;
    public GameObject FriendId;
    public GameObject FriendPortrait;

	/// <summary>
	/// Loads the prefab from Resources, adds it as an NGUI child of parent, renames it to the
	/// prefab's name, scales it by UIUtils.getMinScale and centers it. Returns null when the prefab
	/// is missing, and also, after logging, when the instance lacks this component. The rename
	/// matters because SelectedMyPropertyItem finds the panel by name.
	/// </summary>
	public static PropertySendPanel CreatePropertySendPanel(Transform parent)
	{
		GameObject prefab = Resources.Load("prefabs/friend_inf_1") as GameObject;
		if( prefab == null )
		{
			Debug.LogError("PropertySendPanel is null");
			return null;
		}
		else
		{
			Debug.Log("PropertySendPanel is not null");
		}
		GameObject dialogGo = NGUITools.AddChild(parent.gameObject, prefab);
		if( dialogGo != null )
		{
			dialogGo.name = prefab.name;
			PropertySendPanel dialog = dialogGo.GetComponent<PropertySendPanel>();

			if( dialog != null )
			{
                float scale = UIUtils.getMinScale(dialogGo);
                dialogGo.transform.localScale = new Vector3(scale, scale, scale);
                dialogGo.name = prefab.name;
                dialogGo.transform.localPosition = Vector3.zero;
			}
            else
            {
                Debug.LogError("dialog == null");
            }
			return dialog;
		}
		return null;
	}
    // Use this for initialization
	void Awake()  
	{
		// Path is relative to this panel's root, so the prefab must contain Scroll View/Grid.
		propertyGrid = transform.FindChild("Scroll View/Grid").gameObject;
        // NoPortrait is the empty-inventory placeholder; only updateMyPropertiesItems shows it,
        // when the item count is zero.
        transform.FindChild("NoPortrait").gameObject.SetActive(false);


        // Friend widgets stay hidden until updatePanel has a friend to show, and submit starts
        // disabled until an item is selected.
        FriendName.SetActive(false);
        FriendId.SetActive(false);
        FriendPortrait.SetActive(false);
        ActiveSubmitButton(false);
    }
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDestroy()
	{
	}

	public void setFriend(MTexasPokerFrame.Player player)
	{
		FriendPlayer = player;
	}

	public void OnCloseButton()
	{
		// Destroy is deferred to the end of the frame, so the following call still receives a live
		// object.
		Destroy(gameObject);
        UIUtils.ReleaseModalBack(this.gameObject);
	}

	/// <summary>
	/// Walks the grid's children in order and stops at the first widget whose bSelected is set.
	/// Each unselected widget resets selectedItem to null, so after the loop it is non-null only if
	/// a selected widget was found. With no selection nothing happens, and only that first
	/// selection is sent, with the count read from its getCount.
	/// </summary>
	public void OnSubmitButton()
    {
		MyPropertyItemAddSubScript selectedItem = null;
		int count = propertyGrid.transform.childCount;
		for (int i = 0; i < count; ++i)
		{
			GameObject itemGo = propertyGrid.transform.GetChild(i).gameObject;
			selectedItem = itemGo.GetComponent<MyPropertyItemAddSubScript>();
			if (selectedItem != null)
			{
				if (selectedItem.bSelected)
				{
                    break;
				}
                else
                {
                    selectedItem = null;
                }
			}
		}

		if( selectedItem != null && selectedItem.bSelected )
		{
			long targetValue = selectedItem.getCount();
			MTexasPokerFrame.MyProperty property = selectedItem.MyPropertyItem;
            if (property != null)
            {
                // The gift goes to the user id of the friend set through setFriend. On success the
                // inventory is reloaded so the grid matches the server, and a confirmation window
                // is created under the UI Root object. On failure a dialog with a single middle
                // button is shown under this panel's parent.
                StartCoroutine(MTexasPokerFrame.WWWHelper.SendProperty(property.PropertyId, targetValue, FriendPlayer.getUserId(), delegate(string error, string response) {
                    // Starts as the failure text and is replaced only when error is null; only the
                    // failure branch displays it.
                    string msg = "赠送好友道具失败";
                    if (error == null)
                    {
                        msg = "赠送好友道具成功";
                        UpdateMyProperties();

                        //赠送成功提示框
                        PropertySendDoneWindow window = PropertySendDoneWindow.CreatePropertySendDoneWindow(GameObject.Find("UI Root").transform);
                        window.state = PropertySendDoneWindow.DoneState.Done_SendProperty;
                        window.updatePanel();
                    }
                    else
                    {
                        CommonDialog dialog = CommonDialog.ShowCommonDialog(transform.parent, msg, string.Empty);
                        if (dialog != null)
                        {
                            dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "Close");
                        }
                    }
                }));
            }
            else
            {
                Debug.LogError("Item is null");
            }
		}
	}

	/// <summary>
	/// Forces NGUI's grid to lay out its children immediately.
	/// </summary>
	void updateGrid()
	{
		if( propertyGrid != null )
		{
			UIGrid uigrid = propertyGrid.GetComponent<UIGrid>();
			uigrid.repositionNow = true;
			uigrid.Reposition();
		}
	}

	/// <summary>
	/// Clears the grid first, then requests the player's items and stores the parsed result in the
	/// PropertyPresenter singleton before rebuilding. On error the grid is left empty and the
	/// cached array is not replaced.
	/// </summary>
	public void UpdateMyProperties()
    {
        AnimationWaiting();
		StartCoroutine(MTexasPokerFrame.WWWHelper.GetMyProperties(0, 0, 100, delegate(string error, string response)
		{
			if (error == null)
			{
                MTexasPokerUI.PropertyPresenter.Instance.MyPropertyArray = MTexasPokerFrame.HttpHelper.ParseMyProperties(response);
                updateMyPropertiesItems();
			}
		}));
    }

    /// <summary>
    /// Only empties the grid while the request is pending.
    /// </summary>
    void AnimationWaiting()
    {
        UIUtils.removeAllChild(propertyGrid);
    }

	/// <summary>
	/// Clears the selection on every item widget in the grid; children without
	/// MyPropertyItemAddSubScript are skipped.
	/// </summary>
	public void UnSelectedAllMyPropertyItem()
	{
		int count = propertyGrid.transform.childCount;
		for (int i = 0; i < count; ++i)
		{
			GameObject itemGo = propertyGrid.transform.GetChild(i).gameObject;
			MyPropertyItemAddSubScript item = itemGo.GetComponent<MyPropertyItemAddSubScript>();
			if (item != null)
			{
				item.setUnSelected();
			}
		}
	}

	/// <summary>
	/// Static entry point for item widgets. It finds the panel by the GameObject name that the
	/// factory copies from the prefab, then enables submit. Nothing in this class turns submit off
	/// again after Awake.
	/// </summary>
	public static void SelectedMyPropertyItem()
	{
        //打开submit
        PropertySendPanel window = GameObject.Find("friend_inf_1").GetComponent<PropertySendPanel>();
        window.ActiveSubmitButton(true);
	}

    void ActiveSubmitButton(bool bActive)
    {
        SubmitButton.SetActive(bActive);
        NoSubmitButton.SetActive(!bActive);
    }

    /// <summary>
    /// Fills the friend widgets only when a friend is set. The nickname passes through
    /// disposeUserNick before display, and the id is cast to int for the portrait lookup. The
    /// inventory reload runs either way.
    /// </summary>
    public void updatePanel()
    {
        if (FriendPlayer != null)
        {
            FriendName.SetActive(true);
            string fname = FriendPlayer.getNick();
            fname = MTexasPokerFrame.Util.disposeUserNick(fname);
            FriendName.GetComponent<UILabel>().text = fname;

            FriendId.SetActive(true);
            FriendId.GetComponent<UILabel>().text = FriendPlayer.getUserId().ToString();

            MTexasPokerUI.PortraitPresenter.Instance.UpdatePlayerPortrait((int)FriendPlayer.getUserId(), MTexasPokerUI.AVATAR_PORTRAIT.TABLE_FACE, FriendPortrait.GetComponent<UI2DSprite>(), null);
        }
        UpdateMyProperties();
    }

	/// <summary>
	/// Rebuilds the grid from the cached PropertyPresenter array, properties first and then stones,
	/// each as a MyPropertyItemAddSub widget. A null array counts as zero items.
	/// </summary>
	void updateMyPropertiesItems()
	{
		Debug.Log("GetMyPropertiesCallBack");
		if( propertyGrid != null )
		{
			UIUtils.removeAllChild(propertyGrid);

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
            // With nothing to show, the placeholder appears and the grid stays empty.
            if (count == 0)
            {
                transform.FindChild("NoPortrait").gameObject.SetActive(true);
                return;
            }
            transform.FindChild("NoPortrait").gameObject.SetActive(false);

			// Setting maxPerLine to the total keeps every widget in one line; for example, 3
			// properties and 2 stones give 5.
			int maxPerLine = count;
			propertyGrid.GetComponent<UIGrid>().maxPerLine = maxPerLine;

			for (int i = 0; i < PropertiesCount; ++i)
			{
				GameObject prefab = Resources.Load("MyPropertyItemAddSub") as GameObject;
				if( prefab == null )
				{
					Debug.LogError("PropertyItem is null");
					// break leaves only this loop, so the stone loop still tries to load the
					// prefab.
					break;
				}
				else
				{
					Debug.Log("PropertyItem is not null");
				}
				GameObject bagitemGo = NGUITools.AddChild(propertyGrid.gameObject, prefab);
				if( bagitemGo != null )
				{
					// Property widgets are renamed to the prefab name; the stone widgets below are
					// not renamed.
					bagitemGo.name = prefab.name;
					bagitemGo.transform.position = new Vector3(0, 0, 0);
					bagitemGo.transform.localScale = new Vector3(1, 1, 1);

					MyPropertyItemAddSubScript script = bagitemGo.GetComponent<MyPropertyItemAddSubScript>();
                    script.MyPropertyItem = (MTexasPokerFrame.MyProperty)MTexasPokerUI.PropertyPresenter.Instance.MyPropertyArray.Properties[i];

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
                GameObject prefab = Resources.Load("MyPropertyItemAddSub") as GameObject;
                if (prefab == null)
                {
                    Debug.LogError("PropertyItem is null");
                    break;
                }
                else
                {
                    Debug.Log("PropertyItem is not null");
                }
                GameObject bagitemGo = NGUITools.AddChild(propertyGrid.gameObject, prefab);
                if (bagitemGo != null)
                {
                    bagitemGo.transform.position = new Vector3(0, 0, 0);
                    bagitemGo.transform.localScale = new Vector3(1, 1, 1);

                    MyPropertyItemAddSubScript script = bagitemGo.GetComponent<MyPropertyItemAddSubScript>();
                    // Stone widgets fill StonePropertyItem instead of MyPropertyItem.
                    script.StonePropertyItem = (MTexasPokerFrame.StoneProperty)MTexasPokerUI.PropertyPresenter.Instance.MyPropertyArray.Stones[i];

                    script.setBaseRoot(baseRoot);
                    script.updateData();
                }
                else
                {
                    Debug.LogError("dialog == null");
                }
            }
			// Moves the grid back to its local origin before layout.
			propertyGrid.transform.localPosition = new Vector3(0, 0, 0);
            StartCoroutine(updateGridPosition());
			Debug.Log("update ok");
		}
    }

    /// <summary>
    /// Waits one fixed-update step before re-enabling and repositioning the grid, so layout runs
    /// after the frame in which the widgets were added rather than inside the same call.
    /// </summary>
    IEnumerator updateGridPosition()
    {
        yield return new WaitForFixedUpdate();
        if (propertyGrid != null)
        {
            UIGrid gridTable = propertyGrid.GetComponent<UIGrid>();
            if (gridTable != null)
            {
                gridTable.enabled = true;
                gridTable.repositionNow = true;
                gridTable.Reposition();
            }
        }
    }
}
