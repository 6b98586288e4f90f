/*
 * Base for scene views: the first Update calls LateStart once, then every Update calls Tick, which
 * by default snaps the position to _target while _moveable is set.
 */
using UnityEngine;

namespace Signals.Views
{
    public abstract class View : MonoBehaviour
    {
        protected Vector3 _target;
        protected bool _moveable;

        private bool _started;

        private void Update()
        {
            if (!_started)
            {
                _started = true;
                LateStart();
            }
            Tick();
        }

        protected virtual void LateStart()
        {
        }

        protected virtual void Tick()
        {
            if (_moveable) transform.position = _target;
        }

        protected abstract void SetTransform();

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
