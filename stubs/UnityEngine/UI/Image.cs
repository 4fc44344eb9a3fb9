// Stand-in for the Unity engine (UnityEngine.UI.Image): a UI image of a sprite; keeps its state, draws nothing.
namespace UnityEngine.UI {
    /// <summary> Shows a sprite, and how much of it (fillAmount, 0..1). </summary>
    public class Image : Graphic {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary> The shown part for a filled image, kept within 0..1. </summary>
        public float fillAmount {
            get { return m_FillAmount; }
            set { m_FillAmount = System.Math.Clamp(value, 0f, 1f); }
        }
    }
}
