// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): life-cycle state, coroutines and repeating invokes by method name.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _onEnabled;
        internal bool _started;
        internal bool _queued;

        public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => World.StopCoroutine(routine);

        public void StopCoroutine(IEnumerator routine) => World.StopCoroutine(this, routine);

        public void StopAllCoroutines() => World.StopCoroutines(this);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            World.InvokeRepeating(this, methodName, time, repeatRate);

        public void CancelInvoke() => World.CancelInvoke(this);
    }
}
