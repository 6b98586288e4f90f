/*
 * While enabled, periodically sends the navigator controller a random point on the Island layer
 * within a ring of the min and max distances around the current position.
 */
namespace Survival.Ai.Components.Behaviour
{
    using Helpers;
    using Interfaces;
    using UnityEngine;

    public class WalkerRandom : MonoBehaviour
    {
        [SerializeField]
        private float _timeInterval = 10F;
        [SerializeField]
        private float _maxDistance = 10F;
        [SerializeField] private float _minDistance = 2F;

        private System.Random _random;
        private INavigatorController _controller;

        public void Initialize(INavigatorController controller, float maxDistance, float interval)
        {
            _controller = controller;
            _timeInterval = interval;
            _maxDistance = maxDistance;
        }

        private void Awake()
        {
            // The seed comes from real time, so instances created at different moments draw
            // different sequences.
            _random = new System.Random(Mathf.RoundToInt(Time.realtimeSinceStartup * 16384));
        }

        private void OnEnable()
        {
            // The first call comes after a random delay, which spreads out the walkers; an
            // interval of 10 gives a first point after 0 to 9 seconds, then one every 10 seconds.
            var random = _random.Next((int)_timeInterval);
            InvokeRepeating("NextPoint", random, _timeInterval);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }
        
        private void NextPoint()
        {
            _controller.Point = PointOnLayer.RandomInCircle("Island", transform.position, _maxDistance, _minDistance, 10);
        }
    }
}
