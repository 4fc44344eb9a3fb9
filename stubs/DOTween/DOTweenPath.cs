// Stand-in for DOTween Pro (DG.Tweening.DOTweenPath): the path component; the test scene only reads its transform.
using UnityEngine;

namespace DG.Tweening {
    /// <summary>
    /// A path animation set up in the editor. Nothing here moves it: callers only read its transform.
    /// </summary>
    public class DOTweenPath : MonoBehaviour {
    }
}
