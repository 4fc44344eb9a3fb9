// Stand-in for the Unity engine (UnityEngine.EventSystems.EventSystem): the scene's UI input hub; here only the type the event data takes (tests call the handlers).
namespace UnityEngine.EventSystems {
    /// <summary> The scene's event system. </summary>
    public class EventSystem : MonoBehaviour {
    }
}
