// Stand-in for the Unity engine (UnityEngine.Component): what sits on a GameObject.
using System;

namespace UnityEngine {
    public class Component : Object {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool m_Awoken;

        public GameObject gameObject {
            get { return m_GameObject; }
        }

        public Transform transform {
            get { return m_GameObject.m_Transform; }
        }

        public override string name {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>() {
            return m_GameObject.GetComponentInParent<T>();
        }
    }
}
