namespace WFrame {
    /// <summary>
    /// Keys of the objects shared through GameData.
    /// </summary>
    public static class ModelInfo {
        /// <summary> The lipstick layer cloned by the lipstick popup for the makeup view. </summary>
        public const string CLONE_LAYER_LIPSTICK = "CLONE_LAYER_LIPSTICK";
    }
}
