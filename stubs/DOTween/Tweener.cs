// Stand-in for DOTween (DG.Tweening.Tweener): a tween that drives one value, with its easing curves.
namespace DG.Tweening {
    /// <summary>
    /// A tween from a start value (read when it starts running) to an end value, shaped by its ease.
    /// </summary>
    public abstract class Tweener : Tween {
        const float BackOvershoot = 1.70158f;

        /// <summary>The eased progress for a linear progress <paramref name="t"/> from 0 to 1.</summary>
        internal static float Evaluate(Ease ease, float t) {
            if (t >= 1f) { return 1f; }
            if (t <= 0f) { return 0f; }
            switch (ease) {
                case Ease.Linear:
                    return t;
                case Ease.InBack:
                    return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
                case Ease.InOutQuart:
                    if (t < 0.5f) { return 8f * t * t * t * t; }
                    t -= 1f;
                    return 1f - 8f * t * t * t * t;
                default:
                    return t * (2f - t);
            }
        }
    }
}
