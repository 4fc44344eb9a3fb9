// Stand-in for Spine (spine-csharp Spine.AnimationState): the animations playing on each track of a skeleton,
// with their Start and Complete events; it draws nothing.
using System.Collections.Generic;

namespace Spine {
    /// <summary>
    /// Records what is set or queued on each track and advances it when told. Start is raised when an animation
    /// begins on a track, Complete when a non-looping one reaches its end. Each animation lasts one second.
    /// </summary>
    public class AnimationState {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Complete;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        /// <summary>Plays the animation on the track at once, replacing what was there and what was queued.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
            TrackEntry entry = NewEntry(trackIndex, animationName, loop);
            SetCurrent(trackIndex, entry);
            entry.started = true;
            Start?.Invoke(entry);
            return entry;
        }

        /// <summary>
        /// Queues the animation after the last one on the track: a positive delay counts from that one's start;
        /// otherwise it begins when that one ends (for a looping one, at the end of its current loop) plus delay.
        /// On an empty track it begins after the delay.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) {
            TrackEntry entry = NewEntry(trackIndex, animationName, loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null) {
                SetCurrent(trackIndex, entry);
                entry.trackTime = -System.Math.Max(delay, 0f);
                if (entry.trackTime >= 0f) {
                    entry.started = true;
                    Start?.Invoke(entry);
                }
                return entry;
            }
            while (last.next != null) {
                last = last.next;
            }
            float length = last.Animation.Duration;
            if (last.started && last.loop && length > 0f) {
                length *= System.Math.Max(1f, (float)System.Math.Ceiling(last.trackTime / length));
            }
            entry.startAt = delay > 0f ? delay : System.Math.Max(0f, length + delay);
            last.next = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void ClearTrack(int trackIndex) {
            if (trackIndex >= 0 && trackIndex < tracks.Count) { tracks[trackIndex] = null; }
        }

        /// <summary>Advances every track by <paramref name="delta"/> seconds, raising the events that fall in it.</summary>
        public void Update(float delta) {
            for (int i = 0; i < tracks.Count; i++) {
                TrackEntry entry = tracks[i];
                if (entry == null) { continue; }
                entry.trackTime += delta;
                if (!entry.started) {
                    if (entry.trackTime < 0f) { continue; }
                    entry.started = true;
                    Start?.Invoke(entry);
                }
                if (!entry.loop && !entry.completed && entry.trackTime >= entry.Animation.Duration) {
                    entry.completed = true;
                    Complete?.Invoke(entry);
                }
                TrackEntry next = entry.next;
                if (GetCurrent(i) == entry && next != null && entry.trackTime >= next.startAt) {
                    next.trackTime = entry.trackTime - next.startAt;
                    tracks[i] = next;
                    next.started = true;
                    Start?.Invoke(next);
                }
            }
        }

        TrackEntry NewEntry(int trackIndex, string animationName, bool loop) {
            return new TrackEntry {
                trackIndex = trackIndex,
                Animation = new Animation(animationName, 1f),
                loop = loop
            };
        }

        void SetCurrent(int trackIndex, TrackEntry entry) {
            while (tracks.Count <= trackIndex) {
                tracks.Add(null);
            }
            tracks[trackIndex] = entry;
        }
    }
}
