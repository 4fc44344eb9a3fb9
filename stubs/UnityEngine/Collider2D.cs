// Stand-in for the Unity engine (UnityEngine.Collider2D): a 2D collision shape; kept only, there is no physics (tests call the trigger messages).
namespace UnityEngine {
    /// <summary> The base of 2D colliders: its shape's offset from the transform. </summary>
    public class Collider2D : Behaviour {
        public Vector2 offset { get; }
    }
}
