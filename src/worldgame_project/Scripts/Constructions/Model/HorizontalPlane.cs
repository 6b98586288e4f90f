/*
 * Casts the ray through the main camera's screen centre onto a horizontal plane at a snapped cell
 * height and returns the world hit point. The height comes from Coordinates.Floor or Ceil,
 * depending on the rotation's pitch.
 */
using UnityEngine;

namespace Construct.Model
{
    public class HorizontalPlane
    {
        private readonly Coordinates _coordinates;
        private readonly Camera _camera;

        public HorizontalPlane(Coordinates coordinates)
        {
            _coordinates = coordinates;

            _camera = Camera.main;
        }

        public bool Cast(Vector3 position, Quaternion rotation, out Vector3 hit)
        {
            // Pitch below 180 degrees in Unity's 0–360 euler range (level or tilted down) uses the
            // floored cell height; tilted up uses one cell height above it.
            var point = rotation.eulerAngles.x < 180 ? _coordinates.Floor(position) : _coordinates.Ceil(position);
            var point2 = point + Vector3.forward;
            var point3 = point + Vector3.right;

            float enter;
            var ray = _camera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));

            // Cross(forward, right) = (0,0,1)×(1,0,0) = (0,1,0), so the plane is horizontal and
            // its constant is minus the snapped height.
            var normal = Vector3.Normalize(Vector3.Cross(point2 - point, point3 - point));

            if (Raycast(normal, -Vector3.Dot(normal, point), ray, out enter))
            {
                hit = ray.GetPoint(enter);

                return true;
            }

            hit = Vector3.zero;

            return false;
        }

        /// <summary>
        /// Solves for t where origin + t·direction lies on the plane: t = (-origin·n - d) /
        /// (direction·n). A ray parallel to the plane, or a hit behind the origin, reports false.
        /// </summary>
        private bool Raycast(Vector3 normal, float distance, Ray ray, out float enter)
        {
            var vectorDot = Vector3.Dot(ray.direction, normal);
            var num = -Vector3.Dot(ray.origin, normal) - distance;

            if (Mathf.Approximately(vectorDot, 0))
            {
                enter = 0;
                return false;
            }

            enter = num / vectorDot;

            return enter > 0;
        }
    }
}
