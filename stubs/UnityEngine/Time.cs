// Stand-in for UnityEngine.Time (Unity engine): game time advanced by the frame loop, 1/60 s a frame,
// scaled by timeScale; fixed steps of fixedDeltaTime.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameTime = 1f / 60f;
        static float s_time, s_deltaTime, s_fixedTime, s_unscaledTime;
        static bool s_inFixedStep;

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        public static float time
        {
            get { return s_inFixedStep ? s_fixedTime : s_time; }
        }

        public static float deltaTime
        {
            get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return FrameTime; }
        }

        /// <summary>
        /// Unity reads the real clock here. This value instead grows by exactly 1/60 s on each
        /// BeginFrame and stays fixed within a frame.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return s_unscaledTime; }
        }

        internal static void Reset()
        {
            s_time = s_deltaTime = s_fixedTime = s_unscaledTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            s_inFixedStep = false;
        }

        internal static void BeginFrame()
        {
            frameCount++;
            s_deltaTime = FrameTime * timeScale;
            s_time += s_deltaTime;
            s_unscaledTime += FrameTime;
        }

        internal static bool NextFixedStep()
        {
            if (timeScale <= 0f || s_fixedTime + fixedDeltaTime > s_time) return false;
            s_fixedTime += fixedDeltaTime;
            s_inFixedStep = true;
            return true;
        }

        internal static void EndFixedSteps()
        {
            s_inFixedStep = false;
        }
    }
}
