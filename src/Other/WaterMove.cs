/*
 * Moves the object against a given velocity for a set number of seconds, stepping each frame in
 * Update; Stop ends the motion early.
 */
using UnityEngine;

namespace Other
{
    public class WaterMove : MonoBehaviour
    {
        private Vector3 _velocity;
        private float _time;

        public void Move(Vector3 velocity, int time)
        {
            _velocity = velocity;
            _time = time;
        }

        public void Stop()
        {
            _time = 0f;
        }

        private void Update()
        {
            if (_time <= 0f) return;
            var dt = Mathf.Min(Time.deltaTime, _time);
            _time -= dt;
            // Speed is capped at one unit per second; e.g. (0,0,4) is divided by 4 and moves 1
            // unit/s, while (0,0,0.5) keeps 0.5.
            transform.position -= _velocity / Mathf.Max(_velocity.magnitude, 1f) * dt;
        }
    }
}
