/*
 * Each test logs a fresh account into the lobby, with its mailbox filled through the server's mail
 * helpers under the state lock. The test then works the mail panel, the mail's web page and the
 * prize forms by scripted calls and navigations, and checks the screen dump against the server's
 * mail, friend and prize records. The Lobby, Shows and Locked helpers are internal and static so
 * other test classes can reuse them. Expected counts include the one unread system mail each new
 * account already holds: one sent mail makes the badge show 2, and 24 sent make 25 rows.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using MTexasPokerFrame;
using MTexasPokerUI;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Mail and prizes (issue 15): the mailbox, reading and deleting mail, friend requests and contest prizes sent by mail.
    [Collection("game")]
    public class MailJobTests
    {
        /// <summary>
        /// The mailbox's scroll grid, whose rows Rows counts in the dump.
        /// </summary>
        private const string Grid = "UI Root/MailBoxPanel/Scroll View/Grid";
        private readonly GameFixture game;

        public MailJobTests(GameFixture game)
        {
            this.game = game;
        }

        // An account saved by an earlier start, shaped by setup, logged in with the lobby open (the mail presenter holds
        // what the last account's mailbox loaded, so it starts empty as on a fresh start).
        internal static PlayerHost Lobby(GameFixture game, out StandIn.Player me, Action<GameState, StandIn.Player> setup = null, bool guest = false)
        {
            PlayerHost player = game.NewPlayer();
            // These presenters are process-wide singletons, so they are emptied before the login
            // fills them for this account.
            MailPresenter.Instance.MailList.Clear();
            MailPresenter.Instance.MailCount = 0;
            FriendsPresenter.Instance.Friends.Clear();
            PlayerSearchPresenter.Instance.PlayerList.Clear();
            string name = "m" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@mail.example";
            GameState st = game.Server.State;
            lock (st.Sync)
            {
                me = st.CreateAccount(name, "secret1", guest).Player;
                setup?.Invoke(st, me);
            }
            // Taken outside the lock, since the wait below runs on the client.
            ulong id = (ulong)me.Id;
            PlayerPrefs.SetString(LanraVio.ScriptVariable.key_playername, name);
            PlayerPrefs.SetString(LanraVio.ScriptVariable.key_playerpwd, "secret1");
            player.Load("scene_loading");
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_lobby", 20), "the lobby did not open");
            // Waiting for the client's user id to match means later mail requests are made for
            // this account.
            Assert.True(player.Pump(() => GameContext.Instance.Player.getUserId() == id, 5));
            return player;
        }

        internal static bool Shows(PlayerHost player, string text, double seconds = 5)
        {
            return player.Pump(() => player.Execute("show").Contains(text), seconds);
        }

        /// <summary>
        /// Counts only mail rows; the "more" row has a different component and is left out.
        /// </summary>
        private static int Rows(PlayerHost player) { return Regex.Matches(player.Show(Grid), @"/MailItem\(Clone\) \[MailItem\]").Count; }

        internal static T Locked<T>(GameFixture game, Func<T> f)
        {
            // The same lock the server holds while it changes state, so reads here see a
            // consistent mailbox.
            lock (game.Server.State.Sync) return f();
        }

        private T Server<T>(Func<T> f) { return Locked(game, f); }

        private static StandIn.Player Other(GameState st)
        {
            // A second account, used as the sender of friend requests.
            return st.CreateAccount("o" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@mail.example", "secret1", false).Player;
        }

        // Opens the mailbox and reads the newest mail (the first row); returns the link of the given id in its page.
        private static string ReadNewest(PlayerHost player, string linkId)
        {
            player.Execute("call Scene_Lobby.OnMailButtonClick");
            Assert.True(player.Pump(() => Rows(player) > 0, 5));
            // Opens the first row, which the list shows newest first.
            player.Execute("call MailItem.OnclickMailItem");
            Assert.True(Shows(player, linkId));
            // The dump escapes the page's quotes as backslash-quote, so the pattern matches that
            // pair around the href. Group 1 is the link from its scheme up to the closing escaped
            // quote.
            Match m = Regex.Match(player.Show("UI Root/MailShowWebPanel(Clone)"), "href=\\\\\"(http://" + linkId + "[^\\\\\"]*)\\\\\"");
            Assert.True(m.Success, "no link " + linkId);
            return m.Groups[1].Value;
        }

        [Fact]
        public void MailboxListsTwentyAPageAndLoadsTheNextPage()
        {
            PlayerHost player = Lobby(game, out StandIn.Player me, (st, p) =>
            {
                // 24 mails plus the account's own system mail make 25.
                for (int i = 1; i <= 24; i++) MailApi.Send(st, p, 0, MailApi.SystemMail, "通知" + i, "<p>" + i + "</p>");
            });
            player.Execute("call Scene_Lobby.OnMailButtonClick");
            // The first page holds 20 rows, led by the newest, "通知24".
            Assert.True(player.Pump(() => Rows(player) == 20, 5));
            Assert.Contains("ContentLabel label=\"通知24\"", player.Show(Grid));
            Assert.Contains("[MailMoreItem]", player.Show(Grid));
            player.Execute("call MailMoreItem.ClickMoreMail");
            // The next page brings the other 5, and the "more" row goes away with nothing left to
            // load.
            Assert.True(player.Pump(() => Rows(player) == 25, 5));
            Assert.DoesNotContain("[MailMoreItem]", player.Show(Grid));
            player.Execute("call MailBoxPanel.CloseMailBox");
            Assert.DoesNotContain("UI Root/MailBoxPanel", player.Execute("show"));
        }

        [Fact]
        public void EmptyMailboxShowsNoMail()
        {
            // Clearing the mail here removes the account's own system mail too, so the box is
            // truly empty.
            PlayerHost player = Lobby(game, out _, (st, p) => p.Mails.Clear());
            player.Execute("call Scene_Lobby.OnMailButtonClick");
            Assert.True(Shows(player, "UI Root/MailBoxPanel/back/nomaillback"));
            Assert.Equal(0, Rows(player));
        }

        [Fact]
        public void ReadingAMailClearsItsMarkAndShowsItsHtml()
        {
            StandIn.Mail mail = null;
            PlayerHost player = Lobby(game, out StandIn.Player me, (st, p) => mail = MailApi.Send(st, p, 0, MailApi.SystemMail, "公告", "<p>今晚 8 点 &amp; 比赛</p>"));
            // The sent mail plus the account's own mail make 2 unread.
            Assert.True(Shows(player, "newMailCountNode/Label label=\"2\""));
            player.Execute("call Scene_Lobby.OnMailButtonClick");
            Assert.True(player.Pump(() => Rows(player) == 2, 5));
            Assert.True(player.Find(Grid + "/MailItem(Clone)[1]").transform.Find("ReadTag").gameObject.activeSelf);
            player.Execute("call MailItem.OnclickMailItem");
            // The entity in the body is decoded, so "&amp;" shows as "&".
            Assert.True(Shows(player, "<body ><p>今晚 8 点 & 比赛</p></body>"));
            Assert.True(Shows(player, "newMailCountNode/Label label=\"1\""));
            // Reading marks the mail read on the server (status 1) and drops the badge to 1.
            Assert.Equal(1, Server(() => mail.Status));
            Assert.False(player.Find(Grid + "/MailItem(Clone)[1]").transform.Find("ReadTag").gameObject.activeSelf);
        }

        [Fact]
        public void DeletingAMailRemovesItsRowButNotAYoungSystemMail()
        {
            // The friend request plus the account's system mail make two rows.
            PlayerHost player = Lobby(game, out StandIn.Player me, (st, p) => MailApi.FriendRequestMail(st, Other(st), p));
            player.Execute("call Scene_Lobby.OnMailButtonClick");
            Assert.True(player.Pump(() => Rows(player) == 2, 5));
            player.Execute("call MailItem.OnDeleteMailItem");
            Assert.True(player.Pump(() => Rows(player) == 1, 5));
            // The delete removed the friend request, and only the system mail is left.
            Assert.Equal(MailApi.SystemMail, Server(() => me.Mails.Single().Type));
            // The system mail's delete button is disabled, so a click on it is refused.
            Assert.Contains("is disabled", player.Execute("click " + Grid + "/MailItem(Clone)/Delete"));
        }

        [Fact]
        public void MarkingAndDeletingAMailByTheHttpHelperAnswerTheCaller()
        {
            StandIn.Mail mail = null;
            PlayerHost player = Lobby(game, out StandIn.Player me, (st, p) => mail = MailApi.Send(st, p, Other(st).Id, MailApi.FriendRequest, "信", "<p>1</p>"));
            HttpManagerCallback read = null, deleted = null;
            // The helpers are called straight, outside any panel, and each test waits for its
            // callback to be set.
            HttpHelper.UpdateMailStatus(mail.Id, c => read = c);
            Assert.True(player.Pump(() => read != null, 5), "marking a mail read did not answer");
            HttpHelper.DeleteMail(mail.Id, c => deleted = c);
            Assert.True(player.Pump(() => deleted != null, 5), "deleting a mail did not answer");
            Assert.True(HttpHelper.ParseResult(read.Response) && HttpHelper.ParseResult(deleted.Response));
            Assert.False(Server(() => me.Mails.Contains(mail)));
        }

        [Fact]
        public void DeleteAllReadMailReloadsTheListAndFailsWhenNoneIsRead()
        {
            PlayerHost player = Lobby(game, out StandIn.Player me, (st, p) =>
            {
                StandIn.Player o = Other(st);
                // Of the three friend-request mails only the first is unread. With the system
                // mail, the box holds 4 rows.
                for (int i = 0; i < 3; i++) MailApi.Send(st, p, o.Id, MailApi.FriendRequest, "信" + i, "<p>" + i + "</p>").Status = i == 0 ? 0 : 1;
            });
            player.Execute("call Scene_Lobby.OnMailButtonClick");
            Assert.True(player.Pump(() => Rows(player) == 4, 5));
            player.Execute("call MailBoxPanel.deleteAllReadMail");
            // The two read mails go, leaving the unread request and the system mail.
            Assert.True(player.Pump(() => Rows(player) == 2, 5));
            Assert.Equal(2, Server(() => me.Mails.Count));
            // Nothing read is left now, so the second delete must show the failure dialog.
            player.Execute("call MailBoxPanel.deleteAllReadMail");
            Assert.True(Shows(player, "Content label=\"删除邮件你失败\""));
        }

        [Fact]
        public void AcceptingAFriendRequestByItsMailLinkMakesBothFriends()
        {
            StandIn.Player asker = null;
            PlayerHost player = Lobby(game, out StandIn.Player me, (st, p) => MailApi.FriendRequestMail(st, asker = Other(st), p));
            // The accept link from the request mail's page is navigated as a click in the web view
            // would be.
            string link = ReadNewest(player, "acceptfriend");
            player.Execute("call UniWebView.Navigate " + link);
            Assert.True(Shows(player, "Content label=\"好友处理成功！\""));
            // Both sides list each other, not just the player who accepted.
            Assert.True(Server(() => me.Friends.Contains(asker.Id) && asker.Friends.Contains(me.Id)));
        }

        [Fact]
        public void FriendRequestAnswersShowTheServerCodes()
        {
            StandIn.Player asker = null;
            PlayerHost player = Lobby(game, out StandIn.Player me, (st, p) => MailApi.FriendRequestMail(st, asker = Other(st), p));
            // The refuse link is kept so its accept twin can be made by swapping the word.
            string refuse = ReadNewest(player, "refusefriend");
            player.Execute("call UniWebView.Navigate " + refuse);
            Assert.True(Shows(player, "Content label=\"好友处理成功！\""));
            Assert.False(Server(() => me.Friends.Contains(asker.Id)));

            player.Execute("call Scene_Lobby.OnMailButtonClick");
            player.Execute("call MailItem.OnclickMailItem");
            // Accepting a request that was already refused must get the "already handled" answer,
            // not a second success.
            player.Execute("call UniWebView.Navigate " + refuse.Replace("refuse", "accept"));
            Assert.True(Shows(player, "Content label=\"您已经对该信件做了操作\""));

            player.Execute("call Scene_Lobby.OnMailButtonClick");
            player.Execute("call MailItem.OnclickMailItem");
            // A link with id 0 must get the bad-parameter answer.
            player.Execute("call UniWebView.Navigate http://acceptfriend,0");
            Assert.True(Shows(player, "Content label=\"参数有误\""));
        }

        [Fact]
        public void ContestPrizeIsExchangedForCoinsByItsMailLink()
        {
            // The player wins 三人快赛: he fills it, and the bots have lost their chips before its first hand.
            PlayerHost player = Lobby(game, out StandIn.Player me, (st, p) =>
            {
                // Picks the latest listed open contest of this name, so the player fills it alone
                // with bots.
                var c = st.Contests.Last(x => x.Listed && x.Name == "三人快赛" && x.Status == 2);
                c.Entries.Add(new ContestEntry { P = p, Nick = p.Nick });
                ContestApi.Start(game.Server, c);
                // The bots' chips are set to zero before the first hand, so the player wins and
                // gets one prize.
                foreach (var s in c.Tables[0].Occupied().Where(x => !x.Human)) s.Balance = 0;
            });
            Assert.True(player.Pump(() => Server(() => me.Prizes.Count) == 1, 10), "no prize for the winner");
            long before = Server(() => me.Money);
            string link = ReadNewest(player, "submitAwardUSerInfo");
            player.Execute("call UniWebView.Navigate " + link);
            Assert.True(Shows(player, "labelObj label=\"快赛奖牌\""));
            player.Execute("call MailAwardInfoPanelScript.OnClickExchangeButton");
            // The exchange offers 5000 coins for this prize.
            Assert.True(Shows(player, "MoneyLabel/Label label=\"5,000\""));
            player.Execute("call AwardExchangeMoney.onSubmitButton");
            Assert.True(Shows(player, "Content label=\"兑换成功\""));
            Assert.Equal(before + 5000, Server(() => me.Money));
            // The client's balance must follow the server's after the exchange, through a fresh
            // user-info request.
            Assert.True(player.Pump(() => GameContext.Instance.Player.getMoney() == before + 5000, 5), "userinfo.do over https did not refresh the money");
            // A second submit of the same prize fails and leaves the money unchanged.
            player.Execute("call AwardExchangeMoney.onSubmitButton");
            Assert.True(Shows(player, "Content label=\"兑换失败\""));
            Assert.Equal(before + 5000, Server(() => me.Money));

            // Reading the mail again shows the page for an exchanged prize, with the 5000 coins.
            ReadNewest(player, "submitAwardUSerInfo");
            player.Execute("call UniWebView.Navigate " + link);
            Assert.True(Shows(player, "兑换了5000游戏币！"));
        }

        [Fact]
        public void ClaimingGoodsChecksTheEmail()
        {
            PlayerHost player = Lobby(game, out StandIn.Player me, (st, p) => MailApi.SendPrize(st, p, 78, "月赛", 1, 0, ("耳机", 0)));
            player.Execute("call UniWebView.Navigate " + ReadNewest(player, "submitAwardUSerInfo"));
            Assert.True(Shows(player, "labelObj label=\"耳机\""));
            // A goods prize has no coin exchange, only the address form.
            Assert.DoesNotContain("ExchangeMoneyButton", player.Execute("show"));
            player.Execute("call MailAwardInfoPanelScript.OnClickAddressButton");
            Assert.True(Shows(player, "[AwardGoods]"));
            player.Execute("set EmailLabel not-an-email");
            // An email without a valid form is refused before anything is sent.
            player.Execute("call AwardGoods.onSubmitButton");
            Assert.True(Shows(player, "Content label=\"邮箱地址不合法，请自己查看！\""));
            player.Execute("set ReceiveManLabel 张三");
            player.Execute("set PhoneLabel 13800000000");
            player.Execute("set EmailLabel me@mail.example");
            player.Execute("call AwardGoods.onSubmitButton");
            Assert.True(Shows(player, "Content label=\"兑换奖品成功\""));
            // Claimed is set once the form with valid details is accepted.
            Assert.NotNull(Server(() => me.Prizes.Single().Claimed));

            // The award is claimed with the details entered, not exchanged for coins.
            Assert.Equal(("1", "张三", "13800000000", "me@mail.example"),
                Server(() => (me.Prizes.Single().Receiver?["awardId"], me.Prizes.Single().Receiver?["userFullname"],
                    me.Prizes.Single().Receiver?["mobileNumber"], me.Prizes.Single().Receiver?["email"])));
            // Reading the mail again shows the page for a claimed prize with the name entered. The
            // dump escapes its line break as "\n".
            player.Execute("call UniWebView.Navigate " + ReadNewest(player, "submitAwardUSerInfo"));
            Assert.True(Shows(player, "领取了耳机。\\n姓名：张三"));
        }

        [Fact]
        public void ClaimingACashAwardSendsTheBankDetails()
        {
            // The cash prize opens the bank form rather than the goods form.
            PlayerHost player = Lobby(game, out StandIn.Player me, (st, p) => MailApi.SendPrize(st, p, 79, "周赛", 1, 0, ("现金500元", 3)));
            player.Execute("call UniWebView.Navigate " + ReadNewest(player, "submitAwardUSerInfo"));
            Assert.True(Shows(player, "labelObj label=\"现金500元\""));
            player.Execute("call MailAwardInfoPanelScript.OnClickAddressButton");
            Assert.True(Shows(player, "[AwardMoney]"));
            player.Execute("set ReceiveManLabel 李四");
            player.Execute("set BankCardLabel 6222000011112222");
            player.Execute("call AwardMoney.onSubmitButton");
            Assert.True(Shows(player, "Content label=\"兑换奖品成功\""));
            // The name and card number are stored with the prize under "userFullname" and
            // "rankCard".
            Assert.Equal(("李四", "6222000011112222"), Server(() => (me.Prizes.Single().Receiver?["userFullname"], me.Prizes.Single().Receiver?["rankCard"])));
        }
    }
}
