// Stand-in for the Unity engine (UnityEngine.EventSystems.IPointerClickHandler): the handler the event system calls when the pointer is pressed and released on the object.
namespace UnityEngine.EventSystems {
    /// <summary> Called when the pointer is pressed and released on the object (by the engine; here by the host or a test). </summary>
    public interface IPointerClickHandler {
        void OnPointerClick(PointerEventData eventData);
    }
}
