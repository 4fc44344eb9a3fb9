// Stand-in for the Unity engine (UnityEngine.Resources): serves what the host or a test registered; missing art and
// audio come back as blank placeholders named by their path.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Resources {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        static Resources() {
            Engine.onReset += () => assets.Clear();
        }

        public static void Register(string path, Object asset) {
            assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type) {
            if (assets.TryGetValue(path, out Object asset)) {
                if (type.IsInstanceOfType(asset)) { return asset; }
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) { return go.GetComponent(type); }
                return null;
            }
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) {
                return null;
            }
            // Unity returns null for a path with no asset; this stub instead returns a new blank
            // object of that type, named by the path.
            try {
                var placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = path;
                return placeholder;
            }
            catch (MissingMethodException) {
                return null;
            }
        }
    }
}
