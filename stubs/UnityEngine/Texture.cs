// Stand-in for the Unity engine (UnityEngine.Texture): the base of textures.
namespace UnityEngine {
    /// <summary> The base of every texture. </summary>
    public class Texture : Object {
        protected Texture() {
        }
    }
}
