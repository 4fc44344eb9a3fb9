// Stand-in for the Unity engine (UnityEngine.RuntimePlatform): the platforms the player can run on, with the engine's values.
namespace UnityEngine {
    /// <summary> The platform the game runs on (Application.platform). </summary>
    public enum RuntimePlatform {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }
}
