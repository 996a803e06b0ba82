/*
 * Drives the property mall, the my-items bag, the loudspeaker and friend gifts through player
 * commands on a PlayerHost, then checks both the screen dump and the server's per-player state.
 * Each test starts from Lobby, which clears the mall singletons and writes the requested items
 * into the account under the server lock; MyItems builds on Lobby to reach the bag. Results are
 * read in two ways: Server reads state under that same lock, and Shows polls the screen until a
 * label appears. LobbyListener adds a second logged-in account on a raw lobby socket to see what
 * the server relays.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using MTexasPokerUI;
using Xunit;

namespace Tests
{
    // The property mall and my items: each job from its start in the player against the stand-in server.
    [Collection("game")]
    public class MallJobTests
    {
        /// <summary>
        /// Path roots used with Show and Find. Show(Left) dumps only the left detail window and
        /// Show(Grid) only the item list, so assertions on them can't match text elsewhere on
        /// screen.
        /// </summary>
        const string Mall = "UI Root/PropertyMallPanelNew";
        const string Left = Mall + "/propertyLeftWindow";
        const string Grid = Mall + "/Scroll View/Grid";
        /// <summary>
        /// One click command for the left window's action button. Depending on the selected item,
        /// the tests below use it to buy, exchange, activate, open the loudspeaker and send a gift.
        /// </summary>
        const string Button = "click " + Left + "/zeng_song";
        private readonly GameFixture game;

        public MallJobTests(GameFixture game)
        {
            this.game = game;
        }

        // The lobby of an account holding the given items; the mall starts as in a new game.
        PlayerHost Lobby(out StandIn.Player me, params (int kind, long n)[] items)
        {
            // PropertyDataCenter and PropertyPresenter are singletons that outlive a test, so the
            // open sub-panel and the cached mall list are cleared here. Otherwise the mall could
            // open on the tab or list that a previous test left behind.
            PropertyDataCenter.Instance.subPanleState = PropertyDataCenter.SubPanelType.SubPanel_NO;
            PropertyPresenter.Instance.MallPropertyArray = null;
            PlayerHost player = game.StartInLobby(out me);
            // Items are written after login, under the server lock, so the client only sees them
            // when the bag is next fetched. Each pair sets the count for its kind, and a repeated
            // kind keeps the last count.
            lock (game.Server.State.Sync) foreach (var i in items) me.Properties[i.kind] = i.n;
            return player;
        }

        /// <summary>
        /// Opens the mall and waits for its ticket list, then switches to my items and waits until
        /// a bag item has been rendered, so callers can read the grid and the left window straight
        /// away.
        /// </summary>
        PlayerHost MyItems(out StandIn.Player me, params (int kind, long n)[] items)
        {
            PlayerHost player = Lobby(out me, items);
            player.Execute("call Scene_Lobby.OnPropertyButtonClick");
            Assert.True(Shows(player, "nameLabel label=\"十元门票\""));
            player.Execute("call PropertyMallPanel.OnMyPropertiesButton");
            Assert.True(Shows(player, "MyPropertyItem(Clone)/nameLabel label=\"红宝石\""));
            return player;
        }

        /// <summary>
        /// Pumps the player until the full screen dump contains the text or the seconds run out,
        /// and returns whether it appeared; callers assert on the result, so a timeout fails the
        /// test instead of hanging.
        /// </summary>
        static bool Shows(PlayerHost player, string text, double seconds = 5)
        {
            return player.Pump(() => player.Execute("show").Contains(text), seconds);
        }

        /// <summary>
        /// Reads server-side player fields under the same lock the server uses, so a value isn't
        /// read while the server is still changing it.
        /// </summary>
        T Server<T>(Func<T> f) { lock (game.Server.State.Sync) return f(); }

        [Fact]
        public void BrowseTheMallByTabAndSelectAGood()
        {
            PlayerHost player = Lobby(out _);
            player.Execute("call Scene_Lobby.OnPropertyButtonClick");
            Assert.True(Shows(player, "nameLabel label=\"百元门票\""));
            // The default tab lists tickets only and the loudspeaker belongs to the interactive
            // tab opened next. Its absence here, and the tickets' absence after the switch, show
            // that each tab filters the grid.
            Assert.DoesNotContain("喇叭", player.Show(Grid));
            Assert.Contains("contentLabel label=\"可兑换10,000游戏币的门票\"", player.Show(Left));

            player.Execute("call PropertyMallPanel.OnInterActivePropertyButton");
            Assert.True(Shows(player, "nameLabel label=\"鲜花\""));
            Assert.DoesNotContain("门票", player.Show(Grid));
            // Without a path the call hits the first mall item, which selects it into the left
            // window.
            player.Execute("call PropertyMallItemScript.clickMallProperty");
            Assert.Contains("valueLabel label=\"500\"", player.Show(Left));

            player.Execute("call PropertyMallPanel.OnCloseButton");
            // Closing takes effect over frames, so the player is pumped briefly before the panel
            // is expected to be gone.
            player.Pump(null, 0.2);
            Assert.Null(player.Find(Mall));
        }

        [Fact]
        public void BuyTwoTicketsForCoins()
        {
            PlayerHost player = Lobby(out StandIn.Player me);
            player.Execute("call Scene_Lobby.OnPropertyButtonClick");
            Assert.True(Shows(player, "nameLabel label=\"十元门票\""));
            // One add click raises the count from 1 to 2. At 10,000 per ticket the left window
            // shows 20,000, which is exactly the 20,000 coins the new account holds, so the
            // purchase leaves 0.
            player.Execute("call PropertyLeftWindow.OnclickAddButton");
            Assert.Contains("valueLabel label=\"20,000\"", player.Show(Left));
            player.Execute(Button);
            Assert.True(Shows(player, "Content label=\"购买成功\""));
            Assert.True(Shows(player, "GoldMoneyLabel label=\"0\""));
            Assert.Equal((2L, 0L), Server(() => (me.Owned(101), me.Money)));
            // The purchase is also recorded as an analytics event carrying the bought count,
            // stored as a long.
            Assert.Contains(Plugins.Analytics.Events, e => e.name == "purchase" && (long)e.values["count"] == 2);
        }

        [Fact]
        public void BuyAGoodFurtherDownTheList()
        {
            PlayerHost player = Lobby(out StandIn.Player me);
            player.Execute("call Scene_Lobby.OnPropertyButtonClick");
            Assert.True(Shows(player, "nameLabel label=\"十元门票\""));
            player.Execute("call PropertyMallPanel.OnInterActivePropertyButton");
            Assert.True(Shows(player, "nameLabel label=\"鲜花\""));
            // Finds the 1-based position of the named good among the grid's children. FindIndex
            // gives -1 when the good is absent, so n would be 0 and the assert fails; n > 1
            // ensures it isn't the first item, which a bare clickMallProperty would pick.
            int n = 1 + player.Find(Grid).transform.Cast<UnityEngine.Transform>().ToList()
                .FindIndex(t => t.Find("nameLabel").GetComponent<UILabel>().text == "经验卡");
            Assert.True(n > 1);
            // The bracketed index addresses the n-th PropertyMallItem under the grid, so the click
            // selects that good rather than the first.
            player.Execute("call \"Scroll View/Grid/PropertyMallItem[" + n + "]\" PropertyMallItemScript.clickMallProperty");
            Assert.Contains("contentLabel label=\"经验卡\"", player.Show(Left));
            player.Execute(Button);
            Assert.True(Shows(player, "Content label=\"购买成功\""));
            // One unit bought: 20,000 coins less this good's price leaves 18,000.
            Assert.Equal((1L, 18000L), Server(() => (me.Owned(12), me.Money)));
        }

        [Fact]
        public void BuyingMoreThanTheCoinsAskForARecharge()
        {
            PlayerHost player = Lobby(out StandIn.Player me);
            player.Execute("call Scene_Lobby.OnPropertyButtonClick");
            Assert.True(Shows(player, "nameLabel label=\"十元门票\""));
            // Two add clicks make three tickets, costing 30,000 coins against the 20,000 held. The
            // purchase is refused, and neither the ticket count nor the coins change.
            player.Execute("call PropertyLeftWindow.OnclickAddButton");
            player.Execute("call PropertyLeftWindow.OnclickAddButton");
            player.Execute(Button);
            Assert.True(Shows(player, "Content label=\"金币不足，请先充值\""));
            Assert.Equal((0L, 20000L), Server(() => (me.Owned(101), me.Money)));
        }

        [Fact]
        public void MyItemsListTheBagAndOfferItsUse()
        {
            // Gives two of kind 11 and one of kind 200. The grid lists both, with the count 2, and
            // the left window details kind 11 with its use button.
            PlayerHost player = MyItems(out _, (11, 2), (200, 1));
            string bag = player.Show(Grid);
            Assert.Contains("nameLabel label=\"喇叭\"", bag);
            Assert.Contains("nameLabel label=\"参赛卡\"", bag);
            Assert.Contains("valueLabel label=\"2\"", bag);
            string left = player.Show(Left);
            Assert.Contains("contentLabel label=\"喇叭\"", left);
            Assert.Contains("buttonObject/shi_yong", left);
        }

        [Fact]
        public void ExchangeTicketsForCoins()
        {
            PlayerHost player = MyItems(out StandIn.Player me, (101, 3));
            Assert.Contains("buttonObject/exchange", player.Show(Left));
            // Four add clicks from 1 would reach 5, but the count stops at the 3 tickets owned.
            // Exchanging 3 adds 30,000 to the 20,000 held, giving 50,000.
            for (int i = 0; i < 4; i++) player.Execute("call PropertyLeftWindow.OnclickAddButton");
            Assert.Contains("countLabel label=\"3\"", player.Show(Left));
            player.Execute(Button);
            Assert.True(Shows(player, "Content label=\"兑换成功\""));
            Assert.True(Shows(player, "GoldMoneyLabel label=\"50,000\""));
            Assert.Equal((0L, 50000L), Server(() => (me.Owned(101), me.Money)));
        }

        [Fact]
        public void ActivateAContestCard()
        {
            PlayerHost player = MyItems(out StandIn.Player me, (200, 1));
            player.Execute(Button);
            // A contest card asks for confirmation first; only the dialog's right button activates
            // it, moving the card from the bag into ContestCards.
            Assert.True(Shows(player, "Content label=\"是否激活\""));
            player.Execute("click " + Mall + "/CommonDialogPrefab/ButtonRight");
            Assert.True(Shows(player, "Content label=\"激活成功\""));
            Assert.Equal((0L, 1), Server(() => (me.Owned(200), me.ContestCards)));
        }

        [Fact]
        public void LoudspeakerMessageReachesEveryLobby()
        {
            PlayerHost player = MyItems(out StandIn.Player me, (11, 1));
            // Opened before the message is sent, so its socket is already logged in when the relay
            // goes out.
            using var other = new LobbyListener(game);
            // Opening the loudspeaker leaves SpeakerPaid at 1 on the server, as the empty-message
            // test checks; after sending, both the item count and SpeakerPaid are back to 0.
            player.Execute(Button);
            Assert.True(Shows(player, "LoudSpeakerPrefab(Clone)/MessageLabel"));
            player.Execute("set LoudSpeakerPrefab(Clone)/MessageLabel 今晚十点比赛");
            player.Execute("call LoudSpeaker.sendMessage");
            Assert.True(Shows(player, "label=\"[喇叭] " + me.Nick + ": 今晚十点比赛\""));
            // The other account must get a chat command (CMD_ID 29) carrying the text. WaitFor
            // returns null on timeout, which makes Contains fail.
            Assert.Contains("今晚十点比赛", other.WaitFor("\"CMD_ID\":29"));
            Assert.Equal((0L, 0), Server(() => (me.Owned(11), me.SpeakerPaid)));
        }

        [Fact]
        public void EmptyLoudspeakerMessageIsNotSent()
        {
            PlayerHost player = MyItems(out StandIn.Player me, (11, 1));
            player.Execute(Button);
            Assert.True(Shows(player, "LoudSpeakerPrefab(Clone)/MessageLabel"));
            // Sending with the message left empty is refused with a prompt, and SpeakerPaid stays
            // at 1, so the paid use is not spent.
            player.Execute("call LoudSpeaker.sendMessage");
            Assert.True(Shows(player, "Content label=\"喇叭消息不能为空\""));
            Assert.Equal(1, Server(() => me.SpeakerPaid));
        }

        [Fact]
        public void LoudspeakerNoLongerOwnedIsRefused()
        {
            PlayerHost player = MyItems(out StandIn.Player me, (11, 1));
            // The bag on screen still lists the loudspeaker but the server no longer has it, so
            // the server's answer decides the outcome: a failure message and no loudspeaker
            // window.
            lock (game.Server.State.Sync) me.Properties.Remove(11);
            player.Execute(Button);
            Assert.True(Shows(player, "Content label=\"发送失败,金币不足或者等级不够\""));
            Assert.Null(player.Find("LoudSpeakerPrefab(Clone)"));
        }

        [Fact]
        public void SendAnItemToAFriendFromTheFriendsList()
        {
            PlayerHost player = Lobby(out StandIn.Player me, (12, 3));
            StandIn.Player friend = Friend(me);
            player.Execute("call Scene_Lobby.OnUserButtonClick");
            player.Pump(null, 0.2);
            player.Execute("call UserInfomationPanel.OnMyFriendButton");
            // Waits for both the friends panel and at least one friend cell, since the send button
            // belongs to a cell.
            Assert.True(player.Pump(() => player.Find("MyFriends") != null && player.Show().Contains("[MyFriendCellScript]"), 5));
            player.Execute("call MyFriendCellScript.OnSendFriendButton");
            Assert.True(Shows(player, "FriendName label=\"" + friend.Nick + "\""));
            Assert.True(Shows(player, "valueLabel label=\"3\""));
            // Selecting the item starts its count at 1 and one add click makes 2, so the 3 owned
            // end as 1 for me and 2 for the friend.
            player.Execute("call MyPropertyItemAddSubScript.clickMyProperty");
            player.Execute("call MyPropertyItemAddSubScript.OnclickAddButton");
            player.Execute("call PropertySendPanel.OnSubmitButton");
            // Here success shows as the send hint object becoming active, not as a dialog; the 'is
            // var' pattern keeps the lookup and both checks in one expression.
            Assert.True(player.Pump(() => player.Find("friend_hint/SendPropertyObj") is var g && g != null && g.activeInHierarchy, 5));
            Assert.Equal((1L, 2L), Server(() => (me.Owned(12), friend.Owned(12))));
        }

        [Fact]
        public void SendAnItemToAFriendFromTheUserPanel()
        {
            PlayerHost player = Lobby(out StandIn.Player me, (101, 2));
            StandIn.Player friend = Friend(me);
            player.Execute("call Scene_Lobby.OnUserButtonClick");
            player.Pump(null, 0.2);
            player.Execute("call UserInfomationPanel.OnMyFriendButton");
            // The friend list is queried and given a second to arrive before the gift panel is
            // opened from the user panel.
            player.Execute("call MyFriendsPanel.queryFriends");
            player.Pump(null, 1);
            player.Execute("call UserInfomationPanel.OnSendMyPropertyButton");
            player.Execute("call Scene_Lobby.OnShowSendPropertyPanelButton");
            Assert.True(Shows(player, "contentLabel label=\"十元门票\""));
            Assert.Contains("buttonObject/send", player.Show(Left));
            // Sends one ticket, so 2 become 1 for me and 1 for the friend.
            player.Execute(Button);
            Assert.True(Shows(player, "Content label=\"赠送好友道具成功\""));
            Assert.Equal((1L, 1L), Server(() => (me.Owned(101), friend.Owned(101))));

            // The last ticket is gone meanwhile: the server refuses the next gift, and the player is told so.
            lock (game.Server.State.Sync) me.Properties.Remove(101);
            // The client still shows the ticket, but the server now finds none, so the gift fails
            // and both counts stay as they were.
            player.Execute(Button);
            Assert.True(Shows(player, "Content label=\"赠送好友道具失败\""));
            Assert.Equal((0L, 1L), Server(() => (me.Owned(101), friend.Owned(101))));
        }

        [Fact]
        public void AFailedLoadOfMyItemsKeepsTheItemsLoadedBefore()
        {
            PlayerHost player = Lobby(out _);
            // A fresh MyProperties instance serves as a marker. After the failed load the
            // presenter must still hold this same object, and the callback listener must never
            // have fired.
            MTexasPokerFrame.MyProperties before = new MTexasPokerFrame.MyProperties();
            PropertyPresenter.Instance.MyPropertyArray = before;
            bool asked = false, told = false;
            Action<EventBase> listen = e => told = true;
            EventDispatcher.Instance().RegistEventListener(MTexasPokerFrame.HttpHelper.CallBack_GetMyProperties, listen);
            // Replaces the bag route on the server's HTTP side with a handler that records the
            // request and answers with status 500.
            game.Server.Http.Route("/json/listproperty.do", r => { asked = true; return new StandIn.HttpResponse { Status = 500 }; });
            try
            {
                MTexasPokerFrame.HttpHelper.GetMyProperties(0, 10);
                // Waits until the request has actually arrived, then pumps a further second so any
                // handling of the 500 can run before the asserts.
                Assert.True(player.Pump(() => asked, 5));
                player.Pump(null, 1);
            }
            finally
            {
                // Runs in finally, so LobbyStartApi is registered on the server again and the
                // listener is removed even when a wait above fails; the tests in the collection
                // share one game.
                StandIn.LobbyStartApi.Register(game.Server);
                EventDispatcher.Instance().UnregistEventListener(MTexasPokerFrame.HttpHelper.CallBack_GetMyProperties, listen);
            }
            Assert.Same(before, PropertyPresenter.Instance.MyPropertyArray);
            Assert.False(told);
        }

        /// <summary>
        /// Creates a new account with a random address, so repeated calls don't collide, and links
        /// it and me as friends in both directions under the server lock. The client's friend cache
        /// is cleared first so it holds no friends from an earlier test.
        /// </summary>
        StandIn.Player Friend(StandIn.Player me)
        {
            FriendsPresenter.Instance.Friends.Clear();
            lock (game.Server.State.Sync)
            {
                StandIn.Player f = game.Server.State.CreateAccount("f" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@mail.example", "secret1", false).Player;
                me.Friends.Add(f.Id);
                f.Friends.Add(me.Id);
                return f;
            }
        }

        [Fact]
        public void UnpaidLoudspeakerChatIsNotRelayed()
        {
            using var speaker = new LobbyListener(game);
            using var other = new LobbyListener(game);
            // A loudspeaker chat (CMD_ID 29, channel 5) sent straight over the socket, without a
            // loudspeaker item being used first, must not reach the other lobby. WaitFor gives
            // null after its one-second timeout.
            speaker.Send("{\"CMD_ID\":29,\"CMD_TYPE\":1,\"CMD_STATUS\":0,\"BODY\":{\"CHAT_MSG\":\"free\",\"CHAT_MSG_CHANNEL\":5}}");
            Assert.Null(other.WaitFor("\"CMD_ID\":29", 1));
        }

        // Another account logged in on its own lobby socket.
        sealed class LobbyListener : IDisposable
        {
            readonly TcpClient client = new TcpClient();
            readonly StreamReader reader;
            readonly Stream stream;

            public LobbyListener(GameFixture game)
            {
                // A random address per listener, so each listener is a new account.
                string name = "l" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@mail.example";
                lock (game.Server.State.Sync) game.Server.State.CreateAccount(name, "secret1", false);
                client.Connect("127.0.0.1", game.Server.LobbyPort);
                stream = client.GetStream();
                reader = new StreamReader(stream, Encoding.UTF8);
                // Logs in over the socket with FORCE 1. The wait pattern ends with a comma so that
                // a reply for CMD_ID 10 to 19 doesn't match.
                Send("{\"CMD_ID\":1,\"CMD_TYPE\":1,\"CMD_STATUS\":0,\"BODY\":{\"USERNAME\":\"" + name + "\",\"PASSWORD\":\"secret1\",\"FORCE\":1}}");
                Assert.NotNull(WaitFor("\"CMD_ID\":1,"));
            }

            public void Send(string line)
            {
                // Each command is one line of JSON ended by CRLF.
                byte[] b = Encoding.UTF8.GetBytes(line + "\r\n");
                stream.Write(b, 0, b.Length);
            }

            public string WaitFor(string part, double seconds = 5)
            {
                // The socket timeout bounds each ReadLine; when it expires, the read throws an
                // IOException, which is caught below, and null is returned. Lines that don't
                // contain the part are read and dropped, so they can't be waited for later.
                client.ReceiveTimeout = (int)(seconds * 1000);
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null) if (line.Contains(part)) return line;
                }
                catch (IOException) { }
                return null;
            }

            public void Dispose() { client.Dispose(); }
        }
    }
}
