/*
 * Steers an agent after the scene object named Player. Once the component is enabled, Run repeats
 * on a timer and gives an INavigatorController a target point that stops short of the player by
 * the stop distance. Initialize supplies that controller and the delay before the first run.
 */
namespace Survival.Ai.Components.Behaviour
{
    using Interfaces;
    using UnityEngine;

    public class Persecutor : MonoBehaviour
    {
        [SerializeField]
        private float _timeInterval = 0.5F;
        [SerializeField] private float _stopDistance = 0.5F;

        /// <summary>
        /// Squared in Start so Run can compare it with sqrMagnitude and skip a square root.
        /// </summary>
        private float _sqrStopDistance;
        private float _reaction;
        private Transform _player;
        private INavigatorController _controller;

        public void Initialize(INavigatorController controller,float reaction)
        {
            _controller = controller;
            _reaction = reaction;
        }

        private void Start()
        {
            _player = GameObject.Find("Player").GetComponent<Transform>();
            _sqrStopDistance = _stopDistance * _stopDistance;
        }

        private void OnEnable()
        {
            // The first Run comes after _reaction seconds, then one every _timeInterval seconds
            // until the component is disabled.
            InvokeRepeating("Run", _reaction, _timeInterval);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }

        private void Run()
        {
            if (_player != null)
            {
                var playerPos = _player.position;
                var current = playerPos - transform.position;
                var distance = current.sqrMagnitude;
                // Within the stop distance no new point is set, so the controller keeps its last
                // target.
                if (_sqrStopDistance < distance)
                {
                    // Player at (10,0,0), agent at the origin, stop 0.5: the offset is (10,0,0)
                    // and the point is (9.5,0,0).
                    var point = playerPos - (current.normalized * _stopDistance);
                    _controller.Point = point;
                }
            }
        }
    }
}
