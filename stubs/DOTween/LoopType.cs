// Stand-in for DOTween (DG.Tweening.LoopType): how a looping tween starts its next cycle.
namespace DG.Tweening {
    public enum LoopType {
        /// <summary>Each cycle starts again from the start value.</summary>
        Restart,
        /// <summary>Cycles play forward and backward in turn.</summary>
        Yoyo
    }
}
