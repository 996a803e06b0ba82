using System;
using System.Collections.Generic;
using System.Linq;
using MTexasPokerFrame;
using MTexasPokerUI;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Playing at a cash table: a hand, auto actions, showing the hand, chat, chips, sitting out, the players and the
    // menu, each from its start in the player against the stand-in server's dealer.
    [Collection("game")]
    public class TablePlayJobTests : IDisposable
    {
        /// <summary>
        /// T is the scene root, and every widget path in these tests starts from it.
        /// </summary>
        const string T = "UI Root/Scene_Table";
        const string Seat0 = T + "/seats/seat0";
        const string Actions = T + "/tableAction/actions";
        const string Message = T + "/messageLabel";
        private readonly GameFixture game;
        /// <summary>
        /// The server values from before the constructor changed them; Dispose writes them back.
        /// </summary>
        readonly double botSeconds, pace;

        // Fresh cash tables (the quick start opens a new one with three stand-in opponents), a quick dealer and opponents.
        public TablePlayJobTests(GameFixture game)
        {
            this.game = game;
            // Save each value first, then set it, so Dispose can restore what the shared server
            // had.
            botSeconds = game.Server.Tables.BotSeconds;
            game.Server.Tables.BotSeconds = 0.5;
            pace = game.Server.DealerPace;
            game.Server.DealerPace = 0.1;
            TableJobTests.FreshTables(game.Server);
        }

        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so the timing is
        /// restored after every test.
        /// </summary>
        public void Dispose()
        {
            game.Server.Tables.BotSeconds = botSeconds;
            game.Server.DealerPace = pace;
        }

        /// <summary>
        /// Runs f while holding State.Sync, the lock the server state uses, and returns its result.
        /// The type parameter is T2 because T is already the path constant.
        /// </summary>
        T2 Server<T2>(Func<T2> f) { lock (game.Server.State.Sync) return f(); }

        static string Label(PlayerHost player, string path) { return TableJobTests.Label(player, path); }

        /// <summary>
        /// False both when the object is missing and when it or any parent is inactive.
        /// </summary>
        static bool Active(PlayerHost player, string path)
        {
            GameObject g = player.Find(path);
            return g != null && g.activeInHierarchy;
        }

        static bool Shows(PlayerHost player, string text, double seconds = 5) { return TableJobTests.Shows(player, text, seconds); }

        // Quick start from the lobby to a new table of the 50/100 arena (buy-in 10,000 of the account's 20,000).
        PlayerHost AtTable(out StandIn.Player me, out Table table)
        {
            // GameContext.Instance is one object for the whole process, so this flag is reset
            // before every start.
            GameContext.Instance.TexasArenaDataRetrieved = false;
            PlayerHost player = game.StartInLobby(out me);
            player.Execute("call Scene_Lobby.OnQuickStartButtonClick");
            string nick = TableJobTests.SeatNick(me.Nick);
            // Seat0 showing the player's own (converted) nick means the player is seated at the
            // table; this waits up to 10 seconds.
            Assert.True(player.Pump(() => Label(player, Seat0 + "/playerNameLabel") == nick, 10));
            // The out parameter is copied into a local because C# lambdas cannot capture out
            // parameters.
            StandIn.Player p = me;
            table = Server(() => game.Server.Tables.All.First(t => t.SeatOf(p) != null));
            return player;
        }

        static void MyTurn(PlayerHost player)
        {
            // The fold button being active marks the player's own turn.
            Assert.True(player.Pump(() => Active(player, Actions + "/fold/foldButton"), 8), "no turn came");
        }

        // Once the table shows the turn and the bets, the stand-in opponent whose turn it is acts (the test plays it; its own rule waits).
        void Opponent(PlayerHost player, Table t, int action, long amount = 0)
        {
            // Gives the nick of the seat being asked only when that seat is a bot; otherwise it
            // gives null, which matches no seat.
            Func<string> asked = () => Server(() => t.Asking && !t.Seats[t.Turn].Human ? t.Seats[t.Turn].Nick : null);
            Assert.True(player.Pump(() =>
            {
                // The test acts only once the UI has caught up. Some seat with the asked nick must
                // be highlighted, and every seat's shown bet must equal that seat's server bet.
                // Otherwise the action could land before the UI has shown the previous one.
                var seats = UnityEngine.Object.FindObjectsOfType<Table_SeatInfo>().Where(x => x.Player != null).ToList();
                return seats.Any(x => x.Player.getNick() == asked() && x.hilightSprite.gameObject.activeSelf)
                    && seats.All(x => x.BetAmount == Server(() => t.Occupied().First(s => s.Id == x.getPlayerID()).Bet));
            }, 5));
            // Act must accept the action; a refused action fails the test here instead of leaving
            // the hand stalled.
            Assert.True(Server(() => t.Act(t.Seats[t.Turn], action, amount)));
        }

        // The table's moves and fades: a move given no time puts the item where it goes at once and says it is done;
        // a fade done again on the same widget says so once, to its own caller.
        [Fact]
        public void AMoveWithNoTimeEndsAtOnceAndAFadeReportsOnlyItsOwnEnd()
        {
            PlayerHost player = game.NewPlayer();
            // The card gets a parent and a UISprite so that the fades below have a widget to work
            // on.
            Transform card = new GameObject("card").transform;
            card.parent = new GameObject("cards").transform;
            card.gameObject.AddComponent<UISprite>();
            int moved = 0, faded = 0, shown = 0;
            // Zero duration and zero delay: the card jumps to (10, 20, 0) and the callback runs
            // before Move returns.
            UIUtils.Move(card, new Vector3(500, 0, 0), new Vector3(10, 20, 0), 0f, 0f, UITweener.Method.Linear, new EventDelegate(() => moved++));
            Assert.Equal(new Vector3(10, 20, 0), card.localPosition);
            Assert.Equal(1, moved);

            UIUtils.FadeTo(card, 0f, 0.1f, 0f, new EventDelegate(() => faded++));
            Assert.True(player.Pump(() => faded == 1, 2));
            UIUtils.FadeTo(card, 1f, 0.1f, 0f, new EventDelegate(() => shown++));
            Assert.True(player.Pump(() => shown == 1, 2));
            // The extra 0.2 seconds let the second fade finish, so the final check catches the
            // first callback if it fires again.
            player.Pump(null, 0.2);
            Assert.Equal((1, 1), (faded, shown));
        }

        [Fact]
        public void PlayAHandRaiseBetCheckAllInAndTheWinnerTakesThePot()
        {
            PlayerHost player = AtTable(out StandIn.Player me, out Table t);
            MyTurn(player);
            // With a 100 big blind, three big blinds is 300, leaving 10,000 − 300 = 9,700.
            player.Execute("call Scene_Table.on3bbClicked");
            Assert.True(player.Pump(() => Label(player, Seat0 + "/betAmountLabel") == "300", 3));
            Assert.Equal("9,700", Label(player, Seat0 + "/playerBalanceLabel"));

            MyTurn(player);
            // The flop is dealt: three public cards carry FlipCard.
            Assert.Equal(3, player.Show(T + "/publicCards").Split('\n').Count(l => l.EndsWith("[FlipCard]")));
            // Four players at 300 each make a pot of 1,200.
            Assert.True(player.Pump(() => Label(player, T + "/totalPotAmountLabel") == Util.numberToStringCharShrink(1200), 2));
            player.Execute("set Scene_Table/tableAction/actions/scrollBar 0.5");
            Assert.Equal("4900", Label(player, T + "/tableAction/barLabel"));
            player.Execute("call Scene_Table.onBetClicked");
            MyTurn(player);
            // 9,700 − 4,900 = 4,800, so the bet placed was the 4,900 the bar showed at half the
            // slider.
            Assert.Equal(4800, Server(() => t.SeatOf(me).Balance));
            player.Execute("call Scene_Table.onCheckClicked");
            MyTurn(player);
            player.Execute("call Scene_Table.onAllinClicked");

            Assert.True(player.Pump(() => Server(() => t.Hand == "Finished"), 5));
            // The four 10,000 buy-ins make 40,000 in chips, so the seats left with chips must hold
            // all of it between them.
            List<Seat> winners = Server(() => t.Occupied().Where(s => s.Balance > 0).ToList());
            Assert.Equal(40000, Server(() => winners.Sum(s => s.Balance)));
            string seats = null;
            // seats keeps the last rendering so the failure message shows what was on screen.
            Assert.True(player.Pump(() => winners.All(w => (seats = player.Show(T + "/seats")).Contains("playerBalanceLabel label=\"" + w.Balance + "\"")), 3), seats);
            Assert.Equal(winners[0].Balance.ToString(), Label(player, T + "/tableAction/winAmount"));
        }

        // On the flop an auto-call is sent at the turn. After a checked turn, an auto check on the river checks by itself, and
        // an auto-call there is dropped, as the call amount changed meanwhile. The test plays the opponents.
        [Fact]
        public void AnAutoCallIsSentWhenTheTurnComesUnlessTheAmountChanged()
        {
            // Bots never act on their own in this test; every opponent move comes from Opponent.
            // Dispose still restores the original value.
            game.Server.Tables.BotSeconds = 1000;
            PlayerHost player = AtTable(out StandIn.Player me, out Table t);
            const string Auto = T + "/tableAction/autoActions/autoCallButton";
            MyTurn(player);
            player.Execute("call Scene_Table.onCallClicked");
            Opponent(player, t, 3, 100);
            Opponent(player, t, 3, 50);
            Opponent(player, t, 2);
            Opponent(player, t, 4, 200);
            // The last opponent's 200 puts the auto-call button up with that amount.
            Assert.True(player.Pump(() => Active(player, Auto), 3));
            Assert.Equal("200", Label(player, Auto + "/auto_call_lable"));
            player.Execute("click " + Auto);
            Opponent(player, t, 3, 200);
            // The auto call went out when the turn arrived: the bet reaches 200, and the action
            // buttons never showed.
            Assert.True(player.Pump(() => Server(() => t.SeatOf(me).Bet) == 200, 3));
            Assert.Equal(3, Server(() => t.SeatOf(me).LastAction));
            Assert.False(Active(player, Actions + "/fold/foldButton"));

            Opponent(player, t, 3, 200);
            Opponent(player, t, 2);
            Opponent(player, t, 2);
            MyTurn(player);
            player.Execute("call Scene_Table.onCheckClicked");
            Opponent(player, t, 2);
            const string AutoCheck = T + "/tableAction/autoActions/autoCheckButton";
            Assert.True(player.Pump(() => Active(player, AutoCheck), 3));
            player.Execute("click " + AutoCheck);
            Opponent(player, t, 2);
            Opponent(player, t, 2);
            // The auto check acts by itself within 1.5 seconds of the turn.
            Assert.True(player.Pump(() => Server(() => t.SeatOf(me).LastAction) == 2, 1.5));
            Assert.False(Active(player, Actions + "/fold/foldButton"));

            Opponent(player, t, 4, 300);
            // Auto-call is armed at 300, and the next two opponents then raise the amount to 900.
            Assert.True(player.Pump(() => Active(player, Auto) && Label(player, Auto + "/auto_call_lable") == "300", 3));
            player.Execute("click " + Auto);
            Opponent(player, t, 5, 900);
            Opponent(player, t, 3, 900);
            MyTurn(player);
            Assert.Equal("900", Label(player, T + "/tableAction/callLabel"));
            // The changed amount dropped the auto call: nothing was put in, and a manual turn asks
            // for 900.
            Assert.Equal(0, Server(() => t.SeatOf(me).Bet));
        }

        [Fact]
        public void ShowMyHandAfterTheHandShowsItToTheTable()
        {
            PlayerHost player = AtTable(out StandIn.Player me, out Table t);
            MyTurn(player);
            player.Execute("call Scene_Table.onFoldClicked");
            Assert.True(player.Pump(() => Server(() => t.Hand == "Finished"), 5));
            // The recorder is registered only after the hand ends, so it sees only the shown cards
            // sent after the click.
            var recorder = new Recorder();
            ResponseDelegate.Instance.RegisterHandler(recorder);
            try
            {
                player.Execute("call Scene_Table.onShowHandCardsClicked");
                int id = me.Id;
                // Waits for a recorded map that holds an entry for the player's id.
                Assert.True(player.Pump(() => recorder.Shown.Any(m => m.ContainsKey(id)), 2));
                StandIn.Card[] hole = Server(() => t.SeatOf(me).Hole);
                // Compares the server's hole cards with the shown cards one by one, in order, with
                // the color cast to int on the client side.
                Assert.Equal(hole.Select(c => (c.Color, c.Number)), recorder.Shown.First(m => m.ContainsKey(id))[id].Select(c => ((int)c.getColor(), c.getNumber())));
            }
            finally { ResponseDelegate.Instance.RemoveHandler(recorder); }
        }

        /// <summary>
        /// Keeps the final-card map of each response with command ID 18, which it casts to
        /// ShowFinalResponse, and ignores every other response.
        /// </summary>
        class Recorder : ResponseHandler
        {
            public readonly List<Dictionary<long, MTexasPokerFrame.Card[]>> Shown = new List<Dictionary<long, MTexasPokerFrame.Card[]>>();
            public override void HandleResponse(BaseResponse r) { if (r.GetCommandID() == 18) Shown.Add(((ShowFinalResponse)r).getFinalCards()); }
        }

        // An empty text is not sent; a text and a quick message reach the history and the bubble; banned chat shows nothing.
        [Fact]
        public void ChatReachesTheHistoryAndTheBubbleUnlessBanned()
        {
            PlayerHost player = AtTable(out StandIn.Player me, out _);
            const string History = T + "/ChatHistory/chatHistoryGrid";
            player.Execute("call Table_ChatHistory_window.sendChatMsgClicked");
            player.Execute("set Scene_Table/ChatHistory/InputObj 好牌！");
            player.Execute("call Table_ChatHistory_window.sendChatMsgClicked");
            Assert.True(Shows(player, "label=\"[" + me.Nick + "]:好牌！\""));
            Assert.Contains("label=\"好牌！\"", player.Show(Seat0 + "/bubbleChat"));
            // Only the one typed message reached the history.
            Assert.Single(player.Show(History).Split('\n').Where(l => l.Contains("]:")));

            player.Execute("click " + T + "/ChatHistory/quickMsgGrid/msg1");
            Assert.True(Shows(player, "label=\"[" + me.Nick + "]:快点吧，我等到花儿都谢了！\""));
            // The bubble shortens the long quick message with an ellipsis, while the history keeps
            // the full text.
            Assert.Contains("label=\"快点吧，我等到花...\"", player.Show(Seat0 + "/bubbleChat"));

            player.Execute("call Scene_Table.settingClicked");
            player.Execute("call SettingPanel.clickChatBan");
            try
            {
                // The first click of the setting sets SettingPanel.chatban to 1.
                Assert.Equal(1, SettingPanel.chatban);
                player.Execute("click " + T + "/ChatHistory/quickMsgGrid/msg0");
                Assert.False(Shows(player, "]:大家好", 1));
                // The history still holds just the two earlier messages.
                Assert.Equal(2, player.Show(History).Split('\n').Count(l => l.Contains("]:")));
            }
            finally { player.Execute("call SettingPanel.clickChatBan"); }
        }

        // Adding chips tops the stack up to the arena's maximum; once there, adding fails.
        [Fact]
        public void AddChipsUpToTheArenaMaximum()
        {
            PlayerHost player = AtTable(out StandIn.Player me, out Table t);
            player.Execute("call Scene_Table.addMoneyClicked");
            // The account's other 10K is brought to the table.
            Assert.True(player.Pump(() => Label(player, Message) == "成功带入10K游戏币！", 3));
            // 20,000 − 10,000 − 10,000 leaves the account at 0.
            Assert.Equal(0, Server(() => me.Money));
            // The seat's chips can sit in Balance, Pending or Total, so all three are summed.
            Assert.Equal(20000, Server(() => t.SeatOf(me).Balance + t.SeatOf(me).Pending + t.SeatOf(me).Total));
            player.Execute("call Scene_Table.addMoneyClicked");
            // At the arena maximum, a second top-up fails.
            Assert.True(player.Pump(() => Label(player, Message) == "增加游戏币失败！", 3));
        }

        // The chips fall below the big blind: the server asks (35), the panel offers the range, the chosen chips join at the next hand.
        [Fact]
        public void BustedPlayerBuysChipsThroughTheAddMoneyPanel()
        {
            PlayerHost player = AtTable(out StandIn.Player me, out Table t);
            MyTurn(player);
            player.Execute("call Scene_Table.onFoldClicked");
            // The seat's chips go back to the account under the server lock, so the server finds
            // the seat empty.
            lock (game.Server.State.Sync) { me.Money += t.SeatOf(me).Balance; t.SeatOf(me).Balance = 0; }
            Assert.True(player.Pump(() => Active(player, T + "/addMoneyPanel"), 8));
            Assert.Equal("2,000", Label(player, T + "/addMoneyPanel/minLabel"));
            Assert.Equal("20,000", Label(player, T + "/addMoneyPanel/maxLabel"));
            Assert.Equal("20,000", Label(player, T + "/addMoneyPanel/moneyLabel"));
            // Slider 0 chooses the minimum of 2,000.
            player.Execute("set Scene_Table/addMoneyPanel/takeSlider 0");
            player.Execute("call AddMoneyPanel.onConfirmClicked");
            Assert.True(player.Pump(() => Label(player, Message) == "您的游戏币将会在下一局带入！", 3));
            Assert.True(player.Pump(() => Server(() => t.SeatOf(me).Balance + t.SeatOf(me).Total) == 2000, 5));
            // 20,000 − 2,000 leaves 18,000 in the account.
            Assert.Equal(18000, Server(() => me.Money));
        }

        [Fact]
        public void BustedPlayerWithoutEnoughMoneyIsToldSo()
        {
            PlayerHost player = AtTable(out StandIn.Player me, out Table t);
            MyTurn(player);
            player.Execute("call Scene_Table.onFoldClicked");
            // 500 is below the 2,000 minimum, so a dialog appears instead of the panel.
            lock (game.Server.State.Sync) { me.Money = 500; t.SeatOf(me).Balance = 0; }
            Assert.True(Shows(player, "CommonDialogPrefab/Content label=\"游戏币不足！\"", 8));
            Assert.False(Active(player, T + "/addMoneyPanel"));
        }

        [Fact]
        public void SitOutAndComeBack()
        {
            PlayerHost player = AtTable(out StandIn.Player me, out Table t);
            player.Execute("call Scene_Table.leaveClicked");
            // The join button appears at once, before the server has answered.
            Assert.True(Active(player, T + "/joinButton"));
            Assert.True(player.Pump(() => Label(player, Seat0 + "/playerBalanceLabel") == "暂时离座", 8));
            Assert.False(Server(() => t.SeatOf(me).InHand));
            player.Execute("call Scene_Table.joinClicked");
            Assert.True(Active(player, T + "/leaveButton"));
            // After the player rejoins, the server deals them into a hand, and a turn follows.
            Assert.True(player.Pump(() => Server(() => t.SeatOf(me).InHand), 8));
            MyTurn(player);
        }

        [Fact]
        public void ASeatedPlayersNickMoneyAndPortraitShow()
        {
            PlayerHost player = AtTable(out StandIn.Player me, out Table t);
            Seat bot = Server(() => t.Occupied().First(s => !s.Human));
            // The bot's seat is found by the line whose name label shows its nick. The seat path
            // is the part before "/playerNameLabel", and its playerAddButton opens the info panel.
            string seat = player.Show(T + "/seats").Split('\n').First(l => l.EndsWith("playerNameLabel label=\"" + bot.Nick + "\""));
            player.Execute("click " + seat.Substring(0, seat.IndexOf("/playerNameLabel")) + "/playerAddButton");
            Assert.True(Active(player, T + "/UserInfo"));
            Assert.Equal(bot.Nick, Label(player, T + "/UserInfo/nickLabel"));
            Assert.Equal(Util.numberToString(bot.Wallet), Label(player, T + "/UserInfo/moneyLabel"));
            // 1 + BotId % 2 gives portrait 1 for even BotIds (for example 4) and portrait 2 for
            // odd BotIds (for example 3).
            Assert.True(Shows(player, "UserInfo/portraitSprite picture=" + (1 + bot.BotId % 2) + "_large", 3));
            // The seat's hand picture is the one of the bot's portrait (portraits 1 and 2 have hands 0 and 1).
            Table_SeatInfo botSeat = UnityEngine.Object.FindObjectsOfType<Table_SeatInfo>().First(x => x.getPlayerID() == bot.Id);
            // Even BotIds get hand1 and odd BotIds get hand2, in step with portraits 1 and 2.
            Assert.Equal(bot.BotId % 2 == 0 ? "hand1" : "hand2", botSeat.handSprite.spriteName);
        }

        // A turn timer added while playing has no countdown sprite of its own (none is set on it): turns still come and end.
        [Fact]
        public void TurnsComeAndEndWithTimersThatHaveNoCountdownSprite()
        {
            PlayerHost player = AtTable(out _, out Table t);
            // Every seat's timer, which EnsureEasyAction makes sure is on the balance sprite,
            // loses its countdown sprite.
            foreach (Table_SeatInfo seat in UnityEngine.Object.FindObjectsOfType<Table_SeatInfo>())
                EasyPlayerTimerCD.EnsureEasyAction(seat.playerBalanceSprite.gameObject).playerTimerCDSprite = null;
            MyTurn(player);
            Assert.True(Active(player, Seat0 + "/hilightSprite"));
            player.Execute("call Scene_Table.onFoldClicked");
            // Folding ends the turn: the highlight goes off and the hand finishes.
            Assert.True(player.Pump(() => !Active(player, Seat0 + "/hilightSprite") && Server(() => t.Hand == "Finished"), 8));
            // The next hand's turn comes as well, so later turns still work with these timers.
            MyTurn(player);
        }

        [Fact]
        public void TheTableMenuOpensItsPanels()
        {
            PlayerHost player = AtTable(out _, out _);
            player.Execute("call Scene_Table.menuClicked");
            Assert.True(Active(player, T + "/tableMenuPanel"));
            player.Execute("call Scene_Table.rechargeClicked");
            // Recharge closes the menu panel.
            Assert.False(Active(player, T + "/tableMenuPanel"));
            player.Execute("call Scene_Table.menuClicked");
            player.Execute("call Scene_Table.hideMenu");
            Assert.False(Active(player, T + "/tableMenuPanel"));
            player.Execute("call Scene_Table.onShowMainPotButtonClick");
            // The main pot container stays hidden after this click here.
            Assert.False(Active(player, T + "/mainPotContainerSprite"));
            player.Execute("call Scene_Table.helpClicked");
            Assert.True(Active(player, T + "/Help_Obj"));
            player.Execute("call Scene_Table.settingClicked");
            // The settings click puts a SettingPanel in the scene listing.
            Assert.Contains("[SettingPanel]", player.Execute("show"));
        }
    }
}
