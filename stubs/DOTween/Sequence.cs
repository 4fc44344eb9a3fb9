// Stand-in for DOTween (DG.Tweening.Sequence): a timeline of tweens, intervals and callbacks played in order.
using System;
using System.Collections.Generic;

namespace DG.Tweening {
    /// <summary>
    /// Tweens and callbacks placed on a timeline. The sequence moves its tweens itself (they leave the clock's
    /// list when added); a tween captures its start values when the sequence reaches it. Nothing can be added
    /// once the sequence has started.
    /// </summary>
    public sealed class Sequence : Tween {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        float lastInsertAt;

        internal Sequence() {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        bool isLocked {
            get { return startedUp || isKilled; }
        }

        /// <summary>Puts a tween at the end of the timeline, or (join) at the start of the last one put.</summary>
        internal void AddTween(Tween t, bool join) {
            if (isLocked || t == null || t.isKilled || t.sequenceParent != null || t == this) { return; }
            TweenManager.Remove(t);
            t.sequenceParent = this;
            float at = join ? lastInsertAt : duration;
            items.Add((at, t, null));
            lastInsertAt = at;
            duration = Math.Max(duration, at + t.span);
        }

        internal void AddInterval(float interval) {
            if (isLocked) { return; }
            duration += interval;
        }

        internal void AddCallback(TweenCallback callback) {
            if (isLocked || callback == null) { return; }
            items.Add((duration, null, callback));
        }

        internal override void Startup() {
        }

        /// <summary>
        /// Moves the timeline from <paramref name="from"/> to <paramref name="to"/>: forward in order, backward in
        /// reverse order, touching only the tweens whose time range was crossed, and calling the callbacks crossed.
        /// </summary>
        internal override void RenderAt(float from, float to, bool callbacks) {
            if (to >= from) {
                for (int i = 0; i < items.Count && !isKilled; i++) {
                    var item = items[i];
                    if (item.tween == null) {
                        if (callbacks && from < item.at && item.at <= to) { item.callback(); }
                    }
                    else if (item.at <= to && from <= item.at + item.tween.span) {
                        item.tween.GotoNested(to - item.at, callbacks);
                    }
                }
            }
            else {
                for (int i = items.Count - 1; i >= 0 && !isKilled; i--) {
                    var item = items[i];
                    if (item.tween == null) {
                        if (callbacks && to <= item.at && item.at < from) { item.callback(); }
                    }
                    else if (item.at <= from && to <= item.at + item.tween.span) {
                        item.tween.GotoNested(to - item.at, callbacks);
                    }
                }
            }
        }

        internal override void Rewind() {
            if (cycleTime > 0f) { RenderAt(cycleTime, 0f, false); }
            base.Rewind();
        }

        internal override void DoKill() {
            base.DoKill();
            foreach (var item in items) {
                if (item.tween != null) { item.tween.DoKill(); }
            }
        }
    }
}
