using UnityEngine;

/// <summary>
/// Input on the sprite layer: a touch on an object with an enabled Collider2D is sent as the
/// message OnClick(TouchEvent) to receiver, or, when none is set, to the touched object and its
/// parents.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour {
    /// <summary> What a touch hit. </summary>
    public class TouchEvent {
        public GameObject pointerOnObject;
    }

    /// <summary> Gets the OnClick messages; when not set they go up from the touched object. </summary>
    public GameObject receiver;

    /// <summary>
    /// A touch on hit (the host or a test calls this for the object under the pointer). Ignored
    /// when hit has no enabled, active Collider2D, as a raycast would miss it, and while a
    /// BlockLayer is up.
    /// </summary>
    public void Touch(GameObject hit) {
        if (!isActiveAndEnabled || hit == null || BlockLayer.isBlocking) {
            return;
        }
        Collider2D col = hit.GetComponent<Collider2D>();
        if (col == null || !col.isActiveAndEnabled) {
            return;
        }
        TouchEvent evt = new TouchEvent();
        evt.pointerOnObject = hit;
        if (receiver != null) {
            receiver.SendMessage("OnClick", evt);
        } else {
            hit.SendMessageUpwards("OnClick", evt);
        }
    }
}
