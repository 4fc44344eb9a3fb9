// Stand-in for the Unity engine (UnityEngine.UI.GraphicRaycaster): lets a canvas take pointer hits; only its enabled state is kept (tests call the handlers).
namespace UnityEngine.UI {
    /// <summary> Passes pointer hits to a canvas's graphics while enabled. </summary>
    public class GraphicRaycaster : MonoBehaviour {
    }
}
