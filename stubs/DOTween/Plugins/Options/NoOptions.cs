// Stand-in for DOTween (DG.Tweening.Plugins.Options.NoOptions): the options type of float and string tweens.
namespace DG.Tweening.Plugins.Options {
    public struct NoOptions {
    }
}
