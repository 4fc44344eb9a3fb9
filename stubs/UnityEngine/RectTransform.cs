// Stand-in for the Unity engine (UnityEngine.RectTransform): a UI transform; the anchored position is the local x, y.
namespace UnityEngine {
    public class RectTransform : Transform {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
