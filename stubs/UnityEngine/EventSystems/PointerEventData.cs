// Stand-in for the Unity engine (UnityEngine.EventSystems.PointerEventData): a pointer (touch or mouse) event, filled in by whoever sends it.
namespace UnityEngine.EventSystems {
    /// <summary>
    /// One pointer event: where the pointer is (screen pixels), how far it moved since the last
    /// event, where it was pressed, and the objects that took the press and the drag.
    /// </summary>
    public class PointerEventData : BaseEventData {
        /// <summary> The mouse button (a touch counts as Left). </summary>
        public enum InputButton {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) {
        }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public int pointerId { get; set; }

        public InputButton button { get; set; }

        public GameObject pointerPress { get; set; }

        public GameObject pointerDrag { get; set; }

        public int clickCount { get; set; }
    }
}
