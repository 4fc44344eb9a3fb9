// Stand-in for the Unity engine (UnityEngine.UI.Graphic): the base of UI graphics; keeps colour, material and raycast flag, draws nothing.
namespace UnityEngine.UI {
    /// <summary>
    /// A UI element that would be drawn: its tint colour (white), material, and whether it takes
    /// pointer hits. It sits on a RectTransform.
    /// </summary>
    public abstract class Graphic : MonoBehaviour {
        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        public Material material { get; set; }

        /// <summary> The object's RectTransform; a plain Transform is turned into one first. </summary>
        public RectTransform rectTransform {
            get {
                var rect = transform as RectTransform;
                if (rect == null) {
                    gameObject.AddComponent<RectTransform>();
                    rect = transform as RectTransform;
                }
                return rect;
            }
        }
    }
}
