// Stand-in for DOTween (DG.Tweening.DOTween): creating sequences and generic tweens, killing tweens by target.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
    public static class DOTween {
        /// <summary>An empty sequence, playing from the next frame.</summary>
        public static Sequence Sequence() {
            return new Sequence();
        }

        /// <summary>
        /// Kills the running tweens whose target is <paramref name="targetOrId"/> or, for a GameObject, one of its
        /// components; with <paramref name="complete"/> each first jumps to its end and calls OnComplete.
        /// Returns how many were killed.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false) {
            if (targetOrId == null) { return 0; }
            int count = 0;
            foreach (Tween t in TweenManager.Snapshot()) {
                if (t.isKilled || !IsTargetOf(t.target, targetOrId)) { continue; }
                if (complete) { t.DoComplete(); }
                t.DoKill();
                count++;
            }
            return count;
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter,
                Vector2 endValue, float duration) {
            return Make<Vector2, VectorOptions>(null, getter, setter, endValue, duration, Lerp);
        }

        public static TweenerCore<Rect, Rect, RectOptions> To(DOGetter<Rect> getter, DOSetter<Rect> setter,
                Rect endValue, float duration) {
            return Make<Rect, RectOptions>(null, getter, setter, endValue, duration, Lerp);
        }

        internal static TweenerCore<T, T, TOptions> Make<T, TOptions>(object target, DOGetter<T> getter, DOSetter<T> setter,
                T endValue, float duration, Func<T, T, float, T> interpolate) where TOptions : struct {
            return new TweenerCore<T, T, TOptions>(target, getter, setter, endValue, duration, interpolate);
        }

        /// <summary>Fades the alpha of the color that getter and setter reach, as DOFade does on a sprite or image.</summary>
        internal static Tweener Fade(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) {
            return Make<float, NoOptions>(target, () => getter().a, a => {
                Color c = getter();
                c.a = a;
                setter(c);
            }, endValue, duration, Lerp);
        }

        static bool IsTargetOf(object tweenTarget, object target) {
            if (ReferenceEquals(tweenTarget, target)) { return true; }
            return target is GameObject go && tweenTarget is Component c && ReferenceEquals(c.gameObject, go);
        }

        // Interpolations: unclamped (eases may overshoot), and exactly the end value at progress 1.

        internal static float Lerp(float a, float b, float t) {
            return t == 1f ? b : a + (b - a) * t;
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) {
            return t == 1f ? b : new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            return t == 1f ? b : new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        internal static Rect Lerp(Rect a, Rect b, float t) {
            return t == 1f ? b : new Rect(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.width, b.width, t), Lerp(a.height, b.height, t));
        }

        /// <summary>Height above the straight line at progress <paramref name="t"/> of <paramref name="jumps"/> parabolic jumps.</summary>
        internal static float JumpHeight(float t, float power, int jumps) {
            if (t >= 1f || t <= 0f) { return 0f; }
            float f = t * Math.Max(1, jumps);
            f -= (float)Math.Floor(f);
            return power * 4f * f * (1f - f);
        }

        /// <summary>A sequence holding one linear tween, as DOTween's jumps are sequences.</summary>
        internal static Sequence Jump<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
                Func<T, T, float, T> interpolate) {
            Sequence s = Sequence();
            s.target = target;
            Tweener jump = Make<T, VectorOptions>(target, getter, setter, endValue, duration, interpolate);
            jump.ease = Ease.Linear;
            s.AddTween(jump, false);
            return s;
        }
    }
}
