// Stand-in for the Unity engine (UnityEngine.Events.UnityEvent<T0>): an event with one argument that the scene or code binds listeners to.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    /// <summary>
    /// Listeners called with the argument in the order they were added. Invoke works on a copy of
    /// the list, so a listener may add listeners while it runs.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0) {
            foreach (var listener in listeners.ToArray()) listener(arg0);
        }
    }
}
