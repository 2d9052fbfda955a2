// Stand-in for the Unity engine: Time, advanced by EngineHost.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        internal const float fixedDeltaTime = 0.02f;
        internal static int frameCount;
    }
}
