using UnityEngine;

namespace NORLALIX.Algo {
    /// <summary> A sprite mask; maskSize is the visible rectangle (nothing is drawn here). </summary>
    public class SpriteMask : MonoBehaviour {
        public Rect maskSize;
    }
}
