/*
 * Moves a CharacterController toward a target point in every LateUpdate, adds a constant downward
 * gravity, and reports each start and stop of motion to the move controller. Setting Point starts
 * motion unless water avoidance is on and its check fails. Motion stops once the object is within
 * the minimum distance of the point, and Pause halts it. Initialize must run before the first
 * LateUpdate, because LateUpdate calls the controller every frame, even while paused.
 */
namespace Survival.Ai.Components.Behaviour
{
    using Checkers;
    using Interfaces;
    using Signals;
    using UnityEngine;
    using Zenject;

    [RequireComponent(typeof(CharacterController))]
    public class Mover : MonoBehaviour, IMover
    {
        [SerializeField]
        private float _speed = 1F;
        [SerializeField]
        private float _minDistance = 1F;
        [SerializeField]
        private bool _waterAvoidanceOn;

        [Inject] private Swimming _swimming;

        private ICheck _waterAvoidance;
        private const float GRAVITY = 9.8F;
        private CharacterController _character;
        private IMoveController _controller;
        private float _minSqrDistance;
        private bool _inMove;
        private Vector3 _point;
        private bool _pause;

        public void Initialize(IMoveController controller, float speed)
        {
            _controller = controller;
            _speed = speed;
            _waterAvoidance = new WaterAvoidance(gameObject, _swimming);
        }

        public Vector3 Point
        {
            set
            {
                // Motion is decided before the new point is stored; with avoidance off the check
                // is skipped and motion always starts.
                SetMotion(!_waterAvoidanceOn || _waterAvoidance.Check());
                _point = value;
            }
        }
       
        public bool Pause
        {
            set
            {
                _pause = value;
                if (_pause && _inMove)
                    SetMotion(false);
            }
        }

        private void LateUpdate()
        {
            _controller.CheckMoveActity();
            if (_pause || !_inMove || !_character.enabled)
                return;
            Move();
        }
        
        protected void Awake()
        {
            _character = GetComponent<CharacterController>();
            // Squaring once here lets Move compare squared lengths without a square root.
            _minSqrDistance = _minDistance * _minDistance;
        }

        private void Move()
        {
            var point = _point;
            var current = point - transform.position;
            var isOut = Vector3.SqrMagnitude(current) < _minSqrDistance;
            SetMotion(!isOut);
            if(isOut)
                return;
            // The direction is normalized before gravity is added, so the step toward the point
            // has length _speed and 9.8 units per second of fall are added on top.
            current = (current.normalized * _speed) + Vector3.down * GRAVITY;
            transform.LookAt(new Vector3(point.x, transform.position.y, point.z));
            _character.Move(current * Time.deltaTime);
        }

        private void SetMotion(bool inMove)
        {
            // Only changes are forwarded, so the controller gets one InMove write per transition.
            if (_inMove == inMove)
                return;
            _inMove = inMove;
            _controller.InMove = _inMove;
        }
    }
}
