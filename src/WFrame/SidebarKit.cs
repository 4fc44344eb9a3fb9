using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WFrame {
    /// <summary>
    /// The sidebar's list: one item per sprite of the loaded SidebarData, built under content from
    /// itemPrefab (or as a plain Image). A clicked item is passed to onClickItem with its index,
    /// counted from 1. An item's child "Lock" shows while the item is locked.
    /// </summary>
    public class SidebarKit : MonoBehaviour {
        /// <summary> Where the items go (this object when not set). </summary>
        public Transform content;
        public GameObject itemPrefab;
        public Action<SidebarData, GameObject, int> onClickItem;

        [HideInInspector] public SidebarData data;
        readonly List<GameObject> m_items = new List<GameObject>();

        Transform Content {
            get { return null != content ? content : transform; }
        }

        /// <summary> Builds the items of data in place of the current ones. </summary>
        public void Reload(SidebarData data) {
            ClearContent();
            this.data = data;
            if (null == data || null == data.items) {
                return;
            }
            for (int i = 0; i < data.items.Length; i++) {
                GameObject item;
                if (null != itemPrefab) {
                    item = Instantiate(itemPrefab, Content);
                } else {
                    item = new GameObject("Item", typeof(Image));
                    item.transform.SetParent(Content, false);
                }
                item.name = "Item" + (i + 1);
                item.SetActive(true);
                Image icon = item.GetComponent<Image>();
                if (null == icon) {
                    icon = item.GetComponentInChildren<Image>(true);
                }
                if (null != icon) {
                    icon.sprite = data.items[i];
                }
                Item click = item.AddComponent<Item>();
                click.kit = this;
                click.index = i + 1;
                m_items.Add(item);
            }
            RefreshLocks();
        }

        /// <summary> Removes every item. </summary>
        public void ClearContent() {
            foreach (GameObject item in m_items) {
                if (null != item) {
                    item.SetActive(false);
                    item.transform.SetParent(null);
                    Destroy(item);
                }
            }
            m_items.Clear();
            data = null;
        }

        /// <summary> Shows each item's lock as its data says now. </summary>
        public void RefreshLocks() {
            for (int i = 0; i < m_items.Count; i++) {
                Transform mark = m_items[i].transform.Find("Lock");
                if (null != mark) {
                    mark.gameObject.SetActive(null != data && data.IsItemLocked(i + 1));
                }
            }
        }

        void ClickItem(Item item) {
            if (null != data && onClickItem != null) {
                onClickItem(data, item.gameObject, item.index);
            }
        }

        /// <summary> Takes the clicks of one sidebar item. </summary>
        public class Item : MonoBehaviour, IPointerClickHandler {
            public SidebarKit kit;
            public int index;

            public void OnPointerClick(PointerEventData eventData) {
                kit.ClickItem(this);
            }
        }
    }
}
