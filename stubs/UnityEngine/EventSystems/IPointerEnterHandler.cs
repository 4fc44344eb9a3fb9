// Stand-in for the Unity engine (UnityEngine.EventSystems.IPointerEnterHandler): the handler the event system calls when the pointer enters the object.
namespace UnityEngine.EventSystems {
    /// <summary> Called when the pointer enters the object (by the engine; here by the host or a test). </summary>
    public interface IPointerEnterHandler {
        void OnPointerEnter(PointerEventData eventData);
    }
}
