/*
 * Builds and fills a panel of player search results. The panel is created from a prefab, and
 * players are fetched from the server by keyword. Fetched players are appended to the shared
 * `PlayerSearchPresenter.Instance.PlayerList`, and the grid's child cells are then brought into
 * line with that list. Call `setKeyWords` before `UpdatePanel` or `ReuqestMorePlayer`, because
 * each request sends the stored keyword. While fewer players are loaded than the presenter's
 * `PlayerCount`, a "more" item is kept as the last grid child, and each press of it repeats the
 * request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MTexasPokerFrame;
public class PlayerSearchPanel : MonoBehaviour   {


	/// <summary>
	/// Found in Awake. It holds one `PlayerSearchCellScript` cell per listed player and, at times,
	/// one `PlayerMoreItem` child.
	/// </summary>
	GameObject PlayerGrid;
	/// <summary>
	/// Sent with every search request. It stays empty until `setKeyWords` is called.
	/// </summary>
	private string keyWords = string.Empty;

	public GameObject baseRoot;
	/// <summary>
	/// Hidden in Start and shown only through the static `ShowTipLabel`.
	/// </summary>
	GameObject TipLabel;

	/// <summary>
	/// Adds the prefab under `parent` with NGUI, resets its position and scale, and copies the
	/// parent's layer. It returns null when the prefab can't be loaded. If the instance lacks a
	/// `PlayerSearchPanel` component, it logs an error and returns that null component.
	/// </summary>
	public static PlayerSearchPanel CreatePlayerSearchPanel(Transform parent){
		GameObject dialogPrefab = Resources.Load("prefabs/friends_seek") as GameObject;
		if (dialogPrefab == null)
		{
			Debug.LogError("friends_seek is null");
			return null;
		}
		GameObject dialogObject = NGUITools.AddChild(parent.gameObject,dialogPrefab);
		if( dialogObject !=null ){
			dialogObject.name = dialogPrefab.name;
			PlayerSearchPanel dialog = dialogObject.GetComponent<PlayerSearchPanel>();
			if( dialog != null ){
				dialog.transform.position = new Vector3(0.0f,0.0f, 0.0f);
				dialog.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				dialog.gameObject.layer = parent.gameObject.layer;
			}else{
				Debug.LogError("dialog == null");
			}
			return dialog;
		}
		return null;
	}

	void Awake(){
		// These paths must match the prefab hierarchy. A missing child makes `.gameObject` throw a
		// NullReferenceException here.
		PlayerGrid = transform.FindChild( "Scroll View/Grid").gameObject;
		TipLabel = transform.FindChild("Label").gameObject;
	}

	void Start(){
		TipLabel.SetActive ( false );
	}

	void Update(){

	}

	public void OnClosePanel(){
		Destroy (this.gameObject);
	}

	public void  UpdatePanel(){
		// Cached presenter data is drawn straight away; the server is asked only when nothing has
		// been loaded yet.
		if( MTexasPokerUI.PlayerSearchPresenter.Instance.PlayerContainCount() > 0 ){
			UpdatePlayerItems();
		}else{
			ReuqestMorePlayer();
		}
	}
	public void setKeyWords( string key ){
		keyWords = key;
	}
	public void ReuqestMorePlayer(){
		// The callback runs when the coroutine ends. On success the grid is rebuilt even if no new
		// players came back. Any error shows a tip dialog instead.
		this.StartCoroutine(WWWHelper.SearchPlayerByKeyWord( keyWords, (string error, string response) => {
			if (error == null){
				Debug.Log(response);
				HttpHelper.ParseMailList(response);
				List<Player> list = WWWHelper.ParseListPlayer(response);
				// `AddRange` appends, so the list grows with each successful request, and the
				// "more" item logic below depends on that growing count.
				if( list.Count > 0 ){
					MTexasPokerUI.PlayerSearchPresenter.Instance.PlayerList.AddRange(list);
				}
				UpdatePlayerItems();
			}else{
				TipDialog("没有你搜索的信息，请重新查找。");
			}
		}));
	}
	public void OnMorePlayerButton(){
		ReuqestMorePlayer ();
	}
	static public void ShowTipLabel(){
		// Looks the panel up by path, so it is found only when the panel sits directly under "UI
		// Root" with the name given in `CreatePlayerSearchPanel`.
		PlayerSearchPanel dialog = GameObject.Find("UI Root/friends_seek").GetComponent<PlayerSearchPanel>();
		if( dialog != null )
		{
			dialog.TipLabel.SetActive( true );
		}

	}
	
	public void UpdatePlayerItems(){
		
		Debug.Log("UpdateMailItems");
		
		if( PlayerGrid != null ){
			int containCount = MTexasPokerUI.PlayerSearchPresenter.Instance.PlayerContainCount();
			UIGrid grid = PlayerGrid.GetComponent<UIGrid>();
			// With `maxPerLine` equal to the total player count, all cells lie on one line.
			grid.maxPerLine = MTexasPokerUI.PlayerSearchPresenter.Instance.PlayerCount;
			int childCount = grid.transform.childCount;
			Transform moreButton = null;
			
			// Finds the first child that carries `PlayerMoreItem`; that child is the "more" item.
			for(int i = 0; i < childCount; ++ i ){
				Transform child = grid.transform.GetChild(i);
				PlayerMoreItem item = child.GetComponent<PlayerMoreItem>();
				if( item != null ){
					moreButton = child;
					break;
				}
			}
			
			if( moreButton != null ){
				// Detaching the "more" item keeps it out of the cell scan. Reattaching it later
				// makes it the last child, after any new cells.
				moreButton.parent = null;
				Debug.LogWarning("miretro delete the more button.");
			}
			
			childCount = grid.transform.childCount;
			// Starts as a copy of every listed player. Each player that already has a cell is
			// removed, which leaves only the players that need new cells. For example, list
			// {A,B,C} with cells A and B refreshes A and B and creates one cell for C.
			ArrayList nowPlayerList = new ArrayList( MTexasPokerUI.PlayerSearchPresenter.Instance.PlayerList );
            for (int i = 0; i < childCount; ++i)
            {
                PlayerSearchCellScript item = grid.transform.GetChild(i).GetComponent<PlayerSearchCellScript>();
                // Cells whose player is no longer in the list are neither refreshed nor removed.
                if (item != null && MTexasPokerUI.PlayerSearchPresenter.Instance.PlayerList.Contains(item.player))
                {
                    item.updateData();
                    nowPlayerList.Remove(item.player);
                }
            }
            int addNum = 0;
            foreach (Player player in nowPlayerList)
            {
                GameObject playerItem = Resources.Load("prefabs/friend_seek") as GameObject;
                if (playerItem == null)
                {
                    Debug.LogError("MailItem is null");
                    return;
                }
                GameObject playerItemObject = NGUITools.AddChild(PlayerGrid.gameObject, playerItem);
                if (playerItemObject != null)
                {
                    playerItemObject.name = playerItem.name;
                    playerItemObject.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
                    playerItemObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                    playerItemObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    playerItemObject.layer = PlayerGrid.layer;
                    PlayerSearchCellScript ms = playerItemObject.GetComponent<PlayerSearchCellScript>();
                    if (ms != null)
                    {
                        ms.player = player;
                        addNum++;
                        ms.updateData();
                    }
                }
                else
                {
                    Debug.LogError("dialog == null");
                }
            }
			
			// The "more" item stays only while loaded players are fewer than `PlayerCount`. For
			// example, 20 of 35 keeps it; 35 of 35 destroys it.
			if( MTexasPokerUI.PlayerSearchPresenter.Instance.PlayerList.Count < MTexasPokerUI.PlayerSearchPresenter.Instance.PlayerCount ){
				if( moreButton != null ){
					moreButton.parent = PlayerGrid.transform;
					Debug.LogWarning("miretro delete the more button.");
				}else {
					// Used only when no "more" item existed. The new item is given `baseRoot`
					// through `setBaseRoot`.
					GameObject moreObject = Resources.Load("MailMoreItem") as GameObject;
					if (moreObject == null)
					{
						Debug.LogError("MailMoreItem is null");
						return ;
					}
					GameObject moreObjectResult = NGUITools.AddChild(PlayerGrid.gameObject, moreObject);
					if( moreObjectResult != null )
					{
						moreObjectResult.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
						moreObjectResult.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
						moreObjectResult.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
						moreObjectResult.layer = PlayerGrid.layer;
						PlayerMoreItem moreButtonScript = moreObjectResult.GetComponent<PlayerMoreItem>();
						if (moreButtonScript != null){
							moreButtonScript.setBaseRoot(baseRoot);
						}
					}
					else
					{
						Debug.LogError("MailMoreItem == null");
					}
				}
			}else{
				if( moreButton != null ){
					// Detaching first takes the item out of the grid at once, so `Reposition`
					// ignores it even though `Destroy` only takes effect at the end of the frame.
					moreButton.parent = null;
					Destroy(moreButton.gameObject);
				}
			}
			updateGridPosition();	
			Debug.Log("update ok");
		}
	}
	
	void TipDialog(string tipStr){
		// The dialog is placed under the panel's parent and gets a single middle button.
		CommonDialog dialog = CommonDialog.ShowCommonDialog(this.transform.parent,tipStr, string.Empty);
		if (dialog != null)
		{
			dialog.setButton(CommonDialog.CommonButton.ButtonMiddle,this,null,"关闭");
		}
	}
	
	void updateGridPosition(){
		
		if( PlayerGrid  != null ){
			UIGrid grid = PlayerGrid.GetComponent<UIGrid>();
			if( grid != null ){
				// Setting the flag and calling `Reposition` lays the new children out in this
				// frame rather than on NGUI's next update.
				grid.repositionNow = true;
				grid.Reposition();
			}
		}
	}
}
