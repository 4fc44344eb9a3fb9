// Stand-in for DOTween (DG.Tweening.RotateMode): how a rotation tween reaches its end angles.
namespace DG.Tweening {
    public enum RotateMode {
        /// <summary>Each axis turns the shortest way (at most 180 degrees).</summary>
        Fast,
        /// <summary>Each axis turns the full difference, so 720 means two whole turns.</summary>
        FastBeyond360
    }
}
