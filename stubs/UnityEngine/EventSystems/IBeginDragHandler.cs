// Stand-in for the Unity engine (UnityEngine.EventSystems.IBeginDragHandler): the handler the event system calls when a drag starts.
namespace UnityEngine.EventSystems {
    /// <summary> Called when a drag starts (by the engine; here by the host or a test). </summary>
    public interface IBeginDragHandler {
        void OnBeginDrag(PointerEventData eventData);
    }
}
