// Stand-in for the Unity engine (UnityEngine.EventSystems.IEndDragHandler): the handler the event system calls when a drag ends.
namespace UnityEngine.EventSystems {
    /// <summary> Called when a drag ends (by the engine; here by the host or a test). </summary>
    public interface IEndDragHandler {
        void OnEndDrag(PointerEventData eventData);
    }
}
