/*
 * UI tests of recharging, run against the game fixture's server. Each test opens the lobby's
 * purchase panel with the pay list and product list caches emptied, then drives it with PlayerHost
 * commands. It checks the rendered widget dump and the server's orders and player money, reading
 * the server state under State.Sync. Tests that change the server's pay items or the current
 * culture put them back in finally blocks, because the fixture is shared by the whole game
 * collection. No test completes a payment: the pay page is loaded and closed, and the App Store
 * purchase is answered as failed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using MTexasPokerFrame;
using MTexasPokerUI;
using StandIn;
using Xunit;

namespace Tests
{
    // Recharge (the pay list, pay orders and the pay page) and the App Store panel; nothing here ever pays.
    [Collection("game")]
    public class RechargeJobTests
    {
        /// <summary>
        /// Root path of the recharge panel; Show dumps only the widgets under it.
        /// </summary>
        const string Panel = "UI Root/ChongZhi";
        private readonly GameFixture game;

        public RechargeJobTests(GameFixture game)
        {
            this.game = game;
        }

        // The lobby of a new start (no pay list or product list cached yet) with the recharge panel open.
        PlayerHost Recharge(out StandIn.Player me)
        {
            // Emptying both caches makes the panel ask the server again, so a price or list change
            // made before this call is what the panel shows.
            GameContext.Instance.MtPayList = null;
            IAPPresenter.Instance.ProductsDict = null;
            PlayerHost player = game.StartInLobby(out me);
            player.Execute("call Scene_Lobby.OnPurchaseButtonClick");
            return player;
        }

        static bool Shows(PlayerHost player, string text, double seconds = 5)
        {
            // Pumps the engine until the full scene dump contains the text or the time runs out,
            // and returns whether it appeared.
            return player.Pump(() => player.Execute("show").Contains(text), seconds);
        }

        [Fact]
        public void RechargePanelListsGoldAndTicketPacks()
        {
            PlayerHost player = Recharge(out _);
            Assert.True(Shows(player, "GoldItem/goldLabel label=\"128万\""));
            // Exactly four gold packs are rendered on the gold tab.
            Assert.Equal(4, Regex.Matches(player.Show(Panel), @"\[RechargeItemGold\]").Count);
            Assert.Contains("GoldItem/priceLabel label=\"68\"", player.Show(Panel));
            Assert.Contains("GoldItem/itemSprite sprite=recharge_gold_1", player.Show(Panel));

            // Switching to the ticket tab replaces the gold items, so the dump of the same panel
            // has no GoldItem left.
            player.Execute("call RechargeMallPanel.OnTicketPanel");
            Assert.True(Shows(player, "TicketItem/itemSprite sprite=recharge_ticket_month_2"));
            string tickets = player.Show(Panel);
            Assert.DoesNotContain("GoldItem", tickets);
            Assert.Contains("TicketItem/SendCountLabel label=\"  送中级比赛券X3\"", tickets);
        }

        [Fact]
        public void BuyingAPackOpensAnUnpaidPayPageThatCloses()
        {
            PlayerHost player = Recharge(out StandIn.Player me);
            Assert.True(Shows(player, "GoldItem/priceLabel label=\"6\""));
            player.Execute("call RechargeItemGold.clickBuyButton");
            // The web view appears only after the server has accepted the order.
            Assert.True(player.Pump(() => player.Find("RechargePayWebPanel/_webView") != null, 5));
            UniWebView web = player.Find("RechargePayWebPanel/_webView").GetComponent<UniWebView>();
            PayOrder order;
            // Single also asserts that this player has exactly one order; zero or several would
            // throw.
            lock (game.Server.State.Sync) order = game.Server.State.Orders.Values.Single(o => o.Player == me);
            // The pay page URL is built from the ID of the order the server created.
            Assert.Equal("http://api.example/pay/page.do?orderId=" + order.Id, web.url);
            Assert.Equal(6, order.Item.Price);

            // The page is fetched directly and pumped until the download is done.
            var page = new UnityEngine.WWW(web.url);
            Assert.True(player.Pump(() => page.isDone, 5));
            Assert.Contains("等待支付", page.text);
            // The page's first link, with HTML-escaped ampersands undone, is handed to the web
            // view; navigating to it closes the pay panel.
            string close = Regex.Match(page.text, "href=\"([^\"]*)\"").Groups[1].Value.Replace("&amp;", "&");
            player.Execute("call UniWebView.Navigate " + close);
            player.Pump(null, 0.2);
            Assert.Null(player.Find("RechargePayWebPanel"));
            // The order stays unpaid and the balance stays at the 20000 the test account starts
            // with.
            lock (game.Server.State.Sync) Assert.Equal((false, 20000L), (order.Paid, me.Money));
            Assert.Contains("GoldMoneyLabel label=\"20,000\"", player.Execute("show"));
        }

        [Fact]
        public void APackPricedWithCentsIsBoughtAtItsPriceWhereTheDecimalMarkIsAComma()
        {
            PayItem six;
            // The first pack is priced with cents, and the culture is switched to one whose
            // decimal mark is a comma.
            lock (game.Server.State.Sync) { six = game.Server.State.PayItems.First(); six.Price = 6.5m; }
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                PlayerHost player = Recharge(out StandIn.Player me);
                Assert.True(Shows(player, "GoldItem/goldLabel label=\"6万\""));
                player.Execute("call RechargeItemGold.clickBuyButton");
                Assert.True(player.Pump(() => player.Find("RechargePayWebPanel/_webView") != null, 5), "no pay page");
                // The server records 6.5, so the price the client sends did not turn into a
                // comma-formatted or culture-parsed value.
                lock (game.Server.State.Sync) Assert.Equal(6.5m, game.Server.State.Orders.Values.Single(o => o.Player == me).Item.Price);
            }
            finally
            {
                // Both the culture and the price are restored even when an assertion fails, so
                // later tests see the first pack at 6 again.
                CultureInfo.CurrentCulture = culture;
                lock (game.Server.State.Sync) six.Price = 6;
            }
        }

        [Fact]
        public void PayPanelWithoutAWebViewMakesOneForThePayPage()
        {
            PlayerHost player = Recharge(out _);
            RechargePayPanel pay = RechargePayPanel.CreateRechargePayPanel(player.Find("UI Root").transform);
            // With the web view reference dropped, updatePayShowPanel has to add a UniWebView to
            // the panel's own object and load LoadingURL into it.
            pay._webView = null;
            pay.LoadingURL = "http://api.example/pay/page.do?orderId=1";
            pay.updatePayShowPanel();
            Assert.Equal(pay.LoadingURL, pay.GetComponent<UniWebView>().url);
        }

        [Fact]
        public void FailedPayListIsReported()
        {
            List<PayItem> saved;
            // An empty pay list on the server makes the panel show its failure message; the saved
            // items are put back in the finally block.
            lock (game.Server.State.Sync) { saved = game.Server.State.PayItems.ToList(); game.Server.State.PayItems.Clear(); }
            try
            {
                PlayerHost player = Recharge(out _);
                Assert.True(Shows(player, "Content label=\"获取支付列表失败！\""));
            }
            finally
            {
                lock (game.Server.State.Sync) game.Server.State.PayItems.AddRange(saved);
            }
        }

        [Fact]
        public void RefusedOrderShowsTheServersMessage()
        {
            PlayerHost player = Recharge(out StandIn.Player me);
            Assert.True(Shows(player, "GoldItem/priceLabel label=\"6\""));
            PayItem six;
            // The price changes on the server after the panel already shows 6, so the order the
            // client then sends no longer matches and the server refuses it.
            lock (game.Server.State.Sync) { six = game.Server.State.PayItems.First(); six.Price = 8; }
            try
            {
                player.Execute("call RechargeItemGold.clickBuyButton");
                Assert.True(Shows(player, "Content label=\"订单金额与商品价格不符\""));
                // A refused order opens no pay page and leaves no order for the player.
                Assert.Null(player.Find("RechargePayWebPanel"));
                lock (game.Server.State.Sync) Assert.DoesNotContain(game.Server.State.Orders.Values, o => o.Player == me);
            }
            finally
            {
                lock (game.Server.State.Sync) six.Price = 6;
            }
        }

        [Fact]
        public void AppStorePurchaseIsAnsweredUnpaid()
        {
            // Only the product cache is emptied here; the App Store panel opens from its own lobby
            // button.
            IAPPresenter.Instance.ProductsDict = null;
            PlayerHost player = game.StartInLobby(out StandIn.Player me);
            player.Execute("call Scene_Lobby.TestIAPButton");
            Assert.True(Shows(player, "PurchaseMallGoldItem/nameLabel label=\"6,000,000游戏币\""));
            Assert.Contains("content label=\"可兑换3,000,000游戏币\"", player.Show("UI Root/shoping_buy"));
            player.Execute("call PurchaseMallPanel.OnBuyItemButton");
            Assert.True(Shows(player, "Content label=\"3,000,000游戏币\\n购买失败\""));
            // The failed purchase leaves the balance at its starting value.
            lock (game.Server.State.Sync) Assert.Equal(20000L, me.Money);
        }
    }
}
