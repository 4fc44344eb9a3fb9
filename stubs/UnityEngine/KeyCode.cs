// Stand-in for the Unity engine (UnityEngine.KeyCode): keyboard keys, with the engine's values.
namespace UnityEngine {
    /// <summary> Keyboard keys the game and the host use. </summary>
    public enum KeyCode {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }
}
