using System.Collections.Generic;
using UnityEngine;

namespace WFrame {
    /// <summary>
    /// Data shared between scenes: boxed values by key (SharedData) and game objects kept by key
    /// across scene loads.
    /// </summary>
    public class GameData {
        /// <summary> Values handed from one scene to the next, e.g. "UnlockedMap", "FINISHSTORY". </summary>
        public static Dictionary<string, object> SharedData = new Dictionary<string, object>();

        private static GameData s_Instance;

        public static GameData Instance {
            get {
                if (s_Instance == null) {
                    s_Instance = new GameData();
                }
                return s_Instance;
            }
        }

        private readonly Dictionary<string, GameObject> m_Objects = new Dictionary<string, GameObject>();

        /// <summary>
        /// Keeps the object under the key; a root object is kept across scene loads.
        /// </summary>
        public void AddObject(string key, GameObject obj) {
            if (obj != null && obj.transform.parent == null) {
                Object.DontDestroyOnLoad(obj);
            }
            m_Objects[key] = obj;
        }

        /// <summary>
        /// The object kept under the key, or null.
        /// </summary>
        public GameObject GetObject(string key) {
            GameObject obj;
            if (key != null && m_Objects.TryGetValue(key, out obj) && obj != null) {
                return obj;
            }
            return null;
        }

        /// <summary>
        /// Forgets the key; destroys its object too when asked.
        /// </summary>
        public void RemoveObject(string key, bool destroy) {
            GameObject obj;
            if (key == null || !m_Objects.TryGetValue(key, out obj)) {
                return;
            }
            m_Objects.Remove(key);
            if (destroy && obj != null) {
                Object.Destroy(obj);
            }
        }

        /// <summary>
        /// Forgets every key; destroys the objects too when asked.
        /// </summary>
        public void RemoveAllObject(bool destroy) {
            var objects = new List<GameObject>(m_Objects.Values);
            m_Objects.Clear();
            if (!destroy) {
                return;
            }
            foreach (var obj in objects) {
                if (obj != null) {
                    Object.Destroy(obj);
                }
            }
        }
    }
}
