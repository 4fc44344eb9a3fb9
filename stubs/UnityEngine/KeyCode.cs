// Stand-in for the Unity engine (UnityEngine.KeyCode): keyboard keys, with the engine's values.
namespace UnityEngine {
    /// <summary> The keyboard keys the game uses. </summary>
    public enum KeyCode {
        A = 97,
        B = 98
    }
}
