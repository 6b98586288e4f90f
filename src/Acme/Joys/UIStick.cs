/*
 * Turns pointer presses and drags on a UI element into a two-axis joystick value. OnDrag maps the
 * pointer into the touch object's local space and clamps it to a circle of _radius. It moves the
 * stick knob there and stores the offset divided by _radius, so each axis lies in -1..1. While a
 * press is held, Update sends that stored value once per frame to the callbacks registered by
 * Listen. Release or StopMove clears the value, recentres the knob and sends a final 0, 0.
 */
using System;
using Acme.Interfaces;
using Acme.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Acme.Joys
{
    public class UIStick : MonoBehaviour, IJoypad, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private CanvasGroup _touchObject;
        [SerializeField] private Transform _stick;
        [SerializeField] private float _radius = 80;
        [SerializeField] private GameObject _tutorElements;
            
        private Action<float> _axisX;
        private Action<float> _axisY;
        private Vector3 _min;
        private Vector3 _max;
        private Vector3 _offset;
        private PointerEventData _eventData;
        private Vector2 _touchPosition;
        private RectTransform _touchTransform;

        private bool _drag;

        private Vector2 _move;

        private void Awake()
        {
            // The cast to RectTransform means _touchObject has to be a UI object.
            _touchTransform = (RectTransform) _touchObject.transform;
            _min.Set(-_radius, -_radius, 0);
            _max.Set(_radius, _radius, 0);
            _stick.localPosition = Vector3.zero;
        }

        public event Action OnTouch;

        public void Listen(Action<float> X, Action<float> Y)
        {
            _axisX = X;
            _axisY = Y;
        }

        public void Unlisten()
        {
            _axisX = null;
            _axisY = null;
        }

        private void Update()
        {
            if (_drag)
            {
                Notify(_move.x, _move.y);
            }
        }

        private void Notify(float x, float y)
        {
            if (_axisX != null)
            {
                _axisX(x);
            }

            if (_axisY != null)
            {
                _axisY(y);
            }
        }

        /// <summary>
        /// The tutorial elements are hidden and the touch area dimmed only when something
        /// subscribes to OnTouch. The drag flag is set on every press, so Update starts reporting
        /// the stored value even before the first drag event.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (OnTouch != null)
            {
                OnTouch();
                _tutorElements.Deactivate();
                _touchObject.alpha = 0.5f;
            }

            _stick.localPosition = Vector3.zero;
            _drag = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector3 direction = _touchTransform.InverseTransformPoint(eventData.position);

            // Example with _radius 80: a local point (40, 0) gives (0.5, 0). A point (120, 160)
            // has length 200, so it is scaled to (48, 64) on the rim and gives (0.6, 0.8).
            // Assigning to the Vector2 _move drops z.
            if (direction.magnitude < _radius)
            {
                _stick.localPosition = direction;
                _move = direction / _radius;
            }
            else
            {
                Vector3 circleDirection = direction / direction.magnitude * _radius;
                _stick.localPosition = circleDirection;
                _move = circleDirection / _radius;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            StopMove();
        }

        public void StopMove()
        {
            _drag = false;
            _move = Vector2.zero;
            if (_stick != null)
            {
                _stick.localPosition = Vector3.zero;
            }
            
            Notify(0, 0);
        }
    }
}
