// Stand-in for the Unity engine (UnityEngine.AsyncOperation): a scene load that completes at the end of the next frame.

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string _scene;
        internal int _frame;

        public bool isDone { get; internal set; }
    }
}
