// Stand-in for the Unity engine (UnityEngine.TextureFormat): pixel formats of a Texture2D, with the engine's values.
namespace UnityEngine {
    /// <summary> How a texture stores its pixels; RGB24 has no alpha. </summary>
    public enum TextureFormat {
        RGB24 = 3,
        RGBA32 = 4
    }
}
