/*
 * Arena list scene for the current table-list game type and a chosen level. Start registers the
 * scene with LobbyPresenter and TablePresenter and shows the player's nick and money. It then
 * either draws cached arenas or requests them behind a loading spinner. RefreshArenaList reuses or
 * creates one cards_yuan item per arena and repositions the grid a fixed update later. Each frame
 * drains queued responses, sends a heartbeat every 30 seconds and sends a contest check every 5
 * seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using MTexasPokerUI;
using MTexasPokerFrame;
using LanraVio;

public class Scene_ArenaList : MonoBehaviour
{
    const long offset_Height = 10;      //滚动页之前的顶部滑动的高度
    public GameObject scrollView;
    public Transform tableGrid;
    public GameObject topNode;

    UILabel nickNameLabel;
    UILabel moneyLabel;
    private GameObject arenaItemPrefab;
    private CommonLoading loading;
    /// <summary>
    /// Counts down in seconds; on reaching zero a heartbeat is sent and the timer restarts at 30.
    /// </summary>
    float heartbeatTimer = 30f;//30s
    float checkMyContestTime = 5f; //与服务器同步，检查是否有比赛信息
    /// <summary>
    /// Also decides which arenas RefreshArenaList reads and which level button shows its selected
    /// sprites.
    /// </summary>
    private GameLevel curGameLevel = GameLevel.Beginner;

    public UISprite spriteButtonBeginner;
    public UISprite spriteButtonMiddle;
    public UISprite spriteButtonAdvance;
    public UISprite spriteButtonExpert;

    public UISprite spriteButtonBeginnerBg;
    public UISprite spriteButtonMiddleBg;
    public UISprite spriteButtonAdvanceBg;
    public UISprite spriteButtonExpertBg;

    public UIState allInButtonState;
    void Start()
    {
        // These registrations are cleared again in OnDestroy.
        LobbyPresenter.Instance.TableListScene = this;
        TablePresenter.Instance.TableListScene = this;
        SoundPresenter.Instance.Play("sound/music13");
        SetUIContent();
        UIUtils.resetBackgroundMusicVolume(gameObject);
        UIUtils.ResetModalWidgetRefCount(gameObject);
        // Clears any items already under the grid before the list is filled.
        UIUtils.removeAllChild(tableGrid.gameObject);
        if (arenaItemPrefab == null){
            arenaItemPrefab =  Resources.Load("prefabs/cards_yuan") as GameObject;
        }
        setButtonStatus(true);
        // Game types other than GameType_TexasHD and GameType_Omaha load nothing here. While data
        // is not yet cached, the spinner stays open, and RefreshArenaList is what closes it.
        if (LobbyPresenter.Instance.CurTableListType == GameType.GameType_TexasHD) {
            if (GameContext.Instance.TexasArenaDataRetrieved) {
                RefreshArenaList();
            } else {
                showLoading();
               LobbyPresenter.Instance.sendGetArenaList(GameType.GameType_TexasHD);
            }
        } else if (LobbyPresenter.Instance.CurTableListType == GameType.GameType_Omaha) {
            if (GameContext.Instance.OmahaArenaDataRetrieved) {
                RefreshArenaList();
            } else {
                showLoading();
               LobbyPresenter.Instance.sendGetArenaList(GameType.GameType_Omaha);
            }
        }
        if(allInButtonState!=null){
            // The button shows its highlighted state when all-in mode is off, and its normal state
            // when it is on.
            if(!UIUtils.IsArenaAllInMode){
                allInButtonState.ToHightLightState();
            }else{
                allInButtonState.ToNormalState();
            }
        }
    }

    void Update()
    {
        // Queued responses are handled every frame before the timers advance.
        ResponseDelegate.Instance.HandleResponse();
        heartbeatTimer -= Time.deltaTime;
        if (heartbeatTimer <= 0)
        {
            // The timer is reset to a fixed 30 rather than carrying over the overshoot, so beats
            // are at least 30 seconds apart.
            heartbeatTimer = 30f;
            LobbyPresenter.Instance.sendHeartBeatCommand();
        }
        checkMyContestTime -= Time.deltaTime;
        if (checkMyContestTime < 0f) {
            checkMyContestTime = 5f;
            checkContest();
        }
    }


    void OnDestroy()
    {
        // Closes any spinner and unregisters from both presenters, so they no longer refer to this
        // destroyed scene.
        stopLoading();
        arenaItemPrefab = null;
        LobbyPresenter.Instance.TableListScene = null;
        TablePresenter.Instance.TableListScene = null;
    }

    //应用暂停
    void OnApplicationPause(bool paused)
    {
        GameContext.Instance.onPause(paused);
    }

    //用用户信息初始化界面文本内容
    public void SetUIContent()
    {
        // The labels are looked up before the null-player check, so they are cached even when no
        // player is loaded.
        nickNameLabel = topNode.transform.FindChild("NicknameLabel").GetComponent<UILabel>();
        moneyLabel = topNode.transform.FindChild("GoldMoneyLabel").GetComponent<UILabel>();
        
        var player = GameContext.Instance.Player;

        //顶部自己信息设置
        if (player == null)
            return;
        string nick = player.getNick();
        // The part from the last '@' is cut only when something follows it: "bob@host" becomes
        // "bob", while "bob@" is kept. The result is then capped at 9 characters, so
        // "averylongname" shows as "averylong".
        int atIndex = nick.LastIndexOf("@");
        int nickLength = nick.Length;
        if (atIndex != -1 && atIndex + 1 < nickLength)
        {
            nick = nick.Remove(atIndex);
        }
        if (nick != null && nick.Length > 9)
        {
            nick = nick.Substring(0, 9);
        }
        nickNameLabel.text = nick;
        moneyLabel.text = Util.numberToString(player.getMoney());
    }

    //返回大厅按钮处理
    public void OnClickButtonGoBack()
    {
        //主动断开牌桌连接
        if (TablePresenter.Instance.TableConnection != null)
        {
            // The table connection is closed and cleared before the lobby loads, so no table
            // session outlives this scene.
            TablePresenter.Instance.TableConnection.Disconnect();
        }
        TablePresenter.Instance.TableConnection = null;

        //返回大厅
        Scene_Switch.SwtichToScene(ScriptVariable.Scene_Lobby);
    }

    //弹出对话框，加入牌桌失败(筹码不足)
    public void ShowTipDialog()
    {
        CommonDialog commonDialog = CommonDialog.ShowCommonDialog(this.transform, "加入牌桌失败！", "提示");
        commonDialog.setButton(CommonDialog.CommonButton.ButtonLeft, "关闭", null);
        // The right button opens the recharge shop under "UI Root" on its gold tab.
        commonDialog.setButton(CommonDialog.CommonButton.ButtonRight, "充值", () =>
        {
          
            RechargeMallPanel dialog = RechargeMallPanel.CreateRechargeMallPanel(GameObject.Find("UI Root").transform);
            if (dialog != null) {
                dialog.OnGoldPanel();
            }
        });
        
    }

    //返回大厅的协程
    public IEnumerator SwitchBackScene()
    {
        // Loads the lobby asynchronously; the coroutine ends once loading has completed.
        yield return Application.LoadLevelAsync(ScriptVariable.Scene_Lobby);
    }

    //加入游戏的协程入口
    public void DoJoinGameTable()
    {
        StartCoroutine(switch2Table());
    }
    //加入牌桌协程
    IEnumerator switch2Table()
    {
        yield return Application.LoadLevelAsync(ScriptVariable.Scene_Table);
    }

    /// <summary>
    /// Changes only the sprites of the button for curGameLevel. check true gives the selected names
    /// ending in 1, and false gives the plain names.
    /// </summary>
    private void setButtonStatus(bool check)
    {
        switch (curGameLevel)
        {
            case GameLevel.Beginner:
                if (check)
                {
                    spriteButtonBeginner.spriteName = "chu_ji1";
                    spriteButtonBeginnerBg.spriteName = "di_niu1";
                }
                else
                {
                    spriteButtonBeginner.spriteName = "chu_ji";
                    spriteButtonBeginnerBg.spriteName = "di_niu";
                }
                break;
            case GameLevel.Middle:
                if (check)
                {
                    spriteButtonMiddle.spriteName = "zhong_ji1";
                    spriteButtonMiddleBg.spriteName = "di_niu1";
                }
                else
                {
                    spriteButtonMiddle.spriteName = "zhong_ji";
                    spriteButtonMiddleBg.spriteName = "di_niu";
                }
                break;
            case GameLevel.Advanced:
                if (check)
                {
                    spriteButtonAdvance.spriteName = "gao_ji1";
                    spriteButtonAdvanceBg.spriteName = "di_niu1";
                }
                else
                {
                    spriteButtonAdvance.spriteName = "gao_ji";
                    spriteButtonAdvanceBg.spriteName = "di_niu";
                }
                break;
            case GameLevel.Expert:
                if (check)
                {
                    spriteButtonExpert.spriteName = "zhuan_jia1";
                    spriteButtonExpertBg.spriteName = "di_niu1";
                }
                else
                {
                    spriteButtonExpert.spriteName = "zhuan_jia";
                    spriteButtonExpertBg.spriteName = "di_niu";
                }
                break;
            default:
                break;
        }
    }

    private void clickButton(GameLevel level)
    {
        // Order matters here: the old level's button is reset before curGameLevel changes, and
        // only then is the new one selected.
        setButtonStatus(false);
        curGameLevel = level;
        setButtonStatus(true);
    }

    //初级菜单按钮处理
    public void OnClickButtonAzeroth()
    {
        // Choosing the level already shown does nothing, so the list is not rebuilt.
        if(curGameLevel != GameLevel.Beginner){
            clickButton(GameLevel.Beginner);
            RefreshArenaList();
        }
    }

    //中级菜单按钮处理
    public void OnClickButtonBurning()
    {
        if(curGameLevel != GameLevel.Middle){
            clickButton(GameLevel.Middle);
            RefreshArenaList();
        }
    }

    //高级菜单按钮处理
    public void OnClickButtonLichKing()
    {
        if(curGameLevel != GameLevel.Advanced){
            clickButton(GameLevel.Advanced);
            RefreshArenaList();
        }
    }

    //专家菜单按钮处理
    public void OnClickButtonCataclysm()
    {
        if(curGameLevel != GameLevel.Expert){
            clickButton(GameLevel.Expert);
            RefreshArenaList();
        }
    }

    //游戏设置
    public void OnClickButtonSetting()
    {
        SettingPanel dialog = SettingPanel.CreateSettingPanel(transform);
        dialog.transform.localPosition = new Vector3(0, 0, 0);
        dialog.gameObject.layer = transform.gameObject.layer;
        dialog.updateUI();
    }

    public void OnAllInButton() {
        // Each item is passed the mode as it was before this click. The flag is toggled only after
        // every item has flipped.
        if (tableGrid != null) {
            for(int i = 0; i < tableGrid.transform.childCount; i++) {
                var arenaItem = tableGrid.transform.GetChild(i).GetComponent<ArenaItem>();
                if (arenaItem) {
                    arenaItem.doFlipCard(UIUtils.IsArenaAllInMode);
                }
            }
        }
        UIUtils.IsArenaAllInMode = !UIUtils.IsArenaAllInMode;
    }

    private GameObject loadPrefab(int iCnt)
    {
        // The prefab is loaded on every call, and the method returns null if it is missing. The
        // new child is reset to the origin, unit scale and the grid's layer.
        GameObject prefab = Resources.Load("prefabs/cards_yuan") as GameObject;
        if(prefab == null)
        {
            return null;
        }

        GameObject objCards = NGUITools.AddChild(tableGrid.gameObject, prefab);
        if( objCards != null )
        {
            objCards.name = prefab.name;
            objCards.transform.position = new Vector3(0, 0, 0);
            objCards.transform.localPosition = new Vector3(0, 0, 0);
            objCards.transform.localScale = new Vector3(1, 1, 1);
            objCards.layer = tableGrid.gameObject.layer;     //设置对应层次
        }

        return objCards;
    }

    public void RefreshArenaList()
    {
        stopLoading();
        // Arenas are read from GameContext for the current game type and level. A null or empty
        // list just clears the grid.
        List<GameArena> newArenas = GameContext.Instance.getArenaList(LobbyPresenter.Instance.CurTableListType, curGameLevel);
        if (newArenas == null || newArenas.Count == 0) {
            UIUtils.removeAllChild(tableGrid.gameObject);
            return;
        }
        SpringPanel springPanel = scrollView.GetComponent<SpringPanel>();
        if(springPanel != null )
        {
        springPanel.strength =20f;
        }
        // With fewer children than arenas, existing children are updated in place and only the
        // shortfall is created. For example, 3 children and 5 arenas update items 0 to 2 and add
        // items 3 and 4. With as many or more children than arenas, the grid is cleared and every
        // item is rebuilt.
        if (tableGrid.childCount < newArenas.Count) {
            ArenaItem.resetStartIndex();
            int existingItemCount = tableGrid.transform.childCount;
            int index = 0;
            for (; index < existingItemCount; index++) {
                GameArena arena = newArenas[index];
                GameObject obj = tableGrid.GetChild(index).gameObject;
                ArenaItem arenaItem = tableGrid.GetChild(index).GetComponent<ArenaItem>();
                arenaItem.updateData(arena, UIUtils.IsArenaAllInMode);
                UIUtils.setSoundEffectVolume(obj);
            }
            for (int i = newArenas.Count; index < i; index++) {
                GameArena arena = newArenas[index];
                GameObject obj = loadPrefab(0);
                // New children are appended at the end, so GetChild(index) reaches the item just
                // created.
                ArenaItem arenaItem = tableGrid.GetChild(index).GetComponent<ArenaItem>();
                arenaItem.updateData(arena, UIUtils.IsArenaAllInMode);
                UIUtils.setSoundEffectVolume(obj);
            }
        } else {
            UIUtils.removeAllChild(tableGrid.gameObject);
            ArenaItem.resetStartIndex();
            foreach (GameArena arena in newArenas)
            {
                GameObject obj = loadPrefab(0);
                ArenaItem arenaItem = obj.GetComponentInChildren<ArenaItem>();
                arenaItem.updateData(arena, UIUtils.IsArenaAllInMode);
                UIUtils.setSoundEffectVolume(obj);
            }
        }

        // Repositioning waits for the next fixed update, after the items above have been added.
        StartCoroutine(updateGridPosition());
    }

    //为了方便重复利用，异步更新列表位置
    private IEnumerator updateGridPosition()
    {
        yield return new WaitForFixedUpdate();
        updateGridPanel();
    }

    //更新列表位置
    public void updateGridPanel()
    {
        if (tableGrid != null)
        {
            UIGrid grid = tableGrid.GetComponent<UIGrid>();
            if (grid != null)
            {
                // The scroll offset and grid position are reset before the grid is re-enabled and
                // laid out, so the list is shown from its start position.
                scrollView.GetComponent<UIScrollView>().ResetPosition();
                tableGrid.transform.localPosition = new Vector3(0, 0, 0);
                grid.enabled = true;
                grid.repositionNow = true;
                grid.Reposition();
            }
        }
    }

    public void showLoading() {
        // Allows at most one spinner: a call while one is already open does nothing.
        if (loading != null) {
            return;
        }
        loading = CommonLoading.ShowCommonLoading(this.transform, 5f);
    }

    public void stopLoading() {
        // Clearing the field lets showLoading open a new spinner later.
        if (loading != null) {
            loading.Close();
            loading = null;
        }
    }
    private void checkContest() {
        LobbyPresenter.Instance.sendMyContestCommand(false, true);
    }
}
