// Stand-in for Unity's Time: frame and fixed-step clocks that the engine loop advances.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float smoothDeltaTime => deltaTime;

        internal static void Reset()
        {
            deltaTime = 0;
            fixedDeltaTime = 0.02f;
            time = 0;
            fixedTime = 0;
            frameCount = 0;
        }
    }
}
