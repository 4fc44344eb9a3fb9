// Stand-in for the Unity engine (UnityEngine.Events.UnityAction): the listener type of UnityEvent.
namespace UnityEngine.Events {
    /// <summary> A listener with no argument. </summary>
    public delegate void UnityAction();
}
