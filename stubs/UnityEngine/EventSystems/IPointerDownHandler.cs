// Stand-in for the Unity engine (UnityEngine.EventSystems.IPointerDownHandler): the handler the event system calls when the pointer is pressed on the object.
namespace UnityEngine.EventSystems {
    /// <summary> Called when the pointer is pressed on the object (by the engine; here by the host or a test). </summary>
    public interface IPointerDownHandler {
        void OnPointerDown(PointerEventData eventData);
    }
}
