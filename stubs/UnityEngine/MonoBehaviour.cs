// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): scripts, their messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal bool m_EnableCalled;
        [NonSerialized] internal List<Coroutine> m_Coroutines = new List<Coroutine>();

        /// <summary>Runs the routine at once up to its first yield, as the engine does; refused on an inactive
        /// object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            if (routine == null) { return null; }
            if (!gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(IEnumerator routine) {
            foreach (Coroutine co in m_Coroutines.ToArray()) {
                if (co.m_Root == routine) { co.Stop(); }
            }
        }

        public void StopCoroutine(Coroutine routine) {
            if (routine != null) { routine.Stop(); }
        }

        public void StopAllCoroutines() {
            foreach (Coroutine co in m_Coroutines.ToArray()) {
                co.Stop();
            }
        }

        public static void print(object message) {
            Debug.Log(message);
        }
    }
}
