// Stand-in for Unity's Time (engine not rebuilt): a simulated clock that EngineHost.Step advances.
namespace UnityEngine
{
    public static partial class Time
    {
        static float s_TimeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }

        static float s_LevelLoadTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * s_TimeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded() { s_LevelLoadTime = time; }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = s_LevelLoadTime = 0f;
            frameCount = 0;
            s_TimeScale = 1f;
        }
    }
}
