// Stand-in for the Unity engine (UnityEngine.Input, KeyCode): no device; the pointer rests where the player's console puts it.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyUp(KeyCode key) => false;
    }
}
