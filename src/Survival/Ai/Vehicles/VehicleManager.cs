/*
 * Moves a vehicle horizontally toward a serialized target at a fixed speed after StartMove,
 * stopping at _stopDistance from it; passengers can be parented to it so they ride along.
 */
using UnityEngine;

namespace Survival.Ai.Vehicles
{
    public class VehicleManager : MonoBehaviour
    {
        [SerializeField] private Vector3 _target;
        [SerializeField] private float _speed = 2f;
        [SerializeField] private float _stopDistance = 6f;

        private bool _moving;

        public void SetPassenger(GameObject passenger, Vector3 localPosition)
        {
            // worldPositionStays false keeps the passenger's local values, then localPosition
            // places it relative to the vehicle.
            passenger.transform.SetParent(transform, false);
            passenger.transform.localPosition = localPosition;
        }

        public void StartMove()
        {
            _moving = true;
        }

        private void Update()
        {
            if (!_moving)
            {
                return;
            }

            // The target takes the vehicle's own height, so movement and distance are measured in
            // the horizontal plane only.
            var target = new Vector3(_target.x, transform.position.y, _target.z);
            var distance = (target - transform.position).magnitude;
            if (distance <= _stopDistance)
            {
                _moving = false;
                return;
            }

            // The step is clamped so it never passes the stop radius; e.g. distance 7, stop 6,
            // speed 2 and a 1 s frame move 1 unit, leaving exactly 6, which stops the next frame.
            transform.position = Vector3.MoveTowards(transform.position, target, Mathf.Min(_speed * Time.deltaTime, distance - _stopDistance));
        }
    }
}
