// Stand-in for the Unity engine's player loop: a simulated clock that the host or a test steps one frame at a time
// (nothing sleeps), calling the scripts' messages in the engine's order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        /// <summary>Seconds of game time one frame takes.</summary>
        public static readonly float frameDeltaTime = 1f / 60f;

        /// <summary>Errors a script raised during the frames (the engine logs them and goes on).</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Raised every frame right after all Update calls (tweens advance here).</summary>
        public static event Action onUpdate;

        /// <summary>Raised by Reset, so stand-ins clear their own state.</summary>
        public static event Action onReset;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo[]> messageCache = new Dictionary<string, MethodInfo[]>();

        public static void Step() {
            // Every frame adds the same 1/60 s to the clock, while Unity's frames take as long as
            // real time lets them.
            Time.Advance(frameDeltaTime);
            foreach (MonoBehaviour mb in behaviours.ToArray()) {
                if (!mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled) {
                    mb.m_Started = true;
                    CallMessage(mb, "Start", null, true);
                }
            }
            // FixedUpdate runs exactly once per frame here; Unity calls it on its own fixed
            // timestep, zero or more times per frame.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            try {
                onUpdate?.Invoke();
            }
            catch (Exception ex) {
                Report(ex);
            }
            foreach (Coroutine co in coroutines.ToArray()) {
                if (co.Ready()) { co.Advance(); }
            }
            Broadcast("LateUpdate");
            Broadcast("OnGUI");
            foreach (Coroutine co in coroutines.Where(c => c.m_AtEndOfFrame && !c.m_Done).ToArray()) {
                if (!co.m_Done) { co.Advance(); }
            }
            coroutines.RemoveAll(c => c.m_Done);
            foreach (KeyValuePair<Object, float> pending in pendingDestroy.ToArray()) {
                if (pending.Value <= Time.time + 1e-5f) {
                    pendingDestroy.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
            SceneManager.FinishLoad();
        }

        public static void RunFrames(int count) {
            for (int i = 0; i < count; i++) {
                Step();
            }
        }

        public static void Run(float seconds) {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-5f) {
                Step();
            }
        }

        /// <summary>Steps frames until done() holds or maxSeconds of game time pass; returns done().</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds = 600) {
            float end = Time.time + maxSeconds;
            while (!done() && Time.time < end) {
                Step();
            }
            return done();
        }

        /// <summary>Drops every object and routine and sets the clock back to zero, as a fresh start of the
        /// player.</summary>
        public static void Reset() {
            // Unlike Unity shutting down, which calls OnDisable and OnDestroy on every script,
            // this only marks objects and components destroyed; no message runs.
            foreach (GameObject go in objects) {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) {
                    c.m_Destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            errors.Clear();
            Time.Reset();
            onReset?.Invoke();
        }

        internal static void Report(Exception ex) {
            errors.Add(ex);
            // Unity only logs a script's exception to its console and goes on; here it is also
            // kept in errors and written to standard error rather than through Debug.
            Console.Error.WriteLine(ex);
        }

        static void Broadcast(string message) {
            foreach (MonoBehaviour mb in behaviours.ToArray()) {
                if (mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed) {
                    CallMessage(mb, message, null);
                }
            }
        }

        static MethodInfo[] FindMessages(Type type, string name) {
            string key = type.FullName + ":" + name;
            if (messageCache.TryGetValue(key, out MethodInfo[] found)) { return found; }
            found = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                MethodInfo[] methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod).ToArray();
                if (methods.Length > 0) {
                    found = methods;
                    break;
                }
            }
            messageCache[key] = found;
            return found;
        }

        /// <summary>Calls a message by name as the engine does: private methods too, an IEnumerator result starts
        /// a coroutine when asked, and an error is reported rather than thrown.</summary>
        internal static void CallMessage(MonoBehaviour mb, string name, object value, bool startRoutine = false) {
            foreach (MethodInfo method in FindMessages(mb.GetType(), name)) {
                ParameterInfo[] ps = method.GetParameters();
                if (ps.Length == 1 && value != null && !ps[0].ParameterType.IsInstanceOfType(value)) { continue; }
                object[] args = ps.Length == 0 ? new object[0] : new[] { value };
                try {
                    object result = method.Invoke(mb, args);
                    if (startRoutine && result is System.Collections.IEnumerator routine) {
                        mb.StartCoroutine(routine);
                    }
                }
                catch (TargetInvocationException ex) {
                    Report(ex.InnerException);
                }
                return;
            }
        }

        /// <summary>Awake once, then OnEnable when the component is enabled.</summary>
        internal static void Wake(Component c) {
            var mb = c as MonoBehaviour;
            if (!c.m_Awoken) {
                c.m_Awoken = true;
                if (mb != null) { CallMessage(mb, "Awake", null); }
            }
            if (mb != null && mb.enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) {
                mb.m_EnableCalled = true;
                CallMessage(mb, "OnEnable", null);
            }
        }

        internal static void Disable(MonoBehaviour mb) {
            if (!mb.m_EnableCalled) { return; }
            mb.m_EnableCalled = false;
            CallMessage(mb, "OnDisable", null);
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go) {
            yield return go;
            foreach (Transform child in go.transform.m_Children.ToArray()) {
                foreach (GameObject g in Subtree(child.m_GameObject)) {
                    yield return g;
                }
            }
        }

        internal static void Activate(GameObject root) {
            foreach (GameObject go in Subtree(root).ToArray()) {
                if (!go.activeInHierarchy) { continue; }
                foreach (Component c in go.m_Components.ToArray()) {
                    Wake(c);
                }
            }
        }

        internal static void Deactivate(GameObject root) {
            foreach (GameObject go in Subtree(root).ToArray()) {
                foreach (Component c in go.m_Components.ToArray()) {
                    if (c is MonoBehaviour mb) {
                        Disable(mb);
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float at) {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, at));
        }

        internal static void DestroyNow(Object obj) {
            if (obj == null) { return; }
            if (obj is GameObject go) {
                GameObject[] all = Subtree(go).ToArray();
                if (go.activeInHierarchy) { Deactivate(go); }
                foreach (GameObject g in all) {
                    foreach (Component c in g.m_Components.ToArray()) {
                        DestroyComponent(c);
                    }
                    g.m_Destroyed = true;
                    objects.Remove(g);
                }
                if (go.transform.m_Parent != null) {
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                }
            }
            else if (obj is Component c && !(obj is Transform)) {
                if (c is MonoBehaviour mb) { Disable(mb); }
                DestroyComponent(c);
                c.gameObject.m_Components.Remove(c);
            }
            else {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c) {
            if (c.m_Destroyed) { return; }
            if (c is MonoBehaviour mb) {
                mb.StopAllCoroutines();
                if (mb.m_Awoken) { CallMessage(mb, "OnDestroy", null); }
                behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }
    }
}
