using System;
using System.IO;
using MTexasPokerFrame;
using StandIn;
using Xunit;

namespace Tests
{
    // Starts the stand-in game server once for the tests that run the game against it (the run settings of
    // stubs/env.sh point the game's HTTP at it and lobby01.example at 127.0.0.1).
    public sealed class GameFixture : IDisposable
    {
        /// <summary>
        /// One server is shared by every test in the "game" collection, so each test makes its own
        /// accounts.
        /// </summary>
        public readonly StandInServer Server = new StandInServer();

        public GameFixture()
        {
            // Set before Start, so the pace is in place before the server takes its first request.
            Server.DealerPace = 0.2;
            Server.Start();
        }

        // A new player (the start program) on a new machine: no saved PlayerPrefs, nothing left in the queues.
        public PlayerHost NewPlayer()
        {
            // A fresh directory for each player, set before the host is made, so nothing an
            // earlier player saved is read back.
            string data = Path.Combine(Path.GetTempPath(), "program-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
            // Answers queued for an earlier player would otherwise be handed to this one.
            ResponseDelegate.Instance.ResponseQ.Clear();
            return new PlayerHost();
        }

        // A new player whose account was saved by an earlier start: the start logs it in and opens the lobby.
        public PlayerHost StartInLobby(out StandIn.Player account)
        {
            PlayerHost player = NewPlayer();
            string name = "p" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@mail.example";
            lock (Server.State.Sync)
            {
                account = Server.State.CreateAccount(name, "secret1", false).Player;
            }
            // Saved after NewPlayer, so they go to the new data path, and before the loading
            // scene, which reads them to log in.
            UnityEngine.PlayerPrefs.SetString(LanraVio.ScriptVariable.key_playername, name);
            UnityEngine.PlayerPrefs.SetString(LanraVio.ScriptVariable.key_playerpwd, "secret1");
            player.Load("scene_loading");
            Assert.True(player.Pump(() => UnityEngine.EngineLoop.LevelName == "scene_lobby", 20), "the lobby did not open");
            player.Pump(null, 1);
            return player;
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    /// <summary>
    /// Test classes in this collection share one GameFixture and so one server.
    /// </summary>
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
