// What the table scenes, their prefabs and atlases (table, cards) held that the game's code needs and never makes
// itself: the arena card prefab's ArenaItem; the table's six seats in their places around it (four small and four hand
// card sprites each), five public cards in its middle, quick chat messages, the chat history table, and the action bar:
// each action button in a frame of its own, six auto-action toggles and the bet slider, hidden until the game shows
// them and wired to the table's methods (as are the seats' add buttons).
using UnityEngine;

public static class TableContent
{
    // The six seats around the table (the player's own at the bottom), the pot and the public cards in its middle.
    static readonly Vector3[] SeatPositions = { new Vector3(0, -250, 0), new Vector3(-350, -120, 0), new Vector3(-350, 120, 0), new Vector3(0, 250, 0), new Vector3(350, 120, 0), new Vector3(350, -120, 0) };
    public static readonly string[] QuickMessages = { "大家好，很高兴见到各位！", "快点吧，我等到花儿都谢了！", "不要走，决战到天亮！" };

    public static void Add(string script, GameObject root)
    {
        if (script == "Scene_ArenaList")
        {
            var card = (GameObject)Resources.Load("prefabs/cards_yuan");
            if (card.GetComponentIfAny<ArenaItem>() == null) card.AddComponent<ArenaItem>();
        }
        if (script != "Scene_Table") return;
        foreach (string atlas in new[] { "table", "cards" })
        {
            var a = (GameObject)Resources.Load(atlas);
            if (a.GetComponentIfAny<UIAtlas>() == null) a.AddComponent<UIAtlas>();
        }
        var table = root.GetComponentInChildren<Scene_Table>();
        Transform t = table.transform;
        table.siteInfo = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            Transform seat = t.Find("seats/seat" + i);
            seat.localPosition = SeatPositions[i];
            var info = seat.gameObject.AddComponent<Table_SeatInfo>();
            info.playerAddButton.onClick.Add(new EventDelegate(info, "onAddButtonClicked"));
            info.smallCards = new UISprite[4];
            info.handsCardsSprites = new UISprite[4];
            for (int j = 0; j < 4; j++)
            {
                info.smallCards[j] = seat.Find("smallCards/card" + j).gameObject.GetComponent<UISprite>();
                info.handsCardsSprites[j] = info.handsCardsWidget.transform.Find("card" + j).gameObject.GetComponent<UISprite>();
                info.handsCardsSprites[j].gameObject.SetActive(false);
            }
            table.siteInfo[i] = seat.gameObject;
        }
        table.publicCards = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            table.publicCards[i] = t.Find("publicCards/card" + i).gameObject;
            table.publicCards[i].transform.localPosition = new Vector3(-120 + 60 * i, 0, 0);
            table.publicCards[i].AddComponent<FlipCard>();
        }
        for (int i = 0; i < QuickMessages.Length; i++)
        {
            Transform msg = table.ChatHistory.transform.Find("quickMsgGrid/msg" + i);
            var item = msg.gameObject.AddComponent<QuickMsgGridItem>();
            msg.gameObject.GetComponent<UIButton>().onClick.Add(new EventDelegate(item, "onClick"));
            msg.Find("Label").gameObject.GetComponent<UILabel>().text = QuickMessages[i];
        }
        table.ChatHistory.GetComponent<Table_ChatHistory_window>().chatHistoryGrid.transform.Find("table").gameObject.AddComponent<UITable>();

        Table_Action act = table.tableAction;
        Transform bar = act.transform;
        act.foldButton = Button(table, act.foldButton, "fold", "onFoldClicked");
        act.checkButton = Button(table, act.checkButton, "check", "onCheckClicked");
        act.betButton = Button(table, act.betButton, "bet", "onBetClicked");
        act.callButton = Button(table, act.callButton, "call", "onCallClicked");
        act.raiseButton = Button(table, act.raiseButton, "raise", "onRaiseClicked");
        act.allinButton = Button(table, act.allinButton, "allin", "onAllinClicked");
        act.back2gameButton = Button(table, act.back2gameButton, "back2game", "onBack2GameClicked");
        act.showHandCardsButton = Button(table, act.showHandCardsButton, "showHandCards", "onShowHandCardsClicked");
        act.scrollBar.transform.parent = bar.Find("actions");
        act.scrollBar.onChange.Add(new EventDelegate(table, "onScrollBarValueChanged"));
        act.scrollBar.gameObject.SetActive(false);
        AutoActionItem first = act.autoFoldButton;
        first.transform.parent = bar.Find("autoActions");
        act.autoFoldButton = Auto(table, first.gameObject, "onAutoFoldClicked");
        act.autoCheckButton = Auto(table, bar.Find("autoActions/autoCheckButton").gameObject, "onAutoCheckClicked");
        act.autoFoldCheckButton = Auto(table, bar.Find("autoActions/autoFoldCheckButton").gameObject, "onAutoFoldCheckClicked");
        act.autoCallButton = Auto(table, bar.Find("autoActions/autoCallButton").gameObject, "onAutoCallClicked");
        act.autoCallAnyButton = Auto(table, bar.Find("autoActions/autoCallAnyButton").gameObject, "onAutoCallAnyClicked");
        act.autoAllinButton = Auto(table, bar.Find("autoActions/autoAllinButton").gameObject, "onAutoAllinClicked");
        act.autoCallButton.transform.Find("auto_call_lable").gameObject.GetComponent<UILabel>();
        foreach (Component c in new Component[] { act.foldLabel, act.allinSprite, act.joinWaitLabel, act.winnerTr, act.CardType })
            c.gameObject.SetActive(false);
        foreach (GameObject g in new[] { table.tableMenuPanel, table.addMoneyPanel, table.UserInfo, table.joinButton, table.Help_Obj, table.messageSprite.gameObject })
            g.SetActive(false);
    }

    // An action button moved into a frame of its own under the action bar, hidden, its click wired to the table's method.
    static UIImageButton Button(Scene_Table table, UIImageButton b, string name, string method)
    {
        Transform frame = table.tableAction.transform.Find("actions/" + name);
        b.transform.parent = frame;
        b.gameObject.GetComponent<UIButton>().onClick.Add(new EventDelegate(table, method));
        b.gameObject.SetActive(false);
        frame.gameObject.SetActive(false);
        return b;
    }

    // An auto-action item: a click flips its toggle, then runs the table's method (which reads the toggle).
    static AutoActionItem Auto(Scene_Table table, GameObject g, string method)
    {
        var item = g.GetComponent<AutoActionItem>();
        var button = g.GetComponent<UIButton>();
        button.onClick.Add(new EventDelegate(() => item.toggle.value = !item.toggle.value));
        button.onClick.Add(new EventDelegate(table, method));
        g.SetActive(false);
        return item;
    }
}
