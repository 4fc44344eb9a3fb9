// Stand-in for the Unity engine (UnityEngine.Sprite): a rectangle of a texture; drawn nowhere.
namespace UnityEngine {
    /// <summary> A part of a texture shown by an Image or SpriteRenderer. A placeholder sprite has no texture. </summary>
    public class Sprite : Object {
        public Texture2D texture { get; private set; }

        /// <summary> The part of the texture, in its pixels. </summary>
        public Rect rect { get; private set; }

        /// <summary> A sprite showing rect of texture; pivot (0..1 of the rect) is not used here. </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
            return new Sprite { texture = texture, rect = rect };
        }
    }
}
