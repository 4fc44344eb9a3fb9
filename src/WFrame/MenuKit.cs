using System;
using System.Collections.Generic;
using UnityEngine;

namespace WFrame {
    /// <summary>
    /// A menu bar: its items (the ActionKits under it) step in one after another, and a clicked
    /// item is passed to clickItemHandler. MOREGAME also opens the more-games page.
    /// </summary>
    public class MenuKit : MonoBehaviour {
        /// <summary> Seconds between two items stepping in. </summary>
        public float stepInterval = 0.1f;
        public Action<MenuType> clickItemHandler;

        /// <summary> Slides the items in, the first after delay, each next stepInterval later. </summary>
        public void StartItemStepIn(float delay = 0) {
            gameObject.SetActive(true);
            List<ActionKit> items = new List<ActionKit>();
            foreach (Transform child in transform) {
                ActionKit kit = child.GetComponent<ActionKit>();
                if (null != kit) {
                    items.Add(kit);
                }
            }
            for (int i = 0; i < items.Count; i++) {
                items[i].MoveIn(delay + i * stepInterval);
            }
        }

        public void OnClickItem(MenuType type) {
            if (type == MenuType.MOREGAME) {
                ModuleManager.Instance.ShowMoreGames();
            }
            if (clickItemHandler != null) {
                clickItemHandler(type);
            }
        }
    }
}
