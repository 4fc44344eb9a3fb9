namespace WFrame {
    /// <summary>
    /// Studio-wide settings: the module name prefix, the editor flag and the debug switches
    /// (all at their release values).
    /// </summary>
    public static class GameKit {
        /// <summary> Prefix of the module names entered in ModuleManager. </summary>
        public static string STUDIONAME = string.Empty;

        /// <summary> True only when running inside the editor. </summary>
        public static bool isEdior = false;

        /// <summary>
        /// Debug switches; all false in a release build.
        /// </summary>
        public static class DEBUG {
            /// <summary> Build without the purchase/ads module and without the Android channel check. </summary>
            public static bool BUILD_RAW_APK = false;

            /// <summary> Levels start without their storyboard popup. </summary>
            public static bool NO_STORY_BOARD = false;

            /// <summary> Levels skip their story parts. </summary>
            public static bool NO_STORY = false;

            /// <summary> Allows the hidden map unlock (many taps in a short time). </summary>
            public static bool UNLOCK_MAP_LEVEL = false;
        }
    }
}
