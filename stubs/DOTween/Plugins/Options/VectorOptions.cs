// Stand-in for DOTween (DG.Tweening.Plugins.Options.VectorOptions): the options type of vector tweens (none used).
namespace DG.Tweening.Plugins.Options {
    public struct VectorOptions {
    }
}
