// Stand-in for DOTween (DG.Tweening.ShortcutExtensions): the Transform shortcuts (move, scale, rotate, jump, punch,
// shake) and DOKill on a component.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
    /// <summary>Shortcut tweens; each one's target is the component it is called on.</summary>
    public static class ShortcutExtensions {
        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) {
            return DOTween.Kill(target, complete);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) {
            return Axis(target, () => target.position, v => target.position = v, false, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) {
            return Axis(target, () => target.localPosition, v => target.localPosition = v, false, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) {
            return Axis(target, () => target.localPosition, v => target.localPosition = v, true, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
            return DOTween.Make<Vector3, VectorOptions>(target, () => target.eulerAngles, v => target.eulerAngles = v,
                endValue, duration, Rotation(mode));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
            return DOTween.Make<Vector3, VectorOptions>(target, () => target.localEulerAngles, v => target.localEulerAngles = v,
                endValue, duration, Rotation(mode));
        }

        /// <summary>Moves to <paramref name="endValue"/> in <paramref name="numJumps"/> parabolic jumps <paramref name="jumpPower"/> high.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) {
            return DOTween.Jump(target, () => target.position, v => target.position = v, endValue, duration, Jump(jumpPower, numJumps));
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) {
            return DOTween.Jump(target, () => target.localPosition, v => target.localPosition = v, endValue, duration,
                Jump(jumpPower, numJumps));
        }

        /// <summary>Wobbles the local position around where it was, ending exactly there.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
                float randomness = 90, bool fadeOut = true) {
            int shakes = Math.Max(1, (int)Math.Round(vibrato * duration));
            return Vector(target, () => target.localPosition, v => target.localPosition = v, Vector3.zero, duration, (a, b, t) => {
                if (t == 1f) { return a; }
                float amount = Shake(t, shakes, strength, fadeOut, out int k);
                // The direction of shake k comes from a fixed formula of k alone, so every call
                // shakes along the same path, while DOTween picks each shake's direction at random
                // within the randomness range.
                double angle = (k * 180.0 + randomness * Math.Sin(k * 12.9898)) * Math.PI / 180.0;
                return a + new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0f) * amount;
            });
        }

        /// <summary>Wobbles the local rotation (around z) back and forth, ending exactly where it was.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10,
                float randomness = 90, bool fadeOut = true) {
            int shakes = Math.Max(1, (int)Math.Round(vibrato * duration));
            return Vector(target, () => target.localEulerAngles, v => target.localEulerAngles = v, Vector3.zero, duration, (a, b, t) => {
                if (t == 1f) { return a; }
                float amount = Shake(t, shakes, strength, fadeOut, out int k);
                // Only the z angle moves here, flipping sign on each shake. DOTween's
                // DOShakeRotation with a single float strength shakes all three axes.
                return a + new Vector3(0f, 0f, k % 2 == 0 ? amount : -amount);
            });
        }

        /// <summary>Springs the scale toward <paramref name="punch"/> and back, dying out, ending exactly at the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) {
            return Vector(target, () => target.localScale, v => target.localScale = v, punch, duration, (a, b, t) => {
                if (t == 1f) { return a; }
                float s = (float)Math.Sin(t * Math.Max(1, vibrato) * Math.PI);
                if (s < 0f) { s *= elasticity; }
                return a + b * (s * (1f - t));
            });
        }

        static Tweener Vector(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration,
                Func<Vector3, Vector3, float, Vector3> interpolate = null) {
            return DOTween.Make<Vector3, VectorOptions>(target, getter, setter, endValue, duration, interpolate ?? DOTween.Lerp);
        }

        /// <summary>Tweens the x (or, with <paramref name="y"/>, the y) of the position that getter and setter reach.</summary>
        static Tweener Axis(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, bool y, float endValue, float duration) {
            return DOTween.Make<float, NoOptions>(target, () => y ? getter().y : getter().x, f => {
                Vector3 p = getter();
                if (y) { p.y = f; } else { p.x = f; }
                setter(p);
            }, endValue, duration, DOTween.Lerp);
        }

        static Func<Vector3, Vector3, float, Vector3> Rotation(RotateMode mode) {
            if (mode == RotateMode.FastBeyond360) { return DOTween.Lerp; }
            return (a, b, t) => t == 1f ? b : a + new Vector3(DeltaAngle(a.x, b.x), DeltaAngle(a.y, b.y), DeltaAngle(a.z, b.z)) * t;
        }

        /// <summary>The shortest signed turn from angle <paramref name="from"/> to <paramref name="to"/>, in degrees.</summary>
        static float DeltaAngle(float from, float to) {
            float d = (to - from) % 360f;
            if (d > 180f) { d -= 360f; }
            if (d < -180f) { d += 360f; }
            return d;
        }

        static Func<Vector3, Vector3, float, Vector3> Jump(float jumpPower, int numJumps) {
            return (a, b, t) => DOTween.Lerp(a, b, t) + new Vector3(0f, DOTween.JumpHeight(t, jumpPower, numJumps), 0f);
        }

        /// <summary>The size of shake number <paramref name="k"/> at progress <paramref name="t"/>: a half sine per shake.</summary>
        static float Shake(float t, int shakes, float strength, bool fadeOut, out int k) {
            float f = Math.Min(Math.Max(t, 0f), 1f) * shakes;
            k = Math.Min(shakes - 1, (int)f);
            float amount = strength * (float)Math.Sin((f - k) * Math.PI);
            return fadeOut ? amount * (1f - t) : amount;
        }
    }
}
