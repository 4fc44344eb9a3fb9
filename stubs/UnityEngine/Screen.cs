// Stand-in for the Unity engine (UnityEngine.Screen): the screen size in pixels.
namespace UnityEngine {
    /// <summary> The screen size in pixels: a portrait 768x1024. </summary>
    public static class Screen {
        public static int width { get; } = 768;
        public static int height { get; } = 1024;
    }
}
