// Stand-in for the Unity engine: Time, on simulated time that advances only when the host ticks.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        internal static double s_unscaledTime;
        internal static double s_realtime;
        internal static double s_levelLoadTime;
        internal static double s_fixedTime;
        internal static double s_fixedAccumulator;
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static float s_smoothDeltaTime;
        internal static float s_timeScale = 1f;
        internal static float s_fixedDeltaTime = 0.02f;
        internal static int s_frameCount;
        internal static bool s_inFixedStep;

        public static float time { get { return (float)(s_inFixedStep ? s_fixedTime : s_time); } }
        public static float deltaTime { get { return s_inFixedStep ? s_fixedDeltaTime : s_deltaTime; } }
        public static float unscaledTime { get { return (float)s_unscaledTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        /// <summary>
        /// This advances only in BeginFrame, by the length the host passes, so it holds still
        /// within a frame; Unity reads the real clock, which moves even during a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_realtime; } }
        public static float smoothDeltaTime { get { return s_smoothDeltaTime; } }
        public static float timeSinceLevelLoad { get { return (float)(s_time - s_levelLoadTime); } }
        public static float fixedTime { get { return (float)s_fixedTime; } }
        public static int frameCount { get { return s_frameCount; } }

        public static float timeScale
        {
            get { return s_timeScale; }
            set
            {
                // Only negative values are refused; Unity also refuses values above 100, as the
                // message says.
                if (value < 0f) throw new UnityException("Time.timeScale is out of range. Needs to be between 0 and 100.");
                s_timeScale = value;
            }
        }

        public static float fixedDeltaTime
        {
            get { return s_fixedDeltaTime; }
            set { s_fixedDeltaTime = Math.Max(0.0001f, value); }
        }

        /// <summary>Starts a frame of the given real length.</summary>
        internal static void BeginFrame(float realDelta)
        {
            s_frameCount++;
            s_unscaledDeltaTime = realDelta;
            s_deltaTime = realDelta * s_timeScale;
            s_time += s_deltaTime;
            s_unscaledTime += realDelta;
            s_realtime += realDelta;
            s_smoothDeltaTime = s_frameCount == 1 ? s_deltaTime : s_smoothDeltaTime + (s_deltaTime - s_smoothDeltaTime) * 0.2f;
            s_fixedAccumulator += s_deltaTime;
        }

        internal static void Reset()
        {
            s_time = s_unscaledTime = s_realtime = s_levelLoadTime = s_fixedTime = s_fixedAccumulator = 0;
            s_deltaTime = s_unscaledDeltaTime = s_smoothDeltaTime = 0f;
            s_timeScale = 1f;
            s_fixedDeltaTime = 0.02f;
            s_frameCount = 0;
            s_inFixedStep = false;
        }
    }
}
