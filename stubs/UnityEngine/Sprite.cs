// Stand-in for the Unity engine (UnityEngine.Sprite): a rectangle of a texture; drawn nowhere.
namespace UnityEngine {
    /// <summary> A part of a texture shown by an Image or SpriteRenderer. A placeholder sprite has no texture. </summary>
    public class Sprite : Object {
        public Texture2D texture { get; private set; }

        /// <summary> A sprite showing rect of texture; rect and pivot are not kept here. </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
            return new Sprite { texture = texture };
        }
    }
}
