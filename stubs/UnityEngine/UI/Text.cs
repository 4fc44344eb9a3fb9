// Stand-in for the Unity engine (UnityEngine.UI.Text): a UI label; keeps its text, draws nothing.
namespace UnityEngine.UI {
    /// <summary> A label: its string. </summary>
    public class Text : Graphic {
        public string text { get; set; } = "";
    }
}
