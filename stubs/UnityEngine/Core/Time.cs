// Stand-in for the Unity engine (UnityEngine.Time): a simulated clock; each frame is 1/30 s scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 30f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Step;
        public static float unscaledDeltaTime { get; internal set; } = Step;
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }
}
