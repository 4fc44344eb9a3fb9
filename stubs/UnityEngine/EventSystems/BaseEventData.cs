// Stand-in for the Unity engine (UnityEngine.EventSystems.BaseEventData): the data passed to UI event handlers.
namespace UnityEngine.EventSystems {
    /// <summary> Event data sent by an event system (null when a test sends it); nothing of it is read here. </summary>
    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) {
        }
    }
}
