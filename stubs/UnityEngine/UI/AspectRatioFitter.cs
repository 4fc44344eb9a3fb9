// Stand-in for the Unity engine (UnityEngine.UI.AspectRatioFitter): the width/height ratio a UI element keeps; kept only, no layout runs.
namespace UnityEngine.UI {
    /// <summary> The width / height ratio the layout would give the element. </summary>
    public class AspectRatioFitter : MonoBehaviour {
        public float aspectRatio { get; set; } = 1f;
    }
}
