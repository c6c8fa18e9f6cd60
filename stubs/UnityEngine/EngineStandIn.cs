// Stand-in for the Unity engine: the host's handle on the engine (not part of Unity's API). The
// player stand-in and the tests use it to run frames on simulated time and to reset the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineStandIn
    {
        static bool s_inTick;
        static bool s_quitSent;

        /// <summary>Fixed steps run in one frame at most (Unity's maximum allowed timestep, 1/3 s).</summary>
        const int MaxFixedStepsPerFrame = 17;

        /// <summary>The folder Resources.Load reads (default: "Resources" next to the program).</summary>
        public static string ResourcesRoot
        {
            get { return Resources.Root; }
            set { Resources.s_root = value; }
        }

        /// <summary>The scene's root objects, in order.</summary>
        public static IEnumerable<GameObject> RootObjects
        {
            get { return SceneRegistry.Roots(); }
        }

        /// <summary>Application.Quit was called.</summary>
        public static bool QuitRequested { get { return Application.s_quitRequested; } }

        /// <summary>The addresses Application.OpenURL was given.</summary>
        public static IReadOnlyList<string> OpenedUrls { get { return Application.s_openedUrls.ToArray(); } }

        /// <summary>Runs one frame of the given length: time advances; Start for new scripts;
        /// FixedUpdate steps; Update; coroutines and Invokes that are due; LateUpdate; the cameras'
        /// image effects; end-of-frame coroutines; then the Destroys that are due.</summary>
        public static void Tick(float deltaTime)
        {
            if (s_inTick) throw new InvalidOperationException("EngineStandIn.Tick was called from inside a frame.");
            if (deltaTime < 0f) deltaTime = 0f;
            s_inTick = true;
            try
            {
                Time.BeginFrame(deltaTime);
                RunStarts();
                RunFixedSteps();

                foreach (var c in Lifecycle.s_frameComponents.ToArray())
                    if (c.m_onEnableActive && c.m_started && !c.m_destroyed) c.RunUpdate();

                CoroutineScheduler.RunFramePhase();
                InvokeScheduler.RunDue();

                foreach (var c in Lifecycle.s_frameComponents.ToArray())
                    if (c.m_onEnableActive && c.m_started && !c.m_destroyed) c.RunLateUpdate();
                Camera.RenderAll();

                CoroutineScheduler.RunEndOfFramePhase();
                Lifecycle.RunPendingDestroys();
                if (Application.s_quitRequested && !s_quitSent)
                {
                    s_quitSent = true;
                    SendApplicationQuit();
                }
                Lifecycle.Compact();
            }
            finally
            {
                s_inTick = false;
            }
        }

        /// <summary>Ticks frames of the given length until that much time has passed (the last frame
        /// is shortened to land exactly).</summary>
        public static void Run(float seconds, float frame = 1f / 60f)
        {
            if (frame <= 0f) throw new ArgumentOutOfRangeException("frame");
            double elapsed = 0;
            while (elapsed + 1e-6 < seconds)
            {
                float dt = (float)Math.Min(frame, seconds - elapsed);
                Tick(dt);
                elapsed += dt;
            }
        }

        /// <summary>Destroys every scene object (OnDisable/OnDestroy as usual), forgets loaded
        /// assets, pending work and PlayerPrefs, and sets time back to 0.</summary>
        public static void Reset()
        {
            if (s_inTick) throw new InvalidOperationException("EngineStandIn.Reset was called from inside a frame.");
            Lifecycle.Reset();
            CoroutineScheduler.Reset();
            InvokeScheduler.Reset();
            Resources.Reset();
            PlayerPrefs.DeleteAll();
            Time.Reset();
            Application.Reset();
            Screen.Reset();
            Input.Reset();
            RenderTexture.ResetAll();
            LightmapSettings.Reset();
            RenderSettings.Reset();
            s_quitSent = false;
        }

        static void RunStarts()
        {
            foreach (var c in Lifecycle.s_frameComponents.ToArray())
            {
                if (c.m_started || !c.m_onEnableActive || c.m_destroyed) continue;
                c.m_started = true;
                c.RunStart();
            }
        }

        static void RunFixedSteps()
        {
            int steps = 0;
            while (Time.s_fixedAccumulator >= Time.s_fixedDeltaTime - 1e-7 && steps < MaxFixedStepsPerFrame)
            {
                Time.s_fixedAccumulator -= Time.s_fixedDeltaTime;
                Time.s_fixedTime += Time.s_fixedDeltaTime;
                steps++;
                Time.s_inFixedStep = true;
                try
                {
                    foreach (var c in Lifecycle.s_frameComponents.ToArray())
                        if (c.m_onEnableActive && c.m_started && !c.m_destroyed) c.RunFixedUpdate();
                    CoroutineScheduler.RunFixedPhase();
                }
                finally
                {
                    Time.s_inFixedStep = false;
                }
            }
            if (steps == MaxFixedStepsPerFrame && Time.s_fixedAccumulator > Time.s_fixedDeltaTime)
                Time.s_fixedAccumulator = 0;
        }

        static void SendApplicationQuit()
        {
            foreach (var c in Lifecycle.s_frameComponents.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed && mb.Table.OnApplicationQuit != null)
                    Messages.Call(mb.Table.OnApplicationQuit, mb);
        }
    }
}
