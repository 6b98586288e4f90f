/*
 * Generates patrol points spaced evenly on a horizontal circle and cycles through them.
 */
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    public class Waypoints : MonoBehaviour
    {
        [SerializeField] private Vector3 _center;
        [SerializeField] private int _count = 8;
        [SerializeField] private float _size = 10f;

        private int _current;

        public Vector3 GetPoint(int index)
        {
            // With a count of 8, index 2 gives 90 degrees, so the point is the centre plus (size,
            // 0, 0). Index 0 lies at the centre plus (0, 0, size).
            var angle = 360f / Mathf.Max(_count, 1) * index * Mathf.Deg2Rad;
            return _center + new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle)) * _size;
        }

        public Vector3 GetCurrentPoint()
        {
            return GetPoint(_current);
        }

        public Vector3 GetNextPoint()
        {
            // Wraps from the last index back to 0; Max guards against a count of zero.
            _current = (_current + 1) % Mathf.Max(_count, 1);
            return GetPoint(_current);
        }

        public void SetSizeArea(float size)
        {
            _size = size;
        }
    }
}
