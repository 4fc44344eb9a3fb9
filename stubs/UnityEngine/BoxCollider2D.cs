// Stand-in for the Unity engine (UnityEngine.BoxCollider2D): a box-shaped 2D collider; kept only, there is no physics.
namespace UnityEngine {
    /// <summary> A box collider. </summary>
    public class BoxCollider2D : Collider2D {
    }
}
