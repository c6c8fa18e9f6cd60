// Stand-in for the Unity engine: the legacy animation system (Animation, AnimationState,
// AnimationClip, AnimationEvent). Nothing is sampled or drawn: a state that plays advances its
// time on the frame loop (game time, times its speed) and stops when its clip's length has passed,
// unless it loops, ping-pongs or clamps forever; cross-fades move weights over their length; clip
// events are sent as messages to the object when their time is passed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4,
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2,
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
        BasedOnRenderers = 1,
        BasedOnClipBounds = 2,
        BasedOnUserBounds = 3,
    }

    public enum AnimationBlendMode
    {
        Blend = 0,
        Additive = 1,
    }

    /// <summary>A call the clip makes at a time: a message sent to the animated object.</summary>
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName = "";
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;

        internal AnimationState m_state;

        public AnimationState animationState { get { return m_state; } }

        internal AnimationEvent Copy()
        {
            return (AnimationEvent)MemberwiseClone();
        }

        /// <summary>Calls the method of that name on every enabled script of the object, with the
        /// parameter its signature asks for (the event itself, a string, float, int or object).</summary>
        internal void Send(GameObject go)
        {
            bool received = false;
            foreach (var c in go.GetComponents<MonoBehaviour>())
            {
                if (c.m_destroyed || !c.isActiveAndEnabled) continue;
                var m = FindReceiver(c.GetType(), functionName);
                if (m == null) continue;
                received = true;
                var ps = m.GetParameters();
                object arg = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    if (pt == typeof(AnimationEvent)) arg = this;
                    else if (pt == typeof(string)) arg = stringParameter;
                    else if (pt == typeof(float)) arg = floatParameter;
                    else if (pt == typeof(int)) arg = intParameter;
                    else if (pt.IsEnum) arg = Enum.ToObject(pt, intParameter);
                    else if (pt.IsInstanceOfType(objectReferenceParameter)) arg = objectReferenceParameter;
                }
                Messages.Call(m, c, ps.Length == 0 ? null : new[] { arg });
            }
            if (!received && messageOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError("AnimationEvent '" + functionName + "' on animation '" + (m_state != null ? m_state.name : "") + "' has no receiver! Are you missing a component?", go);
        }

        static MethodInfo FindReceiver(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) return m;
            return null;
        }
    }

    /// <summary>A clip of keyframed motion. Only its length, rate, wrap mode and events matter here.</summary>
    public class AnimationClip : Object
    {
        internal float m_length;
        internal float m_frameRate = 60f;
        internal AnimationEvent[] m_events = new AnimationEvent[0];

        public WrapMode wrapMode = WrapMode.Default;
        /// <summary>
        /// The stub never checks this flag: Animation plays any clip here, while Unity refuses a
        /// clip that is not marked legacy and logs an error.
        /// </summary>
        public bool legacy;

        public AnimationClip() { }

        /// <summary>Seconds from the first key to the last (0 for a clip made with new).</summary>
        public float length { get { return m_length; } }

        public float frameRate
        {
            get { return m_frameRate; }
            set { m_frameRate = value; }
        }

        public bool empty { get { return m_length <= 0f; } }

        public bool isLooping { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; } }

        public AnimationEvent[] events
        {
            get
            {
                var copy = new AnimationEvent[m_events.Length];
                for (int i = 0; i < copy.Length; i++) copy[i] = m_events[i].Copy();
                return copy;
            }
            set
            {
                var list = new List<AnimationEvent>();
                if (value != null)
                    foreach (var e in value)
                        if (e != null) list.Add(e.Copy());
                list.Sort((a, b) => a.time.CompareTo(b.time));
                m_events = list.ToArray();
            }
        }

        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null) throw new ArgumentNullException("evt");
            var list = new List<AnimationEvent>(m_events);
            list.Add(evt.Copy());
            list.Sort((a, b) => a.time.CompareTo(b.time));
            m_events = list.ToArray();
        }

        /// <summary>Puts the object in the pose of the clip at a time: nothing to pose here.</summary>
        public void SampleAnimation(GameObject go, float time)
        {
            if (go == null) throw new ArgumentNullException("go");
        }

        internal override void OnCloned(Object original)
        {
            m_events = ((AnimationClip)original).events;
        }
    }

    /// <summary>The playback of one clip in one Animation: time, speed, weight, layer.</summary>
    public class AnimationState
    {
        internal Animation m_owner;
        internal AnimationClip m_clip;
        internal string m_name;
        internal bool m_enabled;
        internal float m_time;
        internal float m_weight;
        internal float m_speed = 1f;
        internal int m_layer;
        internal WrapMode m_wrapMode;
        internal AnimationBlendMode m_blendMode;
        /// <summary>Cross-fade in progress: the weight moves toward m_fadeTarget at m_fadeRate per second.</summary>
        internal bool m_fading;
        internal float m_fadeTarget;
        internal float m_fadeRate;
        internal bool m_stopWhenFadedOut;
        /// <summary>A copy made by PlayQueued, removed when it stops.</summary>
        internal bool m_queuedCopy;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_owner = owner;
            m_clip = clip;
            m_name = name;
            m_wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
            if (m_wrapMode == WrapMode.Default && owner != null) m_wrapMode = owner.m_wrapMode;
        }

        public AnimationClip clip { get { return m_clip; } }

        public string name
        {
            get { return m_name; }
            set { m_name = value ?? ""; }
        }

        /// <summary>Whether the state plays: enabling it starts it (at its weight), disabling stops it where it is.</summary>
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;
                if (!value) m_fading = false;
            }
        }

        public float weight
        {
            get { return m_weight; }
            set
            {
                m_weight = value;
                m_fading = false;
            }
        }

        public float time
        {
            get { return m_time; }
            set { m_time = value; }
        }

        public float length { get { return m_clip != null ? m_clip.length : 0f; } }

        public float normalizedTime
        {
            get { return length > 0f ? m_time / length : 0f; }
            set { m_time = value * length; }
        }

        public float speed
        {
            get { return m_speed; }
            set { m_speed = value; }
        }

        public float normalizedSpeed
        {
            get { return length > 0f ? m_speed / length : 0f; }
            set { m_speed = value * length; }
        }

        public int layer
        {
            get { return m_layer; }
            set { m_layer = value; }
        }

        public WrapMode wrapMode
        {
            get { return m_wrapMode; }
            set { m_wrapMode = value; }
        }

        /// <summary>
        /// The blend mode is stored and copied onto queued and cloned states, but it changes
        /// nothing here because no poses are mixed. In Unity, Additive adds the clip's motion on
        /// top of the other states instead of blending with them.
        /// </summary>
        public AnimationBlendMode blendMode
        {
            get { return m_blendMode; }
            set { m_blendMode = value; }
        }

        /// <summary>Limits the state to part of the skeleton: nothing is posed here.</summary>
        public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }

        public void AddMixingTransform(Transform mix, bool recurse)
        {
            if (mix == null) throw new ArgumentNullException("mix");
        }

        /// <summary>
        /// Unity takes the transform out of the set the state is limited to. This stub keeps no
        /// such set, so the call does nothing and accepts any argument, null included.
        /// </summary>
        public void RemoveMixingTransform(Transform mix) { }

        /// <summary>The wrap mode in force: the state's, else the clip's, else the Animation's.</summary>
        internal WrapMode EffectiveWrapMode
        {
            get
            {
                if (m_wrapMode != WrapMode.Default) return m_wrapMode;
                if (m_clip != null && m_clip.wrapMode != WrapMode.Default) return m_clip.wrapMode;
                return m_owner != null && m_owner.m_wrapMode != WrapMode.Default ? m_owner.m_wrapMode : WrapMode.Once;
            }
        }

        internal void Start(float fromWeight)
        {
            if (!m_enabled) m_time = m_speed < 0f ? length : 0f;
            m_enabled = true;
            m_weight = fromWeight;
            m_fading = false;
            m_stopWhenFadedOut = false;
        }

        internal void FadeTo(float target, float fadeLength, bool stopWhenOut)
        {
            if (fadeLength <= 0f)
            {
                m_weight = target;
                m_fading = false;
                if (stopWhenOut && target <= 0f) Stop();
                return;
            }
            m_fading = true;
            m_fadeTarget = target;
            m_fadeRate = Mathf.Abs(target - m_weight) / fadeLength;
            if (m_fadeRate <= 0f) m_fadeRate = 1f / fadeLength;
            m_stopWhenFadedOut = stopWhenOut;
        }

        internal void Stop()
        {
            m_enabled = false;
            m_fading = false;
            m_time = 0f;
        }

        /// <summary>One frame: moves time and weight; sends the events passed; stops at the end.</summary>
        internal void Advance(float dt, GameObject go)
        {
            if (!m_enabled) return;
            if (m_fading)
            {
                float step = m_fadeRate * dt;
                m_weight = Mathf.MoveTowards(m_weight, m_fadeTarget, step);
                if (Mathf.Approximately(m_weight, m_fadeTarget))
                {
                    m_weight = m_fadeTarget;
                    m_fading = false;
                    if (m_stopWhenFadedOut && m_weight <= 0f)
                    {
                        Stop();
                        return;
                    }
                }
            }
            float before = m_time;
            m_time += dt * m_speed;
            float len = length;
            var wrap = EffectiveWrapMode;
            bool ends = wrap == WrapMode.Once;
            if (wrap == WrapMode.ClampForever) m_time = Mathf.Clamp(m_time, 0f, len);
            SendEvents(before, m_time, len, wrap, go);
            if (!m_enabled) return;
            if (ends && (m_speed >= 0f ? m_time >= len : m_time <= 0f)) Stop();
        }

        void SendEvents(float from, float to, float len, WrapMode wrap, GameObject go)
        {
            if (m_clip == null || m_clip.m_events.Length == 0 || to <= from || go == null) return;
            var events = m_clip.m_events;
            bool repeats = (wrap == WrapMode.Loop || wrap == WrapMode.PingPong) && len > 0f;
            if (!repeats)
            {
                foreach (var e in events)
                    if (e.time > from && e.time <= to || (from == 0f && e.time == 0f)) Fire(e, go);
                return;
            }
            // Looping: each cycle crossed sends the events of its part.
            int firstCycle = Mathf.FloorToInt(from / len);
            int lastCycle = Mathf.FloorToInt(to / len);
            for (int cycle = firstCycle; cycle <= lastCycle && cycle - firstCycle < 100; cycle++)
            {
                float start = cycle * len;
                foreach (var e in events)
                {
                    float at = start + e.time;
                    if (at > from && at <= to || (from == 0f && at == 0f)) Fire(e, go);
                }
            }
        }

        void Fire(AnimationEvent e, GameObject go)
        {
            if (!go || !m_enabled) return;
            var sent = e.Copy();
            sent.m_state = this;
            sent.Send(go);
        }
    }

    /// <summary>The legacy Animation component: named states of clips, played, cross-faded and queued.</summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        internal AnimationClip m_clip;
        internal WrapMode m_wrapMode = WrapMode.Default;
        internal List<AnimationState> m_states = new List<AnimationState>();
        internal List<KeyValuePair<AnimationState, QueueMode>> m_queue = new List<KeyValuePair<AnimationState, QueueMode>>();

        public bool playAutomatically = true;
        /// <summary>
        /// animatePhysics is stored but nothing here reads it, so states always advance in
        /// RunUpdate by Time.deltaTime. In Unity, setting it makes the animation run in the physics
        /// loop instead.
        /// </summary>
        public bool animatePhysics;
        /// <summary>
        /// cullingType is not read here either, so an object animates as with AlwaysAnimate even
        /// when it is off-screen. In Unity, BasedOnRenderers stops animating while the object's
        /// renderers are not visible.
        /// </summary>
        public AnimationCullingType cullingType = AnimationCullingType.BasedOnRenderers;
        /// <summary>
        /// In Unity, localBounds drives culling under BasedOnUserBounds. This stub keeps the value,
        /// but nothing reads it.
        /// </summary>
        public Bounds localBounds;

        /// <summary>The default clip (Play() plays it).</summary>
        public AnimationClip clip
        {
            get { return m_clip; }
            set { m_clip = value; }
        }

        /// <summary>Sets the wrap mode of every state, and of those added later whose clip has none.</summary>
        public WrapMode wrapMode
        {
            get { return m_wrapMode; }
            set
            {
                m_wrapMode = value;
                foreach (var s in m_states) s.m_wrapMode = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (var s in m_states)
                    if (s.m_enabled) return true;
                return false;
            }
        }

        public AnimationState this[string name] { get { return FindState(name); } }

        internal AnimationState FindState(string name)
        {
            if (name == null) return null;
            foreach (var s in m_states)
                if (s.m_name == name && !s.m_queuedCopy) return s;
            // An Animation of a placeholder (missing art) has a blank clip for any name asked of it.
            if (m_gameObject != null && m_gameObject.m_placeholder && name.Length > 0)
            {
                var state = new AnimationState(this, Resources.Load<AnimationClip>(name), name);
                m_states.Add(state);
                return state;
            }
            return null;
        }

        public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }

        public int GetClipCount() { return m_states.Count; }

        public AnimationClip GetClip(string name)
        {
            var s = FindState(name);
            return s != null ? s.m_clip : null;
        }

        // ---- clips ----

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) throw new NullReferenceException("The clip to add is null.");
            if (newName == null) throw new ArgumentNullException("newName");
            var existing = FindState(newName);
            if (existing != null)
            {
                existing.m_clip = clip;
                return;
            }
            m_states.Add(new AnimationState(this, clip, newName));
        }

        /// <summary>Adds the frames firstFrame..lastFrame of a clip as a clip of its own.</summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame)
        {
            AddClip(clip, newName, firstFrame, lastFrame, false);
        }

        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame)
        {
            if (clip == null) throw new NullReferenceException("The clip to add is null.");
            var part = new AnimationClip();
            part.m_name = newName;
            part.wrapMode = clip.wrapMode;
            part.legacy = clip.legacy;
            part.m_frameRate = clip.m_frameRate;
            float rate = clip.m_frameRate > 0f ? clip.m_frameRate : 60f;
            float start = Mathf.Clamp(firstFrame / rate, 0f, clip.m_length);
            float end = Mathf.Clamp(lastFrame / rate, start, clip.m_length);
            part.m_length = end - start + (addLoopFrame ? 1f / rate : 0f);
            var events = new List<AnimationEvent>();
            foreach (var e in clip.m_events)
                if (e.time >= start && e.time <= end)
                {
                    var c = e.Copy();
                    c.time -= start;
                    events.Add(c);
                }
            part.m_events = events.ToArray();
            AddClip(part, newName);
        }

        public void RemoveClip(AnimationClip clip)
        {
            if (clip == null) throw new NullReferenceException("The clip to remove is null.");
            m_states.RemoveAll(s => ReferenceEquals(s.m_clip, clip));
            m_queue.RemoveAll(q => ReferenceEquals(q.Key.m_clip, clip));
        }

        public void RemoveClip(string clipName)
        {
            m_states.RemoveAll(s => s.m_name == clipName);
            m_queue.RemoveAll(q => q.Key.m_name == clipName);
        }

        /// <summary>The state of a name; the default clip gets one on first use.</summary>
        AnimationState StateToPlay(string name)
        {
            var s = FindState(name);
            if (s == null && m_clip != null && m_clip.name == name)
            {
                s = new AnimationState(this, m_clip, name);
                m_states.Add(s);
            }
            if (s == null)
                Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + name + "' or call this function only for existing animations.", this);
            return s;
        }

        void StopOthers(AnimationState keep, PlayMode mode)
        {
            foreach (var s in m_states)
                if (!ReferenceEquals(s, keep) && (mode == PlayMode.StopAll || s.m_layer == keep.m_layer)) s.Stop();
            m_states.RemoveAll(s => s.m_queuedCopy && !s.m_enabled);
        }

        // ---- playing ----

        public bool Play() { return Play(PlayMode.StopSameLayer); }

        public bool Play(PlayMode mode)
        {
            if (m_clip == null) return false;
            return Play(m_clip.name, mode);
        }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        /// <summary>Plays a state at full weight, stopping the others of its layer (or all); a state
        /// already playing goes on from where it is.</summary>
        public bool Play(string animation, PlayMode mode)
        {
            var s = StateToPlay(animation);
            if (s == null) return false;
            StopOthers(s, mode);
            s.Start(1f);
            return true;
        }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }

        /// <summary>Fades a state in over fadeLength and the others of its layer (or all) out, stopping them when out.</summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            var s = StateToPlay(animation);
            if (s == null) return;
            if (!s.m_enabled) s.Start(0f);
            s.FadeTo(1f, fadeLength, false);
            foreach (var other in m_states)
                if (!ReferenceEquals(other, s) && other.m_enabled && (mode == PlayMode.StopAll || other.m_layer == s.m_layer))
                    other.FadeTo(0f, fadeLength, true);
        }

        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

        /// <summary>Fades a state's weight toward a target over fadeLength, leaving the others as they are.</summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            var s = StateToPlay(animation);
            if (s == null) return;
            if (!s.m_enabled) s.Start(0f);
            s.FadeTo(targetWeight, fadeLength, false);
        }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

        /// <summary>Plays a copy of the state once the others of its layer are done (or at once).</summary>
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            var s = StateToPlay(animation);
            if (s == null) return null;
            var copy = new AnimationState(this, s.m_clip, s.m_name)
            {
                m_queuedCopy = true,
                m_layer = s.m_layer,
                m_speed = s.m_speed,
                m_wrapMode = s.m_wrapMode,
                m_blendMode = s.m_blendMode,
            };
            m_states.Add(copy);
            if (queue == QueueMode.PlayNow)
            {
                StopOthers(copy, mode);
                copy.Start(1f);
            }
            else
            {
                m_queue.Add(new KeyValuePair<AnimationState, QueueMode>(copy, queue));
                StartQueued();
            }
            return copy;
        }

        public AnimationState CrossFadeQueued(string animation) { return CrossFadeQueued(animation, 0.3f, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength) { return CrossFadeQueued(animation, fadeLength, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return CrossFadeQueued(animation, fadeLength, queue, PlayMode.StopSameLayer); }

        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode)
        {
            // Without poses a fade in changes only the weight; the queued copy starts at full weight.
            return PlayQueued(animation, queue, mode);
        }

        /// <summary>Starts the queued copies whose layer has nothing else playing.</summary>
        void StartQueued()
        {
            for (int i = 0; i < m_queue.Count; i++)
            {
                var q = m_queue[i].Key;
                bool busy = false;
                foreach (var s in m_states)
                    if (!ReferenceEquals(s, q) && s.m_enabled && s.m_layer == q.m_layer) { busy = true; break; }
                if (busy) continue;
                m_queue.RemoveAt(i--);
                q.Start(1f);
            }
        }

        public void Stop()
        {
            foreach (var s in m_states) s.Stop();
            m_queue.Clear();
            m_states.RemoveAll(s => s.m_queuedCopy);
        }

        public void Stop(string name)
        {
            foreach (var s in m_states)
                if (s.m_name == name) s.Stop();
            m_queue.RemoveAll(q => q.Key.m_name == name);
            m_states.RemoveAll(s => s.m_queuedCopy && s.m_name == name);
        }

        public bool IsPlaying(string name)
        {
            foreach (var s in m_states)
                if (s.m_name == name && s.m_enabled) return true;
            return false;
        }

        public void Rewind()
        {
            foreach (var s in m_states) s.m_time = 0f;
        }

        public void Rewind(string name)
        {
            foreach (var s in m_states)
                if (s.m_name == name) s.m_time = 0f;
        }

        /// <summary>Poses the object for the current states: nothing to pose here.</summary>
        public void Sample() { }

        /// <summary>
        /// Unity sets the speeds of the states on that layer so their normalized times stay in
        /// step. This stub changes nothing, so each state keeps its own speed and ends at its own
        /// length.
        /// </summary>
        public void SyncLayer(int layer) { }

        // ---- engine hooks ----

        internal override bool TakesFrameCalls { get { return true; } }

        internal override void RunOnEnable()
        {
            if (playAutomatically && m_clip != null && !isPlaying) Play();
        }

        /// <summary>Advances the playing states by the frame's game time (after the scripts' Update, as Unity does).</summary>
        internal override void RunUpdate()
        {
            float dt = Time.deltaTime;
            var go = m_gameObject;
            foreach (var s in m_states.ToArray())
            {
                if (m_destroyed || !m_enabled) return;
                s.Advance(dt, go);
            }
            m_states.RemoveAll(s => s.m_queuedCopy && !s.m_enabled && !m_queue.Exists(q => ReferenceEquals(q.Key, s)));
            if (m_queue.Count > 0) StartQueued();
        }

        /// <summary>A copy carries copies of the states (clips shared), not the original's.</summary>
        internal override void OnCloned(Object original)
        {
            var src = (Animation)original;
            m_states = new List<AnimationState>();
            m_queue = new List<KeyValuePair<AnimationState, QueueMode>>();
            foreach (var s in src.m_states)
            {
                if (s.m_queuedCopy) continue;
                m_states.Add(new AnimationState(this, s.m_clip, s.m_name)
                {
                    m_layer = s.m_layer,
                    m_speed = s.m_speed,
                    m_wrapMode = s.m_wrapMode,
                    m_blendMode = s.m_blendMode,
                });
            }
        }
    }
}
