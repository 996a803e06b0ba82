/*
 * Drives the slot machine scene through the same entry points its buttons call, pumps the engine
 * loop until a condition holds, and checks the screen against what the server recorded for the
 * account. Enter opens the machine from the lobby. Spin runs one paid spin to the end of its free
 * spins. PlainDraw seeds the server's draw so that a spin brings no free spins. Every read or
 * write of server state is done under State.Sync. The tests share one fixture and server through
 * the "game" collection, so a test that changes the server's slot list restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using MTexasPokerFrame;
using MTexasPokerUI;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The slot machine and its red/black double-up, typed as a user would, against the stand-in's slot server.
    [Collection("game")]
    public class SlotJobTests
    {
        /// <summary>
        /// Shared by every test in the "game" collection, so its server and its state outlive each
        /// test.
        /// </summary>
        private readonly GameFixture game;

        public SlotJobTests(GameFixture game)
        {
            this.game = game;
        }

        // Opens the machine from the lobby's button with no slot servers known yet (they are asked for again).
        private PlayerHost Enter(out StandIn.Player account, long money = -1, bool joined = true)
        {
            PlayerHost player = game.StartInLobby(out account);
            // The default of -1 leaves the account's money as it is; zero and above overwrite it.
            if (money >= 0) lock (game.Server.State.Sync) account.Money = money;
            // Dropping the cached list makes the scene fetch the slot servers again, so a test
            // that empties State.Slots first gets the failure it expects.
            GameContext.Instance.setSlotServers(null);
            player.Execute("call Scene_Lobby.OnTigerMachineButtonClick");
            // A non-empty nickname label is taken as a finished join; with joined false only the
            // scene load is awaited, for the cases where joining fails.
            Assert.True(player.Pump(() => EngineLoop.LevelName == "SlotMachine" && (!joined || Label(player, "UI Root/Camera/ULNickNameLabel") != ""), 15));
            return player;
        }

        private static string Label(PlayerHost player, string path)
        {
            GameObject g = player.Find(path);
            // Gives "" for a missing object, so waits can compare text without a null check.
            return g == null ? "" : g.GetComponent<UILabel>().text;
        }

        private static bool Active(PlayerHost player, string path)
        {
            GameObject g = player.Find(path);
            // Uses activeInHierarchy, so an object under a hidden parent counts as hidden.
            return g != null && g.activeInHierarchy;
        }

        private static Slot_Machine Machine(PlayerHost player) { return player.Find("UI Root/Camera").GetComponent<Slot_Machine>(); }

        private JsonArray Last(StandIn.Player account)
        {
            // The tests compare this array by reference and take a different array to mean a newer
            // spin.
            lock (game.Server.State.Sync) return account.SlotLast;
        }

        // Presses start, presses it again while the reels turn (they stop fast) and waits until every result has played.
        private JsonArray Spin(PlayerHost player, StandIn.Player account)
        {
            // Kept so the wait below can tell when the server has replaced it with this spin's
            // results.
            JsonArray before = Last(account);
            Slot_Machine sm = Machine(player);
            player.Execute("call Slot_Machine.doRoll");
            // The first entry is the paid spin and any later ones are its free spins, so the
            // client must first be showing entry 0.
            Assert.True(player.Pump(() => Last(account) != before && sm.slotResult != null && sm.slotResult.ID == (long)Last(account)[0]["ID"], 10));
            player.Execute("call Slot_Machine.doRoll");
            // Read only after the server has answered, so it holds this spin and all of its free
            // spins.
            JsonArray spun = Last(account);
            // Done means stopped reels, no win animation left (isPlayFire) and the client on the
            // array's last entry, so every free spin has played.
            Assert.True(player.Pump(() => sm.IsSlotDone() && !sm.isPlayFire && sm.slotResult.ID == (long)spun[spun.Count - 1]["ID"], 30));
            return spun;
        }

        // Seeds the slot server's draw from the first seed at or after k whose spin shows fewer than three bonus symbols
        // (12: no free spins, which play at full length); returns that seed.
        private int PlainDraw(int k)
        {
            while (true)
            {
                var r = new System.Random(k);
                // Repeats, from the same seed, the server's twenty symbol draws of 1 + Next(13)
                // and counts the bonus symbol 12; with three or more, the seed is skipped.
                if (Enumerable.Range(0, 20).Count(i => 1 + r.Next(13) == 12) < 3) break;
                k++;
            }
            // A new Random on the chosen seed makes the server's draws start exactly where this
            // check started.
            lock (game.Server.State.Sync) game.Server.State.SlotRng = new System.Random(k);
            // Returned so a caller whose spin did not win can resume the search at the next seed.
            return k;
        }

        // The symbols the reel shows, top to bottom (the cubes inside its view).
        private static string[] Reel(PlayerHost player, int i)
        {
            // Cubes at y 260 or above are outside the view; sorting by descending y puts the top
            // symbol first.
            return player.Find("UI Root/Content/reels/reel" + i).GetComponentsInChildren<UISprite>()
                .Where(s => s.name == "slot_cube1(Clone)" && s.transform.localPosition.y < 260)
                .OrderByDescending(s => s.transform.localPosition.y).Select(s => s.spriteName).ToArray();
        }

        [Fact]
        public void EnterShowsTheBalanceTheStakeAndTheHelpOnce()
        {
            // With the default money of -1 the account keeps the balance the lobby started it
            // with.
            PlayerHost player = Enter(out StandIn.Player account);
            Assert.Equal(Util.numberToString(account.Money), Label(player, "UI Root/Camera/ULBalance"));
            // 50 is the first stake step.
            Assert.Equal("50", Label(player, "UI Root/Camera/stakeLabel"));
            Assert.True(Active(player, "UI Root/Camera/playReferral"));
            player.Execute("call Slot_Machine.OnReturnPlayReferral");
            Assert.False(Active(player, "UI Root/Camera/playReferral"));
            // The server now holds a slot session for the account.
            lock (game.Server.State.Sync) Assert.NotNull(account.Slot);
            player.Execute("call Slot_Machine.OnReturn");
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_lobby", 10));
            // Entered again directly, without clearing the slot servers, to show the help panel
            // does not come back.
            player.Execute("call Scene_Lobby.OnTigerMachineButtonClick");
            Assert.True(player.Pump(() => EngineLoop.LevelName == "SlotMachine" && Label(player, "UI Root/Camera/ULNickNameLabel") != "", 15));
            Assert.False(Active(player, "UI Root/Camera/playReferral"));
        }

        [Fact]
        public void NoSlotServerShowsTheErrorAndLeadsBackToTheLobby()
        {
            // A copy is kept so the finally block can restore the list for the later tests that
            // share the server.
            var machines = game.Server.State.Slots.ToList();
            lock (game.Server.State.Sync) game.Server.State.Slots.Clear();
            try
            {
                // joined false because no nickname appears when no server can be reached.
                PlayerHost player = Enter(out StandIn.Player account, joined: false);
                Assert.True(player.Pump(() => Label(player, "CommonDialogPrefab/Content") == "获取服务器数据失败！点击返回大厅！", 10));
                player.Execute("click UI Root/Camera/CommonDialogPrefab/ButtonMiddle");
                Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_lobby", 10));
            }
            finally
            {
                lock (game.Server.State.Sync) game.Server.State.Slots.AddRange(machines);
            }
        }

        [Fact]
        public void RefusedJoinShowsTheError()
        {
            // With zero money the join is refused, so again no nickname appears.
            PlayerHost player = Enter(out StandIn.Player account, money: 0, joined: false);
            Assert.True(player.Pump(() => Label(player, "CommonDialogPrefab/Content") == "加入牌桌失败！点击返回大厅！", 10));
        }

        [Fact]
        public void SpinTurnsTheReelsToTheDrawAndShowsTheWinAndBalance()
        {
            PlayerHost player = Enter(out StandIn.Player account);
            long money = account.Money;
            PlainDraw(2); // a spin that wins on three lines
            JsonArray spun = Spin(player, account);
            // PlainDraw keeps out free spins, so this last entry is the only one.
            JsonNode last = spun[spun.Count - 1];
            for (int c = 1; c <= 5; c++)
                Assert.Equal(last["COL_" + c].AsArray().Select(v => ((int)v).ToString("000")), Reel(player, c));
            Assert.Equal(Util.numberToString((long)last["WIN_AMOUNT"]), Label(player, "UI Root/Camera/ULWinAmount"));
            // The balance label takes off the stake but not the win; the win is already in the
            // server's money on the next line.
            Assert.Equal(Util.numberToString(money - 50), Label(player, "UI Root/Camera/ULBalance"));
            lock (game.Server.State.Sync) Assert.Equal(money - 50 + spun.Sum(r => (long)r["WIN_AMOUNT"]), account.Money);
            int lines = last["LINE_WIN_INFO"].AsArray().Count;
            // After 0.2 s the win-line effects must be on exactly when the result has at least one
            // winning line.
            player.Pump(null, 0.2);
            Assert.Equal(lines > 0, player.Find("UI Root/Content/reels").GetComponentsInChildren<Slot_Cube>().Any(c => c.slotEffetcs.activeInHierarchy));
        }

        // The balance kept after a spin is the server's after its free spins too; the next spin shows it less the stake.
        [Fact]
        public void FreeSpinWinsAreInTheBalance()
        {
            PlayerHost player = Enter(out StandIn.Player account);
            lock (game.Server.State.Sync) game.Server.State.SlotRng = new System.Random(13); // three bonus symbols, two free spins that win
            // Three entries: the paid spin and its two free spins.
            Assert.Equal(3, Spin(player, account).Count);
            long money;
            lock (game.Server.State.Sync) money = account.Money;
            player.Execute("call Slot_Machine.doRoll");
            // Read without pumping, so doRoll sets the label at once to the server's balance,
            // which includes the free spin wins, less the 50 stake.
            Assert.Equal(Util.numberToString(money - 50), Label(player, "UI Root/Camera/ULBalance"));
        }

        // Five bonus symbols give five free spins that play as a chain by themselves; the chain's total is shown and is the
        // double-up's stake.
        [Fact]
        public void LongFreeSpinChainPlaysByItselfAndItsTotalCanBeDoubledUp()
        {
            PlayerHost player = Enter(out StandIn.Player account);
            Slot_Machine sm = Machine(player);
            lock (game.Server.State.Sync) game.Server.State.SlotRng = new System.Random(45); // five bonus symbols; the chain wins 350
            JsonArray before = Last(account);
            player.Execute("call Slot_Machine.doRoll");
            // Only the server's answer is awaited here; the chain is left to play by itself.
            Assert.True(player.Pump(() => Last(account) != before, 5));
            JsonArray spun = Last(account);
            // Six entries: the paid spin and its five free spins.
            Assert.Equal(6, spun.Count);
            string total = Util.numberToString(spun.Sum(r => (long)r["WIN_AMOUNT"]));
            // Free spins play at full length, so the whole chain gets up to 60 s before the win
            // panel must show.
            Assert.True(player.Pump(() => Active(player, "UI Root/Camera/ShowWin"), 60), "the chain did not play through");
            Assert.Equal((long)spun[5]["ID"], sm.slotResult.ID);
            Assert.Equal(total, Label(player, "ShowWin/ShowWinLabel"));
            Assert.Equal(total, Label(player, "UI Root/Camera/ULWinAmount"));
            player.Execute("call Slot_Machine.OnRedBackClick");
            Assert.Equal(total, Label(player, "UI Root/Camera/Red_Back/WinNum"));
            long money = account.Money;
            player.Pump(null, 0.2);
            player.Execute("call Black_Red_Message.OnRedButton");
            Assert.True(player.Pump(() => Active(player, "Red_Back/win") || Active(player, "Red_Back/lose"), 10));
            // 350 is the chain total for seed 45: a win adds the stake to the money and a loss
            // takes it off.
            Assert.Equal(money + (Active(player, "Red_Back/win") ? 350 : -350), account.Money);
        }

        [Fact]
        public void StakeAboveTheBalanceShowsTheHint()
        {
            PlayerHost player = Enter(out StandIn.Player account, money: 120);
            player.Execute("call Slot_Machine.OnBigplus");
            player.Execute("call Slot_Machine.OnBigplus");
            // Two steps up from 50 reach 250, above the 120 the account holds.
            Assert.Equal("250", Label(player, "UI Root/Camera/stakeLabel"));
            player.Execute("call Slot_Machine.doRoll");
            Assert.True(Active(player, "UI Root/Camera/hint_window"));
            player.Execute("call Slot_Machine.OnReturnHint");
            Assert.False(Active(player, "UI Root/Camera/hint_window"));
            // The wait shows that turning down the spin took no stake from the server's money.
            player.Pump(null, 0.5);
            lock (game.Server.State.Sync) Assert.Equal(120, account.Money);
        }

        [Fact]
        public void AutoSpinSpinsAgainUntilSwitchedOff()
        {
            PlayerHost player = Enter(out StandIn.Player account);
            Slot_Machine sm = Machine(player);
            // True when the client shows the first entry of r, the paid spin of that result.
            Func<JsonArray, bool> shown = r => r != null && sm.slotResult != null && sm.slotResult.ID == (long)r[0]["ID"];
            player.Execute("call Slot_Machine.onAutoRollClick");
            Assert.True(Active(player, "UI Root/Content/auto/stop_auto"));
            JsonArray first = null;
            // first is set on each try, so after the wait it holds the array the condition held
            // for.
            Assert.True(player.Pump(() => shown(first = Last(account)), 5));
            // As in Spin, this press stops the turning reels early.
            player.Execute("call Slot_Machine.doRoll");
            // No press starts this spin; the auto mode starts it once the first one has played.
            Assert.True(player.Pump(() => Last(account) != first && shown(Last(account)), 30), "no second spin");
            player.Execute("call Slot_Machine.onAutoRollClick");
            Assert.True(Active(player, "UI Root/Content/auto/start_auto"));
            // With auto off, only the spin already running finishes.
            player.Execute("call Slot_Machine.doRoll");
            Assert.True(player.Pump(() => sm.IsSlotDone() && !sm.isPlayFire, 30));
            JsonArray stopped = Last(account);
            player.Pump(null, 1.5);
            // 1.5 s later the server still holds the same array, so no further spin began.
            Assert.Same(stopped, Last(account));
        }

        [Fact]
        public void StakeStepsWithinTheServerBoundsAndIsKept()
        {
            PlayerHost player = Enter(out StandIn.Player account);
            // At the lowest step a minus leaves the stake at 50.
            player.Execute("call Slot_Machine.OnBigminus");
            Assert.Equal("50", Label(player, "UI Root/Camera/stakeLabel"));
            player.Execute("call Slot_Machine.OnBigplus");
            player.Execute("call Slot_Machine.OnBigplus");
            Assert.Equal("250", Label(player, "UI Root/Camera/stakeLabel"));
            // The step index is stored in PlayerPrefs, so the chosen stake is kept for the next
            // visit.
            Assert.Equal(2, PlayerPrefs.GetInt("bet_index"));
            for (int i = 0; i < 16; i++) player.Execute("call Slot_Machine.OnBigplus");
            // Sixteen more steps stop at the MaxBet of the first slot server and go no higher.
            Assert.Equal(Util.numberToString(game.Server.State.Slots[0].MaxBet), Label(player, "UI Root/Camera/stakeLabel"));
            // The bigplus_black_button object shows once the top step is reached.
            Assert.True(Active(player, "UI Root/Camera/bigplus_black_button"));
        }

        [Fact]
        public void OddsSettingsAndRechargeOpenFromTheMachine()
        {
            PlayerHost player = Enter(out StandIn.Player account);
            Assert.False(Active(player, "UI Root/Camera/oddsButton"));
            player.Execute("call Slot_Machine.OnOddsButton");
            Assert.True(Active(player, "UI Root/Camera/oddsButton"));
            player.Execute("click UI Root/Camera/oddsButton/close");
            Assert.False(Active(player, "UI Root/Camera/oddsButton"));
            player.Execute("call Slot_Machine.OnSettingButtonClick");
            Assert.NotNull(player.Find("UI Root/Camera/setting(Clone)").GetComponent<SettingPanel>());
            player.Execute("call Slot_Machine.OnPropertyButtonClick");
            // The property button opens the recharge panel, whose listing must contain the given
            // gold label within 10 s.
            Assert.True(player.Pump(() => player.Show("UI Root/ChongZhi").Contains("goldLabel label=\"6万\""), 10));
        }

        // Two openings after two winning spins: a won round then a lost one, then a won round collected. Each round's card
        // joins the row at its left (the row keeps four), and the money follows each stake.
        [Fact]
        public void RedBlackStakesTheLastWinOnTheChosenColourRoundAfterRound()
        {
            PlayerHost player = Enter(out StandIn.Player account);
            var errors = new List<string>();
            // Log lines containing "Exception" are collected for the whole test; the handler is
            // removed in finally so it does not outlive the test.
            Action<string> keep = l => { if (l.Contains("Exception")) lock (errors) errors.Add(l); };
            EngineLoop.Logged += keep;
            try
            {
                // The server's card is an index into this array; the odd indexes are the red
                // suits, as the button choice below relies on.
                string[] suits = { "Spades", "hearts", "club", "diamond" };
                var shown = new List<string>();
                // k is carried over to the second opening, so its search starts after the seed the
                // first opening used.
                int k = 2; // seed 2's spin wins
                foreach (bool[] rounds in new[] { new[] { true, false }, new[] { true } })
                {
                    long stake = 0;
                    // Tries seeds up to 60; k++ follows the seed PlainDraw returned, so a spin
                    // that did not win moves the search on.
                    for (; k < 60 && stake == 0; k++)
                    {
                        k = PlainDraw(k);
                        stake = (long)Spin(player, account).Last()["WIN_AMOUNT"];
                    }
                    Assert.True(stake > 0, "no winning spin");
                    Assert.True(Active(player, "UI Root/Camera/Red_Back_Button"));
                    player.Execute("call Slot_Machine.OnRedBackClick");
                    Assert.Equal(Util.numberToString(stake), Label(player, "UI Root/Camera/Red_Back/WinNum"));
                    // The doubled amount is shown beside the stake.
                    Assert.Equal(Util.numberToString(stake * 2), Label(player, "UI Root/Camera/Red_Back/TwoMultiple"));
                    foreach (bool win in rounds)
                    {
                        player.Pump(null, 0.2);
                        // The server's card is seeded with 100 plus the number of cards so far,
                        // and the same seed gives the test that card in advance: 100 for the first
                        // round, then 101, then 102.
                        lock (game.Server.State.Sync) game.Server.State.SlotRng = new System.Random(100 + shown.Count);
                        int suit = new System.Random(100 + shown.Count).Next(4);
                        long money = account.Money;
                        // Red is chosen when the wanted result matches the card being red, for
                        // example a heart (1) with win true.
                        player.Execute((suit % 2 == 1) == win ? "call Black_Red_Message.OnRedButton" : "call Black_Red_Message.OnBlackButton");
                        Assert.True(player.Pump(() => Active(player, "Red_Back/win") || Active(player, "Red_Back/lose"), 10));
                        Assert.Equal(win, Active(player, "Red_Back/win"));
                        Assert.Equal(money + (win ? stake : -stake), account.Money);
                        // The newest card goes to the front, the end that the row shows at the
                        // left.
                        shown.Insert(0, suits[suit]);
                        UISprite[] row = null;
                        // The i-th newest card must be the sprite named i at x = 230 + 70 * i: the
                        // newest at 230, the fourth at 440; older cards drop out of the four.
                        Assert.True(player.Pump(() => (row = player.Find("UI Root/Camera/Red_Back/pokerGround").GetComponentsInChildren<UISprite>()).Length == 4
                            && shown.Take(4).Select((c, i) => row.Any(s => s.name == i.ToString() && s.spriteName == c && s.transform.localPosition.x == 230 + 70 * i)).All(b => b), 5),
                            string.Join(",", shown) + " shown as " + string.Join(",", row.Select(s => s.name + ":" + s.spriteName + "@" + s.transform.localPosition.x)));
                        // A win doubles what stands on the next round; a loss leaves nothing.
                        stake = win ? stake * 2 : 0;
                        Assert.Equal(Util.numberToString(stake), Label(player, "UI Root/Camera/Red_Back/WinNum"));
                        // The next round starts only after this round's result is gone.
                        Assert.True(player.Pump(() => !Active(player, "Red_Back/win") && !Active(player, "Red_Back/lose"), 5));
                    }
                    // A remaining win is collected; after a loss the panel closes by itself, and
                    // both paths are awaited below.
                    if (stake > 0) player.Execute("call Black_Red_Message.OnRayWinNum");
                    Assert.True(player.Pump(() => !Active(player, "UI Root/Camera/Red_Back"), 5));
                }
                lock (errors) Assert.Empty(errors);
            }
            finally
            {
                EngineLoop.Logged -= keep;
            }
        }

        // While a round's card turns and its result shows, the colour buttons take no second stake, also after a won round.
        [Fact]
        public void RedBlackTakesOneStakeARound()
        {
            PlayerHost player = Enter(out StandIn.Player account);
            long stake = 0;
            for (int k = 2; k < 60 && stake == 0; k++)
            {
                k = PlainDraw(k);
                stake = (long)Spin(player, account).Last()["WIN_AMOUNT"];
            }
            Assert.True(stake > 0, "no winning spin");
            player.Execute("call Slot_Machine.OnRedBackClick");
            for (int round = 0; round < 2; round++)
            {
                player.Pump(null, 0.2);
                lock (game.Server.State.Sync) game.Server.State.SlotRng = new System.Random(100 + round);
                // The card is seeded the same way as in the round-by-round test, so red is always
                // the winning colour here.
                bool red = new System.Random(100 + round).Next(4) % 2 == 1;
                long money = account.Money;
                player.Execute(red ? "call Black_Red_Message.OnRedButton" : "call Black_Red_Message.OnBlackButton");
                player.Pump(null, 0.6);
                // A second press 0.6 s into the round, while the card turns, must not place
                // another stake.
                player.Execute(red ? "call Black_Red_Message.OnRedButton" : "call Black_Red_Message.OnBlackButton");
                player.Pump(null, 0.5);
                // After the two presses the money went up by a single stake only.
                lock (game.Server.State.Sync) Assert.Equal(money + stake, account.Money);
                Assert.True(player.Pump(() => Active(player, "Red_Back/win"), 10));
                Assert.True(player.Pump(() => !Active(player, "Red_Back/win"), 5));
                // The win becomes the stake of the next round.
                stake *= 2;
            }
        }

        [Fact]
        public void ReturnLeavesForTheLobbyAndClosesTheSlotConnection()
        {
            PlayerHost player = Enter(out StandIn.Player account);
            player.Execute("call Slot_Machine.OnReturn");
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_lobby", 10));
            // On the client, no table connection is left after leaving.
            Assert.Null(TablePresenter.Instance.TableConnection);
            // On the server, the account's slot session is marked closed within 5 s.
            Assert.True(player.Pump(() => { lock (game.Server.State.Sync) return account.Slot.Closed; }, 5));
        }
    }
}
