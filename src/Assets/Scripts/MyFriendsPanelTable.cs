/*
 * Runs the friends table view. It lists FriendsPresenter's friends as friendCell prefabs in a
 * grid, refetches the list about every 60 seconds from Update, and handles search by keyword. A
 * search resets PlayerSearchPresenter's list and paging, fills it from the response, and opens a
 * PlayerSearchPanel under "UI Root" when anything is found, or a tip dialog otherwise. Two static
 * helpers locate the panel at "UI Root/info/MyFriends" so other scripts can redraw it, or remove a
 * deleted cell and refetch.
 */
using UnityEngine;
using System.Collections;
using MTexasPokerFrame;
using MTexasPokerUI;
using LitJson;
using System.Collections.Generic;

public class MyFriendsPanelTable : MonoBehaviour
{
	public GameObject baseRoot;
	public GameObject FriendsGrid;
	public GameObject FriendsScrollView;
	public GameObject SearchFriendInput;
	public GameObject NoFriendObject;
    
	private CommonLoading loadingDialog;
	
    /// <summary>
    /// Seconds accumulated since the last periodic refetch; reset once it passes 60.
    /// </summary>
    private float timer;
	
    // Use this for initialization
    void Awake ()
    {
        // The empty-list placeholder starts hidden until updateFriendsList chooses a view.
        NoFriendObject.SetActive(false);
    }
    
    // Use this for initialization
    void Start ()
    {
    }
    
    // Update is called once per frame
    void Update ()
    {
        EventDispatcher.Instance().OnTick();
        timer += Time.deltaTime;
        // Counting starts when the component updates, so the first automatic refetch comes about
        // 60 seconds in, whether or not queryFriends ran.
        if (timer > 60.0f){
            timer = 0.0f;
            RequestFriends();
        }
    }
    
    public void OnClickSearchButton ()
        {
            // The overlay is stored so the search callback can close it.
            loadingDialog = CommonLoading.ShowCommonLoading (transform, 4f);
            StartSearchPlayer ();
        }

    public void StartSearchPlayer ()
    {
        // The always-true predicate empties the list, and paging is reset to 0 before the new
        // search.
        PlayerSearchPresenter.Instance.PlayerList.RemoveAll (item => {
            return true;
        });
        PlayerSearchPresenter.Instance.PageNo = 0;
        PlayerSearchPresenter.Instance.PlayerCount = 0;
        string keyword = SearchFriendInput.GetComponent<UIInput> ().value;
        StartCoroutine (WWWHelper.SearchPlayerByKeyWord (keyword, delegate(string error, string response) {
            if (error == null) {
                Debug.Log (response);
                List<Player> playerList = WWWHelper.ParseListPlayer (response);
                if (playerList.Count > 0) {
                    PlayerSearchPresenter.Instance.PlayerList.AddRange (playerList);
                }

                // The result count comes from PlayerContainCount rather than from the parsed
                // list's size.
                int count = PlayerSearchPresenter.Instance.PlayerContainCount ();
				
				// Only the success path closes the overlay; the error branch below does not.
				if( loadingDialog != null ){
					loadingDialog.Close();					
				}
                if (count == 0) {
                    TipDialog ("没有你搜索的信息，请重新查找。");
                } else if (count > 0) {
                    // The panel receives the keyword, read again from the input, and "UI Root" as
                    // its base before drawing results.
                    PlayerSearchPanel panel = PlayerSearchPanel.CreatePlayerSearchPanel (GameObject.Find ("UI Root").transform);
                    string username = SearchFriendInput.GetComponent<UIInput> ().value;
                    panel.setKeyWords (username);
                    panel.baseRoot = GameObject.Find ("UI Root");

                    panel.UpdatePlayerItems ();
                }
            } else {

                TipDialog ("没有你搜索的信息，请重新查找。");
            }
        }));
    }

	public void queryFriends()
	{
		if ( FriendsPresenter.Instance.Friends.Count > 0 ) {
            updateFriendsList();
        }else{
			RequestFriends();
		}
		
	}
    
    private void RequestFriends()
    {
        StartCoroutine(WWWHelper.GetQueryFriends(0, QueryFriendsCallBack));
    }
	
	
    public void updateFriendsList()
    {
        int count = FriendsPresenter.Instance.Friends.Count;
        if (count > 0) {
            FriendsScrollView.SetActive(true);
            // Old cells are removed before the coroutine adds one fresh cell per friend.
            UIUtils.removeAllChild( FriendsGrid );
            StartCoroutine( startUpdateFriendsList() );
            if ( NoFriendObject != null ) {
                NoFriendObject.SetActive( false );
            }
        }else{
            FriendsScrollView.SetActive(false);
            if ( NoFriendObject != null ) {
                NoFriendObject.SetActive( true );
            }
        }
    }

	public IEnumerator startUpdateFriendsList()
	{	
		yield return new WaitForFixedUpdate();
		
        UIGrid grid = FriendsGrid.GetComponent<UIGrid> ();

		int count = FriendsPresenter.Instance.Friends.Count;
		
        for( int i = 0; i < count; ++i )
        {
			// Each cell's MyFriendCellScript receives its Player. No item is centered after
			// layout.
			GameObject prefab =  Resources.Load("prefabs/friendCell") as GameObject;
			GameObject friendCell = NGUITools.AddChild(FriendsGrid.gameObject, prefab);
			
			if(friendCell != null){
				
				friendCell.transform.position = new Vector3( 0, 0, 0 );
				friendCell.transform.localScale = new Vector3( 1, 1, 1 );
				
				friendCell.SetActive(true);
				
				Player item = (Player)FriendsPresenter.Instance.Friends[i];
		        
		        MyFriendCellScript itemNode = friendCell.GetComponent<MyFriendCellScript>();
		        itemNode.updateData( item );
				
			}else{
				Debug.LogError("dialog == null");
			}
        }
		
		grid.repositionNow = true;
		grid.Reposition();
	}

	public void QueryFriendsCallBack( JsonData result)
	{
        	updateFriendsList();
	}
	
	public static void RefreshFriendsPanel()
    {
		// Needs an active panel at exactly this path, since GameObject.Find only finds active
		// objects.
		GameObject friendsPanelGameObject = GameObject.Find( "UI Root/info/MyFriends" );
        MyFriendsPanelTable panel = friendsPanelGameObject.transform.GetComponent<MyFriendsPanelTable>();
        panel.updateFriendsList();
	}
    public static void RefreshAllFriends( GameObject deleteObj )
    {
        // The cell is detached and destroyed at once, and the list is then refetched from the
        // server rather than redrawn from the cache.
        deleteObj.transform.parent = null;
        Destroy(deleteObj);
        GameObject friendsPanel = GameObject.Find( "UI Root/info/MyFriends" );
        MyFriendsPanelTable panel = friendsPanel.transform.GetComponent<MyFriendsPanelTable>();
        panel.RequestFriends();
    }
    
    private void TipDialog(string tipStr){
        // Tip dialogs are parented to this panel's parent and carry one middle close button.
        CommonDialog dialog = CommonDialog.ShowCommonDialog(this.transform.parent, tipStr, string.Empty);
        if (dialog != null)
        {
            dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
        }
    }
}
