using UnityEngine;

namespace NORLALIX.Algo {
    /// <summary>
    /// Masks the sprites below it to a rectangle: maskSize is the visible area; moving or
    /// resizing it reveals or hides what is under it.
    /// </summary>
    public class SpriteMask : MonoBehaviour {
        public Rect maskSize;
    }
}
