/*
 * Drives a tabbed user-information screen in which four child panels share one area. Each tab
 * handler calls clickButton, which records the new tab, highlights its button, hides every panel
 * and shows the chosen one; the handler then asks that panel to refresh its data. Update pumps the
 * shared event dispatcher every frame. OnBackButton hides the screen and gives up one reference on
 * the UIUtils modal blocker.
 */
using UnityEngine;
using System.Collections;
using MTexasPokerUI;
using MTexasPokerFrame;

public class UserInfomationPanel : MonoBehaviour
{
    private enum UserinfoState
    {
        UserinfoState_No = -1,
        UserinfoState_MyInfo,
        UserinfoState_DetailInfo,
        UserinfoState_MyFriend,
        UserInfoState_GameInfo,

    }

    //全局变量定义
    private ButtonGroup btnsGroup;
    /// <summary>
    /// Set to UserinfoState_No in Awake, so the first click on any tab passes the change check in
    /// clickButton, even on the first tab that Start already shows.
    /// </summary>
    private UserinfoState CurrentUserInfoState;

    public GameObject MyInfomationPanel;
    public GameObject DetailInfomationPanel;
    public GameObject MyFriendPanel;
    public GameObject MyGameInfoPanel;
    /// <summary>
    /// Filled in Start so that clickButton can hide all four panels in one loop before it shows the
    /// selected one.
    /// </summary>
    private System.Collections.ArrayList PanelArrayList = new System.Collections.ArrayList();
    void Awake() 
    {
        CurrentUserInfoState = UserinfoState.UserinfoState_No;
    }
    // Use this for initialization
    void Start()
    {
        PanelArrayList.Add(MyInfomationPanel);
        PanelArrayList.Add(DetailInfomationPanel);
        PanelArrayList.Add(MyFriendPanel);
        PanelArrayList.Add(MyGameInfoPanel);
        MyInfomationPanel.SetActive(true);
        DetailInfomationPanel.SetActive(false);
        MyFriendPanel.SetActive(false);
        MyGameInfoPanel.SetActive(false);
    }

    void Update()
    {
        //每帧调用events.get()和响应方法
        EventDispatcher.Instance().OnTick();
    }

    /// <summary>
    /// Does nothing when st equals the current state, so a repeated click on the same tab neither
    /// re-highlights nor re-toggles panels, though the caller's refresh call still runs. The button
    /// index is the enum value, so MyInfo through GameInfo map to buttons 0 through 3.
    /// </summary>
    private void clickButton(UserinfoState st) {
        if (CurrentUserInfoState != st)
        {
            CurrentUserInfoState = st;
            if (btnsGroup == null)
            {
                // The ButtonGroup is looked up once, on the first real tab change, under the child
                // named "Top_kuang"; if that child is missing, this line throws.
                btnsGroup = transform.FindChild("Top_kuang").transform.GetComponent<ButtonGroup>();
            }
            btnsGroup.ToHightLightAt((int)st);

            AnimationWaiting();
            Debug.Log("OnInterActivePropertyButton");
            foreach (GameObject go in PanelArrayList)
            {
                go.SetActive(false);
            }
            switch (st)
            {
                case UserinfoState.UserinfoState_MyInfo:
                    MyInfomationPanel.SetActive(true);
                    break;
                case UserinfoState.UserinfoState_DetailInfo:
                    DetailInfomationPanel.SetActive(true);
                    break;
                case UserinfoState.UserinfoState_MyFriend:
                    MyFriendPanel.SetActive(true);
                    break;
                case UserinfoState.UserInfoState_GameInfo:
                    MyGameInfoPanel.SetActive(true);
                    break;
                default:
                    MyInfomationPanel.SetActive(true);
                    break;
            }
        }
    }

    public void OnBackButton() 
    {
        // Each call must match an earlier UIUtils.CreateModalBack, because the blocker is
        // reference-counted and is destroyed only when the count returns to zero.
        gameObject.SetActive(false); 
        UIUtils.ReleaseModalBack(this.gameObject);
    }

    public void OnMyInfomationButton() 
    {
        clickButton(UserinfoState.UserinfoState_MyInfo);
        MyInfomationPanel.GetComponent<MyInfomationPanel>().updateMyInformationBase();
    }

    public void OnDetailInfomationButton() 
    {
        clickButton(UserinfoState.UserinfoState_DetailInfo);
        DetailInfomationPanel.GetComponent<DetailInformationPanel>().updateDetailInformation();
    }

    public void OnMyFriendButton() 
    {
        clickButton(UserinfoState.UserinfoState_MyFriend);
        MyFriendPanel.GetComponent<MyFriendsPanelTable>().queryFriends();
    }

    public void OnMyGameInfoButton() 
    {
        clickButton(UserinfoState.UserInfoState_GameInfo);
        MyGameInfoPanel.GetComponent<MyGameInfoPanel>().updateMyInformationBase();
    }
    

    public void OnSendMyPropertyButton() 
    {
        // The selection is read from a MyFriendsPanel component; with nothing selected, the
        // presenter keeps whatever friend it held before.
        Player p = MyFriendPanel.GetComponent<MyFriendsPanel>().getCurrentSelectedFriend();
        if (p == null) 
        {
            return;
        }

        FriendsPresenter.Instance.setCurrentSelectedFriend(p);

    }


    private void AnimationWaiting() 
    { 

    }

    private void updateMyInfomation() 
    { 

    }

    private void GetMyInfomationBack(EventBase eb) 
    { 
        updateMyInfomation();
    }
}
