// Stand-in for the Unity engine (UnityEngine.GameObject): a named node holding a Transform and components, with
// active state and messages found by name.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class GameObject : Object {
        [NonSerialized] internal List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_KeepOnLoad;
        [NonSerialized] internal Transform m_Transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, true) {
        }

        public GameObject(string name, params Type[] components) : this(name, true) {
            foreach (Type type in components) {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool register) {
            m_Name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (register) {
                Engine.objects.Add(this);
            }
        }

        public Transform transform {
            get { return m_Transform; }
        }

        public GameObject gameObject {
            get { return this; }
        }

        public bool activeSelf {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy {
            get {
                for (Transform t = m_Transform; t != null; t = t.m_Parent) {
                    if (!t.m_GameObject.m_ActiveSelf) { return false; }
                }
                return !m_Destroyed;
            }
        }

        public void SetActive(bool value) {
            if (m_ActiveSelf == value || m_Destroyed) { return; }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            bool nowActive = activeInHierarchy;
            if (!wasActive && nowActive) {
                Engine.Activate(this);
            }
            else if (wasActive && !nowActive) {
                Engine.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            if (typeof(RectTransform).IsAssignableFrom(type)) {
                return MakeRectTransform();
            }
            // Only UnityEngine.UI types get a RectTransform added; RequireComponent attributes,
            // which Unity follows when adding a component, are not read here.
            if (type.Namespace == "UnityEngine.UI") {
                MakeRectTransform();
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) {
                Engine.behaviours.Add(mb);
            }
            if (activeInHierarchy) {
                Engine.Wake(c);
            }
            return c;
        }

        /// <summary>UI objects carry a RectTransform: the Transform is swapped for one with the same place and
        /// children.</summary>
        internal RectTransform MakeRectTransform() {
            if (m_Transform is RectTransform rt) { return rt; }
            var r = new RectTransform();
            r.CopyFrom(m_Transform);
            m_Components[m_Components.IndexOf(m_Transform)] = r;
            m_Transform = r;
            return r;
        }

        public T GetComponent<T>() {
            foreach (Component c in m_Components) {
                if (c is T t) { return t; }
            }
            return default(T);
        }

        public Component GetComponent(Type type) {
            foreach (Component c in m_Components) {
                if (type.IsInstanceOfType(c)) { return c; }
            }
            return null;
        }

        public T[] GetComponents<T>() {
            var list = new List<T>();
            foreach (Component c in m_Components) {
                if (c is T t) { list.Add(t); }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list) {
            if (!includeInactive && !go.activeInHierarchy) { return; }
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.m_Transform.m_Children) {
                Collect(child.m_GameObject, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>() {
            // Inactive objects are searched too, while Unity's GetComponentInParent without
            // includeInactive only returns components on active objects.
            for (Transform t = m_Transform; t != null; t = t.m_Parent) {
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null) { return found; }
            }
            return default(T);
        }

        /// <summary>Calls the method of that name, private too, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null) {
            // Having no receiver is silently fine here, while Unity's default
            // SendMessageOptions.RequireReceiver logs an error when no component has the method.
            foreach (Component c in m_Components.ToArray()) {
                if (c is MonoBehaviour mb) {
                    Engine.CallMessage(mb, methodName, value);
                }
            }
        }

        public void SendMessageUpwards(string methodName, object value = null) {
            for (Transform t = m_Transform; t != null; t = t.m_Parent) {
                t.m_GameObject.SendMessage(methodName, value);
            }
        }

        public static GameObject Find(string name) {
            // Compares the whole name only; Unity's Find also takes a path with '/' separators.
            foreach (GameObject go in Engine.objects) {
                if (go.m_Name == name && go.activeInHierarchy) { return go; }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) {
            // A tag that was never defined just gives null here, unlike Unity, which throws for an
            // undefined tag.
            foreach (GameObject go in Engine.objects) {
                if (go.tag == tag && go.activeInHierarchy) { return go; }
            }
            return null;
        }
    }
}
