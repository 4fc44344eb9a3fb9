using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WFrame {
    /// <summary>
    /// The object a sidebar's chosen item is put on (its Image or SpriteRenderer). ResetState puts
    /// back what it showed before the first choice and raises onResetState with its data.
    /// </summary>
    public class SidebarTargetNode : MonoBehaviour {
        /// <summary> The sidebar whose items this node shows. </summary>
        public SidebarData data;
        public UnityEvent<SidebarData> onResetState = new UnityEvent<SidebarData>();

        bool m_saved;
        bool m_active;
        Sprite m_sprite;

        /// <summary> Shows sprite on the node. </summary>
        public void Apply(Sprite sprite) {
            if (!m_saved) {
                m_saved = true;
                m_active = gameObject.activeSelf;
                m_sprite = GetSprite();
            }
            SetSprite(sprite);
            gameObject.SetActive(true);
        }

        public void ResetState() {
            if (m_saved) {
                SetSprite(m_sprite);
                gameObject.SetActive(m_active);
            }
            onResetState.Invoke(data);
        }

        Sprite GetSprite() {
            Image image = GetComponent<Image>();
            if (null != image) {
                return image.sprite;
            }
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            return null != spriteRenderer ? spriteRenderer.sprite : null;
        }

        void SetSprite(Sprite sprite) {
            Image image = GetComponent<Image>();
            if (null != image) {
                image.sprite = sprite;
            }
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (null != spriteRenderer) {
                spriteRenderer.sprite = sprite;
            }
        }
    }
}
