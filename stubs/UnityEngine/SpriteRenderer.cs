// Stand-in for the Unity engine (UnityEngine.SpriteRenderer): shows a sprite in the world; keeps its state, draws nothing.
namespace UnityEngine {
    /// <summary> Shows a sprite, tinted by color. </summary>
    public class SpriteRenderer : Component {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }
}
