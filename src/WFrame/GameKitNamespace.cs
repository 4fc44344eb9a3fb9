namespace WFrame.GAMEKIT {
    /// <summary>
    /// Holds the WFrame.GAMEKIT namespace, which some files import; it has no other members.
    /// </summary>
    internal static class GameKitNamespace {
    }
}
