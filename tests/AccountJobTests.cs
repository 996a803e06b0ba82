/*
 * Checks registration, log-in, guest log-in, automatic log-in, log-out and the log-in screen's
 * buttons by driving the real client scenes against the in-process StandIn server. Each test takes
 * a PlayerHost from the shared GameFixture and drives it with text commands through Execute
 * ("call", "set", "click", "key", "show"). Pump advances frames until a condition holds or its
 * seconds run out. The test then checks the client (scene name, PlayerPrefs, GameContext) and the
 * server's accounts, which are read or created under State.Sync. Answer swaps one HTTP route for a
 * test and always puts the account routes back, so the next test sees normal answers.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using LanraVio;
using MTexasPokerFrame;
using MTexasPokerUI;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Account and session: register, log in, quick log-in, automatic log-in, the auto-login switch, log out,
    // and the buttons of the log-in screen that only change the screen.
    [Collection("game")]
    public class AccountJobTests
    {
        /// <summary>
        /// Fixture injected by xUnit for the "game" collection; its server, scenes and static
        /// client state carry over from test to test.
        /// </summary>
        private readonly GameFixture game;

        public AccountJobTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// "a" plus the first 10 hex digits of a new GUID gives a fresh, mail-shaped name on each
        /// call, so tests never meet an account left on the shared server by an earlier one.
        /// </summary>
        static string NewName() { return "a" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@mail.example"; }

        /// <summary>
        /// Starts straight at the log-in scene, skipping the loading scene, and lets it run for 0.3
        /// seconds before the test acts on it.
        /// </summary>
        PlayerHost AtLogin()
        {
            PlayerHost player = game.NewPlayer();
            player.Load("scene_login");
            player.Pump(null, 0.3);
            return player;
        }

        /// <summary>
        /// Creates the account on the server under its lock, without going through the client, so a
        /// test can log in with an account that already exists.
        /// </summary>
        string NewAccount(string password)
        {
            string name = NewName();
            lock (game.Server.State.Sync) game.Server.State.CreateAccount(name, password, false);
            return name;
        }

        /// <summary>
        /// Gives null while the log-in scene shows no common dialog, which is why tests wait with
        /// Pump for a non-null value.
        /// </summary>
        static string Dialog(PlayerHost player)
        {
            GameObject content = player.Find("UI Root/Scene_Login/CommonDialogPrefab/Content");
            return content == null ? null : content.GetComponent<UILabel>().text;
        }

        /// <summary>
        /// EngineLoop.LevelName holds the scene the client last loaded.
        /// </summary>
        static bool In(string scene) { return EngineLoop.LevelName == scene; }

        // Runs test while the stand-in answers path with answer; the account routes are put back after it.
        void Answer(string path, Func<StandIn.HttpRequest, StandIn.HttpResponse> answer, Action test)
        {
            // Route replaces the handler of this one path.
            game.Server.Http.Route(path, answer);
            // Registering the account API again in finally restores every account route even when
            // the test throws. In a nested call each level restores them all, so the outer one
            // only repeats that.
            try { test(); }
            finally { StandIn.AccountApi.Register(game.Server); }
        }

        /// <summary>
        /// Follows a user's steps: open the register panel, fill the name and both password fields,
        /// then submit.
        /// </summary>
        void Register(PlayerHost player, string name, string pwd, string repeat)
        {
            player.Execute("call Scene_Login.OnClickRegesterButton");
            player.Execute("set registerPanel/register_name " + name);
            player.Execute("set registerPanel/register_pwd " + pwd);
            player.Execute("set registerPanel/register_repeatpwd " + repeat);
            player.Execute("call Scene_Login.OnRegisterSubmitButton");
        }

        /// <summary>
        /// Opens the log-in panel, types the name and password, then submits.
        /// </summary>
        void LogIn(PlayerHost player, string name, string pwd)
        {
            player.Execute("call Scene_Login.OnClickLoginButton");
            player.Execute("set loginPanel/UserName " + name);
            player.Execute("set loginPanel/Password " + pwd);
            player.Execute("call Scene_Login.OnLoginSubmitButton");
        }

        /// <summary>
        /// Full first run: the loading scene hands over to log-in, and registering a new name logs
        /// it in and opens the guide.
        /// </summary>
        [Fact]
        public void RegisterCreatesTheAccountLogsInAndTheFirstLogInOpensTheGuide()
        {
            PlayerHost player = game.NewPlayer();
            player.Load("scene_loading");
            Assert.True(player.Pump(() => In("scene_login"), 15));
            string name = NewName();
            Register(player, name, "secret1", "secret1");
            Assert.True(player.Pump(() => In("scene_guide"), 15));
            Assert.Contains("UI Root/Scene_Guide [Scene_Guide]", player.Execute("show"));
            StandIn.Account a = game.Server.State.FindAccount(name);
            Assert.Equal("secret1", a.Password);
            // The id the client holds must be the one the server gave the new account.
            Assert.Equal(a.Player.Id, GameContext.Instance.Player.getID());
            Assert.Equal(name, PlayerPrefs.GetString(ScriptVariable.key_playername));
            // the guide's hand, before the lobby has loaded the server's avatars: every seat shows its portrait
            player.Execute("call Scene_Guide.gotoTable");
            Assert.True(player.Pump(() => In("scene_table") && player.Execute("show UI Root/Scene_Table/seats").Contains("playerNameLabel label=\"我\""), 10));
            // Splitting on the marker gives one more piece than it occurs, so 5 pieces mean 4
            // seats with a portrait.
            Assert.Equal(4, player.Execute("show UI Root/Scene_Table/seats").Split("playerPortraitTexture picture=").Length - 1);
            // Switches the guide help off again, since it is static and would carry into later
            // tests.
            CommonGuide.StartGuideHelp = false;
            GuideHelper.Instance.StopHelp();
        }

        /// <summary>
        /// Both cases fail in the client before any request: an empty name, and a repeat password
        /// that differs. The dialog shows within 0.3 seconds and the scene stays at log-in.
        /// </summary>
        [Theory]
        [InlineData("", "secret1", "secret1", "信息填写不完整")]
        [InlineData("b@mail.example", "secret1", "secret2", "密码输入不一致")]
        public void RegisterChecksWhatTheUserTyped(string name, string pwd, string repeat, string message)
        {
            PlayerHost player = AtLogin();
            Register(player, name, pwd, repeat);
            player.Pump(null, 0.3);
            Assert.Equal(message, Dialog(player));
            Assert.True(In("scene_login"));
        }

        [Fact]
        public void RegisterWithATakenNameShowsTheServersMessage()
        {
            string name = NewAccount("secret1");
            PlayerHost player = AtLogin();
            // The upper-cased copy of a taken name must still be refused, so the server's name
            // check ignores case.
            Register(player, name.ToUpperInvariant(), "other12", "other12");
            Assert.True(player.Pump(() => Dialog(player) != null, 10));
            Assert.Equal("该用户名已被注册", Dialog(player));
            // The refused attempt must leave the first account's password as it was.
            Assert.Equal("secret1", game.Server.State.FindAccount(name).Password);
        }

        [Fact]
        public void LogInWithAnAccountOpensTheLobbyAfterTheFirstLogIn()
        {
            string name = NewAccount("secret1");
            PlayerHost player = AtLogin();
            // Marks the first log-in as done, so this log-in goes to the lobby instead of the
            // guide that a first log-in opens.
            PlayerPrefs.SetInt("key_first_CG", 1);
            LogIn(player, name, "secret1");
            Assert.True(player.Pump(() => In("scene_lobby"), 15));
            Assert.Equal(game.Server.State.FindAccount(name).Player.Id, GameContext.Instance.Player.getID());
            Assert.Equal(name, PlayerPrefs.GetString(ScriptVariable.key_playername));
            // The client saves the password as well as the name, for later automatic log-ins.
            Assert.Equal("secret1", PlayerPrefs.GetString(ScriptVariable.key_playerpwd));
        }

        [Fact]
        public void LogInWritesNoPasswordToTheLog()
        {
            // A random password can only appear in a log line through this log-in, so the check
            // below cannot match anything else.
            string pwd = "pw" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string name = NewAccount(pwd);
            var log = new List<string>();
            Action<string> keep = l => { lock (log) log.Add(l); };
            // Collects every line the engine logs; the handler is removed in finally so later
            // tests do not add to this list.
            EngineLoop.Logged += keep;
            try
            {
                PlayerHost player = AtLogin();
                PlayerPrefs.SetInt("key_first_CG", 1);
                LogIn(player, name, pwd);
                Assert.True(player.Pump(() => In("scene_lobby"), 15));
            }
            finally
            {
                EngineLoop.Logged -= keep;
            }
            // Locked like the adds in keep, so the list is not read while a line is still being
            // added.
            lock (log) Assert.DoesNotContain(log, l => l.Contains(pwd));
        }

        [Fact]
        public void RegisterAndLogInSendTheirPasswordsOverTls()
        {
            var tls = new List<string>();
            // Records each request's path and whether it came over TLS. It answers every request
            // with the same failure, so the test only has to wait for that dialog.
            Func<StandIn.HttpRequest, StandIn.HttpResponse> seen = r => { lock (tls) tls.Add(r.Path + " " + r.Tls); return StandIn.AccountApi.Fail("暂停服务"); };
            // Both routes are overridden for the whole test, and each Answer restores the account
            // routes when it ends.
            Answer("/app/register.do", seen, () => Answer("/app/login.do", seen, () =>
            {
                PlayerHost player = AtLogin();
                Register(player, NewName(), "secret1", "secret1");
                Assert.True(player.Pump(() => Dialog(player) == "暂停服务", 10));
                // Dismisses the register failure so the log-in panel can be used.
                player.Execute("click Scene_Login/CommonDialogPrefab/ButtonMiddle");
                LogIn(player, NewName(), "secret1");
                // Waits until both requests have reached the server.
                Assert.True(player.Pump(() => { lock (tls) return tls.Count == 2; }, 10));
            }));
            // Register must come first and log-in second, each sent over TLS.
            Assert.Equal(new[] { "/app/register.do True", "/app/login.do True" }, tls);
        }

        [Fact]
        public void RegisterAnsweredWithABrokenReplyShowsAFailure()
        {
            PlayerHost player = AtLogin();
            // An HTML page where the client expects JSON; the client must show its register
            // failure rather than stay silent.
            Answer("/app/register.do", r => StandIn.HttpResponse.Text("<html>busy</html>", "text/html"), () =>
            {
                Register(player, NewName(), "secret1", "secret1");
                Assert.True(player.Pump(() => Dialog(player) != null, 10));
            });
            // Checked after the routes are restored: the dialog stays on screen and the scene does
            // not change.
            Assert.Equal("注册失败", Dialog(player));
            Assert.True(In("scene_login"));
        }

        /// <summary>
        /// Client-side checks of the log-in form: an empty name, a name without "@", and a
        /// five-character password.
        /// </summary>
        [Theory]
        [InlineData("", "secret1", "用户名不能为空")]
        [InlineData("nobody.example", "secret1", "用户名不符合要求，请使用邮箱地址")]
        [InlineData("c@mail.example", "12345", "密码长度必须大于等于6，小于等于30")]
        public void LogInChecksWhatTheUserTyped(string name, string pwd, string message)
        {
            PlayerHost player = AtLogin();
            LogIn(player, name, pwd);
            player.Pump(null, 0.3);
            Assert.Equal(message, Dialog(player));
        }

        [Fact]
        public void LogInWithAWrongPasswordEndsInTheFailureDialog()
        {
            string name = NewAccount("secret1");
            PlayerHost player = AtLogin();
            LogIn(player, name, "secret9");
            Assert.True(player.Pump(() => Dialog(player) != null, 10));
            Assert.Equal("用户名或密码错误", Dialog(player));
            Assert.Equal("失败", player.Find("UI Root/Scene_Login/CommonDialogPrefab/Title").GetComponent<UILabel>().text);
            // Dismissing the failure dialog must leave the relogin panel open on the same scene.
            player.Execute("click Scene_Login/CommonDialogPrefab/ButtonMiddle");
            player.Pump(null, 0.2);
            Assert.True(player.Find("UI Root/Scene_Login/reloginPanel").activeSelf);
            Assert.True(In("scene_login"));
        }

        /// <summary>
        /// With nothing saved, guest log-in makes a new guest account on the server. It lands in
        /// the guide like any first log-in.
        /// </summary>
        [Fact]
        public void QuickLogInMakesAGuestAndRemembersIt()
        {
            PlayerHost player = AtLogin();
            player.Execute("call Scene_Login.LoginByGuest");
            Assert.True(player.Pump(() => In("scene_guide"), 15));
            string saved = PlayerPrefs.GetString(ScriptVariable.key_playername);
            StandIn.Account guest = game.Server.State.FindAccount(saved);
            Assert.True(guest.IsGuest);
            Assert.Equal(guest.Password, PlayerPrefs.GetString(ScriptVariable.key_playerpwd));
            Assert.Equal(guest.Player.Id, GameContext.Instance.Player.getID());
            // The guest's name, password and guest flag are saved, so a later start can log the
            // same guest in again.
            Assert.Equal(1, PlayerPrefs.GetInt(ScriptVariable.key_isGuest));
        }

        [Fact]
        public void QuickLogInSendsEachMachinesOwnDeviceId()
        {
            var ids = new List<string>();
            Answer("/app/quicklogin.do", r => { lock (ids) ids.Add(r["deviceid"]); return StandIn.AccountApi.Fail("暂停服务"); }, () =>
            {
                // Each pass uses a new PlayerHost, like a separate machine. It waits until that
                // host's request is the i-th one recorded, so the two ids come from the two hosts.
                for (int i = 1; i <= 2; i++)
                {
                    PlayerHost player = AtLogin();
                    player.Execute("call Scene_Login.LoginByGuest");
                    Assert.True(player.Pump(() => { lock (ids) return ids.Count == i; }, 10));
                }
            });
            // The id must be set and differ between the two hosts.
            Assert.NotEqual("", ids[0]);
            Assert.NotEqual(ids[0], ids[1]);
        }

        [Fact]
        public void AGuestRefusedByTheLobbyGetsTheFailureWithoutTheLoadingScreen()
        {
            PlayerHost player = AtLogin();
            string name = NewName();
            // A saved name, password and guest flag make LoginByGuest log the saved guest in
            // through the log-in route instead of asking for a new guest.
            PlayerPrefs.SetString(ScriptVariable.key_playername, name);
            PlayerPrefs.SetString(ScriptVariable.key_playerpwd, "secret1");
            PlayerPrefs.SetInt(ScriptVariable.key_isGuest, 1);
            // the account server lets the guest in, the lobby knows no such account
            Answer("/app/login.do", r => StandIn.HttpResponse.Json(new JsonObject { ["success"] = true, ["username"] = name, ["password"] = "secret1", ["isguest"] = true }), () =>
            {
                player.Execute("call Scene_Login.LoginByGuest");
                Assert.True(player.Pump(() => Dialog(player) != null, 10));
            });
            // The lobby refuses the name, and the client must show the guest failure message.
            Assert.Equal("游客登录失败！ 请稍后重试", Dialog(player));
            // The loading overlay must be gone, not left over the failure.
            Assert.DoesNotContain("[CommonLoading]", player.Execute("show"));
        }

        [Fact]
        public void QuickLogInWithASavedAccountLogsThatAccountIn()
        {
            string name = NewAccount("secret1");
            // Guest log-in with a saved account must not create a new player, so the next player
            // id stays unchanged.
            int guests = game.Server.State.NextPlayerId;
            PlayerHost player = AtLogin();
            PlayerPrefs.SetString(ScriptVariable.key_playername, name);
            PlayerPrefs.SetString(ScriptVariable.key_playerpwd, "secret1");
            player.Execute("call Scene_Login.LoginByGuest");
            Assert.True(player.Pump(() => In("scene_guide"), 15));
            Assert.Equal(game.Server.State.FindAccount(name).Player.Id, GameContext.Instance.Player.getID());
            Assert.Equal(guests, game.Server.State.NextPlayerId);
        }

        [Fact]
        public void ASecondStartLogsTheSavedAccountInAndOpensTheLobby()
        {
            StandIn.Player account;
            PlayerHost player = game.StartInLobby(out account);
            Assert.Equal(account.Id, GameContext.Instance.Player.getID());
            Assert.Contains("[Scene_Lobby]", player.Execute("show"));
            // The server's lobby session of the account stays open after the automatic log-in.
            Assert.False(account.Lobby.Closed);
        }

        [Fact]
        public void AutoLogInSwitchedOffIsKeptAndTheNextStartShowsTheLogInScreen()
        {
            string name = NewAccount("secret1");
            PlayerHost player = AtLogin();
            PlayerPrefs.SetString(ScriptVariable.key_playername, name);
            PlayerPrefs.SetString(ScriptVariable.key_playerpwd, "secret1");
            player.Execute("call Scene_Login.OnClickLoginButton");
            // Opening the log-in panel shows automatic log-in switched on.
            Assert.True(player.Find("UI Root/Scene_Login/AutoLoginButton/on").activeSelf);
            player.Execute("call Scene_Login.OnClickAutoLoginButton");
            Assert.True(player.Find("UI Root/Scene_Login/AutoLoginButton/off").activeSelf);
            Assert.False(player.Find("UI Root/Scene_Login/AutoLoginButton/on").activeSelf);

            // A new PlayerHost stands for the next start of the game and reads the PlayerPrefs the
            // first one wrote.
            player = new PlayerHost();
            // A default of 1 makes a stored 0 the only way to read 0 here, so the switch-off was
            // saved.
            Assert.Equal(0, PlayerPrefs.GetInt(ScriptVariable.key_autoLogin, 1));
            player.Load("scene_loading");
            // With automatic log-in off, the loading scene goes to log-in, not to the lobby, while
            // the saved name is kept.
            Assert.True(player.Pump(() => In("scene_login"), 10));
            Assert.Equal(name, PlayerPrefs.GetString(ScriptVariable.key_playername));
        }

        [Fact]
        public void LogOutFromTheLobbyClosesTheLobbyConnectionAndShowsTheLogInScreen()
        {
            StandIn.Player account;
            PlayerHost player = game.StartInLobby(out account);
            player.Execute("call Scene_Lobby.OnQuitButton");
            // Quitting the lobby must both close the server's lobby session and bring back the
            // log-in scene.
            Assert.True(player.Pump(() => In("scene_login") && account.Lobby.Closed, 10));
            Assert.Contains("UI Root/Scene_Login [Scene_Login]", player.Execute("show"));
        }

        [Fact]
        public void TheBackKeyInTheLobbyOfAnAndroidBuildAsksAndQuitsOnlyWhenConfirmed()
        {
            // The engine loop reads this variable as the build platform; it is cleared in finally
            // so later tests do not run as Android.
            Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
            try
            {
                StandIn.Player account;
                PlayerHost player = game.StartInLobby(out account);
                // The back key opens the quit question instead of quitting at once.
                player.Execute("key Escape");
                player.Pump(null, 0.3);
                Assert.Contains("CommonDialogPrefab/Content label=\"您确定要退出游戏么？\"", player.Execute("show"));
                // The right button dismisses the question, and the game keeps running.
                player.Execute("click CommonDialogPrefab/ButtonRight");
                player.Pump(null, 0.3);
                Assert.DoesNotContain("您确定要退出游戏么？", player.Execute("show"));
                Assert.False(player.Quit);
                player.Execute("key Escape");
                player.Pump(null, 0.3);
                // Asked again, the left button confirms, and the host records the quit.
                player.Execute("click CommonDialogPrefab/ButtonLeft");
                Assert.True(player.Quit);
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
            }
        }

        /// <summary>
        /// Each of the three buttons must do only screen work. It hides the backdrop, moves the
        /// log-in panel to y 780, highlights itself and sets the log-in button back to normal,
        /// without leaving the scene.
        /// </summary>
        [Theory]
        [InlineData("OnClickWeiXinButton", "weixin")]
        [InlineData("OnClickWeiboButton", "weibo")]
        [InlineData("OnClickHelpButton", "help")]
        public void ShareAndHelpButtonsOnlyHighlightThemselvesAndPutTheOpenPanelAway(string method, string button)
        {
            PlayerHost player = AtLogin();
            player.Execute("call Scene_Login.OnClickLoginButton");
            // Opening the log-in panel first shows the backdrop, so the test can see the button
            // hide it.
            player.Pump(null, 0.5);
            Assert.True(player.Find("UI Root/Scene_Login/BackPaoPao").activeSelf);
            player.Execute("call Scene_Login." + method);
            Assert.False(player.Find("UI Root/Scene_Login/BackPaoPao").activeSelf);
            Assert.Equal(780f, player.Find("UI Root/Scene_Login/loginPanel").transform.localPosition.y);
            string buttons = player.Execute("show UI Root/Scene_Login/BottonPanel");
            Assert.Contains("BottonPanel/" + button + "/hilight", buttons);
            Assert.Contains("BottonPanel/login/normal", buttons);
            Assert.True(In("scene_login"));
        }
    }
}
