// Stand-in for DOTween's sprite module (DG.Tweening.DOTweenModuleSprite): shortcuts on SpriteRenderer.
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
    public static class DOTweenModuleSprite {
        /// <summary>Fades the sprite's color alpha.</summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) {
            return DOTween.Make<float, NoOptions>(target, () => target.color.a, a => {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, DOTween.Lerp);
        }
    }
}
