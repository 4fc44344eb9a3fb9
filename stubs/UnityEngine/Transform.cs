// Stand-in for the Unity engine (UnityEngine.Transform): the hierarchy and the place of an object. World values go
// through the parents' position and scale; rotation does not move children here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// World Euler angles add the parents' angles per axis, where Unity composes rotations, so
    /// results differ from Unity's once more than one axis turns.
    /// </summary>
    public class Transform : Component, IEnumerable {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> m_Children = new List<Transform>();
        [NonSerialized] Vector3 m_LocalPosition;
        [NonSerialized] Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] Vector3 m_LocalEuler;

        internal void CopyFrom(Transform other) {
            m_GameObject = other.m_GameObject;
            m_Awoken = other.m_Awoken;
            m_Parent = other.m_Parent;
            m_Children = other.m_Children;
            m_LocalPosition = other.m_LocalPosition;
            m_LocalScale = other.m_LocalScale;
            m_LocalEuler = other.m_LocalEuler;
            if (m_Parent != null) {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(other)] = this;
            }
            foreach (Transform child in m_Children) {
                child.m_Parent = this;
            }
        }

        public Vector3 localPosition {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles {
            get { return m_LocalEuler; }
            set { m_LocalEuler = value; }
        }

        public Quaternion localRotation {
            set { m_LocalEuler = value.eulerAngles; }
        }

        public Vector3 lossyScale {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 position {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : Divide(value - m_Parent.position, m_Parent.lossyScale); }
        }

        public Vector3 eulerAngles {
            get { return m_Parent == null ? m_LocalEuler : m_Parent.eulerAngles + m_LocalEuler; }
            set { m_LocalEuler = m_Parent == null ? value : value - m_Parent.eulerAngles; }
        }

        static Vector3 Divide(Vector3 v, Vector3 s) {
            return new Vector3(s.x == 0 ? v.x : v.x / s.x, s.y == 0 ? v.y : v.y / s.y, s.z == 0 ? v.z : v.z / s.z);
        }

        public Transform parent {
            get { return m_Parent; }
        }

        public Transform root {
            get { return m_Parent == null ? this : m_Parent.root; }
        }

        public int childCount {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index) {
            // An index out of range throws the list's ArgumentOutOfRangeException, where Unity
            // throws a UnityException.
            return m_Children[index];
        }

        public void SetParent(Transform p) {
            SetParent(p, true);
        }

        /// <summary>Keeps the world position and scale unless told not to; activation follows the new
        /// parent.</summary>
        public void SetParent(Transform p, bool worldPositionStays) {
            if (p == m_Parent) { return; }
            bool wasActive = m_GameObject.activeInHierarchy;
            Vector3 worldPos = position;
            Vector3 worldScale = lossyScale;
            Vector3 worldEuler = eulerAngles;
            if (m_Parent != null) { m_Parent.m_Children.Remove(this); }
            m_Parent = p;
            if (p != null) { p.m_Children.Add(this); }
            if (worldPositionStays) {
                position = worldPos;
                m_LocalScale = p == null ? worldScale : Divide(worldScale, p.lossyScale);
                eulerAngles = worldEuler;
            }
            bool nowActive = m_GameObject.activeInHierarchy;
            if (!wasActive && nowActive) {
                Engine.Activate(m_GameObject);
            }
            else if (wasActive && !nowActive) {
                Engine.Deactivate(m_GameObject);
            }
        }

        /// <summary>A direct child by name, or a path of names split by '/'; inactive children count.</summary>
        public Transform Find(string n) {
            Transform current = this;
            foreach (string part in n.Split('/')) {
                Transform next = null;
                foreach (Transform child in current.m_Children) {
                    if (child.name == part) {
                        next = child;
                        break;
                    }
                }
                if (next == null) { return null; }
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex() {
            // Unity gives a root object its index among the scene's root objects; this stub gives
            // 0.
            return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
        }

        public void SetSiblingIndex(int index) {
            // Unity also reorders root objects within the scene; here a root object keeps its
            // place.
            if (m_Parent == null) { return; }
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(Math.Max(0, Math.Min(index, m_Parent.m_Children.Count)), this);
        }

        public IEnumerator GetEnumerator() {
            return m_Children.ToArray().GetEnumerator();
        }
    }
}
