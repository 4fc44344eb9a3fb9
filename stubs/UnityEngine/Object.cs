// Stand-in for the Unity engine (UnityEngine.Object): base of every engine object; destroy, instantiate and the
// "destroyed equals null" rule.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Destroyed objects equal null under == and bool, as in Unity; unlike Unity, two distinct
    /// destroyed objects are unequal here, and Equals compares only references.
    /// </summary>
    public class Object {
        [NonSerialized] internal string m_Name;
        [NonSerialized] internal bool m_Destroyed;

        public virtual string name {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public override string ToString() {
            // Unity writes the type with its namespace, as UnityEngine.Transform; this gives only
            // Transform.
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other) {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        static bool IsNull(Object o) {
            return (object)o == null || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b) {
            if ((object)a == null) { return IsNull(b); }
            if ((object)b == null) { return IsNull(a); }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public static implicit operator bool(Object exists) {
            return !IsNull(exists);
        }

        /// <summary>Destroys at the end of the frame, or after t seconds of the clock.</summary>
        public static void Destroy(Object obj, float t = 0) {
            if (IsNull(obj)) { return; }
            Engine.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj) {
            Engine.DestroyNow(obj);
        }

        public static void DestroyObject(Object obj, float t = 0) {
            Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) {
                // Unity warns about a non-root object and ignores it; this stub marks that
                // object's root instead.
                go.transform.root.gameObject.m_KeepOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            if (original is GameObject go) {
                return (T)(Object)Cloner.Clone(go, parent);
            }
            if (original is Component c) {
                GameObject clone = Cloner.Clone(c.gameObject, parent, out Dictionary<object, object> map);
                return (T)map[c];
            }
            T copy = (T)original.MemberwiseClone();
            copy.m_Destroyed = false;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object {
            foreach (T t in FindObjectsOfType<T>()) {
                return t;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            var found = new List<T>();
            foreach (GameObject go in Engine.objects) {
                if (!go.activeInHierarchy) { continue; }
                if (go is T t) { found.Add(t); }
                foreach (Component c in go.m_Components) {
                    if (c is T tc) { found.Add(tc); }
                }
            }
            return found.ToArray();
        }
    }
}
