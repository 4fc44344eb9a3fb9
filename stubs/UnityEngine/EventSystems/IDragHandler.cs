// Stand-in for the Unity engine (UnityEngine.EventSystems.IDragHandler): the handler the event system calls when the pointer moves during a drag.
namespace UnityEngine.EventSystems {
    /// <summary> Called when the pointer moves during a drag (by the engine; here by the host or a test). </summary>
    public interface IDragHandler {
        void OnDrag(PointerEventData eventData);
    }
}
