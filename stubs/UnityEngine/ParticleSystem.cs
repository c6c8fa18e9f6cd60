// Stand-in for the Unity engine: ParticleSystem. No particle is simulated or drawn; the system
// keeps its play state on game time: once played it emits for its duration (for ever when it
// loops), and what it emitted lives for the start lifetime after; Stop ends the emission (and,
// with StopEmittingAndClear, the particles), Clear removes the particles.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1,
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>A value that may vary over a particle's life; only its constant is kept here.</summary>
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        /// <summary>The main settings, read and written through to the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system) { m_system = system; }

            public float duration { get { return m_system.m_duration; } set { m_system.m_duration = value; } }
            public bool loop { get { return m_system.m_loop; } set { m_system.m_loop = value; } }
            public bool playOnAwake { get { return m_system.m_playOnAwake; } set { m_system.m_playOnAwake = value; } }
            public float simulationSpeed { get { return m_system.m_speed; } set { m_system.m_speed = value; } }

            public MinMaxCurve startLifetime
            {
                get { return new MinMaxCurve(m_system.m_startLifetime); }
                set { m_system.m_startLifetime = value.constant; }
            }
        }

        internal float m_duration = 5f;
        internal bool m_loop = true;
        internal bool m_playOnAwake = true;
        internal float m_startLifetime = 5f;
        internal float m_speed = 1f;

        bool m_emitting;
        bool m_paused;
        /// <summary>System time (seconds of emission played, times the simulation speed).</summary>
        float m_time;
        /// <summary>Game time of the last update of m_time while running.</summary>
        double m_clock = -1;
        /// <summary>System time until which emitted particles are alive (negative: none).</summary>
        float m_aliveUntil = -1f;

        public MainModule main { get { return new MainModule(this); } }

        public float duration { get { return m_duration; } }

        public bool loop
        {
            get { return m_loop; }
            set { m_loop = value; }
        }

        public bool playOnAwake
        {
            get { return m_playOnAwake; }
            set { m_playOnAwake = value; }
        }

        public float startLifetime
        {
            get { return m_startLifetime; }
            set { m_startLifetime = value; }
        }

        /// <summary>Seconds into the current cycle of emission.</summary>
        public float time
        {
            get
            {
                Advance();
                return m_loop && m_duration > 0f ? m_time % m_duration : Mathf.Min(m_time, m_duration);
            }
            set
            {
                Advance();
                m_time = value;
            }
        }

        public bool isEmitting { get { Advance(); return m_emitting && !m_paused; } }

        /// <summary>Played and not stopped: emitting, or its particles still alive.</summary>
        public bool isPlaying { get { Advance(); return !m_paused && (m_emitting || m_time < m_aliveUntil); } }

        public bool isPaused { get { return m_paused; } }

        public bool isStopped { get { Advance(); return !m_paused && !m_emitting && m_time >= m_aliveUntil; } }

        // ---- control (each on this system and, by default, the ones under it) ----

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) ps.PlayOne();
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.Advance();
                ps.m_emitting = false;
                ps.m_paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.m_aliveUntil = -1f;
            }
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.Advance();
                ps.m_paused = true;
            }
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.Advance();
                ps.m_aliveUntil = ps.m_emitting ? ps.m_time : -1f;
            }
        }

        public new bool IsAlive() { return IsAlive(true); }

        /// <summary>Whether it emits or has particles alive (or, with children, any system under it does).</summary>
        public new bool IsAlive(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.Advance();
                if (ps.m_emitting || ps.m_time < ps.m_aliveUntil) return true;
            }
            return false;
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren || m_gameObject == null) return new[] { this };
            return m_gameObject.GetComponentsInChildren<ParticleSystem>(true);
        }

        void PlayOne()
        {
            Advance();
            if (m_paused)
            {
                m_paused = false;
                m_clock = Time.s_time;
                return;
            }
            if (m_emitting) return;
            if (m_time >= m_aliveUntil) m_time = 0f;
            m_emitting = true;
            m_clock = Time.s_time;
            m_aliveUntil = m_time + m_startLifetime;
        }

        /// <summary>Brings the state up to the present game time.</summary>
        void Advance()
        {
            double now = Time.s_time;
            if (m_clock < 0 || m_paused)
            {
                m_clock = now;
                return;
            }
            float dt = (float)(now - m_clock) * m_speed;
            m_clock = now;
            if (dt <= 0f) return;
            m_time += dt;
            if (m_emitting)
            {
                if (!m_loop && m_time >= m_duration)
                {
                    // The emission ended at the duration; particles live on from there.
                    m_emitting = false;
                    m_aliveUntil = m_duration + m_startLifetime;
                }
                else
                {
                    m_aliveUntil = m_time + m_startLifetime;
                }
            }
        }

        // ---- engine hooks ----

        /// <summary>Plays each time its object becomes active, when it plays on awake.</summary>
        internal override void RunOnEnable()
        {
            if (m_playOnAwake) PlayOne();
        }

        /// <summary>An inactive object's system stops and loses its particles.</summary>
        internal override void OnLeftLiveState()
        {
            m_emitting = m_paused = false;
            m_aliveUntil = -1f;
        }

        internal override void OnCloned(Object original)
        {
            m_emitting = m_paused = false;
            m_time = 0f;
            m_clock = -1;
            m_aliveUntil = -1f;
        }
    }
}
