// Stand-in for the Unity engine (UnityEngine.UI.Mask): clips its children to its graphic; only its enabled state is kept.
namespace UnityEngine.UI {
    /// <summary> Clips the children to this object's graphic when enabled; nothing is drawn here. </summary>
    public class Mask : MonoBehaviour {
    }
}
