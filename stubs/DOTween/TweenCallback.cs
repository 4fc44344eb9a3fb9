// Stand-in for DOTween (DG.Tweening.TweenCallback): the callback of OnComplete and AppendCallback.
namespace DG.Tweening {
    public delegate void TweenCallback();
}
