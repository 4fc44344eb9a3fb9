// Stand-in for the Unity engine (UnityEngine.UI.Image): a UI image of a sprite; keeps its state, draws nothing.
namespace UnityEngine.UI {
    /// <summary> Shows a sprite: how (type), how much of it (fillAmount, 0..1) and whether its aspect is kept. </summary>
    public class Image : Graphic {
        /// <summary> How the sprite fills the rectangle. </summary>
        public enum Type {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        public bool preserveAspect { get; set; }

        /// <summary> The shown part for a Filled image, kept within 0..1. </summary>
        public float fillAmount {
            get { return m_FillAmount; }
            set { m_FillAmount = System.Math.Clamp(value, 0f, 1f); }
        }
    }
}
