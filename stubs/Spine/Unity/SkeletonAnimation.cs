// Stand-in for Spine's Unity runtime (spine-unity Spine.Unity.SkeletonAnimation): a Spine character component; it
// plays its AnimationState on the engine's clock and draws nothing.
using System;
using UnityEngine;

namespace Spine.Unity {
    /// <summary>
    /// Holds the skeleton and its AnimationState and advances the state every frame by Time.deltaTime *
    /// <see cref="timeScale"/> (0 freezes it). The state is not copied by Instantiate: a copy starts its own,
    /// playing <see cref="AnimationName"/> when one was set.
    /// </summary>
    public class SkeletonAnimation : MonoBehaviour {
        public float timeScale = 1f;

        [SerializeField]
        string _animationName;

        [NonSerialized]
        AnimationState _state;

        [NonSerialized]
        Skeleton _skeleton;

        public AnimationState state {
            get {
                if (_state == null) {
                    _state = new AnimationState();
                    if (!string.IsNullOrEmpty(_animationName)) { _state.SetAnimation(0, _animationName, true); }
                }
                return _state;
            }
        }

        public Skeleton skeleton {
            get { return _skeleton ?? (_skeleton = new Skeleton()); }
        }

        /// <summary>The animation on track 0. Setting a new name plays it looping there; null or empty clears the track.</summary>
        public string AnimationName {
            set {
                _animationName = value;
                if (string.IsNullOrEmpty(value)) {
                    state.ClearTrack(0);
                    return;
                }
                TrackEntry current = state.GetCurrent(0);
                if (current == null || current.Animation.Name != value || !current.loop) { state.SetAnimation(0, value, true); }
            }
        }

        void Awake() {
            _ = state;
        }

        void Update() {
            state.Update(Time.deltaTime * timeScale);
        }
    }
}
