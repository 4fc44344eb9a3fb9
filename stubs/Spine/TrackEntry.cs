// Stand-in for Spine (spine-csharp Spine.TrackEntry): one animation set or queued on a track of an AnimationState.
namespace Spine {
    /// <summary>What plays on a track: the animation, whether it loops, and how far it has played.</summary>
    public class TrackEntry {
        public int trackIndex;
        public Animation Animation;
        public bool loop;

        /// <summary>Seconds played so far (negative while a queued entry still waits for its delay).</summary>
        public float trackTime;

        /// <summary>For a queued entry: seconds after the previous entry's start at which this one begins.</summary>
        internal float startAt;
        internal TrackEntry next;
        internal bool started;
        internal bool completed;
    }
}
