/*
 * Rocks a floating item around the rotation captured by Init, from a random starting phase; it
 * swings only while IsFloating is set and not paused.
 */
using UnityEngine;

namespace Survival.Components
{
    public class FloatingItemComponent : MonoBehaviour
    {
        [SerializeField] private float _swingAngle = 5f;
        [SerializeField] private float _swingPeriod = 3f;

        private Quaternion _rotation;
        private float _phase;
        private bool _isPause;

        public bool IsFloating { get; set; }

        public bool IsActive => gameObject.activeSelf;

        public Vector3 Position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void Init()
        {
            // The swing is applied on top of this base, so rotation changes made after Init are
            // overwritten each frame while floating.
            _rotation = transform.rotation;
            _phase = Random.Range(0f, _swingPeriod);
            _isPause = false;
        }

        public void DoPause(bool pause)
        {
            _isPause = pause;
        }

        private void Update()
        {
            if (_isPause || !IsFloating)
            {
                return;
            }

            _phase += Time.deltaTime;
            // One sine cycle takes _swingPeriod seconds, tilting up to _swingAngle on X and half
            // as much on Z; e.g. 5° and 3 s give 5° and 2.5° at phase 0.75.
            var angle = Mathf.Sin(_phase / _swingPeriod * 360f * Mathf.Deg2Rad) * _swingAngle;
            transform.rotation = _rotation * Quaternion.Euler(angle, 0f, angle * 0.5f);
        }
    }
}
