/*
 * Drives a friends panel that scrolls friend items in an NGUI grid centered on one child and shows
 * details for whichever friend is centered. queryFriends either uses the cached FriendsPresenter
 * list or requests it, and updateFriendsList rebuilds the grid items from that list one fixed
 * update later. Every frame, Update calls updateDetailInformation, which compares the centered
 * item's Player with SelectedPlayer and reloads labels, portrait, best hand and stats only when it
 * differs. Deletion removes the centered item after the server confirms, then refetches the list.
 */
using UnityEngine;
using System.Collections;
using MTexasPokerFrame;
using MTexasPokerUI;
using LitJson;

public class MyFriendsPanel : MonoBehaviour {

    public GameObject baseRoot;
	public GameObject NickNameLabel;
	public GameObject IdLabel;
	public GameObject MoneyLabel;
	public GameObject WinLostLabel;
	public GameObject WinProLabel;
	
	public GameObject FriendsGrid;
    public GameObject FriendPortrait;
    /// <summary>
    /// Player whose details are shown. updateDetailInformation uses it to skip repeated requests
    /// each frame, and the money callback checks it to ignore answers for a friend no longer
    /// selected.
    /// </summary>
    private Player SelectedPlayer;

    public GameObject SelectedObject;
	
	public GameObject MaxWinLabel;
	/// <summary>
	/// Sprites for the best hand, filled by card position from card_list, so they need at least as
	/// many entries as cards returned.
	/// </summary>
	public GameObject[] MaxCards;
	
    // Use this for initialization
    void Awake () {
    }
	
    // Use this for initialization
    void Start () {
		

	}
	
	// Update is called once per frame
	void Update() {
		// After ticking the shared dispatcher, the panel polls the centered item every frame,
		// since nothing else triggers the detail update.
		EventDispatcher.Instance().OnTick();
        updateDetailInformation();

	}
	
	public void queryFriends()
	{
		// A non-empty cache is reused; only an empty one triggers a server query, whose callback
		// rebuilds the grid.
		if ( FriendsPresenter.Instance.Friends.Count > 0 ) {
            updateFriendsList();
        }else{
			StartCoroutine(WWWHelper.GetQueryFriends(0, QueryFriendsCallBack));
		}
		
	}
	
	public void updateFriendsList() {
		// Clearing the selection lets startUpdateFriendsList choose the middle child again after
		// the rebuild.
		SelectedObject = null;
        int count = FriendsPresenter.Instance.Friends.Count;
		if (count > 0) {
            UIUtils.removeAllChild( FriendsGrid );
            StartCoroutine( startUpdateFriendsList() );
            
            GameObject NoFriendObject = transform.Find( "NoFriend" ).gameObject;
            if ( NoFriendObject != null ) {
                NoFriendObject.SetActive( false );
			}
        }else{
            // With no friends, every child of this panel is hidden, the "NoFriend" child included,
            // and then only "NoFriend" is shown again.
            int childCount = transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child != null)
                {
                    child.gameObject.SetActive(false);
                }
            }
            GameObject NoFriendObject = transform.Find( "NoFriend" ).gameObject;
			if ( NoFriendObject != null ) {
				NoFriendObject.SetActive( true );
			}
		}
	}

	public IEnumerator startUpdateFriendsList()
	{	
		// Building starts one fixed update after the call that removed the old children.
		yield return new WaitForFixedUpdate();
		
        UIGrid grid = FriendsGrid.GetComponent<UIGrid> ();

		int count = FriendsPresenter.Instance.Friends.Count;
		
        for( int i = 0; i < count; ++i )
        {
			// The prefab is loaded on each pass. Each instance is parented to the grid and handed
			// its Player through MyFriendItemScript.updateData.
			GameObject prefab = Resources.Load("FriendItemPrefab") as GameObject;
			GameObject dialog = NGUITools.AddChild(FriendsGrid.gameObject, prefab);
			
			if(dialog != null){
				
				dialog.transform.position = new Vector3( 0, 0, 0 );
				dialog.transform.localScale = new Vector3( 1, 1, 1 );
				
				dialog.SetActive(true);
				
				// Each element of Friends is cast to Player, so a non-Player entry throws here.
				Player item = (Player)FriendsPresenter.Instance.Friends[i];
		        
		        MyFriendItemScript itemNode = dialog.GetComponent<MyFriendItemScript>();
		        itemNode.updateData( item );
				
			}else{
				Debug.LogError("dialog == null");
			}
        }
		
		grid.repositionNow = true;
		grid.Reposition();
		
		// Defaults to the middle child. With 5 items, 5 / 2 = 2 picks the third, and with 4 items
		// index 2 is also picked.
		if ( SelectedObject == null && FriendsGrid.transform.childCount > 0 ) {
			SelectedObject = FriendsGrid.transform.GetChild( FriendsGrid.transform.childCount / 2 ).gameObject;
		}
		
		if ( SelectedObject != null ) {
            // Centering makes this the centeredObject that getCurrentSelectedFriend, deletion and
            // the per-frame detail update read.
            grid.GetComponent<UICenterOnChild>().CenterOn( SelectedObject.transform );
		}
	}

	public void QueryFriendsCallBack( JsonData result)
	{
		// The JSON result is ignored, and the grid is rebuilt from
		// FriendsPresenter.Instance.Friends.
		updateFriendsList();
	}
	
    public Player getCurrentSelectedFriend(){
        Player player = null;
        UIGrid grid = FriendsGrid.GetComponent<UIGrid>();
        // Returns null when nothing is centered; the centered item's player may itself be null.
        GameObject CurrentObj = grid.GetComponent<UICenterOnChild>().centeredObject;
        if (CurrentObj != null)
        {
            MyFriendItemScript dialog = CurrentObj.GetComponent<MyFriendItemScript>();
            player = dialog.player;
        }
        return player;
    }
    
    public void OnDeleteFriendButton() {
        UIGrid grid = FriendsGrid.GetComponent<UIGrid>();
        if (FriendsGrid.transform.childCount < 1)
        {
            return;
        }
        // Only the centered item can be deleted, and only when it has a Player.
        GameObject currentObj = grid.GetComponent<UICenterOnChild>().centeredObject;
        if ( currentObj != null ) {
            MyFriendItemScript dialog = currentObj.GetComponent<MyFriendItemScript>();
            Player player = dialog.player;
            if ( player != null ) {
                // currentObj is captured before the request, so success removes the item that was
                // centered at click time.
                StartCoroutine(WWWHelper.DeleteFriend(player.getUserId(), delegate(JsonData response) {
                    bool reuslt = JsonUtil.getBoolValue(response, "result");
                    if (reuslt)
                    {
                        // Detaching first takes the item out of the grid's children at once,
                        // because Destroy only acts at frame end. The list is then refetched and
                        // rebuilt through QueryFriendsCallBack.
                        currentObj.transform.parent = null;
                        Destroy(currentObj);
                        updateDetailInformation();
                        StartCoroutine( WWWHelper.GetQueryFriends( 0, QueryFriendsCallBack ) );
                        CommonDialog commondialog = CommonDialog.ShowCommonDialog(baseRoot.transform,"删除好友成功", string.Empty);
                        if (commondialog != null)
                        {
                             commondialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭" );
                        }
                    }
                    else
                    {
                        CommonDialog commondialog = CommonDialog.ShowCommonDialog(baseRoot.transform,"删除好友失败", string.Empty);
                        if (commondialog != null)
                        {
                           commondialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭" );
                        }
                    }
                }));
            }
        }
    }
	
	/// <summary>
	/// Writes the friend's largest win and best-hand cards from the getMTBastData response.
	/// </summary>
	private void CallBackMaxWinAndCards( JsonData response)
	{
        
		if (MaxWinLabel != null) {
            string winAmount = JsonUtil.getStringValue(response, "win_amount");

            MaxWinLabel.GetComponent<UILabel>().text = winAmount;
            
            
			MaxWinLabel.SetActive(true);
		}
		
		// Without a non-empty card_list array, every card sprite is hidden.
		JsonData cardList = response["card_list"];
		if(cardList != null && cardList.IsArray && cardList.Count >0 ){
			var cards = new Card[cardList.Count];
			
			for (int i=0; i<cards.Length;i++){
				// Each index encodes rank and suit: rank = index % 13 + 2 with 14 mapped to 1,
				// suit = index / 13 parsed into CardColor. For example, 12 gives rank 14, so 1, in
				// suit 0, and 27 gives rank 3 in suit 2.
				int cardIndex =(int)cardList[i];
				var value = cardIndex%13+2;
				value= value==14 ?1:value;
				CardColor c = (CardColor)(int)Util.EnumParse(typeof(CardColor), cardIndex/13, CardColor.CardColor_Invaild);
				cards[i] = new Card( c , value);
				if(MaxCards[i] != null){
					MaxCards[i].SetActive(true);
                    UIUtils.SetCardSprite(MaxCards[i].GetComponent<UISprite>(), cards[i] );
				}
			}
		}else{
			for (int i=0; i<MaxCards.Length;i++){
				if(MaxCards[i] != null){
					MaxCards[i].SetActive(false);
				}
			}
		}
	}
    
    private void updateUserPortrait(string e, string texturePath)
    {
        // Used as the DownloadAndSaveFile callback. The portrait is drawn at 130 by 130 only when
        // the error argument e is null.
        if(e == null)
        {
            UIUtils.updateUserPortrait(e, texturePath, FriendPortrait.transform, new Vector2(130,130), true);
        }
        
    }
	
	public void updateDetailInformation(){
		
		// With an empty grid nothing changes, and SelectedPlayer keeps its last value.
		if( FriendsGrid.transform.childCount > 0 ) {
            UIGrid grid = FriendsGrid.GetComponent<UIGrid>();
            GameObject currentObj = grid.GetComponent<UICenterOnChild>().centeredObject;
           if ( currentObj != null ) {
                MyFriendItemScript dialog = currentObj.GetComponent<MyFriendItemScript>();
                Player item = dialog.player;
                
                // This is a reference comparison, so the same Player staying centered returns
                // early and the per-frame call does not restart requests.
                if (SelectedPlayer == item)
                {
                    return;
                }
                Debug.Log("update friends portrait");
                SelectedPlayer = item;

                if (item != null)
                {
		            Debug.Log("player:"+item.getNick()+ "url:" + item.getThumbnailURL());
                    
                    // The best-hand area stays hidden until CallBackMaxWinAndCards fills it for
                    // the new friend.
                    MaxWinLabel.SetActive(false);
                    foreach( GameObject cardSprite in MaxCards)
                    {
                        cardSprite.SetActive(false);
                    }

                    StartCoroutine(WWWHelper.getMTBastData(item.getUserId(), CallBackMaxWinAndCards));
                    Transform nickNameTrans = NickNameLabel.transform;
                    nickNameTrans.GetComponent<UILabel>().text=UIUtils.TrimNickName(item.getNick());
                    Transform idTrans = IdLabel.transform;
                    idTrans.GetComponent<UILabel>().text=item.getUserId().ToString();

                    string imageRelativePath = item.getThumbnailURL();
                    
                    StartCoroutine(WWWHelper.DownloadAndSaveFile(imageRelativePath,updateUserPortrait));
					
					// For LineStatus -1, the money label waits for GetFriendInfo and is written
					// only if this friend is still selected when it answers. Other statuses show
					// the stored money at once.
					if(item.LineStatus == -1){
						StartCoroutine(WWWHelper.GetFriendInfo(item.getUserId(), delegate(JsonData callback) {
							if (SelectedPlayer == item)
							{
								MoneyLabel.GetComponent<UILabel>().text = item.getMoney().ToString();
							}
						}));
					}else{
						MoneyLabel.GetComponent<UILabel>().text = item.getMoney().ToString();
					}
                    
                    // A Win of 0 or more is treated as cached, so the stored Win, Lost and WinPro
                    // are shown without a request.
                    if (item.Win >= 0)
                    {
                        int friendWin = item.Win;
                        int friendLost = item.Lost;

                        WinLostLabel.GetComponent<UILabel>().text = friendWin.ToString() + "赢" + friendLost.ToString() + "输";

                        WinProLabel.GetComponent<UILabel>().text = item.WinPro;
                    }
                    else
                    {
                        // If an item with a player is centered when the response arrives, the
                        // stats are stored on this friend's Player so later selections skip the
                        // request. Lost is tableCount - win, so 30 tables with 12 wins shows
                        // 12赢18输. The labels change only when that centered player has this
                        // friend's user id.
                        StartCoroutine(WWWHelper.GetFriendAnalytic(item.getUserId(), delegate(JsonData callback) {
                            UIGrid listGrid = FriendsGrid.GetComponent<UIGrid>();
                            GameObject centeredObj = listGrid.GetComponent<UICenterOnChild>().centeredObject;
                            if (centeredObj != null)
                            {
                                MyFriendItemScript centeredItem = centeredObj.GetComponent<MyFriendItemScript>();
                                Player centeredPlayer = centeredItem.player;
                                if (centeredPlayer != null)
                                {
                                    int win = JsonUtil.getIntValue(callback, "win");
                                    int tableCount = JsonUtil.getIntValue(callback, "tableCount");
                                    string twr = JsonUtil.getStringValue(callback, "twr");

                                    int lost = tableCount -win;

                                    item.Win = win;
                                    item.Lost = lost;
                                    item.WinPro = twr;

                                    if (centeredPlayer.getUserId() == item.getUserId())
                                    {
                                        WinLostLabel.GetComponent<UILabel>().text = win.ToString() + "赢" + lost.ToString() + "输";
                                        WinProLabel.GetComponent<UILabel>().text = twr;
                                    }
                                }
                            }
                        }));
                    }
                }
            }
        }
	}
}
