// Stand-in for DOTween (DG.Tweening.TweenExtensions): controlling a tween (play, restart, kill, wait for it).
using UnityEngine;

namespace DG.Tweening {
    public static class TweenExtensions {
        /// <summary>
        /// Stops the tween for good; with <paramref name="complete"/> it first jumps to its end and calls
        /// OnComplete. A tween inside a sequence is controlled by the sequence and is left alone.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false) {
            if (t == null || t.isKilled || t.sequenceParent != null) { return; }
            if (complete) { t.DoComplete(); }
            t.DoKill();
        }

        /// <summary>Tweens play once created, so this only returns the tween.</summary>
        public static T Play<T>(this T t) where T : Tween {
            return t;
        }

        /// <summary>Back to the start values and plays again (from its delay, unless told otherwise); ignored once killed.</summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1) {
            if (t == null || t.isKilled || t.sequenceParent != null) { return; }
            if (changeDelayTo >= 0f) { t.delay = changeDelayTo; }
            t.DoRestart(includeDelay);
        }

        /// <summary>A yield instruction that keeps a coroutine waiting until the tween completes or is killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t) {
            return new TweenCompletionWait(t);
        }
    }
}
