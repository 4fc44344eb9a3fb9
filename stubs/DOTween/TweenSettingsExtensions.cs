// Stand-in for DOTween (DG.Tweening.TweenSettingsExtensions): setting up a tween and building sequences.
namespace DG.Tweening {
    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween {
            t.ease = ease;
            return t;
        }

        /// <summary>Plays <paramref name="loops"/> cycles (-1 forever), each restarting or going back and forth.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
            if (t.startedUp) { return t; }
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween {
            if (t.startedUp) { return t; }
            t.delay = delay;
            return t;
        }

        /// <summary>Makes <paramref name="target"/> the object the tween is killed by (DOKill, DOTween.Kill).</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween {
            t.target = target;
            return t;
        }

        /// <summary>With false the tween stays after completing, so it can be restarted.</summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>Called when the last cycle ends (or when killed with complete).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
            t.onComplete = action;
            return t;
        }

        /// <summary>Puts the tween at the end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t) {
            s.AddTween(t, false);
            return s;
        }

        /// <summary>Puts the tween at the start of the last tween put in the sequence, to play alongside it.</summary>
        public static Sequence Join(this Sequence s, Tween t) {
            s.AddTween(t, true);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) {
            s.AddCallback(callback);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval) {
            s.AddInterval(interval);
            return s;
        }
    }
}
