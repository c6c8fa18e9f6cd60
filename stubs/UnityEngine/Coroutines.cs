// Stand-in for the Unity engine: coroutines, yield instructions and Invoke, run on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A yield instruction that waits while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }

        public override void Reset() { m_WaitUntil = -1f; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone = true;
        public bool isDone { get { return m_isDone; } }
        /// <summary>
        /// Progress here is only 0 or 1, following isDone, unlike Unity, which reports a fraction
        /// while the operation runs.
        /// </summary>
        public float progress { get { return m_isDone ? 1f : 0f; } }
        /// <summary>
        /// priority and allowSceneActivation are only stored and change nothing in this stub,
        /// unlike Unity, where they order loads and hold a loaded scene back from activating.
        /// </summary>
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        internal ResourceRequest(Object asset) { m_asset = asset; }
        public Object asset { get { return m_asset; } }
    }

    /// <summary>A running coroutine, as returned by StartCoroutine; can be yielded to wait for it.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal bool m_completed;
        internal List<Coroutine> m_waiters;
        internal CoroutineScheduler.Wait m_wait;
        internal double m_until;
        internal AsyncOperation m_operation;
        internal int m_yieldFrame;

        internal Coroutine() { }
    }

    internal static class CoroutineScheduler
    {
        internal enum Wait { None, NextFrame, Seconds, Operation, EndOfFrame, FixedUpdate, Coroutine }

        static List<Coroutine> s_frame = new List<Coroutine>();
        static List<Coroutine> s_endOfFrame = new List<Coroutine>();
        static List<Coroutine> s_fixed = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            c.m_stack.Push(routine);
            owner.m_coroutines.Add(c);
            Step(c);
            return c;
        }

        /// <summary>Runs the coroutine until it yields something that waits, or ends.</summary>
        static void Step(Coroutine c)
        {
            c.m_wait = Wait.None;
            while (!c.m_done)
            {
                var top = c.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_owner);
                    End(c, false);
                    return;
                }
                if (c.m_done) return;
                if (!moved)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0)
                    {
                        End(c, true);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                c.m_yieldFrame = Time.frameCount;
                if (y == null)
                {
                    Suspend(c, Wait.NextFrame, s_frame);
                    return;
                }
                if (y is WaitForSeconds w)
                {
                    c.m_until = Time.s_time + w.m_Seconds;
                    Suspend(c, Wait.Seconds, s_frame);
                    return;
                }
                if (y is WaitForEndOfFrame)
                {
                    Suspend(c, Wait.EndOfFrame, s_endOfFrame);
                    return;
                }
                if (y is WaitForFixedUpdate)
                {
                    Suspend(c, Wait.FixedUpdate, s_fixed);
                    return;
                }
                if (y is Coroutine other)
                {
                    if (other.m_completed) continue;
                    if (other.m_done)
                    {
                        // Stopped or failed: as in Unity, whoever waits on it is never resumed.
                        c.m_wait = Wait.Coroutine;
                        return;
                    }
                    if (other.m_waiters == null) other.m_waiters = new List<Coroutine>();
                    other.m_waiters.Add(c);
                    c.m_wait = Wait.Coroutine;
                    return;
                }
                if (y is AsyncOperation op)
                {
                    c.m_operation = op;
                    Suspend(c, Wait.Operation, s_frame);
                    return;
                }
                if (y is IEnumerator nested)
                {
                    c.m_stack.Push(nested);
                    continue;
                }
                // Anything else waits one frame, as Unity does.
                Suspend(c, Wait.NextFrame, s_frame);
                return;
            }
        }

        static void Suspend(Coroutine c, Wait wait, List<Coroutine> list)
        {
            c.m_wait = wait;
            list.Add(c);
        }

        static void End(Coroutine c, bool completed)
        {
            c.m_done = true;
            c.m_completed = completed;
            c.m_wait = Wait.None;
            c.m_owner.m_coroutines.Remove(c);
            if (!completed || c.m_waiters == null) return;
            var waiters = c.m_waiters;
            c.m_waiters = null;
            foreach (var w in waiters)
                if (!w.m_done) Step(w);
        }

        internal static void Stop(Coroutine c)
        {
            if (c.m_done) return;
            c.m_done = true;
            c.m_wait = Wait.None;
            c.m_owner.m_coroutines.Remove(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (owner.m_coroutines.Count == 0) return;
            foreach (var c in owner.m_coroutines.ToArray()) Stop(c);
        }

        static bool Ready(Coroutine c)
        {
            if (c.m_yieldFrame >= Time.frameCount) return false;
            switch (c.m_wait)
            {
                case Wait.Seconds: return Time.s_time >= c.m_until;
                case Wait.Operation: return c.m_operation.isDone;
                default: return true;
            }
        }

        /// <summary>After Update: `yield return null`, WaitForSeconds, operations.</summary>
        internal static void RunFramePhase()
        {
            if (s_frame.Count == 0) return;
            var list = s_frame;
            s_frame = new List<Coroutine>();
            var ready = new List<Coroutine>();
            foreach (var c in list)
            {
                if (c.m_done) continue;
                if (Ready(c)) ready.Add(c);
                else s_frame.Add(c);
            }
            foreach (var c in ready)
                if (!c.m_done) Step(c);
        }

        internal static void RunEndOfFramePhase()
        {
            RunAll(ref s_endOfFrame);
        }

        internal static void RunFixedPhase()
        {
            RunAll(ref s_fixed);
        }

        static void RunAll(ref List<Coroutine> waiting)
        {
            if (waiting.Count == 0) return;
            var list = waiting;
            waiting = new List<Coroutine>();
            foreach (var c in list)
                if (!c.m_done) Step(c);
        }

        internal static void Reset()
        {
            foreach (var c in s_frame) c.m_done = true;
            foreach (var c in s_endOfFrame) c.m_done = true;
            foreach (var c in s_fixed) c.m_done = true;
            s_frame = new List<Coroutine>();
            s_endOfFrame = new List<Coroutine>();
            s_fixed = new List<Coroutine>();
        }
    }

    internal static class InvokeScheduler
    {
        sealed class Call
        {
            public MonoBehaviour owner;
            public string name;
            public double due;
            public float repeatRate;
            public bool cancelled;
        }

        static List<Call> s_calls = new List<Call>();

        internal static void Schedule(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            if (owner.m_destroyed) return;
            s_calls.Add(new Call { owner = owner, name = methodName, due = Time.s_time + Math.Max(0f, time), repeatRate = repeatRate });
        }

        internal static void Cancel(MonoBehaviour owner, string methodName)
        {
            foreach (var c in s_calls)
                if (ReferenceEquals(c.owner, owner) && (methodName == null || c.name == methodName)) c.cancelled = true;
            s_calls.RemoveAll(c => c.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            foreach (var c in s_calls)
                if (!c.cancelled && ReferenceEquals(c.owner, owner) && (methodName == null || c.name == methodName)) return true;
            return false;
        }

        internal static void RunDue()
        {
            if (s_calls.Count == 0) return;
            double now = Time.s_time;
            var due = new List<Call>();
            foreach (var c in s_calls)
                if (!c.cancelled && c.due <= now) due.Add(c);
            if (due.Count == 0) return;
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (var c in due)
            {
                if (c.cancelled) continue;
                if (c.owner.m_destroyed || ReferenceEquals(c.owner.m_gameObject, null))
                {
                    c.cancelled = true;
                    continue;
                }
                if (c.repeatRate > 0f) c.due += c.repeatRate;
                else c.cancelled = true;
                var method = Messages.FindMethod(c.owner.GetType(), c.name, null, null);
                if (method == null)
                    Debug.LogError("Trying to Invoke method: " + c.owner.GetType().Name + "." + c.name + " couldn't be called.", c.owner);
                else
                    Messages.Call(method, c.owner);
            }
            s_calls.RemoveAll(c => c.cancelled);
        }

        internal static void Reset() { s_calls = new List<Call>(); }
    }
}
