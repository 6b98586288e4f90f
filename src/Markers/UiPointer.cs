/*
 * Screen-space helpers for markers: the screen centre, projection through the main camera, and
 * per-axis vector clamping.
 */
using UnityEngine;

namespace Markers
{
    public class UiPointer
    {
        public Vector3 UiPosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Camera.main is null when no camera is tagged MainCamera, and this call then throws.
            return Camera.main.WorldToScreenPoint(position);
        }

        public static Vector3 ClampVector(Vector3 value, Vector3 min, Vector3 max)
        {
            return new Vector3(
                Mathf.Clamp(value.x, min.x, max.x),
                Mathf.Clamp(value.y, min.y, max.y),
                Mathf.Clamp(value.z, min.z, max.z));
        }
    }
}
