// Stand-in for the Unity engine (UnityEngine.CircleCollider2D): a circular 2D collider; kept only, there is no physics.
namespace UnityEngine {
    /// <summary> A circle collider. </summary>
    public class CircleCollider2D : Collider2D {
    }
}
