// Stand-in for the Unity engine (UnityEngine.Input, KeyCode): no device; the pointer rests where the player's console puts it,
// and a key the console sends is down in the next frame and up in the frame after.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        private static KeyCode _key;
        private static int _downFrame = -1;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyUp(KeyCode key) => key == _key && Time.frameCount == _downFrame + 1;

        internal static void Press(KeyCode key)
        {
            _key = key;
            _downFrame = Time.frameCount + 1;
        }
    }
}
