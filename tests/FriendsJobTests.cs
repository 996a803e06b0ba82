/*
 * Drives the lobby's friends screens end to end against a shared game fixture. Each test seeds
 * server-side players inside the setup callback it passes to MailJobTests.Lobby, opens the friends
 * panel through the lobby user button, then calls UI methods by name and checks the text of the
 * rendered scene tree. Server state touched after setup is changed while holding
 * game.Server.State.Sync, or read through Server. Reloads on the panel's 60 s timer are forced by
 * using reflection to set its private timer field to 59.9.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using StandIn;
using Xunit;

namespace Tests
{
    // Friends and players (issue 16, jobs 1-4): the friends list and a friend's details, searching players, adding and
    // deleting friends.
    [Collection("game")]
    public class FriendsJobTests
    {
        /// <summary>
        /// Scene path of the friends panel; the grid, label and card paths checked below are built
        /// under it.
        /// </summary>
        private const string Friends = "UI Root/info/MyFriends";
        private readonly GameFixture game;

        public FriendsJobTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Reads server state through MailJobTests.Locked with this fixture; it is used for checks
        /// made after the scene has acted.
        /// </summary>
        private T Server<T>(Func<T> f) { return MailJobTests.Locked(game, f); }

        /// <summary>
        /// The e-mail takes ten hex digits of a fresh Guid, so every call creates a distinct
        /// account; the nick set afterwards is what the screens are matched on.
        /// </summary>
        internal static StandIn.Player NewPlayer(GameState st, string nick)
        {
            StandIn.Player p = st.CreateAccount("f" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@mail.example", "secret1", false).Player;
            p.Nick = nick;
            return p;
        }

        /// <summary>
        /// Adds each id to the other's list, making the friendship mutual on the server side.
        /// </summary>
        private static void BeFriends(StandIn.Player a, StandIn.Player b) { a.Friends.Add(b.Id); b.Friends.Add(a.Id); }

        /// <summary>
        /// Counts regex matches in a rendered tree dump; the patterns escape the parentheses of
        /// "(Clone)".
        /// </summary>
        private static int Count(string screen, string pattern) { return Regex.Matches(screen, pattern).Count; }

        /// <summary>
        /// Opens the user panel from the lobby and pumps 0.3 s of frames before asking for its
        /// friends tab.
        /// </summary>
        private static PlayerHost OpenFriends(PlayerHost player)
        {
            player.Execute("call Scene_Lobby.OnUserButtonClick");
            player.Pump(null, 0.3);
            player.Execute("call UserInfomationPanel.OnMyFriendButton");
            return player;
        }

        [Fact]
        public void FriendsListShowsEachFriendAndTheSelectedFriendsDetails()
        {
            StandIn.Player friend = null;
            PlayerHost player = MailJobTests.Lobby(game, out StandIn.Player me, (st, p) =>
            {
                // The caller's id in the nick makes this friend's name unique to this test's
                // player.
                friend = NewPlayer(st, "好友甲" + p.Id);
                friend.Money = 76543;
                // Four hands with one won give the label 1赢3输 (1 won, 4 - 1 = 3 lost) and a win
                // rate of 25% (1 / 4).
                friend.Hands = 4;
                friend.HandsWon = 1;
                friend.BestWin = 5000;
                // Five cards of suit 0; the last one, Card(0, 10), is expected as card_spade_10 in
                // the fifth slot.
                friend.BestCards.AddRange(new[] { new Card(0, 1), new Card(0, 13), new Card(0, 12), new Card(0, 11), new Card(0, 10) });
                BeFriends(p, friend);
            });
            OpenFriends(player);
            Assert.True(MailJobTests.Shows(player, "friendCell(Clone)/PlayerNameLabel label=\"好友甲" + me.Id + "\""));
            Assert.Equal(1, Count(player.Show(Friends + "/FriendsScrollView/FriendsGrid"), @"friendCell\(Clone\) \[MyFriendCellScript\]"));

            // Opens the details view whose labels the following asserts read.
            player.Execute("call MyFriendsPanel.queryFriends");
            Assert.True(MailJobTests.Shows(player, "MyFriends/WinLostLabel label=\"1赢3输\""));
            Assert.True(MailJobTests.Shows(player, "MyFriends/Best/Card5 sprite=card_spade_10"));
            string panel = player.Show(Friends);
            Assert.Contains("MyFriends/NickNameLabel label=\"好友甲" + me.Id + "\"", panel);
            Assert.Contains("MyFriends/IdLabel label=\"" + friend.Id + "\"", panel);
            Assert.Contains("MyFriends/WinProLabel label=\"25%\"", panel);
            Assert.Contains("MyFriends/MaxWinLabel label=\"5000\"", panel);
            Assert.True(MailJobTests.Shows(player, "MyFriends/MoneyLabel label=\"76543\""));
            // Exactly five best-card sprites must be drawn, one for each card added above.
            Assert.Equal(5, Count(panel, @"MyFriends/Best/Card\d sprite=\S+"));

            // While open, the list reloads every 60 s.
            lock (game.Server.State.Sync) BeFriends(me, NewPlayer(game.Server.State, "好友乙" + me.Id));
            // Setting the private timer to 59.9 leaves 0.1 s before the 60 s reload, so the second
            // friend added above must appear without a real minute's wait.
            typeof(MyFriendsPanelTable).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(player.Find(Friends).GetComponent<MyFriendsPanelTable>(), 59.9f);
            Assert.True(MailJobTests.Shows(player, "friendCell(Clone)/PlayerNameLabel label=\"好友乙" + me.Id + "\""), "the list did not reload after 60 s");
        }

        [Fact]
        public void ScrollingOnBeforeAFriendsStatsArriveKeepsEachFriendsOwn()
        {
            PlayerHost player = MailJobTests.Lobby(game, out StandIn.Player me, (st, p) =>
            {
                // The two friends have different stats: a won 1 of 4 (1赢3输) and b won 5 of 10
                // (5赢5输).
                StandIn.Player a = NewPlayer(st, "统计甲" + p.Id), b = NewPlayer(st, "统计乙" + p.Id);
                a.Hands = 4; a.HandsWon = 1;
                b.Hands = 10; b.HandsWon = 5;
                BeFriends(p, a);
                BeFriends(p, b);
            });
            OpenFriends(player);
            player.Execute("call MyFriendsPanel.queryFriends");
            const string Grid = Friends + "/Scroll View/Grid";
            // Waits up to 5 s for the details grid to hold one child per friend.
            Assert.True(player.Pump(() => player.Find(Grid) != null && player.Find(Grid).transform.childCount == 2, 5));
            UICenterOnChild center = player.Find(Grid).GetComponent<UICenterOnChild>();
            UnityEngine.Transform first = center.centeredObject.transform;
            UnityEngine.Transform other = player.Find(Grid).transform.Cast<UnityEngine.Transform>().Single(t => t != first);
            // The test does not assume which friend is centred first, so the expected texts are
            // chosen from the nick of the centred item.
            string firstStats = first.GetComponent<MyFriendItemScript>().player.getNick().StartsWith("统计甲") ? "1赢3输" : "5赢5输";
            string otherStats = firstStats == "1赢3输" ? "5赢5输" : "1赢3输";
            Assert.True(MailJobTests.Shows(player, "MyFriends/WinLostLabel label=\"" + firstStats + "\""));

            // The other friend is centred for one frame (his stats are asked for), then the first again before they arrive.
            center.CenterOn(other);
            player.Frame();
            center.CenterOn(first);
            // The 1 s pump gives the other friend's reply time to arrive while the first is
            // centred again; the checks below then require each friend's label to show his own
            // stats.
            player.Pump(null, 1);
            center.CenterOn(other);
            Assert.True(MailJobTests.Shows(player, "MyFriends/WinLostLabel label=\"" + otherStats + "\""));
            center.CenterOn(first);
            player.Pump(null, 0.5);
            Assert.Contains("MyFriends/WinLostLabel label=\"" + firstStats + "\"", player.Show(Friends));
        }

        [Fact]
        public void SearchListsMatchingPlayersTwentyAtATimeOrSaysNone()
        {
            // A six-hex-digit suffix makes the search key unique; 22 players match it, two more
            // than a page of 20.
            string key = "查" + Guid.NewGuid().ToString("N").Substring(0, 6);
            PlayerHost player = MailJobTests.Lobby(game, out _, (st, p) =>
            {
                for (int i = 0; i < 22; i++) NewPlayer(st, key + i);
            });
            OpenFriends(player);
            player.Execute("set SearchFriendInput " + key);
            player.Execute("call MyFriendsPanelTable.OnClickSearchButton");
            // The first page must list 20 results and offer a more item for the rest.
            Assert.True(player.Pump(() => Count(player.Show("UI Root/friends_seek"), @"/friend_seek \[PlayerSearchCellScript\]") == 20, 5));
            Assert.Contains("[PlayerMoreItem]", player.Show("UI Root/friends_seek"));
            player.Execute("call PlayerMoreItem.ClickMoreButton");
            // After more is pressed, all 22 must show, including the last one, key + "21".
            Assert.True(player.Pump(() => Count(player.Show("UI Root/friends_seek"), @"/friend_seek \[PlayerSearchCellScript\]") == 22, 5));
            Assert.Contains("PlayerNameLabel label=\"" + key + "21\"", player.Show("UI Root/friends_seek"));
            player.Execute("call PlayerSearchPanel.OnClosePanel");
            // Closing must remove the search window from the scene dump within 2 s.
            Assert.True(player.Pump(() => !player.Execute("show").Contains("UI Root/friends_seek"), 2));

            // Appending x matches no player, so the no-result message is expected instead of a
            // list.
            player.Execute("set SearchFriendInput " + key + "x");
            player.Execute("call MyFriendsPanelTable.OnClickSearchButton");
            Assert.True(MailJobTests.Shows(player, "Content label=\"没有你搜索的信息，请重新查找。\""));
        }

        [Fact]
        public void AddingAFoundPlayerSendsHimAFriendRequestMail()
        {
            StandIn.Player other = null;
            PlayerHost player = MailJobTests.Lobby(game, out StandIn.Player me, (st, p) => other = NewPlayer(st, "加我" + p.Id));
            OpenFriends(player);
            player.Execute("set SearchFriendInput 加我" + me.Id);
            player.Execute("call MyFriendsPanelTable.OnClickSearchButton");
            Assert.True(MailJobTests.Shows(player, "friend_seek/PlayerNameLabel label=\"加我" + me.Id + "\""));
            player.Pump(null, 0.2);
            // The Label under the search window must still be inactive before the add button is
            // pressed, and it shows afterwards.
            Assert.False(player.Find("UI Root/friends_seek/Label").activeSelf);
            player.Execute("call PlayerSearchCellScript.OnAddFriendButton");
            Assert.True(MailJobTests.Shows(player, "UI Root/friends_seek/Label"));
            // The found player's newest mail must be a friend request from this player whose
            // content carries acceptfriend and the sender's id.
            StandIn.Mail mail = Server(() => other.Mails.Last());
            Assert.Equal(MailApi.FriendRequest, mail.Type);
            Assert.Equal(me.Id, mail.SenderId);
            Assert.Contains("acceptfriend," + me.Id, mail.Content);
        }

        [Fact]
        public void DeletingAFriendSaysSoAndReloadsTheList()
        {
            StandIn.Player a = null, b = null;
            PlayerHost player = MailJobTests.Lobby(game, out StandIn.Player me, (st, p) =>
            {
                BeFriends(p, a = NewPlayer(st, "删甲" + p.Id));
                BeFriends(p, b = NewPlayer(st, "删乙" + p.Id));
            });
            OpenFriends(player);
            Assert.True(player.Pump(() => Count(player.Show(Friends + "/FriendsScrollView/FriendsGrid"), @"friendCell\(Clone\) \[MyFriendCellScript\]") == 2, 5));
            // Deletes the second row and confirms in the window that opens; since only a must
            // remain, the row removed here is b's.
            player.Execute("call \"FriendsGrid/friendCell(Clone)[2]\" MyFriendCellScript.OnDeleteFriendButton");
            player.Execute("call PropertySendDoneWindow.OnDeleteFriendButton");
            Assert.True(MailJobTests.Shows(player, "Content label=\"删除好友成功\""));
            Assert.True(player.Pump(() => Count(player.Show(Friends + "/FriendsScrollView/FriendsGrid"), @"friendCell\(Clone\) \[MyFriendCellScript\]") == 1, 5));
            Assert.Equal(a.Id, Server(() => me.Friends.Single()));

            // The friends panel deletes its centred friend; one who has left the list meanwhile gives the failure.
            player.Execute("call MyFriendsPanel.queryFriends");
            // Waiting for the IdLabel makes sure the details view is filled before the friendships
            // are cleared on every side.
            Assert.True(MailJobTests.Shows(player, "MyFriends/IdLabel label="));
            // Clearing all three lists under the lock means the centred friend is no longer a
            // friend, so the delete that follows must fail.
            lock (game.Server.State.Sync) { me.Friends.Clear(); a.Friends.Clear(); b.Friends.Clear(); }
            player.Execute("call MyFriendsPanel.OnDeleteFriendButton");
            Assert.True(MailJobTests.Shows(player, "Content label=\"删除好友失败\""));

            // The next reload finds no friend left: the list hides with its rows and the no-friend look shows.
            typeof(MyFriendsPanelTable).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(player.Find(Friends).GetComponent<MyFriendsPanelTable>(), 59.9f);
            // With the timer forced as before, the reload finds an empty list: the no-friend
            // object must show and no friendCell may remain in the panel.
            Assert.True(MailJobTests.Shows(player, "MyFriends/NoFriendObject"));
            Assert.DoesNotContain("friendCell", player.Show(Friends));
        }

        [Fact]
        public void DeletingSomeoneWhoIsNoFriendByTheHttpHelperSaysItFailed()
        {
            StandIn.Player other = null;
            PlayerHost player = MailJobTests.Lobby(game, out StandIn.Player me, (st, p) => other = NewPlayer(st, "路人" + p.Id));
            // Calls the delete directly for a player who was never befriended; the scene must show
            // the failure message and never the success one.
            MTexasPokerFrame.HttpHelper.DeleteFriend((ulong)other.Id);
            Assert.True(MailJobTests.Shows(player, "Content label=\"删除好友失败\""));
            Assert.DoesNotContain("删除好友成功", player.Execute("show"));
        }
    }
}
