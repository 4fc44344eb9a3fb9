// Stand-in for the Unity engine (UnityEngine.EventSystems.PointerEventData): a pointer (touch or mouse) event, filled in by whoever sends it.
namespace UnityEngine.EventSystems {
    /// <summary> One pointer event: where the pointer is (the x,y its sender fills in; UGUIDrag reads it as world space). </summary>
    public class PointerEventData : BaseEventData {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) {
        }

        public Vector2 position { get; set; }
    }
}
