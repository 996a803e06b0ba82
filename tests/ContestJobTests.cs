/*
 * Checks the contest list, details, sign-up and withdraw, and being taken to a contest table, end
 * to end between the client and the server. Lobby starts each test in the lobby of a new account
 * with GameContext's contest caches emptied, so contests loaded by earlier tests do not show.
 * ContestList then opens the list at one contest's card. The test thread reads and changes server
 * objects only through Server or a lock on State.Sync, because the server's own threads use them
 * too. AtStartedContest and ReturnToRunningContest bring the player to a contest table, and
 * BetweenHands changes the server between two hands.
 */
using System;
using System.Collections;
using System.Linq;
using MTexasPokerFrame;
using MTexasPokerUI;
using StandIn;
using UnityEngine;
using Xunit;
using Contest = StandIn.Contest;

namespace Tests
{
    // Contests: the list, details, sign-up, withdraw, being moved into a starting contest, returning to it, and the
    // contest table, each from its start in the player against the stand-in server.
    [Collection("game")]
    public class ContestJobTests
    {
        /// <summary>
        /// Scene roots that the labels and "show" dumps are looked up under.
        /// </summary>
        const string List = "UI Root/Scene_ContestList";
        const string Table = "UI Root/Scene_Table";
        private readonly GameFixture game;

        public ContestJobTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Runs f under the server state's lock and returns its value; every read of server objects
        /// in these tests goes through it.
        /// </summary>
        T Server<T>(Func<T> f) { lock (game.Server.State.Sync) return f(); }

        /// <summary>
        /// Waits until the whole scene dump contains the text, for 8 seconds unless told otherwise.
        /// </summary>
        static bool Shows(PlayerHost player, string text, double seconds = 8)
        {
            return player.Pump(() => player.Execute("show").Contains(text), seconds);
        }

        /// <summary>
        /// Null when nothing is at the path, so a missing label and an empty one can be told apart.
        /// </summary>
        static string Label(PlayerHost player, string path)
        {
            GameObject g = player.Find(path);
            return g == null ? null : g.GetComponent<UILabel>().text;
        }

        // The lobby of a new account, with the contest caches of a new game.
        PlayerHost Lobby(out StandIn.Player me)
        {
            GameContext g = GameContext.Instance;
            // Clearing both retrieved flags makes the list ask the server for contests again
            // instead of using what an earlier test loaded.
            g.TexasContestDataRetrieved = g.OmahaContestDataRetrieved = false;
            g.ContestCacheTexas = new Hashtable();
            g.ContestCacheOmaha = new Hashtable();
            g.mycontests.Clear();
            return game.StartInLobby(out me);
        }

        // The contest list, open at the card of the named contest (a tap on the card) with its prizes shown.
        PlayerHost ContestList(out StandIn.Player me, out Contest c, string name, Action<StandIn.Player> setUp = null)
        {
            PlayerHost player = Lobby(out me);
            StandIn.Player p = me;
            // setUp runs under the lock before the list opens, so the money, tickets or contests
            // it adds are there when the client first asks.
            if (setUp != null) lock (game.Server.State.Sync) setUp(p);
            player.Execute("call Scene_Lobby.OnContestButtonClick");
            Assert.True(Shows(player, "titleLabel label=\"" + name), "the card of " + name + " did not show");
            // A name can have several occurrences, so this takes the last late-open one first.
            // Otherwise it takes the last listed occurrence with status 2. A late-open contest
            // added in setUp is picked this way.
            Contest cc = c = Server(() => game.Server.State.Contests.LastOrDefault(x => x.Name == name && x.LateOpen)
                ?? game.Server.State.Contests.Last(x => x.Listed && x.Name == name && x.Status == 2));
            Cards2Ctrller card = null;
            player.Pump(null, 0.2);
            // Waits for the list to build the card of exactly this contest, then keeps it.
            Assert.True(player.Pump(() => (card = UnityEngine.Object.FindObjectsOfType<Cards2Ctrller>().FirstOrDefault(x => x.curContest != null && x.curContest.getID() == cc.Id)) != null, 5));
            // One more frame before pressing the card in the order a tap gives: press, then click.
            player.Frame();
            card.OnCardPress();
            card.OnCardClick();
            // ?? binds looser than +, so this is the award text when the contest has one, and
            // otherwise the first-place bonus with the coin suffix.
            string first = Server(() => cc.Award ?? cc.Bonus(1) + "游戏币");
            Assert.True(player.Pump(() => Label(player, List + "/prizeInfo1") == first, 8));
            return player;
        }

        // The sign-up button of the detail box, as a user opens the box and presses it.
        static void SignUp(PlayerHost player)
        {
            // Sign-up lives in the detail box, so the box is opened first.
            player.Execute("call Scene_ContestList.OnClickButtonShowDetail");
            player.Execute("call Scene_ContestList.OnClickButtonDetailBoxSignup");
        }

        static bool Says(PlayerHost player, string text, double seconds = 8)
        {
            // The text is matched as the whole label, between the quotes of the dump.
            return Shows(player, "CommonDialogPrefab/Content label=\"" + text + "\"", seconds);
        }

        [Fact]
        public void ListShowsOpenContestsWithPrizesAndFollowsPushes()
        {
            PlayerHost player = ContestList(out _, out Contest c, "德州每日锦标赛");
            string screen = player.Show(List + "/grid");
            // Every listed contest that has status 2 or is open to late sign-up must have a card.
            foreach (string name in Server(() => game.Server.State.Contests.Where(x => x.Listed && (x.Status == 2 || x.LateOpen)).Select(x => x.Name).ToList()))
                Assert.Contains("titleLabel label=\"" + name, screen);
            Assert.Equal(Server(() => c.Bonus(2)) + "游戏币", Label(player, List + "/prizeInfo2"));
            int count = Server(() => c.Entries.Count);
            Assert.Equal(count.ToString(), Label(player, List + "/regCntLabel"));

            // The new entry and the new contest both reach the open list as server pushes, without
            // another request.
            lock (game.Server.State.Sync)
            {
                ContestApi.BotSignsUp(game.Server, c);
                ContestApi.Add(game.Server, new Contest { Name = "加场赛", Bots = 2, StartAt = DateTime.Now });
            }
            // The client's count must rise by exactly the one bot entry.
            Assert.True(player.Pump(() => GameContext.Instance.getContestById(c.Id).getRegisterCount() == count + 1, 8));
            Assert.True(Shows(player, "titleLabel label=\"加场赛"));
            player.Execute("call Scene_ContestList.OnClickButtonGoBack");
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_lobby", 8));
        }

        [Fact]
        public void DetailShowsPrizesFeesAndNextOccurrence()
        {
            PlayerHost player = ContestList(out _, out Contest c, "德州每日锦标赛");
            player.Execute("call Scene_ContestList.OnClickButtonShowDetail");
            // The countdown fills in after the box opens, so the test waits for it before reading
            // labels.
            Assert.True(player.Pump(() => Label(player, List + "/nextStartTimeContent") != "", 3));
            Assert.Equal("当前奖池:" + Server(() => c.Pool) + "游戏币", Label(player, List + "/totalPond"));
            Assert.Equal("冠军金杯", Label(player, List + "/prizeName1"));
            Assert.Equal(Server(() => c.Bonus(3)) + "游戏币", Label(player, List + "/prizeName3"));
            Assert.Equal(c.StartAt.ToString("yyyy-MM-dd HH:mm:ss"), Label(player, List + "/contestStartTime"));
            Assert.Equal("2000游戏币", Label(player, List + "/regFee"));
            Assert.Contains("signupButtonSprite sprite=btnTxt_bao_ming_bi_sai", player.Show(List));
            // The countdown is read as a TimeSpan and must match the time until the next
            // occurrence within 2 seconds either way.
            TimeSpan left = TimeSpan.Parse(Label(player, List + "/nextStartTimeContent"));
            Assert.InRange((c.Next.StartAt - DateTime.Now - left).TotalSeconds, -2, 2);

            // Closing the box must remove its panel from the scene.
            player.Execute("call Scene_ContestList.OnClickButtonDetailBoxClose");
            Assert.DoesNotContain("contestDetailPanel", player.Show(List));
        }

        // The pressed card bubbles (two at a time, short-lived, as its prefab sets them); a bubble used again keeps its one sprite.
        [Fact]
        public void ThePressedCardsBubblesKeepOneSpriteEach()
        {
            PlayerHost player = ContestList(out _, out Contest c, "德州每日锦标赛");
            Cards2Ctrller card = UnityEngine.Object.FindObjectsOfType<Cards2Ctrller>().First(x => x.curContest != null && x.curContest.getID() == c.Id);
            EasyBubble bubble = card.GetComponent<EasyBubble>();
            Assert.True(bubble.Bubble);
            // Shortened settings, so the 2 seconds of frames below create and remove several
            // bubbles.
            bubble.BubblesOneTime = 2;
            bubble.BubblesWaitTime = 0.1f;
            bubble.BubblesDuration = 0.2f;
            player.Pump(null, 2);
            var bubbles = card.transform.Cast<Transform>().Where(x => x.name == "bubble").ToList();
            // Two at a time over 2 seconds gives at least 2 bubbles, and 8 at most are expected to
            // still be there.
            Assert.InRange(bubbles.Count, 2, 8);
            // A reused bubble must not have gained a second sprite.
            Assert.All(bubbles, b => Assert.Single(b.gameObject.GetComponents<UISprite>()));
        }

        [Fact]
        public void SignUpPaysTheFee()
        {
            PlayerHost player = ContestList(out StandIn.Player me, out Contest c, "德州每日锦标赛");
            long money = Server(() => me.Money);
            SignUp(player);
            Assert.True(Says(player, "您已经成功报名！手机端只能同时进行一场比赛，请合理安排！"));
            // The fee of 2000 is taken from the server-side balance.
            Assert.Equal(money - 2000, Server(() => me.Money));
            Assert.True(Server(() => c.EntryOf(me) != null));
            // Once signed up, the same button shows the withdraw sprite.
            Assert.Contains("signupButtonSprite sprite=btnTxt_tui_sai", player.Show(List));
            // The client learns the contest is its own only on a later poll, so this is waited
            // for.
            Assert.True(player.Pump(() => GameContext.Instance.isMyContest(c.Id), 8));
        }

        // A card further down the list, pressed by its path as a user taps it, shows its contest and signs up for it.
        [Fact]
        public void AnyCardOfTheListOpensItsDetailsAndSignsUp()
        {
            PlayerHost player = Lobby(out StandIn.Player me);
            player.Execute("call Scene_Lobby.OnContestButtonClick");
            Assert.True(Shows(player, "titleLabel label=\"奥马哈锦标赛"));
            Contest c = Server(() => game.Server.State.Contests.Last(x => x.Listed && x.Name == "奥马哈锦标赛" && x.Status == 2));
            player.Pump(null, 0.2);
            // FindIndex is 0-based and the path index 1-based, so 1 is added. Not finding the card
            // gives -1 + 1 = 0, which the next check fails.
            int n = 1 + player.Find(List + "/grid").transform.Cast<Transform>().Where(t => t.name == "cards2").ToList()
                .FindIndex(t => t.GetComponent<Cards2Ctrller>().curContest?.getID() == c.Id);
            // Above 1 means the card is not the first in the list.
            Assert.True(n > 1);
            // The card is pressed through its path, like a tap, rather than through a kept
            // reference.
            player.Execute("call grid/cards2[" + n + "] Cards2Ctrller.OnCardPress");
            player.Execute("call grid/cards2[" + n + "] Cards2Ctrller.OnCardClick");
            Assert.True(player.Pump(() => Label(player, List + "/prizeInfo1") == Server(() => c.Bonus(1)) + "游戏币", 8));
            player.Execute("call Scene_ContestList.OnClickButtonShowDetail");
            Assert.Equal("5000游戏币", Label(player, List + "/regFee"));
            player.Execute("call Scene_ContestList.OnClickButtonDetailBoxSignup");
            Assert.True(player.Pump(() => Server(() => c.EntryOf(me)) != null, 8));
        }

        [Fact]
        public void WithdrawGivesTheFeeBack()
        {
            // The fee of this contest is 5000.
            PlayerHost player = ContestList(out StandIn.Player me, out Contest c, "奥马哈锦标赛");
            long money = Server(() => me.Money);
            SignUp(player);
            Assert.True(Says(player, "您已经成功报名！手机端只能同时进行一场比赛，请合理安排！"));
            player.Execute("click CommonDialogPrefab/ButtonMiddle");
            player.Pump(null, 0.1);
            Assert.Equal(money - 5000, Server(() => me.Money));
            // Pressed again after sign-up, the same button withdraws.
            player.Execute("call Scene_ContestList.OnClickButtonDetailBoxSignup");
            Assert.True(player.Pump(() => Server(() => me.Money) == money, 8));
            Assert.True(Says(player, "您已经成功退出"));
            Assert.Null(Server(() => c.EntryOf(me)));
            Assert.Contains("signupButtonSprite sprite=btnTxt_bao_ming_bi_sai", player.Show(List));
            // The next poll of my contests finds none: the withdrawn contest is no longer mine.
            Assert.True(player.Pump(() => !GameContext.Instance.isMyContest(c.Id), 8));
            // With no contest left, the client's list of own contests is null rather than empty.
            Assert.Null(GameContext.Instance.getMyContests());
        }

        // Leaving the list right after choosing the ticket: the sign-up's reply reaches the lobby, which takes it quietly.
        [Fact]
        public void ASignUpAnsweredAfterLeavingTheListIsTakenQuietly()
        {
            var log = new System.Collections.Generic.List<string>();
            Action<string> keep = l => { lock (log) log.Add(l); };
            EngineLoop.Logged += keep;
            try
            {
                // One ticket, so the sign-up asks whether to use it.
                PlayerHost player = ContestList(out StandIn.Player me, out Contest c, "门票赛", p => p.Tickets = 1);
                SignUp(player);
                Assert.True(Says(player, "你有1张锦标赛门票。"));
                // Accepting the ticket and at once leaving the list, so the sign-up's reply
                // reaches the lobby scene.
                player.Execute("click CommonDialogPrefab/ButtonLeft");
                player.Execute("call Scene_ContestList.OnClickButtonGoBack");
                Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_lobby" && Server(() => c.EntryOf(me)) != null, 8));
                // The contest connection must also be gone once the reply is handled.
                Assert.True(player.Pump(() => ContestPresenter.Instance.ContestConnection == null, 2));
                // The late reply must not have caused a NullReferenceException anywhere.
                lock (log) Assert.DoesNotContain(log, l => l.Contains("NullReferenceException"));
            }
            finally
            {
                EngineLoop.Logged -= keep;
            }
        }

        // No contest is open when the list opens; a contest listed later shows with its prizes, and its details open.
        [Fact]
        public void AnEmptyListThatGetsAContestShowsItsPrizesAndDetails()
        {
            PlayerHost player = Lobby(out _);
            // As in the scene, the prize labels sit in a group of their own, which the empty list hides.
            Action build = EngineLoop.Scenes["scene_contestlist"];
            // Wraps the scene builder so the three prize labels are moved under the "prizes" group
            // after the scene is built.
            EngineLoop.Scenes["scene_contestlist"] = () =>
            {
                build();
                Scene_ContestList scene = UnityEngine.Object.FindObjectsOfType<Scene_ContestList>().First();
                Transform prizes = scene.transform.Find("prizes");
                scene.prizeInfo1.transform.parent = scene.prizeInfo2.transform.parent = scene.prizeInfo3.transform.parent = prizes;
            };
            // The contests listed now are kept, so finally can list them again for later tests.
            var hidden = Server(() => game.Server.State.Contests.Where(x => x.Listed).ToList());
            try
            {
                // Unlists every contest, so the list opens empty.
                lock (game.Server.State.Sync) foreach (Contest x in hidden) x.Listed = false;
                player.Execute("call Scene_Lobby.OnContestButtonClick");
                Assert.True(player.Pump(() => Label(player, List + "/noContestLabel") == "当前没有比赛", 8));
                // The empty list hides the prize group.
                Assert.False(player.Find(List + "/prizes").activeSelf);

                // The clock starts the new contest and lists its next occurrence (74).
                Contest c;
                lock (game.Server.State.Sync) c = ContestApi.Add(game.Server, new Contest { Name = "空后新赛", Award = "空后奖杯", Bots = 2, StartAt = DateTime.Now }).Next;
                Assert.True(Shows(player, "titleLabel label=\"空后新赛"));
                // The label is looked up under the group, so the reparenting above took effect.
                Assert.True(player.Pump(() => Label(player, List + "/prizes/prizeInfo1") == "空后奖杯", 8));
                // Shown in the hierarchy means the list made the hidden group visible again.
                Assert.True(player.Find(List + "/prizes/prizeInfo1").activeInHierarchy);
                player.Execute("call Scene_ContestList.OnClickButtonShowDetail");
                Assert.Contains("contestDetailPanel", player.Show(List));
                Assert.Equal(c.StartAt.ToString("yyyy-MM-dd HH:mm:ss"), Label(player, List + "/contestStartTime"));
            }
            finally
            {
                // Lists the hidden contests again even when a check failed.
                lock (game.Server.State.Sync) foreach (Contest x in hidden) x.Listed = true;
            }
        }

        // The server's join error codes read their own messages, the prize info of a contest without awards has no first
        // award, and a contest with stars enabled asks for its rebuy in stars.
        [Fact]
        public void JoinErrorsPrizesWithoutAwardsAndStarRebuyFees()
        {
            // The responses are built straight from wire text, with no server involved, so only
            // the client's mapping of codes is tested.
            JoinContestResponse join = (JoinContestResponse)ResponseFactory.GetResponse("{\"CMD_ID\":23,\"CMD_STATUS\":1,\"BODY\":{\"CONTEST_REG_ERROR\":9}}");
            Assert.Equal("对不起，密码错误！", join.getResult());
            join = (JoinContestResponse)ResponseFactory.GetResponse("{\"CMD_ID\":23,\"CMD_STATUS\":1,\"BODY\":{\"CONTEST_REG_ERROR\":1}}");
            Assert.Equal("你已经参赛！", join.getResult());

            GetContestPrizeInfoResponse prize = (GetContestPrizeInfoResponse)ResponseFactory.GetResponse(
                "{\"CMD_ID\":58,\"CMD_STATUS\":1,\"BODY\":{\"CONTEST_ID\":1,\"CONTEST_PRIZE\":{\"totalPot\":3000,\"awardList\":[],\"rankedPrizeList\":[]}}}");
            // An empty award list gives an empty first award, not null.
            Assert.Equal(string.Empty, prize.getFirstAward());

            // Star rebuy fee of a contest with stars enabled.
            MTexasPokerFrame.Contest contest = new MTexasPokerFrame.Contest();
            contest.setEnableStar(true);
            contest.setRegFee(2000);
            // With only a registration fee of 2000, the star fee is 2.
            Assert.Equal(2, contest.getRebuyStarFee());
            contest.setRebuyFee(3500);
            // Once a rebuy fee of 3500 is set, the star fee is 4.
            Assert.Equal(4, contest.getRebuyStarFee());
            contest.setRebuyStarFee(3);
            Assert.Equal(3, contest.getRebuyStarFee());
        }

        [Fact]
        public void SignUpWithTooLittleMoneyOffersRecharge()
        {
            // 1500 in the account is less than the fee of 2000.
            PlayerHost player = ContestList(out StandIn.Player me, out Contest c, "德州每日锦标赛", p => p.Money = 1500);
            SignUp(player);
            Assert.True(Says(player, "账户金币不足 请充值"));
            // The left button of the shortage dialog opens the recharge shop.
            player.Execute("click CommonDialogPrefab/ButtonLeft");
            Assert.True(player.Pump(() => UnityEngine.Object.FindObjectsOfType<RechargeMallPanel>().Length > 0, 5));
            // A refused sign-up leaves no entry on the server.
            Assert.Null(Server(() => c.EntryOf(me)));
        }

        [Fact]
        public void PasswordContestChecksThePassword()
        {
            PlayerHost player = ContestList(out StandIn.Player me, out Contest c, "密码邀请赛");
            long money = Server(() => me.Money);
            SignUp(player);
            Assert.True(player.Pump(() => player.Find("PasswordDialogPrefab(Clone)/ButtonRight") != null, 8));
            // A wrong password must be refused with the contest's password error.
            player.Execute("set PasswordDialogPrefab(Clone)/inputText 1234");
            player.Execute("click PasswordDialogPrefab(Clone)/ButtonRight");
            Assert.True(Says(player, "对不起，密码错误！"));
            player.Execute("click CommonDialogPrefab/ButtonMiddle");
            Assert.Null(Server(() => c.EntryOf(me)));

            // Lets the dismissed dialog close before signing up again.
            player.Pump(null, 0.2);
            SignUp(player);
            Assert.True(player.Pump(() => player.Find("PasswordDialogPrefab(Clone)/ButtonRight") != null, 8));
            // The right password signs up, and the fee of 1000 is taken.
            player.Execute("set PasswordDialogPrefab(Clone)/inputText 8888");
            player.Execute("click PasswordDialogPrefab(Clone)/ButtonRight");
            Assert.True(player.Pump(() => Server(() => c.EntryOf(me)) != null, 8));
            Assert.Equal(money - 1000, Server(() => me.Money));
        }

        [Fact]
        public void TicketCanPayTheFee()
        {
            PlayerHost player = ContestList(out StandIn.Player me, out Contest c, "门票赛", p => p.Tickets = 1);
            long money = Server(() => me.Money);
            SignUp(player);
            Assert.True(Says(player, "你有1张锦标赛门票。"));
            // The left button of the ticket question pays with the ticket.
            player.Execute("click CommonDialogPrefab/ButtonLeft");
            Assert.True(player.Pump(() => Server(() => c.EntryOf(me)) != null, 8));
            // The ticket is used up and no money is taken.
            Assert.Equal(0, Server(() => me.Tickets));
            Assert.Equal(money, Server(() => me.Money));
        }

        // Signs up for the three-player contest that starts when full, and answers yes when asked to switch to it.
        PlayerHost AtStartedContest(out StandIn.Player me, out Contest c, Action<StandIn.Player> setUp = null)
        {
            PlayerHost player = ContestList(out me, out c, "三人快赛", setUp);
            SignUp(player);
            Contest cc = c;
            // Waits for the server to set status 4 on the contest, which this entry fills.
            Assert.True(player.Pump(() => Server(() => cc.Status) == 4, 8));
            Assert.True(Says(player, "是否切换到比赛？", 12));
            player.Pump(null, 1);
            // Waiting one more second first shows the question is not asked a second time.
            Assert.Equal(2, player.Show().Split("是否切换到比赛？").Length); // asked once
            player.Execute("click CommonDialogPrefab/ButtonLeft");
            // Confirming the switch opens the table scene, and the waits end once its name label
            // shows the contest.
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_table" && Label(player, Table + "/tableName") == "三人快赛", 10));
            return player;
        }

        // Folds the player's hands until one ends, then changes the server's state (locked) before the next one starts.
        bool BetweenHands(PlayerHost player, StandIn.Player me, StandIn.Table t, Action change)
        {
            return player.Pump(() =>
            {
                // On each frame the player folds when the server says it is his turn, so hands
                // keep finishing without him.
                if (Server(() => t.Running && t.Turn >= 0 && t.Seats[t.Turn] != null && t.Seats[t.Turn].P == me)) player.Execute("call Scene_Table.onFoldClicked");
                // Checking the hand and running change share one lock, so the server cannot start
                // the next hand between the two.
                return Server(() =>
                {
                    if (t.Hand != "Finished") return false;
                    change();
                    return true;
                });
            }, 20);
        }

        [Fact]
        public void StartingContestMovesThePlayerToItsTable()
        {
            // An earlier late registration, seated in a running contest that is the list's first card.
            PlayerHost player = AtStartedContest(out StandIn.Player me, out Contest c, p =>
            {
                // A contest from the day before with late sign-up still open; the player's entry
                // is added and the contest started, so he already sits at one of its tables.
                Contest late = ContestApi.Add(game.Server, new Contest { Name = "先报名赛", Bots = 2, StartAt = DateTime.Now.AddDays(-1), LateRegMinutes = 30 });
                late.Entries.Add(new ContestEntry { P = p, Nick = p.Nick, Popped = true });
                ContestApi.Start(game.Server, late);
            });
            // Seat 0 shows his own nick cut to six characters plus "...".
            Assert.Equal(me.Nick.Substring(0, 6) + "...", Label(player, Table + "/seats/seat0/playerNameLabel"));
            // The table the client shows must be the one his entry in the new contest was seated
            // at.
            Assert.Equal(Server(() => c.EntryOf(me).Table.Id), TablePresenter.Instance.TableData.ID);
        }

        [Fact]
        public void ReturnToARunningContest()
        {
            PlayerHost player = Lobby(out StandIn.Player me);
            player.Execute("call Scene_Lobby.onReturn2ContestClicked");
            // With no running contest, the return button only says so.
            Assert.True(Says(player, "您当前没有正在进行中的比赛！"));

            Contest c = ReturnToRunningContest(player, me, "回归赛");
            Assert.Equal(c.Id, TablePresenter.Instance.TableData.ContestID);
        }

        // A contest that starts with the player in it; the lobby's return button takes him to its table.
        private Contest ReturnToRunningContest(PlayerHost player, StandIn.Player me, string name)
        {
            Contest c;
            lock (game.Server.State.Sync)
            {
                // A contest set to start in an hour, but started at once with the player already
                // entered.
                c = ContestApi.Add(game.Server, new Contest { Name = name, Bots = 2, StartAt = DateTime.Now.AddHours(1) });
                // The entry is added directly on the server, with no sign-up or fee.
                c.Entries.Add(new ContestEntry { P = me, Nick = me.Nick, Popped = true });
                ContestApi.Start(game.Server, c);
            }
            // The return button needs the client to know the contest is his, which comes with a
            // later poll.
            Assert.True(player.Pump(() => GameContext.Instance.isMyContest(c.Id), 8));
            player.Execute("call Scene_Lobby.onReturn2ContestClicked");
            Assert.True(Says(player, "是否切换到比赛？"));
            player.Execute("click CommonDialogPrefab/ButtonLeft");
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_table" && Label(player, Table + "/seats/seat0/playerNameLabel") == me.Nick.Substring(0, 6) + "...", 10));
            return c;
        }

        [Fact]
        public void ContestTableShowsRankPrizesRebuyAndResult()
        {
            // A running contest with late sign-up open: signing up seats the player at once and offers the switch.
            PlayerHost player = ContestList(out StandIn.Player me, out Contest c, "桌上赛", p => ContestApi.Start(game.Server, ContestApi.Add(game.Server,
                new Contest { Name = "桌上赛", Fee = 1000, Bots = 2, StartAt = DateTime.Now, LateRegMinutes = 30, RebuyFee = 1000, RebuyChip = 3000, RebuyLimit = 1, RebuyMinutes = 10 })));
            // setUp adds the running contest with late sign-up, so ContestList picks it as the
            // late-open one of that name. Signing up then seats the player at once.
            SignUp(player);
            Assert.True(Says(player, "延迟报名成功！"));
            Assert.True(Says(player, "是否切换到比赛？"));
            player.Execute("click CommonDialogPrefab/ButtonLeft");
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_table" && Label(player, Table + "/tableName") == "桌上赛", 10));
            // Two bots and the player fill the table of three.
            Assert.True(Shows(player, "miniPlayerCountLabel label=\"3/3\""));

            player.Execute("call Scene_Table.menuClicked");
            // The menu's prize info must show the first-place bonus.
            Assert.True(player.Pump(() => Label(player, Table + "/tableAction/prize1st") == Server(() => c.Bonus(1)) + "游戏币", 8));
            player.Execute("call Scene_Table.OnClickButtonShowContestRank");
            // The rank list must have a first row, and the player must be in it.
            Assert.True(Shows(player, "rankLabel label=\"[ffa42f]1[-]   "));
            Assert.Contains(me.Nick.Substring(0, 6), player.Show(Table + "/rankGrid"));
            player.Execute("call Scene_Table.OnClickButtonCloseContestRank");

            player.Execute("call Scene_Table.addMoneyClicked");
            player.Execute("click CommonDialogPrefab/ButtonLeft");
            // The rebuy either goes through or hits the chip cap, depending on the chips he holds
            // now.
            Assert.True(player.Pump(() => player.Show(Table).Contains("加买成功") || player.Show(Table).Contains("达到上限"), 8));
            // The server's rebuy count tells which message to expect: 1 means the rebuy went
            // through.
            Assert.True(Says(player, Server(() => c.EntryOf(me).Rebuys) == 1 ? "恭喜您加买成功！" : "对不起，您当前的筹码量已经达到上限！", 0));
            player.Execute("click CommonDialogPrefab/ButtonMiddle");

            // The bots lose their chips between two hands: the player is the last one left and wins.
            StandIn.Table t = Server(() => c.EntryOf(me).Table);
            // Between two hands the bots' balances go to 0, so the player is the only one left.
            Assert.True(BetweenHands(player, me, t, () => { foreach (Seat s in t.Occupied().Where(x => !x.Human)) s.Balance = 0; }));
            Assert.True(player.Pump(() => Label(player, Table + "/CongratulationRank") == "第1名", 10));
            Assert.Contains(Server(() => c.Bonus(1)) + "游戏币", Label(player, Table + "/CongratulationAward"));
            // Status 5 on the server follows once the last player is left.
            Assert.Equal(5, Server(() => c.Status));
            // Playing again leads back to the contest list.
            player.Execute("call Scene_Table.OnClickButtonPlayContestAgain");
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_contestlist", 8));
        }

        // Out of a contest, the player stays at its table and watches (the table tells him he left it): chat and a
        // hand's winner still show to him.
        [Fact]
        public void AWatcherAtAContestTableSeesChatAndTheWinner()
        {
            var log = new System.Collections.Generic.List<string>();
            Action<string> keep = l => { lock (log) log.Add(l); };
            EngineLoop.Logged += keep;
            try
            {
                // Log lines are kept so that errors in the chat and win handlers can be looked for
                // afterwards.
                PlayerHost player = Lobby(out StandIn.Player me);
                Contest c = ReturnToRunningContest(player, me, "旁观赛");
                string nick = me.Nick.Substring(0, 6) + "...";

                // The table and one bot seat are taken before his seat is removed.
                StandIn.Table t = Server(() => c.EntryOf(me).Table);
                Seat bot = Server(() => t.Occupied().First(s => !s.Human));
                lock (game.Server.State.Sync)
                {
                    // His seat is emptied on the server and the leave message goes to his table
                    // session, so he stays at the table as a watcher.
                    Seat mine = t.SeatOf(me);
                    t.Seats[Array.IndexOf(t.Seats, mine)] = null;
                    me.Table.Send(30, 1, new System.Text.Json.Nodes.JsonObject { ["PLAYER_ID"] = me.Id, ["TABLE_ID"] = t.Id, ["CONTEST_ID"] = c.Id, ["SEAT_NO"] = mine.No });
                }
                // Seat 0 no longer shows his name once the client has taken the leave.
                Assert.True(player.Pump(() => Label(player, Table + "/seats/seat0/playerNameLabel") != nick, 5));

                // A chat line from the bot goes to his table session directly.
                lock (game.Server.State.Sync)
                    me.Table.Send(29, 1, new System.Text.Json.Nodes.JsonObject { ["CHAT_MSG"] = "大家好", ["CHAT_MSG_TYPE"] = 1, ["CHAT_MSG_CHANNEL"] = 4, ["PLAYER_ID"] = bot.Id, ["USERNICK"] = bot.Nick, ["IS_ADMIN"] = 0 });
                Assert.True(Shows(player, "bubbleChat label=\"大家好\""));
                lock (game.Server.State.Sync)
                {
                    // A win of the bot goes to the same session.
                    me.Table.Send(26, 1, new System.Text.Json.Nodes.JsonObject { ["WIN_AMOUNT"] = 100, ["PLAYER_ID"] = bot.Id, ["POT_TYPE"] = 0, ["SEAT_NO"] = bot.No });
                }
                player.Pump(null, 1);
                // Neither the chat history nor the win display may throw a NullReferenceException
                // for a player without a seat.
                lock (log) Assert.DoesNotContain(log, l => l.Contains("NullReferenceException") && (l.Contains("updateChatHistory") || l.Contains("showWinMoney")));
            }
            finally
            {
                EngineLoop.Logged -= keep;
            }
        }

        [Fact]
        public void ShortTableBreaksAndBlindsRise()
        {
            // A two-table contest whose time for the first blind rise is up; the bots at the player's table have lost their chips.
            PlayerHost player = Lobby(out StandIn.Player me);
            Contest c;
            StandIn.Table mine, other;
            lock (game.Server.State.Sync)
            {
                // Seven bots and the player make the two tables of this contest.
                c = ContestApi.Add(game.Server, new Contest { Name = "双桌赛", Bots = 7, StartAt = DateTime.Now.AddHours(1) });
                c.Entries.Add(new ContestEntry { P = me, Nick = me.Nick });
                ContestApi.Start(game.Server, c);
                // Moving the start back by one blind period makes the first blind rise due at
                // once.
                c.StartedAt = c.StartedAt.AddMinutes(-c.BlindMinutes);
                mine = c.EntryOf(me).Table;
                other = c.Tables.First(x => x != mine);
                // Bots at his table have no chips left, so that table is short and breaks.
                foreach (Seat s in mine.Occupied().Where(x => !x.Human)) s.Balance = 0;
            }
            Assert.True(Says(player, "是否切换到比赛？", 12));
            player.Execute("click CommonDialogPrefab/ButtonLeft");

            // At the table the blinds rise, the table breaks and the player is moved to the other one.
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_table" && TablePresenter.Instance.TableData.ID == other.Id, 15));
            Assert.Equal(other, Server(() => c.EntryOf(me).Table));
            // After the break only the other table is left.
            Assert.Single(Server(() => c.Tables));
            // The risen blinds show at his new table.
            Assert.True(Shows(player, "tableBetCount label=\"盲注：20/40\""), player.Show());
            // The first bot of the other table must be shown, so the client built that table's
            // seats.
            Assert.True(Shows(player, "playerNameLabel label=\"" + Server(() => other.Occupied().First(x => !x.Human).Nick)));
        }
    }
}
