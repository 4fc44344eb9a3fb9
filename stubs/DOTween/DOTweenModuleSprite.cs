// Stand-in for DOTween's sprite module (DG.Tweening.DOTweenModuleSprite): shortcuts on SpriteRenderer.
using UnityEngine;

namespace DG.Tweening {
    public static class DOTweenModuleSprite {
        /// <summary>Fades the sprite's color alpha.</summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) {
            return DOTween.Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
