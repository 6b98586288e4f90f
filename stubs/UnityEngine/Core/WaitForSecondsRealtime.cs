// Stand-in for the Unity engine (UnityEngine.WaitForSecondsRealtime): resumes a coroutine after unscaled (simulated) time.
namespace UnityEngine
{
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSecondsRealtime(float time)
        {
            _seconds = time;
        }
    }
}
