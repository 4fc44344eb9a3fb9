// Stand-in for the Unity engine (UnityEngine.EventSystems.IPointerUpHandler): the handler the event system calls when the pointer pressed on the object is released.
namespace UnityEngine.EventSystems {
    /// <summary> Called when the pointer pressed on the object is released (by the engine; here by the host or a test). </summary>
    public interface IPointerUpHandler {
        void OnPointerUp(PointerEventData eventData);
    }
}
