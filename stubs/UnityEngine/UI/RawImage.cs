// Stand-in for the Unity engine (UnityEngine.UI.RawImage): a UI image of a whole texture; keeps its state, draws nothing.
namespace UnityEngine.UI {
    /// <summary> Shows a texture as it is. </summary>
    public class RawImage : Graphic {
        public Texture texture { get; set; }
    }
}
