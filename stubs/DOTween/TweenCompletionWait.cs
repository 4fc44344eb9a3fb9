// Stand-in for DOTween's WaitForCompletion yield instruction (DG.Tweening): what a coroutine waits on for a tween.
using UnityEngine;

namespace DG.Tweening {
    /// <summary>Keeps a coroutine waiting while its tween is alive and not complete.</summary>
    internal sealed class TweenCompletionWait : CustomYieldInstruction {
        readonly Tween tween;

        internal TweenCompletionWait(Tween tween) {
            this.tween = tween;
        }

        public override bool keepWaiting {
            get { return tween != null && !tween.isKilled && !tween.isComplete; }
        }
    }
}
