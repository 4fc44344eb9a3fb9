// Stand-in for DOTween (DG.Tweening.Plugins.Options.RectOptions): the options type of Rect tweens (none used).
namespace DG.Tweening.Plugins.Options {
    public struct RectOptions {
    }
}
