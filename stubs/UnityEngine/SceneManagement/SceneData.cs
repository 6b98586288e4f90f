// Stand-in for the Unity engine (scene bookkeeping behind UnityEngine.SceneManagement.Scene).
namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal string Name;
        internal int BuildIndex;
        internal bool Loaded;
        internal bool IsAsset;
    }
}
