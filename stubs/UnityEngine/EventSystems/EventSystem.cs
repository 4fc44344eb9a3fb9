// Stand-in for the Unity engine (UnityEngine.EventSystems.EventSystem): the scene's UI input hub; here only "current" (tests call the handlers).
namespace UnityEngine.EventSystems {
    /// <summary> The scene's event system; the last one enabled is current. </summary>
    public class EventSystem : MonoBehaviour {
        public static EventSystem current { get; set; }

        private void OnEnable() {
            current = this;
        }

        private void OnDisable() {
            if (current == this) current = null;
        }
    }
}
