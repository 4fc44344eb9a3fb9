namespace WFrame {
    /// <summary> The items of a menu bar. </summary>
    public enum MenuType {
        RESET,
        MOREGAME
    }
}
