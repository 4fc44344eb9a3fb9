// Stand-in for DOTween (DG.Tweening.Core.TweenerCore): a tweener driving a value through a getter and a setter.
using System;

namespace DG.Tweening.Core {
    /// <summary>
    /// Reads the start value through the getter when it starts running and writes the eased value through the
    /// setter as it plays. The interpolation gets the eased progress (exactly 1 at the end of a cycle).
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly T2 endValue;
        readonly Func<T1, T2, float, T1> interpolate;
        T1 startValue;

        internal TweenerCore(object target, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
                Func<T1, T2, float, T1> interpolate) {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.interpolate = interpolate;
            TweenManager.Add(this);
        }

        internal override void Startup() {
            if (isTargetGone) { return; }
            startValue = getter();
        }

        internal override void RenderAt(float from, float to, bool callbacks) {
            if (isTargetGone) { return; }
            float progress = duration > 0f ? Evaluate(ease, to / duration) : 1f;
            setter(interpolate(startValue, endValue, progress));
        }

        internal override void Rewind() {
            if (startedUp) { RenderAt(cycleTime, 0f, false); }
            base.Rewind();
        }
    }
}
