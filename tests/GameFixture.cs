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
        public readonly StandInServer Server = new StandInServer();

        public GameFixture()
        {
            Server.DealerPace = 0.2;
            Server.Start();
        }

        // A new player (the start program) on a new machine: no saved PlayerPrefs, nothing left in the queues.
        public PlayerHost NewPlayer()
        {
            string data = Path.Combine(Path.GetTempPath(), "program-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
            ResponseDelegate.Instance.ResponseQ.Clear();
            return new PlayerHost();
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
