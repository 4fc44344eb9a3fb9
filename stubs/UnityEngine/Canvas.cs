// Stand-in for the Unity engine (UnityEngine.Canvas): the root of a UI tree; keeps its settings, draws nothing.
namespace UnityEngine {
    /// <summary> A UI canvas: its distance in front of its camera. </summary>
    public class Canvas : Behaviour {
        /// <summary> How far in front of its camera the canvas is drawn (100 by default). </summary>
        public float planeDistance { get; set; } = 100f;
    }
}
