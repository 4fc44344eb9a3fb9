// Stand-in for the Unity engine (UnityEngine.Events.UnityEvent): an event the scene or code binds listeners to.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    /// <summary>
    /// Listeners called in the order they were added. Invoke works on a copy of the list, so a
    /// listener may add listeners while it runs.
    /// </summary>
    [Serializable]
    public class UnityEvent {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) {
            listeners.Add(call);
        }

        public void Invoke() {
            foreach (var listener in listeners.ToArray()) listener();
        }
    }
}
