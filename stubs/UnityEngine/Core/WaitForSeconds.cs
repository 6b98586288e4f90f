// Stand-in for the Unity engine (UnityEngine.WaitForSeconds): resumes a coroutine after scaled game time.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }
}
