// Stand-in for the Unity engine (UnityEngine.Screen): a fixed landscape phone screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
    }
}
