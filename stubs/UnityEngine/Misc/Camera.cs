// Stand-in for the Unity engine (UnityEngine.Camera): pinhole projection between the screen and the world; main is the enabled camera tagged MainCamera.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>
        /// Always the full screen here; Unity's pixelWidth and pixelHeight follow the camera's
        /// viewport rect.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private float HalfHeight => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (position.x / pixelWidth * 2f - 1f) * HalfHeight * aspect;
            float y = (position.y / pixelHeight * 2f - 1f) * HalfHeight;
            if (orthographic)
            {
                return new Ray(transform.TransformPoint(new Vector3(x, y, nearClipPlane)), transform.forward);
            }
            Vector3 direction = transform.TransformDirection(new Vector3(x, y, 1f));
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float depth = orthographic ? 1f : local.z;
            float x = local.x / (depth * HalfHeight * aspect);
            float y = local.y / (depth * HalfHeight);
            return new Vector3((x + 1f) * 0.5f * pixelWidth, (y + 1f) * 0.5f * pixelHeight, local.z);
        }
    }
}
