// Stand-in for the Unity engine (UnityEngine.UI.Text): a UI label; keeps its text and size, draws nothing.
namespace UnityEngine.UI {
    /// <summary> A label: its string and font size. </summary>
    public class Text : Graphic {
        public string text { get; set; } = "";

        public int fontSize { get; set; } = 14;
    }
}
