// Stand-in for the Unity engine (UnityEngine.Events.UnityAction<T0>): the listener type of UnityEvent<T0>.
namespace UnityEngine.Events {
    /// <summary> A listener with one argument. </summary>
    public delegate void UnityAction<T0>(T0 arg0);
}
