// Stand-in for the Unity engine (UnityEngine.Handheld, Gizmos): no device to vibrate, nothing drawn.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate()
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
