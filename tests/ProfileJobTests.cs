/*
 * Drives the profile screens for a player started in the lobby: account info, nick change, binding
 * a guest account, password change, detailed info, game statistics and portrait choice. Accounts
 * come from MailJobTests.Lobby, whose optional callback edits the server-side player before login.
 * Results are read from the screen through Shows and from the server's state, under its lock,
 * through Server. Two tests replace an HTTP route with a failing handler and register an API on
 * the server again in finally, so later tests in the shared collection still get a route.
 */
using System;
using LanraVio;
using MTexasPokerFrame;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    // My profile (issue 16, jobs 5-11): my info, nick, binding a guest, password, detailed info, statistics, portraits.
    [Collection("game")]
    public class ProfileJobTests
    {
        /// <summary>
        /// Panel paths for the info panel under the user screen and for the portrait grid, used as
        /// prefixes for Show and set commands.
        /// </summary>
        private const string Info = "UI Root/info/MyInfomationPanel";
        private const string Grid = "UI Root/PortraitSelectPanel/Scroll View/Grid";
        private readonly GameFixture game;

        public ProfileJobTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Delegates to MailJobTests.Locked with this fixture, so server state is read under the
        /// lock in the same way in both test classes.
        /// </summary>
        private T Server<T>(Func<T> f) { return MailJobTests.Locked(game, f); }

        private static bool Shows(PlayerHost player, string text) { return MailJobTests.Shows(player, text); }

        /// <summary>
        /// Opens the user screen and gives it a fixed 0.3 seconds rather than waiting on a label;
        /// it returns the same player so it can wrap a Lobby call.
        /// </summary>
        private static PlayerHost OpenInfo(PlayerHost player)
        {
            player.Execute("call Scene_Lobby.OnUserButtonClick");
            player.Pump(null, 0.3);
            return player;
        }

        [Fact]
        public void MyInfoShowsNickIdAccountAndPortrait()
        {
            // The callback builds the nick from the id, so the nick label can be told apart from
            // the id label. The password label shows ten asterisks, not the password.
            PlayerHost player = OpenInfo(MailJobTests.Lobby(game, out StandIn.Player me, (st, p) => p.Nick = "信息" + p.Id));
            Assert.True(Shows(player, Info + "/PortraitTexture picture=1_front"));
            string panel = player.Show(Info);
            Assert.Contains("NickNameLabel label=\"信息" + me.Id + "\"", panel);
            Assert.Contains("IDLabel label=\"" + me.Id + "\"", panel);
            Assert.Contains("accountLabel label=\"" + me.Name + "\"", panel);
            Assert.Contains("pwdLabel label=\"**********\"", panel);
        }

        [Fact]
        public void ChangingTheNickChecksItsLengthAndShowsItInTheLobby()
        {
            PlayerHost player = OpenInfo(MailJobTests.Lobby(game, out StandIn.Player me));
            // 'abc' has 3 characters, below the 4 to 12 limit; the next nick has three characters
            // plus the id's digits, so at least 4.
            player.Execute("set \"" + Info + "/NickNameLabel\" abc");
            player.Execute("call MyInfomationPanel.OnEditNickButton");
            Assert.True(Shows(player, "Content label=\"字符数量限制在4-12位\""));
            player.Execute("set \"" + Info + "/NickNameLabel\" 新昵称" + me.Id);
            player.Execute("call MyInfomationPanel.OnEditNickButton");
            // The new nick must reach the lobby's top bar and the server before the success dialog
            // is checked.
            Assert.True(Shows(player, "TopNode/NickNameLabel label=\"新昵称" + me.Id + "\""));
            Assert.Equal("新昵称" + me.Id, Server(() => me.Nick));
            Assert.True(Shows(player, "Content label=\"更新昵称成功!\""));
        }

        [Fact]
        public void BindingAGuestAccountReplacesTheSavedAccount()
        {
            // guest: true starts the lobby on a guest account, which shows the bind button.
            PlayerHost player = OpenInfo(MailJobTests.Lobby(game, out StandIn.Player me, guest: true));
            Assert.True(Shows(player, Info + "/bindBtn"));
            string name = "b" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.example";
            // An account name that isn't an email address is refused before any binding takes
            // place.
            player.Execute("set \"" + Info + "/accountLabel\" not-an-email");
            player.Execute("call MyInfomationPanel.OnBindClick");
            Assert.True(Shows(player, "Content label=\"用户名不符合要求，请使用邮箱地址\""));
            player.Execute("set \"" + Info + "/accountLabel\" " + name);
            player.Execute("set \"" + Info + "/pwdLabel\" bound99");
            player.Execute("call MyInfomationPanel.OnBindClick");
            Assert.True(Shows(player, "Content label=\"账号绑定成功！\""));
            // After binding, the saved login in PlayerPrefs holds the new name and password. The
            // server account found by that name is no longer a guest and still points at the same
            // player object.
            Assert.Equal(name, PlayerPrefs.GetString(ScriptVariable.key_playername));
            Assert.Equal("bound99", PlayerPrefs.GetString(ScriptVariable.key_playerpwd));
            Account a = Server(() => game.Server.State.FindAccount(name));
            Assert.True(a != null && !a.IsGuest && a.Password == "bound99" && a.Player == me);

            // A second bind on the now bound account is refused; switching to details and back to
            // my info shows the password masked again.
            player.Execute("call MyInfomationPanel.OnBindClick");
            Assert.True(Shows(player, "Content label=\"该账号已绑定\""));
            player.Execute("call UserInfomationPanel.OnDetailInfomationButton");
            player.Execute("call UserInfomationPanel.OnMyInfomationButton");
            Assert.True(Shows(player, Info + "/pwdLabel label=\"**********\""), "the bound password shows again");
        }

        [Fact]
        public void ChangingThePasswordChecksTheInputAndTheOldPassword()
        {
            PlayerHost player = OpenInfo(MailJobTests.Lobby(game, out StandIn.Player me));
            player.Execute("call MyInfomationPanel.OnChangePwdClick");
            Assert.True(Shows(player, "UI Root/xiu_gai_mima [ChangeMTPassword]"));
            // Fills the three inputs and clicks change. Each call below is checked by the message
            // it produces, and only the last, with the right old password and matching new ones,
            // changes the server's password.
            Func<string, string, string, string> change = (old, pwd, again) =>
            {
                player.Execute("set xiu_gai_mima/inputOldPwd " + old);
                player.Execute("set xiu_gai_mima/inputNewPwd " + pwd);
                player.Execute("set xiu_gai_mima/inputNewPwdConfirm " + again);
                return player.Execute("call ChangeMTPassword.OnChangeClick");
            };
            change("secret1", "", "");
            Assert.True(Shows(player, "Content label=\"请输入密码!\""));
            change("secret1", "newpass1", "newpass2");
            Assert.True(Shows(player, "Content label=\"新密码输入不一致!\""));
            change("wrong11", "newpass1", "newpass1");
            Assert.True(Shows(player, "Content label=\"原密码错误\""));
            change("secret1", "newpass1", "newpass1");
            Assert.True(Shows(player, "Content label=\"密码修改成功！\""));
            Assert.Equal("newpass1", Server(() => game.Server.State.AccountOf(me).Password));
        }

        [Fact]
        public void DetailedInfoIsCheckedAndSavedOverHttps()
        {
            PlayerHost player = OpenInfo(MailJobTests.Lobby(game, out StandIn.Player me));
            player.Execute("call UserInfomationPanel.OnDetailInfomationButton");
            Assert.True(Shows(player, "UI Root/info/DetailInfomationPanel [DetailInformationPanel]"));
            player.Execute("set DetailInfomationPanel/NameInupt 张三");
            player.Execute("set DetailInfomationPanel/PhoneInupt 13800138000");
            player.Execute("set DetailInfomationPanel/AddressInupt 北京路1号");
            // 'zhang@' has no domain and is refused with the invalid email message; after it is
            // corrected, updateGender false stores gender 0.
            player.Execute("set DetailInfomationPanel/EmailInupt zhang@");
            player.Execute("call DetailInformationPanel.OnSubmitButton");
            Assert.True(Shows(player, "Content label=\"邮箱地址不合法，请认真查看！\""));
            player.Execute("set DetailInfomationPanel/EmailInupt zhang@mail.example");
            player.Execute("call DetailInformationPanel.updateGender false");
            player.Execute("call DetailInformationPanel.OnSubmitButton");
            Assert.True(Shows(player, "Camera/CommonDialogPrefab/Content label=\"更新用户信息成功\""));
            // The tuple order is name, mobile, email, address and gender, matching the values set
            // above.
            Assert.Equal(("张三", "13800138000", "zhang@mail.example", "北京路1号", 0), Server(() => (me.FullName, me.Mobile, me.Email, me.Address, me.Gender)));

            // A phone number with letters and a dash is refused, and the stored mobile keeps its
            // earlier value.
            player.Execute("set DetailInfomationPanel/PhoneInupt 138-ABC");
            player.Execute("call DetailInformationPanel.OnSubmitButton");
            Assert.True(Shows(player, "Camera/CommonDialogPrefab/Content label=\"更新用户信息失败\""));
            Assert.Equal("13800138000", Server(() => me.Mobile));
        }

        [Fact]
        public void DetailedInfoSendsAFieldLeftEmptyAsEmptyAndNotItsPlaceholder()
        {
            PlayerHost player = OpenInfo(MailJobTests.Lobby(game, out StandIn.Player me));
            player.Execute("call UserInfomationPanel.OnDetailInfomationButton");
            player.Execute("set DetailInfomationPanel/NameInupt 李四");
            player.Execute("set DetailInfomationPanel/EmailInupt li@mail.example");
            // an empty input's label shows its placeholder, as NGUI does
            player.Execute("set DetailInfomationPanel/PhoneInupt \"\"");
            // The labels are given placeholder text while the inputs are empty; the server must
            // still store empty mobile and address values, not the placeholder.
            player.Execute("set DetailInfomationPanel/PhoneInupt/Label 请输入手机号码");
            player.Execute("set DetailInfomationPanel/AddressInupt \"\"");
            player.Execute("set DetailInfomationPanel/AddressInupt/Label 请输入地址");
            player.Execute("call DetailInformationPanel.OnSubmitButton");
            Assert.True(Shows(player, "Camera/CommonDialogPrefab/Content label=\"更新用户信息成功\""));
            Assert.Equal(("李四", "", ""), Server(() => (me.FullName, me.Mobile, me.Address)));
        }

        [Fact]
        public void DetailedInfoRefusedByTheServerIsShownAsFailedAndNotKept()
        {
            PlayerHost player = OpenInfo(MailJobTests.Lobby(game, out StandIn.Player me));
            player.Execute("call UserInfomationPanel.OnDetailInfomationButton");
            player.Execute("set DetailInfomationPanel/NameInupt 王五");
            player.Execute("set DetailInfomationPanel/PhoneInupt 13900139000");
            player.Execute("set DetailInfomationPanel/EmailInupt wang@mail.example");
            // For this test the detail update route answers with a failure carrying a reason.
            // FriendsApi is registered again in finally, even if the wait fails.
            game.Server.Http.Route("/json/userchange.do", r => AccountApi.Fail("资料审核中"));
            try
            {
                player.Execute("call DetailInformationPanel.OnSubmitButton");
                Assert.True(Shows(player, "Camera/CommonDialogPrefab/Content label=\"更新用户信息失败\""));
            }
            finally
            {
                FriendsApi.Register(game.Server);
            }
            // The client's own copy of the player must not keep the phone number the server
            // refused.
            Assert.NotEqual("13900139000", GameContext.Instance.Player.getMobileNumber());
        }

        [Fact]
        public void GameStatisticsShowWinRateAndBestHand()
        {
            PlayerHost player = OpenInfo(MailJobTests.Lobby(game, out StandIn.Player me, (st, p) =>
            {
                // 10 hands with 3 won show as 3 won, 7 lost, and a 30% win rate. The five best
                // cards show in order, so Card1 is Card(1, 9) and Card5 is Card(1, 4), both drawn
                // as hearts for suit 1.
                p.Hands = 10;
                p.HandsWon = 3;
                p.BestWin = 12800;
                p.BestCards.AddRange(new[] { new StandIn.Card(1, 9), new StandIn.Card(2, 9), new StandIn.Card(3, 9), new StandIn.Card(0, 4), new StandIn.Card(1, 4) });
            }));
            player.Execute("call UserInfomationPanel.OnMyGameInfoButton");
            Assert.True(Shows(player, "MyGameInfoPanel/WinLostLabel label=\"3赢7输\""));
            Assert.True(Shows(player, "MyGameInfoPanel/Best/Card5 sprite=card_heart_4"));
            string panel = player.Show("UI Root/info/MyGameInfoPanel");
            Assert.Contains("WinProLabel label=\"30%\"", panel);
            Assert.Contains("MaxWinLabel label=\"12800\"", panel);
            Assert.Contains("Card1 sprite=card_heart_9", panel);
        }

        [Fact]
        public void PortraitIsBoughtWithMoneyOrSetWhenOwned()
        {
            // Starts with 12,000 coins, which is below the 35,000 price shown for some portraits
            // in the grid.
            PlayerHost player = MailJobTests.Lobby(game, out StandIn.Player me, (st, p) => p.Money = 12000);
            player.Execute("call Scene_Lobby.OnShowPortraitSelect");
            Assert.True(player.Pump(() => player.Show(Grid).Contains("GoldPrice label=\"35,000\""), 5));
            player.Pump(null, 0.2);
            Func<int, string, string> choose = (n, name) =>
            {
                // CenterOn prints nothing when the child is found; the name label is then waited
                // on so that the submit acts on the centred portrait.
                Assert.Equal("", player.Execute("call UICenterOnChild.CenterOn \"" + Grid + "/PortraitPrefab(Clone)[" + n + "]\""));
                Assert.True(Shows(player, "gong_ju/back/Label label=\"" + name + "\""));
                return player.Execute("call PortaitPanelSelect.OnSubmitButton");
            };
            choose(3, "王后");
            Assert.True(Shows(player, "Content label=\"设置头像成功!\""));
            // Buying portrait 3 costs 10,000: 12,000 becomes 2,000, and portrait 3 is added to the
            // owned cartoons and set as the avatar.
            Assert.True(Server(() => me.AvatarId == 3 && me.Cartoons.Contains(3) && me.Money == 2000));
            Assert.True(Shows(player, "GoldMoneyLabel label=\"2,000\""));

            choose(8, "侦探");
            // Portrait 8 is refused. Portrait 1 is then set with no charge, and money stays at
            // 2,000.
            Assert.True(Shows(player, "Content label=\"设置头像失败!\""));
            choose(1, "小丑");
            Assert.True(player.Pump(() => Server(() => me.AvatarId) == 1, 5));
            Assert.Equal(2000, Server(() => me.Money));

            // Hiding removes the panel from the screen dump entirely.
            player.Execute("call Scene_Lobby.OnHidePortraitSelect");
            Assert.DoesNotContain("UI Root/PortraitSelectPanel", player.Execute("show"));
        }
    }
}
