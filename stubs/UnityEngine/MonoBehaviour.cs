// Stand-in for the Unity engine: MonoBehaviour (script messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        MessageTable m_table;

        internal MessageTable Table
        {
            get { return m_table ?? (m_table = MessageTable.For(GetType())); }
        }

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) { Debug.Log(message); }

        // ---- script messages ----

        internal override bool TakesFrameCalls { get { return true; } }
        internal override void RunAwake() { Messages.Call(Table.Awake, this); }
        internal override void RunOnEnable() { Messages.Call(Table.OnEnable, this); }
        internal override void RunOnDisable() { Messages.Call(Table.OnDisable, this); }

        internal override void RunOnDestroy()
        {
            CoroutineScheduler.StopAll(this);
            InvokeScheduler.Cancel(this, null);
            Messages.Call(Table.OnDestroy, this);
        }

        internal override void RunStart()
        {
            var m = Table.Start;
            if (m == null) return;
            var result = Messages.Call(m, this);
            if (result is IEnumerator routine && m_gameObject != null && m_gameObject.IsLive && !m_destroyed)
                CoroutineScheduler.Start(this, routine, null);
        }

        internal override void RunFixedUpdate() { if (Table.FixedUpdate != null) Messages.Call(Table.FixedUpdate, this); }
        internal override void RunUpdate() { if (Table.Update != null) Messages.Call(Table.Update, this); }
        internal override void RunLateUpdate() { if (Table.LateUpdate != null) Messages.Call(Table.LateUpdate, this); }
        internal override void OnLeftLiveState() { CoroutineScheduler.StopAll(this); }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine continue failure: routine is null", this);
                return null;
            }
            if (!CanStartCoroutine()) return null;
            return CoroutineScheduler.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Messages.FindMethod(GetType(), methodName, value, typeof(IEnumerator));
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
                return null;
            }
            if (!CanStartCoroutine()) return null;
            var args = method.GetParameters().Length == 0 ? null : new[] { value };
            var routine = Messages.Call(method, this, args) as IEnumerator;
            if (routine == null) return null;
            return CoroutineScheduler.Start(this, routine, methodName);
        }

        bool CanStartCoroutine()
        {
            if (m_destroyed || m_gameObject == null) return false;
            if (!m_gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m_gameObject.m_name + "' is inactive!", this);
                return false;
            }
            return true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            foreach (var c in m_coroutines.ToArray())
                if (ReferenceEquals(c.m_routine, routine)) CoroutineScheduler.Stop(c);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null || !ReferenceEquals(routine.m_owner, this)) return;
            CoroutineScheduler.Stop(routine);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in m_coroutines.ToArray())
                if (c.m_methodName == methodName) CoroutineScheduler.Stop(c);
        }

        public void StopAllCoroutines() { CoroutineScheduler.StopAll(this); }

        // ---- Invoke ----

        public void Invoke(string methodName, float time)
        {
            InvokeScheduler.Schedule(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f && repeatRate != 0f)
                throw new UnityException("Invoke repeat rate has to be larger than 0.00001F)");
            InvokeScheduler.Schedule(this, methodName, time, repeatRate <= 0f ? -1f : repeatRate);
        }

        public void CancelInvoke() { InvokeScheduler.Cancel(this, null); }
        public void CancelInvoke(string methodName) { InvokeScheduler.Cancel(this, methodName ?? ""); }
        public bool IsInvoking() { return InvokeScheduler.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return InvokeScheduler.IsInvoking(this, methodName ?? ""); }
    }
}
