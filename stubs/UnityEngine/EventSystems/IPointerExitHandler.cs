// Stand-in for the Unity engine (UnityEngine.EventSystems.IPointerExitHandler): the handler the event system calls when the pointer leaves the object.
namespace UnityEngine.EventSystems {
    /// <summary> Called when the pointer leaves the object (by the engine; here by the host or a test). </summary>
    public interface IPointerExitHandler {
        void OnPointerExit(PointerEventData eventData);
    }
}
