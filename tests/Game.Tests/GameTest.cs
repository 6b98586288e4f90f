using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game as the Player does, in a fresh data folder, and drives it through the console.</summary>
    public abstract class GameTest : IDisposable
    {
        private readonly string _dataPath;

        protected GameTest()
        {
            _dataPath = Path.Combine(Path.GetTempPath(), "raft-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dataPath);
            Environment.SetEnvironmentVariable("RAFT_DATA_PATH", _dataPath);
            UnityPlayer.Player.Reset();
        }

        protected static string Run(string command)
        {
            var output = new StringWriter();
            UnityPlayer.Player.Execute(command, output);
            return output.ToString();
        }

        public void Dispose()
        {
            UnityPlayer.Player.Reset();
            Directory.Delete(_dataPath, true);
        }
    }
}
