using UnityEngine;
using UnityEngine.EventSystems;

namespace WFrame {
    /// <summary>
    /// A tool on a bench, known by its object name. It is done once its job is finished; a locked
    /// tool can't be clicked or dragged until unlocked. A click on a tool with SidebarData asks the
    /// layer widget above it to open that sidebar.
    /// </summary>
    public class BenchTool : MonoBehaviour, IPointerClickHandler {
        public bool isLocked;
        /// <summary> Shown while the tool is locked (optional). </summary>
        public GameObject lockMark;
        /// <summary> Shown once the tool is done (optional). </summary>
        public GameObject doneMark;

        [HideInInspector] public bool isDone;
        [HideInInspector] public bool isEnable = true;

        void Start() {
            if (isLocked) {
                ApplyDrag();
            }
            ShowMarks();
        }

        /// <summary> Marks the tool done; false when it already was. </summary>
        public bool SetDone() {
            if (isDone) {
                return false;
            }
            isDone = true;
            ShowMarks();
            return true;
        }

        /// <summary> Turns clicking and dragging the tool on or off. </summary>
        public void SetEnable(bool enable) {
            isEnable = enable;
            ApplyDrag();
        }

        public void Unlock() {
            if (!isLocked) {
                return;
            }
            isLocked = false;
            ApplyDrag();
            ShowMarks();
        }

        void ApplyDrag() {
            UGUIDrag drag = GetComponent<UGUIDrag>();
            if (null != drag) {
                drag.enabled = isEnable && !isLocked;
            }
        }

        void ShowMarks() {
            if (null != lockMark) {
                lockMark.SetActive(isLocked);
            }
            if (null != doneMark) {
                doneMark.SetActive(isDone);
            }
        }

        public void OnPointerClick(PointerEventData eventData) {
            if (isLocked || !isEnable) {
                return;
            }
            SidebarData data = GetComponent<SidebarData>();
            BaseLayerWidget widget = GetComponentInParent<BaseLayerWidget>();
            if (null != data && null != widget) {
                widget.OnClickBenchTool(data);
            }
        }
    }
}
