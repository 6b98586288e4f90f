/*
 * Pans a target over the map plane, clamping x and z to a box and keeping its height.
 */
using UnityEngine;

namespace Survival.Map
{
    public class MapPanView : MonoBehaviour
    {
        [SerializeField] private float _speed = 20f;
        [SerializeField] private Vector3 _min = new Vector3(-100f, 0f, -100f);
        [SerializeField] private Vector3 _max = new Vector3(100f, 0f, 100f);

        public void Move(Vector3 direction, Transform target)
        {
            // E.g. speed 20 and 0.05 s frames move 1 unit along a unit direction; from x 99.5 the
            // target stops at 100.
            var position = target.position + direction * (_speed * Time.deltaTime);
            target.position = new Vector3(
                Mathf.Clamp(position.x, _min.x, _max.x),
                target.position.y,
                Mathf.Clamp(position.z, _min.z, _max.z));
        }
    }
}
