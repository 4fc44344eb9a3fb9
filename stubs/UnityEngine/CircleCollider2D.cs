// Stand-in for the Unity engine (UnityEngine.CircleCollider2D): a circular 2D collider; kept only, there is no physics.
namespace UnityEngine {
    /// <summary> A circle collider of the given radius (0.5 by default). </summary>
    public class CircleCollider2D : Collider2D {
        public float radius { get; set; } = 0.5f;
    }
}
