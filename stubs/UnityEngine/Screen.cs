// Stand-in for the Unity engine (UnityEngine.Screen): the screen size in pixels, settable by the host or a test.
namespace UnityEngine {
    /// <summary> The screen size in pixels; a portrait 768x1024 unless the host or a test sets it. </summary>
    public static class Screen {
        public static int width { get; set; } = 768;
        public static int height { get; set; } = 1024;
    }
}
