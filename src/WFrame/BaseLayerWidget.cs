using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace WFrame {
    /// <summary>
    /// The UI layer of a play view: its menu, the tool bench (layerBench with a BenchKit), the
    /// sidebar (layerSidebar, filled by sidebarKit from a tool's SidebarData) and the hand tip.
    /// Marking a tool of the current bench done calls OnToolAllDone(all done).
    /// </summary>
    public abstract class BaseLayerWidget : MonoBehaviour {
        public MenuKit menuKit;
        public GameObject layerBench;
        public GameObject layerSidebar;
        public SidebarKit sidebarKit;
        /// <summary> The hand that shows where to drag. </summary>
        public GameObject handTip;
        public float handTipMoveTime = 1f;
        /// <summary> Sound paths, one picked at random when a sidebar item is chosen. </summary>
        public string[] randomSoundPaths;

        /// <summary>
        /// Asked first when a sidebar item is clicked (data, item, index from 1); returning true
        /// means handled, so the item is not put on the data's target node.
        /// </summary>
        public Func<SidebarData, GameObject, int, bool> OnClickIconHandler;

        Coroutine m_handTip;

        public abstract void OnEnter();

        public abstract void OnExit();

        #region bench

        BenchKit CurrentBench {
            get { return null != layerBench ? layerBench.GetComponent<BenchKit>() : null; }
        }

        /// <summary> Hides the bench, the sidebar and the hand tip. </summary>
        public void HideBench() {
            HideHandTip();
            HideSidebar();
            ToggleBench(false);
        }

        /// <summary> Slides the bench in or out (at once when instant), then runs callback. </summary>
        public void ToggleBench(bool visible, bool instant = false, Action callback = null) {
            Toggle(layerBench, visible, instant, callback);
        }

        /// <summary> Puts bench in place of the current one and shows it. </summary>
        public void ChangeToBench(GameObject bench) {
            HideSidebar();
            if (null != layerBench && layerBench != bench) {
                ToggleBench(false);
            }
            layerBench = bench;
            bench.SetActive(true);
            BenchKit kit = bench.GetComponent<BenchKit>();
            if (null != kit) {
                kit.ShowUI();
            }
        }

        public void UnlockBenchTool(Transform root) {
            foreach (BenchTool tool in root.GetComponentsInChildren<BenchTool>(true)) {
                tool.Unlock();
            }
        }

        public virtual void UnlockAllBenchTool() {
            UnlockBenchTool(transform);
            if (null != layerBench) {
                UnlockBenchTool(layerBench.transform);
            }
        }

        /// <summary> Marks the tool of the current bench done; a new mark calls OnToolAllDone. </summary>
        public void SetToolDone(string toolName) {
            BenchKit kit = CurrentBench;
            if (null != kit) {
                kit.SetToolDone(toolName, tool => OnToolAllDone(kit.CheckToolAllDone()));
            }
        }

        public bool IsToolDone(string toolName) {
            BenchKit kit = CurrentBench;
            BenchTool tool = null != kit ? kit.FindTool(toolName) : null;
            return null != tool && tool.isDone;
        }

        public void SetToolEnable(string toolName, bool enable) {
            BenchKit kit = CurrentBench;
            BenchTool tool = null != kit ? kit.FindTool(toolName) : null;
            if (null != tool) {
                tool.SetEnable(enable);
            }
        }

        /// <summary> A tool of the current bench was newly done; allDone when every tool is. </summary>
        public virtual void OnToolAllDone(bool allDone) {
        }

        /// <summary> A bench tool with a sidebar was clicked: its sidebar takes the bench's place. </summary>
        public virtual void OnClickBenchTool(SidebarData data) {
            if (null == data) {
                return;
            }
            SwitchToSidebar();
            ReloadSidebar(data);
        }

        #endregion

        #region sidebar

        public void ShowSidebar() {
            Toggle(layerSidebar, true, false, null);
        }

        void HideSidebar() {
            if (null != layerSidebar && layerSidebar.activeSelf) {
                Toggle(layerSidebar, false, false, null);
            }
        }

        /// <summary> The bench goes out and the sidebar comes in. </summary>
        public void SwitchToSidebar() {
            ToggleBench(false);
            ShowSidebar();
        }

        /// <summary> Fills the sidebar with the items of data. </summary>
        public void ReloadSidebar(SidebarData data) {
            if (null == sidebarKit) {
                return;
            }
            sidebarKit.onClickItem = OnClickIcon;
            sidebarKit.Reload(data);
        }

        /// <summary> The sidebar's done button: the sidebar goes out and the bench comes back. </summary>
        public virtual void OnClickSidebarDone() {
            HideSidebar();
            ToggleBench(true);
        }

        /// <summary>
        /// A sidebar item was clicked: a locked item does nothing; otherwise a sound, the handlers,
        /// the item put on the target node unless handled, and the data's tool marked done.
        /// </summary>
        void OnClickIcon(SidebarData data, GameObject item, int index) {
            if (data.IsItemLocked(index)) {
                return;
            }
            PlayRandomSound(data);
            bool handled = false;
            if (OnClickIconHandler != null) {
                foreach (Func<SidebarData, GameObject, int, bool> handler in OnClickIconHandler.GetInvocationList()) {
                    handled |= handler(data, item, index);
                }
            }
            if (!handled && null != data.targetNode && null != data.items && index >= 1 && index <= data.items.Length) {
                data.targetNode.Apply(data.items[index - 1]);
            }
            SetToolDone(data.name);
        }

        protected virtual void PlayRandomSound(SidebarData data) {
            if (null != randomSoundPaths && randomSoundPaths.Length > 0) {
                AudioManager.Instance.PlaySoundEffect(randomSoundPaths[UnityEngine.Random.Range(0, randomSoundPaths.Length)]);
            }
        }

        /// <summary> Unlocks the sidebars of the tools under this layer and the current bench. </summary>
        public virtual void UnlockAllSidebarTool() {
            List<SidebarData> all = new List<SidebarData>(GetComponentsInChildren<SidebarData>(true));
            if (null != layerBench) {
                all.AddRange(layerBench.GetComponentsInChildren<SidebarData>(true));
            }
            if (null != sidebarKit && null != sidebarKit.data) {
                all.Add(sidebarKit.data);
            }
            foreach (SidebarData data in all) {
                data.isLocked = false;
            }
            if (null != sidebarKit) {
                sidebarKit.RefreshLocks();
            }
        }

        #endregion

        #region hand tip

        /// <summary> After delay, the hand moves from from to to again and again, resting interval (at least 0.5 s) between moves. </summary>
        public void ShowHandTip(Vector3 from, Vector3 to, float delay = 0, float interval = 0) {
            HideHandTip();
            if (null != handTip) {
                m_handTip = StartCoroutine(HandTipLoop(from, to, delay, Mathf.Max(interval, 0.5f)));
            }
        }

        public void HideHandTip() {
            if (null != m_handTip) {
                StopCoroutine(m_handTip);
                m_handTip = null;
            }
            if (null != handTip) {
                handTip.transform.DOKill();
                handTip.SetActive(false);
            }
        }

        IEnumerator HandTipLoop(Vector3 from, Vector3 to, float delay, float interval) {
            if (delay > 0) {
                yield return new WaitForSeconds(delay);
            }
            handTip.SetActive(true);
            while (true) {
                handTip.transform.position = from;
                yield return handTip.transform.DOMove(to, handTipMoveTime).WaitForCompletion();
                yield return new WaitForSeconds(interval);
            }
        }

        #endregion

        /// <summary> Slides a layer in or out with its ActionKit (or shows/hides it at once), then runs callback. </summary>
        static void Toggle(GameObject layer, bool visible, bool instant, Action callback) {
            if (null == layer) {
                if (callback != null) callback();
                return;
            }
            ActionKit kit = layer.GetComponent<ActionKit>();
            if (visible) {
                if (null != kit && !instant) {
                    kit.MoveIn(0, callback);
                    return;
                }
                layer.SetActive(true);
                if (null != kit) {
                    kit.transform.DOKill();
                    kit.transform.localPosition = kit.originalLocalPosition;
                }
            } else {
                if (null != kit && !instant && layer.activeInHierarchy) {
                    kit.MoveOut(0, () => {
                        layer.SetActive(false);
                        if (callback != null) callback();
                    });
                    return;
                }
                if (null != kit) {
                    kit.transform.DOKill();
                }
                layer.SetActive(false);
            }
            if (callback != null) callback();
        }
    }
}
