/*
 * UI tests of the lobby's scratch ticket, driven with PlayerHost against the shared game fixture.
 * Scratch opens the panel and requests a draw, ScratchCells presses, moves the pointer over each
 * of the eight cell centres and releases, and Draw asks for another draw on the panel that is
 * already open. Active, Label and WinMarks read the results from the widget tree. The server's
 * ScratchWinPercent decides whether a draw wins, so every test that changes it sets it back to 50
 * in a finally block, and the player's ticket count and money are read under State.Sync.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The scratch ticket: the lobby's button with the tickets held, and a ticket scratched with the pointer.
    [Collection("game")]
    public class ScratchJobTests
    {
        /// <summary>
        /// The fixture shared by the game collection, including the server whose state these tests
        /// change.
        /// </summary>
        private readonly GameFixture game;

        public ScratchJobTests(GameFixture game)
        {
            this.game = game;
        }

        private static string Label(PlayerHost player, string path)
        {
            GameObject g = player.Find(path);
            // Returns the empty string when the object does not exist yet, so a poll can compare
            // before the panel is built.
            return g == null ? "" : g.GetComponent<UILabel>().text;
        }

        private static bool Active(PlayerHost player, string path)
        {
            // An object counts as shown only if it exists and is active in the hierarchy.
            GameObject g = player.Find(path);
            return g != null && g.activeInHierarchy;
        }

        // Opens a ticket from the lobby's button, draws it, and scratches every cell: press, the pointer over each cell, release.
        private static Lobby_ScratchTickes Scratch(PlayerHost player, bool drawn)
        {
            player.Execute("click UI Root/ScratchButton");
            Lobby_ScratchTickes ticket = player.Find("UI Root/GuaGuaKa").GetComponent<Lobby_ScratchTickes>();
            player.Execute("call Lobby_ScratchTickes.RequestInfo");
            // A nonzero awardId means a draw came back. When no draw is expected, the wait is only
            // one second, and Equal checks that Pump's result matches either case.
            Assert.Equal(drawn, player.Pump(() => ticket.awardId != 0, drawn ? 10 : 1));
            player.Execute("call Lobby_ScratchTickes.StartScratchData");
            ScratchCells(player);
            return ticket;
        }

        // Scratches every cell of the ticket started: press, the pointer over each cell, release.
        private static void ScratchCells(PlayerHost player)
        {
            player.Execute("call Lobby_ScratchTickes.onScratcherPress");
            // The ticket has eight cells, numbered 0 to 7.
            for (int i = 0; i < 8; i++)
            {
                Vector2 c = SceneContent.CellCentre(i);
                // Cell centres are given for a layout 640 units high, around the screen centre.
                // For example, with a screen 1280 high, k is 2, so a centre at (100, 50) becomes
                // (width/2 + 200, 740).
                float k = Screen.height / 640f;
                // A mouse command that succeeds prints nothing, so an empty result confirms the
                // pointer moved.
                Assert.Equal("", player.Execute(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", Screen.width / 2f + c.x * k, Screen.height / 2f + c.y * k)));
                // Each position is given 0.1 s of engine time, so the scratch logic sees the
                // pointer over that cell.
                player.Pump(null, 0.1);
            }
            player.Execute("call Lobby_ScratchTickes.onScratcherRelease");
        }

        private static int WinMarks(PlayerHost player)
        {
            // Counts the cells whose win_i marker is active, from 0 to 8.
            return Enumerable.Range(0, 8).Count(i => Active(player, "UI Root/GuaGuaKa/gameObjects/Award_" + i + "/win_" + i));
        }

        // Draws the next ticket on the open panel with the given chance of an award.
        private void Draw(PlayerHost player, Lobby_ScratchTickes ticket, int winPercent)
        {
            var st = game.Server.State;
            // The award of the current draw is remembered; the wait below ends only when awardId
            // changes to a different value.
            int drawn = ticket.awardId;
            lock (st.Sync) st.ScratchWinPercent = winPercent;
            try
            {
                player.Execute("call Lobby_ScratchTickes.RequestInfo");
                Assert.True(player.Pump(() => ticket.awardId != drawn, 10));
            }
            finally { lock (st.Sync) st.ScratchWinPercent = 50; }
        }

        [Fact]
        public void LobbyButtonShowsTheTicketsHeld()
        {
            PlayerHost player = game.StartInLobby(out StandIn.Player account);
            // A new account starts with three tickets shown on the lobby button.
            Assert.True(player.Pump(() => Label(player, "UI Root/ScratchButton/countLabel") == "3", 10));
            lock (game.Server.State.Sync) account.ScratchTickets = 5;
            // The ticket count changed only on the server; RefreshAward makes the client fetch it
            // again.
            player.Execute("call GuaGuaScript.RefreshAward");
            Assert.True(player.Pump(() => Label(player, "UI Root/ScratchButton/countLabel") == "5", 10));
        }

        [Fact]
        public void ScratchingTheCellsShowsTheAwardWonAndGrantsIt()
        {
            var st = game.Server.State;
            PlayerHost player = game.StartInLobby(out StandIn.Player account);
            long money = account.Money;
            // With 100 percent, the draw is sure to win, so Scratch can expect awardId to become
            // nonzero.
            lock (st.Sync) st.ScratchWinPercent = 100;
            Lobby_ScratchTickes ticket;
            try { ticket = Scratch(player, true); }
            finally { lock (st.Sync) st.ScratchWinPercent = 50; }
            // hjid holds the ID of the award won, and it is looked up in the server's pool for its
            // name and money.
            StandIn.Award award = st.ScratchAwards.First(a => a.Id == ticket.hjid);
            Assert.True(player.Pump(() => Label(player, "UI Root/GuaGuaKa/showWin/Label") == award.Name, 10));
            Assert.False(Active(player, "UI Root/GuaGuaKa/showLose"));
            // A winning ticket marks exactly three cells.
            Assert.Equal(3, Enumerable.Range(0, 8).Count(i => Active(player, "UI Root/GuaGuaKa/gameObjects/Award_" + i + "/win_" + i)));
            // One ticket is used, from 3 to 2, and the award's money is added to the balance on
            // the server.
            lock (st.Sync) Assert.Equal((2, money + award.Money), (account.ScratchTickets, account.Money));
            Assert.True(player.Pump(() => Label(player, "UI Root/ScratchButton/countLabel") == "2", 10));
            // Closing removes the panel object, not only hides it.
            player.Execute("call Lobby_ScratchTickes.OnCloseButton");
            player.Pump(null, 0.1);
            Assert.Null(player.Find("UI Root/GuaGuaKa"));
        }

        [Fact]
        public void AnotherTicketOnTheSamePanelStartsFromItsOwnCells()
        {
            PlayerHost player = game.StartInLobby(out StandIn.Player account);
            Lobby_ScratchTickes ticket;
            lock (game.Server.State.Sync) game.Server.State.ScratchWinPercent = 100;
            try { ticket = Scratch(player, true); }
            finally { lock (game.Server.State.Sync) game.Server.State.ScratchWinPercent = 50; }
            // The first ticket must show its win before the second draw, so the reset checked
            // below is a real change.
            Assert.True(player.Pump(() => Active(player, "UI Root/GuaGuaKa/showWin") && WinMarks(player) == 3, 10));

            Draw(player, ticket, 0);
            // With 0 percent, the new draw wins nothing, which hjid shows as 0.
            Assert.Equal(0, ticket.hjid);
            // Starting the second ticket on the same panel must clear the first ticket's win panel
            // and cell marks.
            Assert.Equal("", player.Execute("call Lobby_ScratchTickes.StartScratchData"));
            Assert.False(Active(player, "UI Root/GuaGuaKa/showWin"));
            Assert.Equal(0, WinMarks(player));
            ScratchCells(player);
            Assert.True(player.Pump(() => Active(player, "UI Root/GuaGuaKa/showLose"), 10));
            // The extra half second lets any delayed win display appear before it is checked for.
            player.Pump(null, 0.5);
            Assert.False(Active(player, "UI Root/GuaGuaKa/showWin"));
            Assert.Equal(0, WinMarks(player));
            // Two draws used two of the three starting tickets.
            lock (game.Server.State.Sync) Assert.Equal(1, account.ScratchTickets);
        }

        // Each cell shows an award of the pool, none more than twice: over a few tickets the pool's last award shows too.
        [Fact]
        public void TicketCellsAreFilledFromEveryAwardOfThePool()
        {
            PlayerHost player = game.StartInLobby(out StandIn.Player account);
            // Index of the last award in the server's pool.
            int last = game.Server.State.ScratchAwards.Count - 1;
            var filled = new System.Collections.Generic.HashSet<int>();
            const string Fill = "With Item Index: ";
            // Each engine log line that contains the marker adds the index written after it to
            // filled; the set is locked where it is written.
            System.Action<string> keep = l => { int at = l.IndexOf(Fill); if (at >= 0) lock (filled) filled.Add(int.Parse(l.Substring(at + Fill.Length))); };
            player.Execute("click UI Root/ScratchButton");
            Lobby_ScratchTickes ticket = player.Find("UI Root/GuaGuaKa").GetComponent<Lobby_ScratchTickes>();
            // The handler is attached before the first draw, so every ticket's cell fill is seen.
            EngineLoop.Logged += keep;
            try
            {
                // At most eight losing draws, stopping as soon as the last award has filled a
                // cell.
                for (int n = 0; n < 8 && !filled.Contains(last); n++)
                {
                    Draw(player, ticket, 0);
                    Assert.Equal("", player.Execute("call Lobby_ScratchTickes.StartScratchData"));
                }
            }
            finally { EngineLoop.Logged -= keep; }
            Assert.Contains(last, filled);
        }

        // The scratch-off panel asks for the award pool as it starts.
        [Fact]
        public void TheScratchOffPanelLoadsTheAwardPool()
        {
            PlayerHost player = game.StartInLobby(out StandIn.Player account);
            var awards = MTexasPokerUI.GGLPresenter.Instance.AwardsList;
            // The shared award list is emptied first, so the count check below only passes once
            // the new panel has loaded it.
            awards.Clear();
            // Adding the component on its own starts the request for the pool.
            new GameObject("Scratch_Off").AddComponent<Scratch_Off_Message>();
            Assert.True(player.Pump(() => awards.Count == game.Server.State.ScratchAwards.Count, 10));
            // The client keeps the server's awards in the server's order.
            Assert.Equal(game.Server.State.ScratchAwards.Select(a => a.Id), awards.Select(a => a.id));
        }

        [Fact]
        public void WithNoTicketTheServerRefusesAndTheTicketShowsNoWin()
        {
            PlayerHost player = game.StartInLobby(out StandIn.Player account);
            long money = account.Money;
            // With no tickets, the server refuses the draw, so awardId stays 0 and Scratch expects
            // no draw.
            lock (game.Server.State.Sync) account.ScratchTickets = 0;
            Scratch(player, false);
            Assert.True(player.Pump(() => Active(player, "UI Root/GuaGuaKa/showLose"), 10));
            player.Pump(null, 0.5);
            Assert.False(Active(player, "UI Root/GuaGuaKa/showWin"));
            // A refused draw changes neither the ticket count nor the money.
            lock (game.Server.State.Sync) Assert.Equal((0, money), (account.ScratchTickets, account.Money));
        }
    }
}
