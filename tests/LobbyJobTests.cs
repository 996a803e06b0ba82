using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using MTexasPokerFrame;
using MTexasPokerUI;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The lobby (issue 7): what it shows when it opens, the friends ranking, the activities, and what the server pushes.
    [Collection("game")]
    public class LobbyJobTests
    {
        /// <summary>
        /// Shared through the "game" collection, so every test here talks to the same running
        /// server.
        /// </summary>
        private readonly GameFixture game;

        public LobbyJobTests(GameFixture game)
        {
            this.game = game;
        }

        // An account saved by an earlier start, shaped by setup before this start logs it in and opens the lobby.
        private PlayerHost Lobby(out StandIn.Player me, Action<StandIn.Player> setup = null)
        {
            // Gives the start a fresh data folder and empty response queue, so nothing saved by an
            // earlier test leaks into this login.
            PlayerHost player = game.NewPlayer();
            string name = "l" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@mail.example";
            // The account is created and shaped under the state lock, so the server threads never
            // see a half-built player.
            lock (game.Server.State.Sync)
            {
                me = game.Server.State.CreateAccount(name, "secret1", false).Player;
                setup?.Invoke(me);
            }
            // Saving name and password makes the loading scene log in by itself, as for an account
            // from an earlier start.
            PlayerPrefs.SetString(LanraVio.ScriptVariable.key_playername, name);
            PlayerPrefs.SetString(LanraVio.ScriptVariable.key_playerpwd, "secret1");
            player.Load("scene_loading");
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_lobby", 20), "the lobby did not open");
            // One more second of frames lets the lobby's opening requests answer before the test
            // reads the screen.
            player.Pump(null, 1);
            return player;
        }

        /// <summary>
        /// Every read or write of server objects goes through here, so it holds the same lock the
        /// server takes.
        /// </summary>
        private T Server<T>(Func<T> f)
        {
            lock (game.Server.State.Sync) return f();
        }

        private static bool Shows(PlayerHost player, string text, double seconds = 5)
        {
            // Polls the full "show" dump each pumped frame until the text appears or the seconds
            // run out, and returns false on timeout.
            return player.Pump(() => player.Execute("show").Contains(text), seconds);
        }

        private static int Index(string screen, string text)
        {
            // An ordinal search, so the Chinese and quoted labels match byte for byte. The assert
            // makes a missing row fail with its text, not a later ordering check.
            int i = screen.IndexOf(text, StringComparison.Ordinal);
            Assert.True(i >= 0, "not shown: " + text);
            return i;
        }

        [Fact]
        public void LobbyShowsThePlayerTheNewMailCountAndPreloads()
        {
            PlayerHost player = Lobby(out StandIn.Player me, p =>
            {
                p.Money = 123456;
                p.Nick = "lobbyNick";
                // Ids 900000 to 900002: the first two unread (status 0), the third read, on top of
                // whatever mail account creation adds.
                for (int i = 0; i < 3; i++) p.Mails.Add(new StandIn.Mail { Id = 900000 + i, Status = i == 2 ? 1 : 0 });
            });
            // Counted on the server, so the badge is checked against the real unread total, which
            // is at least the two added here.
            int unread = Server(() => me.Mails.Count(m => m.Status == 0));
            Assert.True(unread >= 2);
            Assert.True(Shows(player, "newMailCountNode/Label label=\"" + unread + "\""));
            string top = player.Show("UI Root/Camera/topNode/TopNode");
            Assert.Contains("NickNameLabel label=\"lobbyNick\"", top);
            // 123456 is shown with a thousands separator as "123,456".
            Assert.Contains("GoldMoneyLabel label=\"123,456\"", top);
            Assert.True(player.Pump(() => GameContext.Instance.Player.getUserId() == (ulong)me.Id, 5), "userinfo.do (uid 0) did not answer for the cid's user");
            // The scratch-award list is preloaded when its count matches the server's.
            Assert.True(player.Pump(() => GGLPresenter.Instance.AwardsList.Count == game.Server.State.ScratchAwards.Count, 5));
        }

        [Fact]
        public void FriendsRankingListsThisWeeksWinnings()
        {
            StandIn.Player rich = null, idle = null;
            PlayerHost player = Lobby(out StandIn.Player me, p =>
            {
                rich = game.Server.State.CreateAccount("r" + Guid.NewGuid().ToString("N").Substring(0, 8), "secret1", false).Player;
                idle = game.Server.State.CreateAccount("i" + Guid.NewGuid().ToString("N").Substring(0, 8), "secret1", false).Player;
                // Giving rich this week's key with a start 5000 below his money makes his weekly
                // winnings 5000. Idle keeps the defaults and is expected to show no winnings.
                rich.WeekKey = GameState.WeekOf(DateTime.Today);
                rich.WeekStartMoney = rich.Money - 5000;
                p.Friends.Add(rich.Id);
                p.Friends.Add(idle.Id);
            });
            // Raised after login, so my weekly winnings are the 1200.
            Server(() => me.Money += 1200);
            player.Execute("call Scene_Lobby.OnClickButtonShowFriendsList");
            // Three rows: the two friends plus the player himself.
            Assert.True(player.Pump(() => player.Show("FriendsGrid").Split('\n').Count(l => l.Contains("[FriendItemCtrller]")) == 3, 5));
            string rows = player.Show("FriendsGrid");
            int a = Index(rows, "idLabel label=\"" + rich.Id + "\""), b = Index(rows, "idLabel label=\"" + me.Id + "\""), c = Index(rows, "idLabel label=\"" + idle.Id + "\"");
            Assert.True(a < b && b < c);
            Assert.Contains("rankLabel label=\"2\"\nFriendsGrid/friendItem(Clone)/idLabel label=\"" + me.Id + "\"\nFriendsGrid/friendItem(Clone)/nickLabel label=\"" + me.Nick + "\"\nFriendsGrid/friendItem(Clone)/amountLabel label=\"1,200\"", rows);
            Assert.Contains("amountLabel label=\"5,000\"", rows);
            Assert.StartsWith("重置排名时间: ", player.Find("resetDateLabel").GetComponent<UILabel>().text);
        }

        [Fact]
        public void ActivitiesShowEachEventsTitleAndDetails()
        {
            PlayerHost player = Lobby(out StandIn.Player me);
            // A large win puts this player at the head of the weekly winners board.
            Server(() => me.Money += 90000000);
            player.Execute("call Scene_Lobby.OnActivityButton");
            Assert.True(Shows(player, "ActivityItem2/Label label=\"本周赢家榜\""));
            Assert.Contains("ActivityItem1/Label label=\"七日登录奖励\"", player.Execute("show"));
            // Before any click, the panel shows the first activity's table, which holds the day-3
            // row.
            Assert.Contains("第3天\t3000游戏币", player.Find("ActivityPanel/tableLabel").GetComponent<UILabel>().text);
            // Clicking the second item swaps both the title and the table to the winners board,
            // where this player appears at rank 1 with his 90000000.
            player.Execute("click ActivityPanel/Scroll View/Grid/ActivityItem2");
            Assert.Equal("本周赢家榜", player.Find("ActivityPanel/titleLabel").GetComponent<UILabel>().text);
            Assert.Contains("1\t" + me.Nick + "\t90000000", player.Find("ActivityPanel/tableLabel").GetComponent<UILabel>().text);
        }

        [Fact]
        public void LogInPushesTheSevenDayRunAndTheFirstLogInAward()
        {
            var log = new List<string>();
            Action<string> keep = l => { lock (log) log.Add(l); };
            EngineLoop.Logged += keep;
            try
            {
                // Last login yesterday with a run of 2, so today continues the run as day 3. The
                // log line expected is "7-Days3000|2".
                PlayerHost player = Lobby(out StandIn.Player me, p => { p.LastLoginDay = DateTime.Today.AddDays(-1); p.LoginStreak = 2; });
                Assert.True(Shows(player, "Content label=\"首次登录奖励 20000\""));
                Assert.True(player.Pump(() => { lock (log) return log.Contains("Miretro:7-Days3000|2"); }, 5));
                Assert.True(player.Find("UI Root/Camera/SevenLoginPanel").activeInHierarchy);
                player.Pump(null, 0.2);
                string days = player.Show("UI Root/Camera/SevenLoginPanel");
                // Days 1 and 2 show done, day 3 highlighted and days 4 to 7 normal. Each dump line
                // ending in "Object" is cut to start at its "day" part.
                Assert.Equal(Enumerable.Range(1, 7).Select(i => "day" + i + (i < 3 ? "/DoneObject" : i == 3 ? "/highlightObject" : "/normalObject")),
                    days.Split('\n').Where(l => l.EndsWith("Object")).Select(l => l.Substring(l.IndexOf("day"))));
                Assert.Contains("day3/award label=\"3000游戏币\"", days);
                // 23000 is the 20000 start plus the 3000 day-3 award.
                Assert.Equal(23000L, Server(() => me.Money));
                player.Execute("call Scene_Lobby.SevenLoginHide");
                Assert.False(player.Find("UI Root/Camera/SevenLoginPanel").activeInHierarchy);
                Assert.True(Shows(player, "GoldMoneyLabel label=\"23,000\""));
            }
            finally
            {
                EngineLoop.Logged -= keep;
            }
        }

        [Fact]
        public void AMissedDayStartsTheSevenDayRunAgain()
        {
            var log = new List<string>();
            Action<string> keep = l => { lock (log) log.Add(l); };
            EngineLoop.Logged += keep;
            try
            {
                // Last login two days back breaks the run, so it starts again at day 1 despite the
                // old streak of 5. LoginCount 3 marks the account as not new.
                PlayerHost player = Lobby(out StandIn.Player me, p => { p.LastLoginDay = DateTime.Today.AddDays(-2); p.LoginStreak = 5; p.LoginCount = 3; });
                Assert.True(player.Pump(() => { lock (log) return log.Contains("Miretro:7-Days1000|0"); }, 5));
                // Streak 1 and 21000, the start plus the 1000 day-1 award.
                Assert.Equal((1, 21000L), Server(() => (me.LoginStreak, me.Money)));
                // No first-login dialog, because the account has logged in before.
                Assert.DoesNotContain("首次登录奖励", player.Execute("show"));
            }
            finally
            {
                EngineLoop.Logged -= keep;
            }
        }

        [Fact]
        public void AnnouncementsGoToTheMarqueeAndTheHandAwardToADialog()
        {
            PlayerHost player = Lobby(out StandIn.Player me);
            string first = "今晚八点锦标赛 " + Guid.NewGuid().ToString("N").Substring(0, 6), second = "服务器将于明早维护";
            // Each announcement replaces the marquee's current line, so the second must take over
            // from the first.
            LobbyApi.Announce(game.Server, first);
            Assert.True(Shows(player, "systemMessage/current/msgLabel label=\"[系统公告]  " + first + "\""));
            LobbyApi.Announce(game.Server, second);
            Assert.True(Shows(player, "systemMessage/current/msgLabel label=\"[系统公告]  " + second + "\""));
            player.Execute("call SystemMessage.onCurrentClicked");
            Assert.True(player.Find("UI Root/Camera/systemMessage/history").activeInHierarchy);
            string history = player.Show("UI Root/Camera/systemMessage/history/grid");
            // The history keeps arrival order, the first above the second.
            Assert.True(Index(history, first) < Index(history, second));
            player.Execute("call SystemMessage.onHideClicked");
            Assert.False(player.Find("UI Root/Camera/systemMessage/history").activeInHierarchy);
            // Once the history is hidden, neither text remains anywhere on screen, the marquee
            // line included.
            Assert.DoesNotContain(first, player.Execute("show"));
            Assert.DoesNotContain(second, player.Execute("show"));

            // Sent to this player's session with prize 500 and count 10; it must show as a dialog,
            // not in the marquee. Server needs a value, hence the 0.
            Server(() => { LobbyApi.Push(me, 37, new JsonObject { ["prize"] = 500, ["count"] = 10 }); return 0; });
            Assert.True(Shows(player, "Content label=\"恭喜完成10手获得了第500金币\""));
        }

        [Fact]
        public void AFullMarqueeHistoryKeepsItsScrollAsOldEntriesDrop()
        {
            // The messages come one a frame, as the lobby hands each one to the marquee.
            PlayerHost player = Lobby(out _);
            // One message before opening the history, so the history grid exists to be found.
            player.Execute("call Scene_Lobby.addMessage \"公告 0\" 0");
            player.Frame();
            player.Execute("call SystemMessage.onCurrentClicked");
            Transform grid = player.Find("UI Root/Camera/systemMessage/history/grid").transform;
            // Messages 0 to 22 make 23 entries, three more than the history's limit, so the oldest
            // drop as the newest arrive.
            for (int i = 1; i <= 22; i++)
            {
                player.Execute("call Scene_Lobby.addMessage \"公告 " + i + "\" 0");
                player.Frame();
            }
            Assert.Contains("label=\"公告 22\"", player.Show("UI Root/Camera/systemMessage/history/grid"));
            // Twenty rows (the history's limit) of the label's height: 20 * 100 - 400 + 320.
            Assert.Equal(20, grid.childCount);
            Assert.Equal(1920f, grid.localPosition.y);
        }

        [Fact]
        public void AMoneyChangeRefreshesThePlayerAndTheArenaListLabels()
        {
            PlayerHost player = Lobby(out StandIn.Player me);
            // The money push is checked on the table-list scene, away from the lobby that first
            // showed the balance.
            player.Execute("call Scene_Lobby.OnGameTableListButtonClick");
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_tablelist", 10));
            Assert.True(Shows(player, "topNode/GoldMoneyLabel label=\"20,000\""));
            // Raised on the server only. The label and the client's player money must follow from
            // the server's push: 20000 + 7777 = 27777.
            Server(() => me.Money += 7777);
            Assert.True(Shows(player, "topNode/GoldMoneyLabel label=\"27,777\""));
            Assert.Equal(27777L, GameContext.Instance.Player.getMoney());
        }

        [Fact]
        public void ADroppedLobbyShowsTheNetworkOverlayAndReconnectsAsDoesAResume()
        {
            PlayerHost player = Lobby(out StandIn.Player me);
            // The current lobby session is kept so a rebind can be told apart by reference.
            Session old = Server(() => me.Lobby);
            old.Close();
            Assert.True(Shows(player, "NetWorkIssueLoading/loadingLabel label=\"网络不给力，努力连接中...\""));
            // The overlay must go away by itself as the client reconnects.
            Assert.True(player.Pump(() => !player.Execute("show").Contains("NetWorkIssueLoading"), 10), "the overlay stayed");
            Assert.True(player.Pump(() => Server(() => me.Lobby != old && !me.Lobby.Closed), 8), "the lobby socket was not bound again");
            // A push of +1 reaching the client (20001) proves the new socket carries updates, not
            // just that it is open.
            Server(() => me.Money += 1);
            Assert.True(player.Pump(() => GameContext.Instance.Player.getMoney() == 20001, 5));

            old = Server(() => me.Lobby);
            // Pausing must close the lobby socket, and resuming must bind a fresh one within 3
            // seconds. A +5 push then gives 20006.
            player.Execute("pause");
            Assert.True(player.Pump(() => old.Closed, 5));
            player.Execute("resume");
            Assert.True(player.Pump(() => Server(() => me.Lobby != old && !me.Lobby.Closed), 3), "87 did not bind the new socket");
            Server(() => me.Money += 5);
            Assert.True(player.Pump(() => GameContext.Instance.Player.getMoney() == 20006, 5));
        }
    }
}
