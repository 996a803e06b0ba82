/*
 * UI tests of settings, the guide and the table's help, driven with PlayerHost in the shared game
 * fixture. Settings choices live in SettingPanel statics and in PlayerPrefs, so Dispose resets the
 * statics and stops the guide after every test. Some tests start a new PlayerHost or read
 * PlayerPrefs to see what was kept. Helpers open the settings panel from the lobby, check a
 * control's on child, seat the player at a table through quick start, and make a bot at that table
 * chat through the server.
 */
using System;
using LanraVio;
using MTexasPokerFrame;
using MTexasPokerUI;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Settings, the guide and the table's help: the settings panel and what it keeps, the guide's pages, the guided
    // hand played from the guide's own replies, and the help overlay of the table.
    [Collection("game")]
    public class SettingsJobTests : IDisposable
    {
        private readonly GameFixture game;

        public SettingsJobTests(GameFixture game)
        {
            this.game = game;
        }

        // The panel's choices live in statics for the whole program; a test's choices must not reach the next test.
        public void Dispose()
        {
            // These are the defaults: both volumes at full, the music, effect and vibration
            // switches on as 1, and chat ban off as 0.
            SettingPanel.musicVolume = SettingPanel.effectVolume = 1f;
            SettingPanel.musicon = SettingPanel.effecton = SettingPanel.vibra = 1;
            SettingPanel.chatban = 0;
            CommonGuide.StartGuideHelp = false;
            GuideHelper.Instance.StopHelp();
        }

        /// <summary>
        /// True when the engine's loaded scene has the given name.
        /// </summary>
        static bool In(string scene) { return EngineLoop.LevelName == scene; }

        /// <summary>
        /// The music plays through the AudioSource on the sound presenter's object.
        /// </summary>
        static AudioSource Music() { return SoundPresenter.Instance.GetComponent<AudioSource>(); }

        PlayerHost SettingsInLobby()
        {
            StandIn.Player account;
            PlayerHost player = game.StartInLobby(out account);
            player.Execute("call Scene_Lobby.OnSettingButtonClick");
            // The panel is given 0.2 s to be built before it is looked up.
            player.Pump(null, 0.2);
            Assert.NotNull(player.Find("setting(Clone)"));
            return player;
        }

        static bool On(PlayerHost player, string control)
        {
            // A control is on when its on child exists; switching it off removes that child.
            return player.Find("setting(Clone)/" + control + "/on") != null;
        }

        [Fact]
        public void SettingsSwitchMusicEffectsVibrationAndChatAndAreKeptAcrossStarts()
        {
            PlayerHost player = SettingsInLobby();
            // Music starts at full volume, so the 0 below shows the switch took effect.
            Assert.Equal(1f, Music().volume);
            player.Execute("call SettingPanel.OnChangeMusicOnOff");
            player.Execute("call SettingPanel.OnChangeEffectOnOff");
            player.Execute("call SettingPanel.clickVibra");
            player.Execute("call SettingPanel.clickChatBan");
            Assert.Equal(0f, Music().volume);
            Assert.False(On(player, "musicControl") || On(player, "effectControl") || On(player, "vibraControl"));
            Assert.True(On(player, "chatbanControl"));
            player.Execute("call SettingPanel.clickClose");
            player.Pump(null, 0.1);
            Assert.Null(player.Find("setting(Clone)"));

            // A new PlayerHost stands for a new start. Each pref is read with the opposite of the
            // stored value as its default, so a pref that was never written fails the assertion.
            new PlayerHost();
            Assert.Equal(0, PlayerPrefs.GetInt(ScriptVariable.key_settingMusicOn, 1));
            Assert.Equal(0, PlayerPrefs.GetInt(ScriptVariable.key_settingEffectOn, 1));
            Assert.Equal(0, PlayerPrefs.GetInt(ScriptVariable.key_settingVibra, 1));
            Assert.Equal(1, PlayerPrefs.GetInt(ScriptVariable.key_settingChat, 0));
        }

        [Fact]
        public void DraggingTheSlidersSetsTheVolumesAndDownToNothingSwitchesThemOff()
        {
            PlayerHost player = SettingsInLobby();
            player.Execute("set setting(Clone)/musiceSlider 0.6");
            // The slider value is stored at once; the last argument compares to three decimal
            // places.
            Assert.Equal(0.6f, PlayerPrefs.GetFloat(ScriptVariable.key_settingMusic, 1f), 3);
            // Both sliders are lowered in steps, and each step is stored.
            foreach (string v in new[] { "0.5", "0.4", "0.3" })
            {
                player.Execute("set setting(Clone)/musiceSlider " + v);
                player.Execute("set setting(Clone)/effectSlider " + v);
            }
            Assert.Equal(0.3f, Music().volume, 3);
            Assert.Equal(0.3f, PlayerPrefs.GetFloat(ScriptVariable.key_settingEffect, 1f), 3);
            // A volume above zero leaves the switch on.
            Assert.True(On(player, "musicControl"));

            player.Execute("set setting(Clone)/musiceSlider 0");
            Assert.Equal(0f, Music().volume);
            // Dragging to zero turns the switch off, and the off state is stored too.
            Assert.False(On(player, "musicControl"));
            Assert.Equal(0, PlayerPrefs.GetInt(ScriptVariable.key_settingMusicOn, 1));
        }

        // An effect played through the sound presenter has a source of its own: the music keeps its source and clip.
        [Fact]
        public void AnEffectPlayedByTheSoundPresenterLeavesTheMusicItsSource()
        {
            StandIn.Player account;
            PlayerHost player = game.StartInLobby(out account);
            AudioSource music = Music();
            AudioClip clip = music.clip;
            Assert.NotNull(clip);
            // The effect call must not log an error; the music source and its clip stay the same
            // objects.
            Assert.DoesNotContain("error", player.Execute("call SoundPresenter.PlaySoundEffect sound/slot_dian_ji"));
            Assert.Same(music, Music());
            Assert.Same(clip, music.clip);
            // Calling Play with another sound still leaves the music source's clip as it was.
            player.Execute("call SoundPresenter.Play sound/music13");
            Assert.Same(clip, music.clip);
        }

        // The guide's recording of the replies: a shorter recording replaces a longer one in the file.
        [Fact]
        public void AShorterGuideRecordingReplacesALongerOne()
        {
            // The recording file lives under a fixed directory; the finally block deletes the file
            // and removes the directory only if nothing else is left in it.
            const string Dir = @"D:\WorkSapce_Unity\MTexasPoker\testFile", Rec = Dir + @"\testREC.resp";
            try
            {
                GuideHelper.Instance.StartREC();
                GuideHelper.Instance.AddLine("{\"CMD_ID\":1,\"BODY\":{}}\r\n");
                GuideHelper.Instance.StopREC();
                GuideHelper.Instance.StartREC();
                GuideHelper.Instance.AddLine("{}\r\n");
                GuideHelper.Instance.StopREC();
                // The second, shorter recording leaves only its own line, so each recording
                // replaces the file's whole content.
                Assert.Equal("{}\r\n", System.IO.File.ReadAllText(Rec));
            }
            finally
            {
                System.IO.File.Delete(Rec);
                if (System.IO.Directory.Exists(Dir) && System.IO.Directory.GetFileSystemEntries(Dir).Length == 0) System.IO.Directory.Delete(Dir);
            }
        }

        [Fact]
        public void SettingsOpenFromTheArenaListTheContestListAndTheSlotMachine()
        {
            StandIn.Player account;
            PlayerHost player = game.StartInLobby(out account);
            // Each pair holds a scene to load and the settings handler that scene offers.
            string[][] starts =
            {
                new[] { "scene_tablelist", "Scene_ArenaList.OnClickButtonSetting" }, new[] { "scene_contestlist", "Scene_ContestList.OnClickButtonSetting" },
                new[] { "SlotMachine", "Slot_Machine.OnSettingButtonClick" },
            };
            foreach (string[] s in starts)
            {
                player.Load(s[0]);
                Assert.True(player.Pump(() => In(s[0]), 5));
                player.Pump(null, 0.2);
                // An empty result means the handler was found and ran without error.
                Assert.Equal("", player.Execute("call " + s[1]));
                Assert.NotNull(player.Find("setting(Clone)"));
            }
        }

        [Fact]
        public void ContactUsOpensTheContactPanelInPlaceOfTheSettings()
        {
            PlayerHost player = SettingsInLobby();
            player.Execute("call SettingPanel.OnContractus");
            player.Pump(null, 0.1);
            // The contact panel opens under UI Root, and the settings panel is removed.
            Assert.NotNull(player.Find("UI Root/lian_xi"));
            Assert.Null(player.Find("setting(Clone)"));
        }

        [Fact]
        public void QuitInTheSettingsLogsOut()
        {
            StandIn.Player account;
            PlayerHost player = game.StartInLobby(out account);
            player.Execute("call Scene_Lobby.OnSettingButtonClick");
            player.Execute("call SettingPanel.clickQuitButton");
            // Quitting returns to the login scene and closes the account's lobby connection on the
            // server.
            Assert.True(player.Pump(() => In("scene_login") && account.Lobby.Closed, 10));
        }

        [Fact]
        public void GameHelpInTheSettingsOpensTheGuideAtItsLastPage()
        {
            PlayerHost player = SettingsInLobby();
            player.Execute("call SettingPanel.clickGameHelper");
            Assert.True(player.Pump(() => In("scene_guide"), 5));
            player.Pump(null, 0.2);
            // Help opened from settings jumps to the last page and shows only Step4.
            Assert.Contains("Scene_Guide/Step4", player.Execute("show UI Root/Scene_Guide"));
            Assert.DoesNotContain("Scene_Guide/Step1", player.Execute("show UI Root/Scene_Guide"));
        }

        [Fact]
        public void TheGuideFromTheLobbyPagesThroughAndReturnsToTheLobby()
        {
            StandIn.Player account;
            PlayerHost player = game.StartInLobby(out account);
            player.Execute("call Scene_Lobby.OnClickHelp");
            Assert.True(player.Pump(() => In("scene_guide"), 5));
            player.Pump(null, 0.2);
            player.Execute("call Scene_Guide.nextStep");
            // The exact dump shows that only Step2 is active after one step forward.
            Assert.Equal("UI Root/Scene_Guide [Scene_Guide]\nUI Root/Scene_Guide/Step2\n", player.Execute("show UI Root/Scene_Guide"));
            // setStep counts from zero, so 2 shows Step3.
            player.Execute("call Scene_Guide.setStep 2");
            Assert.Contains("Scene_Guide/Step3", player.Execute("show UI Root/Scene_Guide"));
            player.Execute("call Scene_Guide.lastStep");
            Assert.Contains("Scene_Guide/Step4", player.Execute("show UI Root/Scene_Guide"));
            player.Execute("call Scene_Guide.gotoLobby");
            Assert.True(player.Pump(() => In("scene_lobby"), 5));
        }
    

        [Fact]
        public void TheGuidedHandPlaysTheGuidesRepliesAsTheUserActsAndEndsInTheLobby()
        {
            StandIn.Player account;
            PlayerHost player = game.StartInLobby(out account);
            // A table connection left by an earlier test is cleared, so the guided hand cannot use
            // it.
            TablePresenter.Instance.TableConnection = null;
            player.Execute("call Scene_Lobby.OnClickHelp");
            Assert.True(player.Pump(() => In("scene_guide"), 5));
            player.Execute("call Scene_Guide.gotoTable");
            // Seat 0 shows the user under the guide's own name for them, and the guide flag must
            // be on.
            Assert.True(player.Pump(() => In("scene_table") && Seat(player, 0).Contains("playerNameLabel label=\"我\""), 10));
            Assert.True(GuideHelper.Instance.InGuideHelper);
            player.Execute("call CommonGuide.Click_NextButton");
            foreach (string action in new[] { "call", "check", "raise", "allin" })
            {
                // The action buttons appear one at a time; the action's name is the message if one
                // never appears.
                Assert.True(player.Pump(() => player.Find("tableAction/actions/" + action + "/" + action + "Button") != null, 5), action);
                player.Execute("click tableAction/actions/" + action + "/" + action + "Button");
            }
            // The guided hand ends with the user winning, at a balance of 20200, with the hand
            // type and winner name shown.
            Assert.True(player.Pump(() => Seat(player, 0).Contains("playerBalanceLabel label=\"20200\""), 5));
            Assert.Contains("CardType label=\"两对\"", player.Execute("show UI Root/Scene_Table/tableAction"));
            Assert.Contains("winnerName label=\"我\"", player.Execute("show UI Root/Scene_Table/tableAction"));
            player.Execute("call CommonGuide.Click_NextButton");
            // The final next button leaves the table for the lobby and clears the guide flag.
            Assert.True(player.Pump(() => In("scene_lobby"), 10));
            Assert.False(GuideHelper.Instance.InGuideHelper);
        }

        static string Seat(PlayerHost player, int i) { return player.Execute("show UI Root/Scene_Table/seats/seat" + i); }

        /// <summary>
        /// Seats the account at a table through quick start and returns that table from the
        /// server's side.
        /// </summary>
        PlayerHost AtATable(out StandIn.Table table, out StandIn.Player account)
        {
            PlayerHost player = game.StartInLobby(out account);
            TablePresenter.Instance.TableData = null;
            player.Execute("call Scene_Lobby.OnQuickStartButtonClick");
            // A lambda cannot capture an out parameter, so the account is copied into a local
            // first.
            StandIn.Player me = account;
            Assert.True(player.Pump(() => In("scene_table") && me.Table != null, 15));
            // The extra half second lets the table scene finish building before tests act on it.
            player.Pump(null, 0.5);
            lock (game.Server.State.Sync) table = game.Server.Tables.All.Find(t => t.SeatOf(me) != null);
            return player;
        }

        [Fact]
        public void TheTableHelpOverlayOpensAndCloses()
        {
            StandIn.Table table;
            StandIn.Player account;
            PlayerHost player = AtATable(out table, out account);
            player.Execute("call Scene_Table.menuClicked");
            Assert.NotNull(player.Find("Scene_Table/tableMenuPanel"));
            player.Execute("call Scene_Table.helpClicked");
            // Opening help closes the menu panel.
            Assert.Null(player.Find("Scene_Table/tableMenuPanel"));
            Assert.NotNull(player.Find("Scene_Table/Help_Obj"));
            player.Execute("call Scene_Table.Click_GuideHelp_Close");
            Assert.Null(player.Find("Scene_Table/Help_Obj"));
            // Help can also be opened straight from the table, without the menu.
            player.Execute("call Scene_Table.Click_GuideHelp");
            Assert.NotNull(player.Find("Scene_Table/Help_Obj"));
        }

        [Fact]
        public void ChatBanInTheTablesSettingsDropsTheTableChatUntilItIsSwitchedOff()
        {
            StandIn.Table table;
            StandIn.Player account;
            PlayerHost player = AtATable(out table, out account);
            player.Execute("call Scene_Table.settingClicked");
            player.Execute("call SettingPanel.clickChatBan");
            player.Execute("call SettingPanel.clickClose");
            Say(table, "你好啊");
            // The banned message is given a full second, so its absence is not just a slow
            // arrival.
            player.Pump(null, 1);
            Assert.DoesNotContain("你好啊", player.Execute("show UI Root/Scene_Table/seats"));

            player.Execute("call Scene_Table.settingClicked");
            // The same switch turned again lifts the ban.
            player.Execute("call SettingPanel.clickChatBan");
            player.Execute("call SettingPanel.clickClose");
            Say(table, "再见了");
            Assert.True(player.Pump(() => player.Execute("show UI Root/Scene_Table/seats").Contains("label=\"再见了\""), 5));
        }

        // Another player at the table says something (the server's table chat to everyone seated).
        void Say(StandIn.Table table, string text)
        {
            lock (game.Server.State.Sync)
            {
                // The chat comes from the first seat that is not human; First throws if the table
                // has no bot.
                StandIn.Seat bot = System.Linq.Enumerable.First(table.Occupied(), x => !x.Human);
                // Command 29 is sent to everyone seated, with the bot's ID and nick as the
                // speaker.
                table.ToAll(29, new System.Text.Json.Nodes.JsonObject
                {
                    ["CHAT_MSG"] = text, ["CHAT_MSG_TYPE"] = 1, ["CHAT_MSG_CHANNEL"] = 4, ["PLAYER_ID"] = bot.Id, ["USERNICK"] = bot.Nick, ["IS_ADMIN"] = 0,
                });
            }
        }
    }
}
