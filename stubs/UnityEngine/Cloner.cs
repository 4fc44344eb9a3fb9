// Stand-in for the Unity engine's Instantiate: copies a GameObject with its children and components. Scripts get
// their serialized fields copied (public or [SerializeField]); engine components get all their state. References
// into the copied hierarchy, delegate targets included, point at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    static class Cloner {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Clone(GameObject original, Transform parent) {
            return Clone(original, parent, out _);
        }

        internal static GameObject Clone(GameObject original, Transform parent, out Dictionary<object, object> map) {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = Build(original, map);
            root.m_Name = original.m_Name + "(Clone)";
            var copies = new List<KeyValuePair<Component, Component>>();
            foreach (KeyValuePair<object, object> pair in map) {
                if (pair.Key is Component c && !(c is Transform)) {
                    copies.Add(new KeyValuePair<Component, Component>(c, (Component)pair.Value));
                }
            }
            foreach (KeyValuePair<Component, Component> pair in copies) {
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
            }
            root.m_ActiveSelf = false;
            foreach (GameObject go in Engine.Subtree(root)) {
                Engine.objects.Add(go);
                foreach (Component c in go.m_Components) {
                    if (c is MonoBehaviour mb) { Engine.behaviours.Add(mb); }
                }
            }
            Transform t = root.transform;
            t.localPosition = parent == null ? original.transform.position : original.transform.localPosition;
            if (parent != null) { t.SetParent(parent, false); }
            root.SetActive(original.m_ActiveSelf);
            return root;
        }

        static GameObject Build(GameObject original, Dictionary<object, object> map) {
            var copy = new GameObject(original.m_Name, false);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.m_ActiveSelf = original.m_ActiveSelf;
            map[original] = copy;
            Transform ot = original.transform;
            if (ot is RectTransform ort) {
                RectTransform crt = copy.MakeRectTransform();
                crt.sizeDelta = ort.sizeDelta;
                crt.pivot = ort.pivot;
            }
            Transform ct = copy.transform;
            ct.localPosition = ot.localPosition;
            ct.localScale = ot.localScale;
            ct.localEulerAngles = ot.localEulerAngles;
            map[ot] = ct;
            foreach (Component c in original.m_Components) {
                if (c is Transform) { continue; }
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = copy;
                copy.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in ot.m_Children) {
                GameObject childCopy = Build(child.m_GameObject, map);
                childCopy.transform.m_Parent = ct;
                ct.m_Children.Add(childCopy.transform);
            }
            return copy;
        }

        static bool Serialized(FieldInfo f, bool engineType) {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) { return false; }
            return engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth) {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields)) {
                    if (!Serialized(f, engineType)) { continue; }
                    f.SetValue(to, Remap(f.GetValue(from), map, depth));
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map, int depth) {
            if (value == null) { return null; }
            if (map.TryGetValue(value, out object mapped)) { return mapped; }
            Type type = value.GetType();
            // Objects nested more than four levels deep are shared with the original. Unity's
            // serializer instead goes down to ten levels and never shares such an object between
            // the two copies.
            if (value is Object || value is string || type.IsValueType || depth > 4) { return value; }
            // The copy's delegates call the copied objects. Unity does not serialize delegate
            // fields at all, so its copy does not carry them over from the original.
            if (value is Delegate d) { return RemapDelegate(d, map); }
            if (value is Array array) {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) {
                    copy.SetValue(Remap(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType) {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) {
                    copy.Add(Remap(item, map, depth + 1));
                }
                return copy;
            }
            // Other System types, such as a Dictionary, stay shared with the original. Unity does
            // not serialize them, so its copy gets none of their contents.
            if (type.Namespace != null && type.Namespace.StartsWith("System")) { return value; }
            // Any other class is deep-copied, even without the Serializable attribute that Unity
            // requires before it copies one.
            object clone = Activator.CreateInstance(type, true);
            CopyFields(value, clone, type, map, depth + 1);
            return clone;
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map) {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList()) {
                Delegate next = part;
                if (part.Target != null && map.TryGetValue(part.Target, out object target)) {
                    next = Delegate.CreateDelegate(part.GetType(), target, part.Method);
                }
                result = Delegate.Combine(result, next);
            }
            return result;
        }
    }
}
