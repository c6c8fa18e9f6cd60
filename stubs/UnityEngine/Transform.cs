// Stand-in for the Unity engine: Transform (hierarchy, local and world position/rotation/scale).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1,
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        protected internal Transform() { }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            ThrowIfDestroyed();
            if (ReferenceEquals(parent, null) || parent.m_destroyed) parent = null;
            if (ReferenceEquals(parent, m_parent)) return;
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot make '" + name + "' a child of itself or of one of its children.", this);
                return;
            }
            Vector3 worldPos = default(Vector3), worldScale = default(Vector3);
            Quaternion worldRot = default(Quaternion);
            if (worldPositionStays)
            {
                worldPos = position;
                worldRot = rotation;
                worldScale = lossyScale;
            }
            var go = m_gameObject;
            DetachRaw();
            bool inScene = parent != null ? parent.m_gameObject.m_inScene : go.m_inScene;
            if (parent != null)
            {
                m_parent = parent;
                parent.m_children.Add(this);
            }
            if (inScene != go.m_inScene) SceneRegistry.SetInScene(go, inScene);
            if (parent == null && go.m_inScene) SceneRegistry.AddRoot(go);
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                m_localScale = new Vector3(SafeDiv(worldScale.x, ps.x), SafeDiv(worldScale.y, ps.y), SafeDiv(worldScale.z, ps.z));
            }
            Lifecycle.RefreshSubtree(go);
        }

        /// <summary>Removes this transform from its parent's children (or from the scene roots).</summary>
        internal void DetachRaw()
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent = null;
            }
            else
            {
                SceneRegistry.RemoveRoot(m_gameObject);
            }
        }

        /// <summary>Attaches under a parent without lifecycle work (building hierarchies).</summary>
        internal void AttachRaw(Transform parent)
        {
            m_parent = parent;
            parent.m_children.Add(this);
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.m_parent != null) t = t.m_parent;
                return t;
            }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index)
        {
            // A placeholder (missing art) holds the children its code asks for, each named by its
            // place, as the rows of a list are.
            while (index >= m_children.Count && index >= 0 && m_gameObject.m_placeholder)
                Placeholders.MakeChild(m_gameObject, m_children.Count.ToString());
            if (index < 0 || index >= m_children.Count)
                throw new UnityException("Transform child out of bounds");
            return m_children[index];
        }

        public bool IsChildOf(Transform parent)
        {
            if (ReferenceEquals(parent, null)) return false;
            for (var t = this; t != null; t = t.m_parent)
                if (ReferenceEquals(t, parent)) return true;
            return false;
        }

        /// <summary>Finds a child by name or by a path of names separated by '/'. Under a placeholder
        /// (missing art) a missing path is made of blank children.</summary>
        public Transform Find(string n)
        {
            ThrowIfDestroyed();
            if (n == null) throw new ArgumentNullException("n");
            var t = FindPath(n);
            if (t == null && m_gameObject.m_placeholder)
                t = Placeholders.MakePath(this, n);
            return t;
        }

        /// <summary>The old name of Find.</summary>
        public Transform FindChild(string n) { return Find(n); }

        internal Transform FindPath(string path)
        {
            var parts = path.Split('/');
            return FindPath(parts, 0);
        }

        Transform FindPath(string[] parts, int index)
        {
            while (index < parts.Length && parts[index].Length == 0) index++;
            if (index >= parts.Length) return this;
            var part = parts[index];
            if (part == "..")
                return m_parent == null ? null : m_parent.FindPath(parts, index + 1);
            for (int i = 0; i < m_children.Count; i++)
            {
                var child = m_children[i];
                if (child.m_gameObject.m_name != part) continue;
                var found = child.FindPath(parts, index + 1);
                if (found != null) return found;
            }
            return null;
        }

        List<Transform> SiblingList()
        {
            return m_parent != null ? m_parent.m_children : SceneRegistry.RootTransforms(m_gameObject);
        }

        public int GetSiblingIndex()
        {
            var list = SiblingList();
            return list == null ? 0 : Math.Max(0, list.IndexOf(this));
        }

        public void SetSiblingIndex(int index)
        {
            if (m_parent == null)
            {
                SceneRegistry.SetRootIndex(m_gameObject, index);
                return;
            }
            var list = m_parent.m_children;
            list.Remove(this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void DetachChildren()
        {
            foreach (var child in m_children.ToArray())
                child.SetParent(null, true);
        }

        public IEnumerator GetEnumerator() { return new ChildEnumerator(this); }

        sealed class ChildEnumerator : IEnumerator
        {
            readonly Transform m_outer;
            int m_index = -1;
            public ChildEnumerator(Transform outer) { m_outer = outer; }
            public object Current { get { return m_outer.GetChild(m_index); } }
            public bool MoveNext() { m_index++; return m_index < m_outer.childCount; }
            public void Reset() { m_index = -1; }
        }

        // ---- local values ----

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value.normalized; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        // ---- world values ----

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set
            {
                var q = value.normalized;
                m_localRotation = m_parent == null ? q : Quaternion.Inverse(m_parent.rotation) * q;
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // This is the plain per-axis product of the local scales up the chain, with rotations
            // left out; Unity derives lossyScale from the world matrix, so under a rotated parent
            // with uneven scale the two give different values.
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return m_parent == null ? local : m_parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        // ---- conversions between spaces ----

        public Vector3 TransformPoint(Vector3 position)
        {
            var p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, position);
            return m_parent == null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var p = m_parent == null ? position : m_parent.InverseTransformPoint(position);
            var v = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
            return new Vector3(SafeDiv(v.x, m_localScale.x), SafeDiv(v.y, m_localScale.y), SafeDiv(v.z, m_localScale.z));
        }

        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
        public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }

        static float SafeDiv(float a, float b) { return b == 0f ? 0f : a / b; }

        // ---- movement ----

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World) position += translation;
            else position += TransformDirection(translation);
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Translate(Vector3 translation, Transform relativeTo)
        {
            if (relativeTo != null) position += relativeTo.TransformDirection(translation);
            else position += translation;
        }

        public void Translate(float x, float y, float z, Transform relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_localRotation * q;
            else rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = m_localRotation * q;
            else rotation = q * rotation;
        }

        public void LookAt(Transform target) { LookAt(target, Vector3.up); }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            if (target != null) LookAt(target.position, worldUp);
        }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude < 1e-12f) return;
            rotation = Quaternion.LookRotation(dir, worldUp);
        }
    }
}
