// Stand-in for the Unity engine (UnityEngine.SceneManagement): loads a scene at the end of the frame by dropping the
// current scene's objects and running what the host or a test registered for that name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }
    }

    public static class SceneManager {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string activeScene = "";
        static string pending;

        /// <summary>The scene names asked for, in order.</summary>
        public static readonly List<string> loadHistory = new List<string>();

        static SceneManager() {
            Engine.onReset += () => {
                builders.Clear();
                loadHistory.Clear();
                activeScene = "";
                pending = null;
            };
        }

        public static void Register(string name, Action build) {
            builders[name] = build;
        }

        public static Scene GetActiveScene() {
            return new Scene { name = activeScene };
        }

        public static void LoadScene(string sceneName) {
            loadHistory.Add(sceneName);
            pending = sceneName;
        }

        internal static void FinishLoad() {
            if (pending == null) { return; }
            string sceneName = pending;
            pending = null;
            foreach (GameObject go in Engine.objects.Where(o => o.transform.parent == null && !o.m_KeepOnLoad).ToArray()) {
                Engine.DestroyNow(go);
            }
            activeScene = sceneName;
            if (builders.TryGetValue(sceneName, out Action build)) {
                build();
            }
        }
    }
}
