/*
 * Checks the cash table flows of the player (quick start, the Texas and Omaha arena lists, joining
 * by card, changing and leaving a table) against the server's tables and accounts. The constructor
 * slows the dealer and removes the cash tables that earlier tests left; Dispose restores the pace
 * and sets the bots per table to 3. Lobby, ArenaList and AtTable build on one another to bring a
 * new account to each starting point. Shows waits for text in the player's "show" dump of the
 * scene, and Server runs a read under the server lock.
 */
using System;
using System.Linq;
using MTexasPokerFrame;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Finding a cash table (quick start, the arena list), entering it, changing it and leaving it, each from its start
    // in the player against the stand-in server.
    [Collection("game")]
    public class TableJobTests : IDisposable
    {
        const string List = "UI Root/Scene_ArenaList";
        const string Card = List + "/tableGrid/cards_yuan";
        const string Table = "UI Root/Scene_Table";
        /// <summary>
        /// Followed by a quoted text, it matches a dialog's content line in the scene dump.
        /// </summary>
        const string Dialog = "CommonDialogPrefab/Content label=";
        private readonly GameFixture game;

        // Fresh cash tables, and a slow dealer: no hand starts while a test looks at a table.
        public TableJobTests(GameFixture game)
        {
            this.game = game;
            // Kept so Dispose can put the pace back.
            pace = game.Server.DealerPace;
            game.Server.DealerPace = 20;
            FreshTables(game.Server);
        }

        // Closes the cash tables earlier tests left (their players get their chips back).
        internal static void FreshTables(StandInServer server)
        {
            // Only tables with ContestId zero or below, the cash tables, are closed; contest
            // tables stay.
            lock (server.State.Sync)
                foreach (Table t in server.Tables.All.Where(x => x.ContestId <= 0).ToList())
                {
                    // Copied with ToList because Leave and Remove change the collections being
                    // walked.
                    foreach (Seat s in t.Humans().ToList()) t.Leave(s, false);
                    t.Stop();
                    server.Tables.All.Remove(t);
                }
        }

        readonly double pace;
        /// <summary>
        /// BotsPerTable is reset to 3 whatever it held before, since the all-in test lowers it to
        /// 2.
        /// </summary>
        public void Dispose() { game.Server.DealerPace = pace; game.Server.Tables.BotsPerTable = 3; }

        T Server<T>(Func<T> f) { lock (game.Server.State.Sync) return f(); }

        internal static bool Shows(PlayerHost player, string text, double seconds = 8)
        {
            // Matches a substring anywhere in the dump, so a prefix such as a table name without
            // its id also passes.
            return player.Pump(() => player.Execute("show").Contains(text), seconds);
        }

        internal static string Label(PlayerHost player, string path)
        {
            GameObject g = player.Find(path);
            // Returns null for a missing object, unlike the slot tests' helper, which returns "".
            return g == null ? null : g.GetComponent<UILabel>().text;
        }

        // A nick as a seat shows it.
        internal static string SeatNick(string nick) { return nick.Length > 6 ? nick.Substring(0, 6) + "..." : nick; }

        /// <summary>
        /// null when the account holds no seat at any table.
        /// </summary>
        Table TableOf(StandIn.Player me) { return Server(() => game.Server.Tables.All.FirstOrDefault(t => t.SeatOf(me) != null)); }

        // The lobby of a new account (its money set), with the arena caches of a new game.
        PlayerHost Lobby(out StandIn.Player me, long money = 20000)
        {
            // Clearing these flags makes the arena lists be fetched again, and the all-in switch
            // starts off.
            GameContext.Instance.TexasArenaDataRetrieved = GameContext.Instance.OmahaArenaDataRetrieved = false;
            UIUtils.IsArenaAllInMode = false;
            PlayerHost player = game.StartInLobby(out me);
            // Tests later check that money plus seat chips still add up to this amount.
            lock (game.Server.State.Sync) me.Money = money;
            return player;
        }

        // The Texas arena list, at the beginners' card.
        PlayerHost ArenaList(out StandIn.Player me, long money = 20000)
        {
            PlayerHost player = Lobby(out me, money);
            player.Execute("call Scene_Lobby.OnGameTableListButtonClick");
            Assert.True(Shows(player, "nameLabel label=\"德州新手场 5/10\""));
            return player;
        }

        // Seated at a beginners' table through the arena list.
        PlayerHost AtTable(out StandIn.Player me)
        {
            PlayerHost player = ArenaList(out me);
            player.Execute("click " + Card);
            string nick = SeatNick(me.Nick);
            // The player's own seat is shown as seat0; ?. covers the seat not yet being built.
            Assert.True(player.Pump(() => player.Find(Table + "/seats/seat0/playerNameLabel")?.GetComponent<UILabel>().text == nick, 8));
            return player;
        }

        [Fact]
        public void QuickStartSeatsThePlayerAtAnArenaForHisMoney()
        {
            PlayerHost player = Lobby(out StandIn.Player me);
            player.Execute("call Scene_Lobby.OnQuickStartButtonClick");
            // The label ends with a space and the table id, so only the prefix is matched.
            Assert.True(Shows(player, "tableName label=\"德州初级场 50/100 "));
            Table t = TableOf(me);
            Assert.Equal("德州初级场 50/100", t.A.Name);
            Assert.Equal(SeatNick(me.Nick), Label(player, Table + "/seats/seat0/playerNameLabel"));
            // The buy-in only moves money into the seat, so the sum stays 20000.
            Assert.Equal(20000, Server(() => me.Money + t.SeatOf(me).Balance));
        }

        // The quick start of the other game type finds a table of that type.
        [Fact]
        public void OmahaQuickStartSeatsThePlayerAtAnOmahaTable()
        {
            PlayerHost player = Lobby(out StandIn.Player me);
            player.Execute("call Scene_Lobby.fastFind GameType_Omaha");
            Assert.True(Shows(player, "tableName label=\"奥马哈初级场 50/100 "));
            // GameType 2, against 1 for the Texas arenas looked up further down.
            Assert.Equal(2, TableOf(me).A.GameType);
        }

        [Fact]
        public void QuickStartFailsWhenEveryServerRefuses()
        {
            // With only 150 the quick start finds no table, so the player stays in the lobby with
            // no seat.
            PlayerHost player = Lobby(out StandIn.Player me, 150);
            player.Execute("call Scene_Lobby.OnQuickStartButtonClick");
            Assert.True(Shows(player, Dialog + "\"快速入座失败！\""));
            Assert.Equal("scene_lobby", EngineLoop.LevelName);
            Assert.Null(TableOf(me));
        }

        [Fact]
        public void ArenaListShowsEachLevelFlipsToAllInAndGoesBack()
        {
            PlayerHost player = ArenaList(out _);
            Assert.Contains("buyInLabel label=\"200-2K\"", player.Show(Card));
            player.Execute("call Scene_ArenaList.OnClickButtonLichKing");
            Assert.Contains("nameLabel label=\"德州中级场 500/1000\"", player.Show(List));
            // Exactly one arena card is listed after the switch.
            Assert.Single(player.Show(List + "/tableGrid").Split('\n').Where(l => l.EndsWith("[ArenaItem]")));
            player.Execute("call Scene_ArenaList.OnAllInButton");
            // The all-in switch changes the card's sprite within 2 s.
            Assert.True(Shows(player, "cardSprite sprite=pai_yuan1", 2));
            player.Execute("call Scene_ArenaList.OnClickButtonGoBack");
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_lobby", 8));

            player.Execute("call Scene_Lobby.OnGameTableListOmahaButtonClick");
            Assert.True(Shows(player, "nameLabel label=\"奥马哈新手场 5/10\""));
        }

        [Fact]
        public void ClickingAnArenaCardSeatsThePlayerWithChipsFromHisMoney()
        {
            PlayerHost player = AtTable(out StandIn.Player me);
            Table t = TableOf(me);
            Assert.Equal("德州新手场 5/10", t.A.Name);
            Assert.Equal(20000, Server(() => me.Money + t.SeatOf(me).Balance));
            // The buy-in lies within the arena's MinMoney and MaxMoney.
            Assert.InRange(Server(() => t.SeatOf(me).Balance), t.A.MinMoney, t.A.MaxMoney);
        }

        // With the all-in switch on, a card seats the player at an all-in table of its arena. Two opponents, so he is the
        // big blind of the first hand: while they act, his auto actions offer all-in, sent when his turn comes.
        [Fact]
        public void AnAllInCardSeatsThePlayerAtAnAllInTable()
        {
            PlayerHost player = ArenaList(out StandIn.Player me);
            player.Execute("call Scene_ArenaList.OnAllInButton");
            // A fast dealer and two bots let a hand start; Dispose puts both back.
            game.Server.DealerPace = 0.2;
            game.Server.Tables.BotsPerTable = 2;
            player.Execute("click " + Card);
            const string Auto = Table + "/tableAction/autoActions/autoAllinButton";
            Assert.True(player.Pump(() => player.Find(Auto)?.activeInHierarchy == true, 5));
            Assert.True(TableOf(me).A.AllIn);
            player.Execute("click " + Auto);
            // The server marks the seat all-in once the auto action is sent on his turn.
            Assert.True(player.Pump(() => Server(() => TableOf(me).SeatOf(me).AllIn), 5));
        }

        [Fact]
        public void JoiningAnArenaBelowItsMinimumIsRefused()
        {
            PlayerHost player = ArenaList(out StandIn.Player me, 150);
            player.Execute("click " + Card);
            Assert.True(Shows(player, Dialog + "\"加入牌桌失败！\""));
            // The refusal dialog offers a recharge button on its right.
            Assert.Contains("ButtonRight/Label label=\"充值\"", player.Show(List));
            Assert.Null(TableOf(me));
        }

        [Fact]
        public void TheTableShowsBlindsSeatsNicksAndChips()
        {
            PlayerHost player = AtTable(out StandIn.Player me);
            Table t = TableOf(me);
            Assert.Equal(t.A.Name + " " + t.Id, Label(player, Table + "/tableName"));
            Assert.Equal("5", Label(player, Table + "/tableMinBuyIn"));
            Assert.Equal("10", Label(player, Table + "/tableMaxBuyIn"));
            string seats = player.Show(Table + "/seats");
            foreach (Seat s in Server(() => t.Occupied().ToList()))
            {
                Assert.Contains("playerNameLabel label=\"" + SeatNick(s.Nick) + "\"", seats);
                // Chips are shown with invariant thousands separators, for example 1500 as
                // "1,500".
                Assert.Contains("playerBalanceLabel label=\"" + s.Balance.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture) + "\"", seats);
            }
            // Exactly four seat views are present.
            Assert.Equal(4, seats.Split('\n').Count(l => l.EndsWith("[Table_SeatInfo]")));
        }

        [Fact]
        public void ATableThatIsNotSixSeatIsLeft()
        {
            Arena a = Server(() => game.Server.State.Arenas.First(x => x.GameType == 1 && x.Level == 1));
            try
            {
                // A capacity of 9 gives a table that is not six-seat; the finally block sets it
                // back to 6 for the other tests.
                lock (game.Server.State.Sync) a.Capacity = 9;
                PlayerHost player = ArenaList(out _);
                player.Execute("click " + Card);
                Assert.True(Shows(player, Dialog + "\"是否返回大厅\""));
                // The right button answers the dialog and leads to the table list scene.
                player.Execute("click " + Table + "/CommonDialogPrefab/ButtonRight");
                Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_tablelist", 8));
            }
            finally { lock (game.Server.State.Sync) a.Capacity = 6; }
        }

        [Fact]
        public void ChangeTableMovesThePlayerToAnotherTable()
        {
            PlayerHost player = AtTable(out StandIn.Player me);
            Table first = TableOf(me);
            player.Execute("call Scene_Table.Click_ChangeTableButton");
            Assert.True(Shows(player, Dialog + "\"牌桌已成功切换到："));
            Table second = TableOf(me);
            Assert.NotEqual(first.Id, second.Id);
            // The dialog names the new table's id.
            Assert.Contains("(ID:" + second.Id + ")", player.Show(Table + "/CommonDialogPrefab"));
            Assert.True(Shows(player, "tableName label=\"" + second.A.Name + " " + second.Id + "\""));
        }

        [Fact]
        public void LeavingTheTableGivesTheChipsBackAndReturnsToTheArenaList()
        {
            PlayerHost player = AtTable(out StandIn.Player me);
            player.Execute("call Scene_Table.back2LobbyClicked");
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_tablelist", 8));
            Assert.True(Shows(player, "nameLabel label=\"德州新手场 5/10\""));
            // The server frees the seat within 2 s of the scene change.
            Assert.True(player.Pump(() => TableOf(me) == null, 2));
            // All the chips returned, so the account is back at 20000.
            Assert.Equal(20000, Server(() => me.Money));
            Assert.True(player.Pump(() => Label(player, List + "/topNode/GoldMoneyLabel") == "20,000", 3));
        }
    }
}
