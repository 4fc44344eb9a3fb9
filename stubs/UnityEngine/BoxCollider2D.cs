// Stand-in for the Unity engine (UnityEngine.BoxCollider2D): a box-shaped 2D collider; kept only, there is no physics.
namespace UnityEngine {
    /// <summary> A box collider of the given size (1x1 by default). </summary>
    public class BoxCollider2D : Collider2D {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }
}
