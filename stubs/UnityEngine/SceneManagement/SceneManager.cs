// Stand-in for the Unity engine (UnityEngine.SceneManagement.SceneManager): loads the scenes registered with UnityPlayer.Player.
// LoadScene called inside a frame takes effect at the end of that frame; called outside UnityPlayer.Player.Frame() it loads at once.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(World.ActiveScene);

        public static void LoadScene(string sceneName) => World.RequestLoad(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { _scene = sceneName, _frame = Time.frameCount };
            World.PendingAsync.Add(op);
            return op;
        }

        /// <summary>
        /// The mode is always Single here, where Unity passes the mode actually used.
        /// </summary>
        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);

        internal static void ClearEvents()
        {
            sceneLoaded = null;
        }
    }
}
