// Stand-in for the Unity engine (UnityEngine.AudioSource): plays clips on the engine clock; makes no sound.
namespace UnityEngine {
    /// <summary>
    /// Plays a clip: it counts as playing for the clip's length of Time.time (for ever when looping),
    /// and so do one-shot clips. A disabled or inactive source plays nothing.
    /// </summary>
    public class AudioSource : Behaviour {
        private bool playing;
        private float playStart;
        private float oneShotsEnd;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        public bool isPlaying {
            get {
                if (!isActiveAndEnabled) return false;
                if (playing && clip != null && (loop || Time.time - playStart < clip.length)) return true;
                return Time.time < oneShotsEnd;
            }
        }

        /// <summary> Starts clip from its beginning. </summary>
        public void Play() {
            if (!isActiveAndEnabled) return;
            playing = true;
            playStart = Time.time;
        }

        /// <summary> Stops the clip and any one-shot clips. </summary>
        public void Stop() {
            playing = false;
            oneShotsEnd = 0;
        }

        /// <summary> Plays a clip once over whatever plays, without changing clip. </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) {
            if (!isActiveAndEnabled || clip == null) return;
            oneShotsEnd = System.Math.Max(oneShotsEnd, Time.time + clip.length);
        }
    }
}
