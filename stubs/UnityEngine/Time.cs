// Stand-in for Unity's Time (engine not rebuilt): a simulated clock that EngineHost.Step advances.
namespace UnityEngine
{
    public static partial class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Unity scales deltaTime by timeScale and caps it; here it is the raw step.
            deltaTime = dt;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
