// Stand-in for the Unity engine (UnityEngine.Coroutine): a running coroutine, its nested enumerators and what it waits for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal float _until;
        internal int _yieldFrame;
        internal bool _done;
    }
}
