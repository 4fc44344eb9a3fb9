// Stand-in for the Unity engine (UnityEngine.AudioClip): a sound of a given length; holds no samples.
namespace UnityEngine {
    /// <summary> A sound: only its name and length in seconds (0 unless the host or a test sets it). </summary>
    public class AudioClip : Object {
        public float length { get; set; }
    }
}
