// Stand-in for the Unity engine (UnityEngine.AudioClip): a sound of a given length; holds no samples.
namespace UnityEngine {
    /// <summary> A sound: only its name and length in seconds (0: clips here are placeholders). </summary>
    public class AudioClip : Object {
        public float length { get; }
    }
}
