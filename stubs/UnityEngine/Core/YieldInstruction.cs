// Stand-in for the Unity engine (UnityEngine.YieldInstruction): base of the values a coroutine yields.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
