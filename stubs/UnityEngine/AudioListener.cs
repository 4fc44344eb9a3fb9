// Stand-in for the Unity engine (UnityEngine.AudioListener): the listener and the game's master volume.
namespace UnityEngine {
    /// <summary> The ears of the scene; volume (0..1) is the master volume of all sound. </summary>
    public class AudioListener : Behaviour {
        public static float volume { get; set; } = 1f;
    }
}
