using UnityEngine;
using Xunit;

namespace Tests
{
    // The start: the player loads scene_loading, and with no saved account the game goes on to scene_login; the switch
    // scene loaded with no scene to go to goes on to scene_loading.
    [Collection("game")]
    public class PlayerStartTests
    {
        private readonly GameFixture game;

        public PlayerStartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void NewMachineStartsAtLoadingThenShowsLogin()
        {
            PlayerHost player = game.NewPlayer();
            player.Load("scene_loading");
            Assert.Contains("UI Root/Scene_Loading [Scene_Loading]", player.Execute("show"));
            // The first load can be slow, so it gets 15 seconds.
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_login", 15));
            // A short pump lets the loading scene's UI go before the screen is read.
            player.Pump(null, 0.5);
            string screen = player.Execute("show");
            Assert.Contains("UI Root/Scene_Login [Scene_Login]", screen);
            Assert.DoesNotContain("Scene_Loading", screen);
        }

        [Fact]
        public void TheSwitchSceneLoadedWithNoTargetGoesOnToTheLoadingScene()
        {
            PlayerHost player = game.NewPlayer();
            // switchTo is static, so a value left by another test would send the switch scene
            // elsewhere.
            Scene_Switch.switchTo = null;
            player.Load("scene_switch");
            Assert.True(player.Pump(() => EngineLoop.LevelName == "scene_loading", 5));
        }
    }
}
