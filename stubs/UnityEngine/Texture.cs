// Stand-in for the Unity engine (UnityEngine.Texture): the base of textures, with their size.
namespace UnityEngine {
    /// <summary> The base of every texture: a size in pixels. </summary>
    public class Texture : Object {
        protected Texture() {
        }

        public virtual int width {
            get { return 0; }
        }

        public virtual int height {
            get { return 0; }
        }
    }
}
