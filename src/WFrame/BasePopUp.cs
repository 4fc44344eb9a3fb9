using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A popup made from the prefab of its name, put on the popup layer. Start runs OnStart and OnShow;
/// Close runs OnClose, raises onCloseEvent and removes the popup.
/// </summary>
public class BasePopUp : MonoBehaviour {
    /// <summary> Name of the root object that holds the popups of the scene. </summary>
    public const string PopupLayerName = "PopupLayer";

    /// <summary> Raised when the popup closes. </summary>
    public UnityEvent onCloseEvent = new UnityEvent();

    private bool m_Closed;

    /// <summary> The popup's content: its child "Container", or the popup itself. </summary>
    protected Transform container {
        get {
            Transform child = transform.Find("Container");
            return child != null ? child : transform;
        }
    }

    /// <summary>
    /// Shows the popup whose prefab is registered under the name (a blank object holding T when
    /// none is), on the popup layer. layer, the object it was opened from, is not used.
    /// </summary>
    public static T Show<T>(string name, Transform layer = null) where T : BasePopUp {
        Transform root = PopupLayer();
        GameObject prefab = Resources.Load<GameObject>(name);
        GameObject go;
        if (prefab != null) {
            go = Instantiate(prefab, root);
            go.name = name;
        }
        else {
            go = new GameObject(name);
            go.transform.SetParent(root, false);
        }
        T popup = go.GetComponent<T>();
        if (popup == null) {
            popup = go.AddComponent<T>();
        }
        return popup;
    }

    /// <summary> The root object the popups are put under (made when the scene has none). </summary>
    public static Transform PopupLayer() {
        GameObject root = GameObject.Find(PopupLayerName);
        if (root == null) {
            root = new GameObject(PopupLayerName);
        }
        return root.transform;
    }

    protected virtual IEnumerator Start() {
        OnStart();
        OnShow();
        if (UnlockManager.instance.IsContentUnlocked()) {
            OnUnlockContents();
        }
        yield break;
    }

    protected virtual void OnStart() {
    }

    protected virtual void OnShow() {
    }

    protected virtual void OnClose() {
    }

    /// <summary> Called when content is bought (and at start, when it already is). </summary>
    protected virtual void OnUnlockContents() {
    }

    protected virtual void OnDestroy() {
    }

    /// <summary>
    /// Runs OnClose, raises onCloseEvent and removes the popup.
    /// </summary>
    public void Close() {
        if (m_Closed) {
            return;
        }
        m_Closed = true;
        OnClose();
        onCloseEvent.Invoke();
        Destroy(gameObject);
    }

    /// <summary>
    /// Moves the content back to the centre of the screen.
    /// </summary>
    protected void ContainerMoveToCenter() {
        Transform content = container;
        content.DOKill();
        content.DOLocalMove(Vector3.zero, 0.3f);
    }

    /// <summary> Tells the popup that content is bought. </summary>
    internal void UnlockContents() {
        OnUnlockContents();
    }
}
