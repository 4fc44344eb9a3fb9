// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): shortcuts on Image, Text and RectTransform.
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public static class DOTweenModuleUI {
        /// <summary>Fades the image's color alpha.</summary>
        public static Tweener DOFade(this Image target, float endValue, float duration) {
            return DOTween.Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) {
            endValue = Math.Min(Math.Max(endValue, 0f), 1f);
            return DOTween.Make<float, NoOptions>(target, () => target.fillAmount, f => target.fillAmount = f,
                endValue, duration, DOTween.Lerp);
        }

        /// <summary>Types <paramref name="endValue"/> into the text over the duration, one more character at a time.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration) {
            endValue = endValue ?? "";
            return DOTween.Make<string, NoOptions>(target, () => target.text, s => target.text = s, endValue, duration, (a, b, t) => {
                if (t == 1f) { return b; }
                int n = (int)(b.Length * Math.Min(Math.Max(t, 0f), 1f));
                return b.Substring(0, n);
            });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) {
            return DOTween.Make<Vector2, VectorOptions>(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
                endValue, duration, DOTween.Lerp);
        }

        /// <summary>Moves the anchored position to <paramref name="endValue"/> in parabolic jumps <paramref name="jumpPower"/> high.</summary>
        public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration) {
            return DOTween.Jump(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                (a, b, t) => DOTween.Lerp(a, b, t) + new Vector2(0f, DOTween.JumpHeight(t, jumpPower, numJumps)));
        }
    }
}
