using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A touchable UI element: shrinks a little while pressed and raises onTouchClick on a click.
/// </summary>
public class UITouch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {
    /// <summary> The scale the element shows when not pressed; Awake sets it to the element's own scale. </summary>
    public Vector3 baseScale = Vector3.one;
    /// <summary> The part of baseScale shown while pressed. </summary>
    public float pressScale = 0.9f;
    /// <summary> Raised on a click. </summary>
    public UnityEvent onTouchClick = new UnityEvent();

    void Awake() {
        baseScale = transform.localScale;
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (!isActiveAndEnabled) {
            return;
        }
        transform.localScale = baseScale * pressScale;
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (!isActiveAndEnabled) {
            return;
        }
        transform.localScale = baseScale;
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (!isActiveAndEnabled) {
            return;
        }
        onTouchClick.Invoke();
    }
}
