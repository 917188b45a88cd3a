// Stand-in for UnityEngine.Time (the engine cannot be had here): every frame is 1/60 s of real time,
// scaled by timeScale; FixedUpdate runs once per frame with the same step.
namespace UnityEngine
{
    public static class Time
    {
        internal const double Step = 1.0 / 60.0;
        internal static double s_Time, s_Unscaled;
        static float s_TimeScale = 1f;

        public static float time => (float)s_Time;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0 ? 0 : value; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = (float)Step;
            deltaTime = (float)(Step * s_TimeScale);
            s_Time += Step * s_TimeScale;
            s_Unscaled += Step;
        }

        internal static void Reset()
        {
            s_Time = s_Unscaled = 0;
            s_TimeScale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
