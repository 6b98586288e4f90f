using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game as the Player does, in a fresh data folder, and drives it through the console.</summary>
    public abstract class GameTest : IDisposable
    {
        private readonly string _dataPath;

        protected GameTest()
        {
            // Each test gets its own folder under the temp path, so no save from one test can
            // reach another.
            _dataPath = Path.Combine(Path.GetTempPath(), "raft-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dataPath);
            // The variable is process-wide, so tests in this assembly run one at a time.
            Environment.SetEnvironmentVariable("RAFT_DATA_PATH", _dataPath);
            // Resets the Player before the test, so nothing started by a previous test carries
            // over.
            UnityPlayer.Player.Reset();
        }

        /// <summary>Starts the game and runs frames until the given scene is loaded.</summary>
        protected static void StartIn(string scene)
        {
            Program.Start();
            // Gives the Player at most 300 frames to reach the scene. The assert below then fails
            // with the scene it did reach.
            for (var i = 0; i < 300 && SceneManager.GetActiveScene().name != scene; i++)
            {
                UnityPlayer.Player.Frame();
            }
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }

        /// <summary>Quits and starts the Player again on the same saved data.</summary>
        protected static void Restart()
        {
            // The data folder is kept, so the next StartIn loads what this quit left behind.
            Run("quit");
            UnityPlayer.Player.Reset();
        }

        /// <summary>Resolves from the loaded scene's container, as the scene's own classes are injected.</summary>
        protected static T Resolve<T>() => UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();

        /// <summary>The console's drag (down, begin, drag, end) sent to objects whose paths are not unique, such as item cells.</summary>
        protected static void Drag(Component from, Component to)
        {
            var data = new PointerEventData(null) { pointerEnter = from.gameObject };
            ((IPointerDownHandler)from).OnPointerDown(data);
            ((IBeginDragHandler)from).OnBeginDrag(data);
            // The handlers are always called on `from`. Only the pointer target moves, so OnDrag
            // and OnEndDrag see `to` as the drop target.
            data.pointerEnter = to.gameObject;
            ((IDragHandler)from).OnDrag(data);
            ((IEndDragHandler)from).OnEndDrag(data);
            // Lets the move settle before a test reads the containers.
            Run("wait 0.1");
        }

        protected static string Run(string command)
        {
            var output = new StringWriter();
            UnityPlayer.Player.Execute(command, output);
            return output.ToString();
        }

        public void Dispose()
        {
            // The Player is reset before its folder is deleted, together with everything the test
            // saved there.
            UnityPlayer.Player.Reset();
            Directory.Delete(_dataPath, true);
        }
    }
}
