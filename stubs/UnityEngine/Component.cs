// Stand-in for the Unity engine: Component and Behaviour (what hangs on a GameObject).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        /// <summary>Awake has run (or, for engine components, the object became live once).</summary>
        internal bool m_awake;
        /// <summary>OnEnable has run and OnDisable not since.</summary>
        internal bool m_onEnableActive;
        internal bool m_started;

        internal override bool IsAlive { get { return !m_destroyed && !ReferenceEquals(m_gameObject, null); } }

        internal void ThrowIfDestroyed()
        {
            if (m_destroyed)
                throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        public GameObject gameObject
        {
            get { ThrowIfDestroyed(); return m_gameObject; }
        }

        public Transform transform
        {
            get { ThrowIfDestroyed(); return m_gameObject == null ? null : m_gameObject.m_transform; }
        }

        internal override string GetNameInternal() { return m_gameObject == null ? m_name : m_gameObject.m_name; }

        internal override void SetNameInternal(string value)
        {
            if (m_gameObject == null) m_name = value ?? "";
            else m_gameObject.m_name = value ?? "";
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

        // ---- lifecycle hooks (MonoBehaviour sends the script messages; engine components may override) ----

        /// <summary>Whether the component counts as enabled (Behaviour.enabled; always for others).</summary>
        internal virtual bool EnabledForLifecycle { get { return true; } }
        /// <summary>Whether the frame loop should call RunStart/RunUpdate/... on it.</summary>
        internal virtual bool TakesFrameCalls { get { return false; } }
        internal virtual void RunAwake() { }
        internal virtual void RunOnEnable() { }
        internal virtual void RunOnDisable() { }
        internal virtual void RunOnDestroy() { }
        internal virtual void RunStart() { }
        internal virtual void RunFixedUpdate() { }
        internal virtual void RunUpdate() { }
        internal virtual void RunLateUpdate() { }
        /// <summary>Called when the component's GameObject is no longer live (stops coroutines).</summary>
        internal virtual void OnLeftLiveState() { }

        // ---- forwarding to the GameObject ----

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { gameObject.GetComponents(results); }
        public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
        public void GetComponents(Type type, List<Component> results) { gameObject.GetComponents(type, results); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type t) { return gameObject.GetComponentInChildren(t); }
        public Component GetComponentInChildren(Type t, bool includeInactive) { return gameObject.GetComponentInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { gameObject.GetComponentsInChildren(results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { gameObject.GetComponentsInChildren(includeInactive, result); }
        public Component[] GetComponentsInChildren(Type t) { return gameObject.GetComponentsInChildren(t); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return gameObject.GetComponentsInChildren(t, includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T GetComponentInParent<T>(bool includeInactive) { return gameObject.GetComponentInParent<T>(includeInactive); }
        public Component GetComponentInParent(Type t) { return gameObject.GetComponentInParent(t); }
        public T[] GetComponentsInParent<T>() { return gameObject.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return gameObject.GetComponentsInParent<T>(includeInactive); }
        public Component[] GetComponentsInParent(Type t) { return gameObject.GetComponentsInParent(t); }
        public Component[] GetComponentsInParent(Type t, bool includeInactive) { return gameObject.GetComponentsInParent(t, includeInactive); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, parameter, options); }
        public void SendMessageUpwards(string methodName) { gameObject.SendMessageUpwards(methodName); }
        public void SendMessageUpwards(string methodName, object value) { gameObject.SendMessageUpwards(methodName, value); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { gameObject.SendMessageUpwards(methodName, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { gameObject.SendMessageUpwards(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        /// <summary>
        /// Neither reading nor setting enabled checks whether the Behaviour has been destroyed in
        /// this stub, so both go on working on a destroyed one, unlike Unity, which throws
        /// MissingReferenceException there.
        /// </summary>
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                Lifecycle.RefreshComponent(this);
            }
        }

        /// <summary>
        /// On a destroyed Behaviour this stub gives false, unlike Unity, which throws
        /// MissingReferenceException when the property is read.
        /// </summary>
        public bool isActiveAndEnabled
        {
            get { return m_enabled && !m_destroyed && m_gameObject != null && m_gameObject.IsLive; }
        }

        internal override bool EnabledForLifecycle { get { return m_enabled; } }
    }
}
