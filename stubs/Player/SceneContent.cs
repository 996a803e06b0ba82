// What the game's scenes and prefabs held that its code needs and never makes itself: the slot machine's five reels
// (also the columns its win lines are drawn on), its auto/stop buttons, its panels (closed) and the yellow start button
// of a long free-spin chain with that button's clip, the scratch-ticket buttons of the lobby and the table, the reel
// symbol prefab, the list rows' prefabs (mail, "more", player search), the settings sliders, the scratch ticket's eight
// cells, the lobby's user-info panels (friends, best hand's cards), the lobby's seven log-in days, the lobby marquee's
// history (closed, holding its rows) and message, the log-in screen's bottom buttons, the guide's pages and the
// red/black cards.
using UnityEngine;

public static class SceneContent
{
    // Scratch ticket cells: 4 x 2 cells of 110 virtual pixels, centred under a 440 x 220 cover.
    public const int CellPitch = 110;

    public static Vector2 CellCentre(int i) { return new Vector2(-165 + CellPitch * (i % 4), i < 4 ? 55 : -55); }

    // Prefab assets (built after the engine's reset, which forgets assets).
    public static void Prefabs()
    {
        var cube = (GameObject)Resources.Load("prefabs/slot_cube1");
        cube.AddComponent<UISprite>();
        cube.AddComponent<Slot_Cube>();

        // List rows and the "more" row (the mail box and the player search both use MailMoreItem for it).
        EngineLoop.PrefabScripts((GameObject)Resources.Load("MailItem"), typeof(MailItem));
        EngineLoop.PrefabScripts((GameObject)Resources.Load("MailMoreItem"), typeof(MailMoreItem), typeof(PlayerMoreItem));
        EngineLoop.PrefabScripts((GameObject)Resources.Load("prefabs/friend_seek"), typeof(PlayerSearchCellScript));

        // The settings panel's music and effect sliders, wired to the panel, left half way by the panel's maker.
        var setting = ((GameObject)Resources.Load("prefabs/setting")).AddComponent<SettingPanel>();
        setting.musiceSlider.value = setting.effectSlider.value = 0.5f;
        setting.musiceSlider.onChange.Add(new EventDelegate(setting, "OnChangeMusicValue"));
        setting.effectSlider.onChange.Add(new EventDelegate(setting, "OnChangeEffectValue"));

        var ticket = ((GameObject)Resources.Load("prefabs/GuaGuaKa")).AddComponent<Lobby_ScratchTickes>();
        for (int i = 0; i < 8; i++)
        {
            Transform cell = ticket.gameObjects.transform.Find("Award_" + i);
            Vector2 c = CellCentre(i);
            cell.localPosition = new Vector3(c.x, c.y, 0);
            ticket.AwardsArray[i] = cell.gameObject;
            GameObject sprite = cell.Find("Sprite_" + i).gameObject;
            sprite.AddComponent<UI2DSprite>();
            sprite.AddComponent<BoxCollider>().size = new Vector3(CellPitch - 10, CellPitch - 10, 0);
            cell.Find("win_" + i).gameObject.SetActive(false);
        }
    }

    // The lobby's user-info panel: the friends panel beside the friends table on MyFriends, and the five cards of the
    // best hand (cards atlas) on it and on the game-statistics panel.
    static void LobbyInfo(Transform info)
    {
        var atlas = (GameObject)Resources.Load("cards");
        if (atlas.GetComponentIfAny<UIAtlas>() == null) atlas.AddComponent<UIAtlas>();
        info.Find("MyFriends").gameObject.AddComponent<MyFriendsPanel>().MaxCards = Cards(info.Find("MyFriends/Best"));
        info.Find("MyGameInfoPanel").gameObject.AddComponent<MyGameInfoPanel>().MaxCards = Cards(info.Find("MyGameInfoPanel/Best"));
    }
    static GameObject[] Cards(Transform parent)
    {
        var cards = new GameObject[5];
        for (int i = 0; i < 5; i++) { cards[i] = parent.Find("Card" + (i + 1)).gameObject; cards[i].AddComponent<UISprite>(); }
        return cards;
    }

    // The log-in screen's bottom buttons (log in, register, WeChat, Weibo, help), each a normal and a highlighted look.
    static void LoginButtons(Transform panel)
    {
        string[] names = { "login", "register", "weixin", "weibo", "help" };
        var group = panel.gameObject.AddComponent<ButtonGroup>();
        group.buttonGroup = new Transform[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            group.buttonGroup[i] = panel.Find(names[i]);
            group.buttonGroup[i].gameObject.AddComponent<UIState>();
            group.buttonGroup[i].Find("hilight").gameObject.SetActive(false);
        }
    }

    // The seven days of the log-in award on the lobby's panel, each with its normal, highlighted and done look and its award.
    // Their Start (the normal look) ran as the lobby loaded, before the lobby closed the panel: here each starts in that
    // look with its script switched off, so that opening the panel does not run Start over the days the game marks.
    static readonly int[] SevenDayAwards = { 1000, 2000, 3000, 5000, 8000, 10000, 20000 };
    static void SevenDays(GameObject panel)
    {
        var days = panel.GetComponent<SevenLoginPanelScript>();
        days.DaysArray = new GameObject[SevenDayAwards.Length];
        for (int i = 0; i < days.DaysArray.Length; i++)
        {
            var day = panel.transform.Find("day" + (i + 1)).gameObject.AddComponent<SevenLoginItemScript>();
            day.transform.Find("award").gameObject.GetComponent<UILabel>().text = SevenDayAwards[i] + "游戏币";
            day.highlightObject.SetActive(false);
            day.DoneObject.SetActive(false);
            day.enabled = false;
            days.DaysArray[i] = day.gameObject;
        }
    }

    // The lobby marquee's history, closed, with the grid of its rows in it, and the message's label in the message.
    static void Marquee(SystemMessage marquee)
    {
        marquee.grid.transform.parent = marquee.history.transform;
        marquee.msgLabel.transform.parent = marquee.current.transform;
        marquee.history.SetActive(false);
    }

    // The guide's pages, the last one offering the lobby or the guided hand.
    static void GuidePages(Scene_Guide guide)
    {
        guide.Steps = new GameObject[4];
        for (int i = 0; i < guide.Steps.Length; i++) guide.Steps[i] = guide.transform.Find("Step" + (i + 1)).gameObject;
    }

    // Adds what the scene of that script held under its root.
    public static void Add(string script, GameObject root)
    {
        TableContent.Add(script, root);
        if (script == "Scene_Lobby") root.transform.Find("ScratchButton").gameObject.AddComponent<GuaGuaScript>();
        if (script == "Scene_Lobby") LobbyInfo(root.transform.Find("info"));
        if (script == "Scene_Lobby") SevenDays(root.GetComponentInChildren<Scene_Lobby>().SevenLoginPanel);
        if (script == "Scene_Lobby") Marquee(root.GetComponentInChildren<Scene_Lobby>().systemMessage.GetComponent<SystemMessage>());
        if (script == "Scene_Table") root.transform.Find("ScratchButton").gameObject.AddComponent<GuaGuaTableScript>();
        if (script == "Scene_Login") LoginButtons(root.transform.Find("Scene_Login/BottonPanel"));
        if (script == "Scene_Guide") GuidePages(root.GetComponentInChildren<Scene_Guide>());
        if (script != "Slot_Machine") return;
        var sm = root.GetComponentInChildren<Slot_Machine>();
        sm.slotPanels = new Slot_Panel[5];
        sm.slotScale.prefabsObj = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            Transform reel = root.transform.Find("Content/reels/reel" + (i + 1));
            reel.localPosition = new Vector3(-260 + 130 * i, 0, 0);
            sm.slotPanels[i] = reel.gameObject.AddComponent<Slot_Panel>();
            sm.slotPanels[i].oneCubeHeight = 130;
            sm.slotScale.prefabsObj[i] = reel.gameObject;
        }
        sm.AutoButton = new[] { root.transform.Find("Content/auto/start_auto").gameObject, root.transform.Find("Content/auto/stop_auto").gameObject };
        sm.AutoButton[1].SetActive(false);
        // The help, the odds panel (its close button closes it) and the win display start closed.
        foreach (GameObject g in new[] { sm.playReferral, sm.oddsButton, sm.ShowWin, sm.WinEffects }) g.SetActive(false);
        sm.ShowWinLabel.transform.parent = sm.ShowWin.transform;
        // A long free-spin chain's yellow start button (its spins left on its second sprite): its clip's end starts the chain.
        var effects = sm.slotScale.gameObject.GetComponent<Slot_Effects>();
        Transform yellow = root.transform.Find("Content/start/start_button_yellow");
        yellow.gameObject.AddComponent<UISprite>();
        yellow.Find("left").gameObject.AddComponent<UISprite>();
        yellow.gameObject.SetActive(false);
        // The clip's end comes after a fixed one second, not after the length of a real clip.
        yellow.gameObject.AddComponent<ClipEnd>().Play(1f, effects.starAutoRoll);
        effects.tex_yellow = new[] { yellow };
        GameObject odds = sm.oddsButton;
        odds.transform.Find("close").gameObject.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => odds.SetActive(false)));
        // The red/black cards: their speed (virtual pixels a second), and the new card grows from a point as it is dealt.
        var redBlack = sm.Red_Back.GetComponent<Black_Red_Message>();
        redBlack.speed = 600;
        redBlack.poker.GetComponent<UISprite>().width = redBlack.poker.GetComponent<UISprite>().height = 2;
    }
}

// An animation clip of the scene, on its object: each time the object is shown, the clip plays for its length and its
// end event calls the script's method it was set up with.
public class ClipEnd : MonoBehaviour
{
    float length, played;
    System.Action atEnd;

    public void Play(float length, System.Action atEnd) { this.length = length; this.atEnd = atEnd; }
    void OnEnable() { played = 0; }
    /// <summary>
    /// No animation plays: the end call comes from a timer counted in Time.deltaTime. It fires once
    /// each time the object is enabled, and never if Play was not called, since the length stays 0.
    /// </summary>
    void Update() { if (played < length && (played += Time.deltaTime) >= length) atEnd(); }
}
