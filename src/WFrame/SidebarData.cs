using UnityEngine;

namespace WFrame {
    /// <summary>
    /// What a tool's sidebar offers: its item sprites (item index i, from 1, is items[i - 1]) and
    /// the node a chosen item is put on. While isLocked, items past freeCount are locked. On a
    /// draggable tool, the drag coming back home is passed to the views (BaseView.SidebarToolBack).
    /// </summary>
    public class SidebarData : MonoBehaviour {
        public Sprite[] items;
        public SidebarTargetNode targetNode;
        public bool isLocked;
        /// <summary> How many first items stay free while the data is locked. </summary>
        public int freeCount;

        void Start() {
            if (null != targetNode && null == targetNode.data) {
                targetNode.data = this;
            }
            UGUIDrag drag = GetComponent<UGUIDrag>();
            if (null != drag) {
                drag.OnTweenOverAction -= OnToolBack;
                drag.OnTweenOverAction += OnToolBack;
            }
        }

        void OnToolBack(UGUIDrag drager) {
            BaseView.SidebarToolBack(drager);
        }

        public bool IsItemLocked(int index) {
            return isLocked && index > freeCount;
        }
    }
}
