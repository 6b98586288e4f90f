/*
 * Periodically checks whether the player lies between the stop and start radii. When it does, the
 * check gives the locator controller a target point short of the player, and every check reports
 * the in or out result. Pausing cancels the repeating check, and unpausing schedules it again.
 */
namespace Survival.Ai.Components.Behaviour
{
    using Interfaces;
    using UnityEngine;

    public class PlayerLocator : MonoBehaviour, ILocator, IPause
    {
        [SerializeField]
        private float _timeInterval = 0.5F;
        [SerializeField]
        private float _stopRadius = 0.5F;
        [SerializeField]
        private float _startRadius = 10F;

        private float _sqrStartRadius;
        private float _sqrStopRadius;
        private ILocatorController _locatorController;
        private Transform _player;

        public bool Pause
        {
            set
            {
                if (value)
                    OnDisable();
                else
                    OnEnable(); 
            }
        }

        public void InitializeLocator(ILocatorController locatorController, float radius)
        {
            _locatorController = locatorController;
            _startRadius = radius;
            _sqrStartRadius = _startRadius * _startRadius;
        }

        private void Start()
        {
            _player = GameObject.Find("Player").GetComponent<Transform>();
            _sqrStopRadius = _stopRadius * _stopRadius;
        }

        private void OnEnable()
        {
            InvokeRepeating("Locate", 0, _timeInterval);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }

        private void Locate()
        {
            if (_player == null) return;
            var playerPos = _player.position;
            var current = playerPos - transform.position;
            var distance = current.sqrMagnitude;
            // Both radii are compared as squares against the squared distance.
            var isIn = _sqrStartRadius > distance && _sqrStopRadius < distance;
            if (isIn)
            {
                // current/distance divides by the squared length, so scaling by the squared stop
                // radius puts the target stop²/d short of the player; with stop 0.5 and the player
                // 2 away, the target is 0.125 short of the player.
                var nextPos = playerPos - (current / distance) * _sqrStopRadius;
                _locatorController.LocateTarget = nextPos;
            }
            _locatorController.Locate = isIn;
        }
    }
}
