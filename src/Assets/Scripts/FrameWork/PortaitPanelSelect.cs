/*
 * Runs the portrait picker. `updatePortraitPanel` asks the portrait presenter to load the portrait
 * catalogue and the player's owned portraits. It then fills a one-line grid with one
 * `PortraitItemScript` cell per catalogue entry and marks the entry matching `DefaultId` as
 * selected. Each frame, Update follows whichever cell `UICenterOnChild` has centred: that cell
 * becomes the selection, plays its scale animation and has its name shown. Submit sets an owned
 * portrait or buys an unowned one, then refreshes the cells. `SelectedObject` and `bUpdate` are
 * shared between the panel refresh, the grid fill and the per-frame tracking.
 */
using UnityEngine;
using System.Collections;
using MTexasPokerFrame;

public class PortaitPanelSelect : MonoBehaviour {

	public Transform GridTransform;
	public Transform NameTransform;

	/// <summary>
	/// The cell that Submit acts on. It is null until the grid has been filled and a cell matches
	/// `DefaultId`.
	/// </summary>
	private GameObject SelectedObject;
	/// <summary>
	/// False after `updatePortraitPanel`. The next Update then centres on `SelectedObject` once
	/// before it starts following the scroll view.
	/// </summary>
	private bool bUpdate;

	// Use this for initialization
	void Start () {
		string nick = GameContext.Instance.Player.getNick();
		nick = Util.disposeUserNick( nick );
		if (NameTransform != null && NameTransform.GetComponent<UILabel>() != null)
		{
			NameTransform.GetComponent<UILabel>().text = nick;
		}
	}
	
	// Update is called once per frame
	void Update () {
		updateDetailInformation();
	}
	
	static public void PlaySelectedAudio(){
		// Found by hierarchy path; when the object is missing, nothing plays.
		GameObject go = GameObject.Find("UI Root/PortraitSelectPanel/ButtonAudio");
		if( go != null ){
			go.GetComponent<ButtonAudio>().ClickButton();	
		}
	}

	public void OnSubmitButton()
	{
		if (SelectedObject != null)
		{
			MTexasPokerUI.PortraitItem item = SelectedObject.GetComponent<PortraitItemScript>().Item;
			if(item != null)
			{
				// Owned portraits are set directly; unowned ones go through the buy request.
				// Either way the message comes only from the parsed response, and a request error
				// shows no dialog.
				if(item.owned)
				{
					StartCoroutine(WWWHelper.SetMTUserCartoon(item.Itemid,(string error, string response) => {
						if(error == null) {
							bool bResult = WWWHelper.ParseSetMTUserCartoon(response);
							string strInfo = "设置头像失败!";
							if(bResult)
							{
								strInfo = "设置头像成功!";
								RefreshUserPortrait();
							}
							CommonDialog dialogObj=CommonDialog.ShowCommonDialog(transform,strInfo,string.Empty);
							dialogObj.setButton(CommonDialog.CommonButton.ButtonMiddle,"关闭",null);
						}
					}));
				}
				else 
				{
					StartCoroutine(WWWHelper.BuyMTUserCartoon(item.Itemid,(string error, string response) => {
						if(error == null) {
							bool bResult = WWWHelper.ParseBuyMTUserCartoon(response);
							string strInfo = "设置头像失败!";
							if(bResult)
							{
								strInfo = "设置头像成功!";
								RefreshUserPortrait();
								// After a successful purchase, the lobby's user information is
								// also refreshed through the `Scene_Lobby` on the sibling "Camera"
								// object.
								transform.parent.Find("Camera").GetComponent<Scene_Lobby>().RefreshUserInformation();
							}
							CommonDialog dialogObj=CommonDialog.ShowCommonDialog(transform,strInfo,string.Empty);
							dialogObj.setButton(CommonDialog.CommonButton.ButtonMiddle,"关闭",null);
						}
					}));
				}
			}
		}
	}

	private void RefreshUserPortrait()
	{
		// Re-runs `updateData` on every cell that has an item, so price or owned labels and
		// sprites reflect the new state.
		for (int i = 0; i < GridTransform.childCount; ++i)
		{
			PortraitItemScript item = GridTransform.GetChild(i).GetComponent<PortraitItemScript>();
			if (item.Item != null)
			{
				item.updateData();
			}
		}
	}
	public void updatePortraitPanel(){
		SelectedObject = null;
		bUpdate = false;
		
		// The callbacks are chained: the catalogue loads first, then the current player's portrait
		// request, then the owned IDs are applied. The grid is built only after all three and only
		// when the catalogue is not empty.
		MTexasPokerUI.PortraitPresenter.Instance.EnsureAllPortraitLoaded( () => {
			MTexasPokerUI.PortraitPresenter.Instance.RequstUserPortrait(GameContext.Instance.Player.getID(),false, (int avatarID) => {
				MTexasPokerUI.PortraitPresenter.Instance.ApplyMyOwnedAvartarIDs();
				
				if( MTexasPokerUI.PortraitPresenter.Instance.DictPortrait.Count > 0 ){
					updatePortraitGrid ();
				}
				
			});
		} );
	}
	
	public void EnsurePortraitGridFill()
    {
        if (GridTransform == null)
        {
            return;
        }
		
        UIGrid grid = GridTransform.GetComponent<UIGrid>();
        if (grid == null)
        {
            return;
        }
		
        // Starts with every catalogue ID. IDs that already have cells are removed, leaving those
        // that need new cells. For example, keys {1,2,3} with cells for 1 and 3 create one cell,
        // for 2.
        ArrayList validIDList = new ArrayList( MTexasPokerUI.PortraitPresenter.Instance.DictPortrait.Keys );
        for (int i = 0; i < grid.transform.childCount; ++i) 
        {
            PortraitItemScript item = grid.transform.GetChild(i).GetComponent<PortraitItemScript>();
            // Existing cells get only a label refresh. Cells whose ID is gone from the catalogue
            // stay as they are.
            if (item.Item != null && MTexasPokerUI.PortraitPresenter.Instance.DictPortrait.ContainsKey(item.Item.Itemid))
            {
                item.updateDataLabel();
                validIDList.Remove( item.Item.Itemid );
            }
        }
		
        // With `maxPerLine` equal to the catalogue size, every portrait lies on one line.
        grid.maxPerLine = MTexasPokerUI.PortraitPresenter.Instance.DictPortrait.Count;
		
		// check NeedAdd AddChild
        for (int i = 0; i < validIDList.Count; ++i)
        {
            GameObject portrait = Resources.Load("PortraitPrefab") as GameObject;
            if (portrait == null)
            {
                Debug.LogError("PortraitPrefab is null");
                break;
            }
            GameObject portraitObject = NGUITools.AddChild(GridTransform.gameObject, portrait);
            if (portraitObject != null)
            {
                portraitObject.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
                portraitObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				
                // The cast unboxes the key that the `ArrayList` stores as an object.
                int portraitId = (int)validIDList[i];
                MTexasPokerUI.PortraitItem item = MTexasPokerUI.PortraitPresenter.Instance.DictPortrait[portraitId];
                PortraitItemScript ms = portraitObject.GetComponent<PortraitItemScript>();
                ms.Item = item;
                // Each cell needs this panel: `RunScaleAnimate` finds the grid through
                // `NotifyObject`.
                ms.NotifyObject = this.gameObject;
                ms.updateData();
            }
            else
            {
                Debug.LogError("dialog == null");
            }
        }
    }
	
	private void updatePortraitGrid()
    {
        EnsurePortraitGridFill();
        UIGrid grid = GridTransform.GetComponent<UIGrid>();
		
        // If more than one cell matched `DefaultId`, the last one in child order would be
        // selected.
        foreach (Transform item in GridTransform)
        {
            PortraitItemScript ms = item.GetComponent<PortraitItemScript>();
            if (ms.Item.Itemid == MTexasPokerUI.PortraitPresenter.Instance.DefaultId)
            {
                SelectedObject = item.gameObject;
            }
        }

		
		// Both coroutines wait one fixed update before repositioning or centring the newly added
		// children.
		StartCoroutine( this.updateGridPosition() );
		
		// Unity cannot start a coroutine on an inactive GameObject, so centring is skipped while
		// the panel is hidden.
		if( this.gameObject.activeSelf )
		{
			StartCoroutine( this.SetCenternonPanel() );
		}
    }
	
	private IEnumerator updateGridPosition(){
		yield return new WaitForFixedUpdate();
		Transform gridTransform = GridTransform;
		if( gridTransform != null ){
			UIGrid grid = gridTransform.GetComponent<UIGrid>();
			if( grid != null ){
				grid.repositionNow = true;
				grid.Reposition();
			}
		}
	}
	
	private IEnumerator SetCenternonPanel()
	{
		yield return new WaitForFixedUpdate();
		if (SelectedObject != null)
		{
			PortraitItemScript itemNode = SelectedObject.GetComponent<PortraitItemScript>();
			itemNode.RunScaleAnimate();

			MTexasPokerUI.PortraitItem SelectedPortraitItem = itemNode.Item;
			transform.FindChild("gong_ju/back/Label").gameObject.GetComponent<UILabel>().text = SelectedPortraitItem.name;
		}
	}

	/// <summary>
	/// Called every frame. The first call after a reset centres the grid on the current selection.
	/// Later calls adopt whichever cell `UICenterOnChild` reports as centred.
	/// </summary>
	public void updateDetailInformation(){
		UIGrid grid = GridTransform.GetComponent<UIGrid>();
		
		if( !bUpdate )
		{
			if( SelectedObject != null )
			{
				grid.GetComponent<UICenterOnChild>().CenterOn( SelectedObject.transform );
			}
			bUpdate = true;
			return;
		}
		GameObject newSelectedObject = grid.GetComponent<UICenterOnChild>().centeredObject;
		
		if (newSelectedObject != null && SelectedObject != null)
		{
			PortraitItemScript itemNode = newSelectedObject.GetComponent<PortraitItemScript>();
			MTexasPokerUI.PortraitItem SelectedPortraitItem = SelectedObject.GetComponent<PortraitItemScript>().Item;
			// While the centred cell is still the selection, the call returns early, so the
			// animation and the sound don't replay every frame.
			if(SelectedPortraitItem==itemNode.Item)
			{
				return;
			}
			Debug.Log("update PortraitItem at:"+SelectedPortraitItem.Itemid);
			SelectedObject = newSelectedObject;
			itemNode.RunScaleAnimate();
			if(itemNode!=null)
			{
				transform.FindChild("gong_ju/back/Label").gameObject.GetComponent<UILabel>().text = itemNode.Item.name;
			}
		}
		
	}
	
}
