// Stand-in for the Unity engine (UnityEngine.WaitForFixedUpdate): resumes a coroutine after the next FixedUpdate.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
