using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sits on a dragged tool. It keeps the collider its trigger overlaps (currentCollider, from the
/// trigger messages of the physics engine) and, each frame the tool is being dragged over it,
/// raises onHover (bound in the scene to a view's OnHoverX). A view that wants one step per drop
/// disables the tool in its handler.
/// </summary>
public class CollisionTriggerTool : MonoBehaviour {
    /// <summary> Raised each frame while the tool is enabled, dragged and over currentCollider. </summary>
    public UnityEvent<CollisionTriggerTool> onHover = new UnityEvent<CollisionTriggerTool>();
    /// <summary> Sound effect played when a drag of the tool begins; null or empty for none. </summary>
    public string startDragVoicePath;
    /// <summary> The collider the trigger overlaps, or null. </summary>
    [HideInInspector] public Collider2D currentCollider;

    private UGUIDrag m_Drager;
    private bool m_WasDragging;

    /// <summary> The UGUIDrag on this object or its nearest parent that has one. </summary>
    public UGUIDrag drager {
        get {
            if (m_Drager == null) {
                m_Drager = GetComponentInParent<UGUIDrag>();
            }
            return m_Drager;
        }
    }

    /// <summary> Turns dragging of the tool on or off (off ends a drag in progress). </summary>
    public void SetDragEnable(bool enable) {
        UGUIDrag drag = drager;
        if (drag != null) {
            drag.SetDragEnable(enable);
        }
    }

    void Update() {
        UGUIDrag drag = drager;
        bool dragging = drag != null && drag.isDragging;
        if (dragging && !m_WasDragging && !string.IsNullOrEmpty(startDragVoicePath)) {
            AudioManager.Instance.PlaySoundEffect(startDragVoicePath);
        }
        m_WasDragging = dragging;

        // A collider switched off, hidden or destroyed no longer overlaps (the engine sends its exit).
        if (currentCollider != null && !currentCollider.isActiveAndEnabled) {
            currentCollider = null;
        }
        if (dragging && currentCollider != null) {
            onHover.Invoke(this);
        }
    }

    /// <summary> Sent by the physics engine when the trigger starts to overlap other. </summary>
    public void OnTriggerEnter2D(Collider2D other) {
        currentCollider = other;
    }

    /// <summary> Sent by the physics engine when the trigger stops overlapping other. </summary>
    public void OnTriggerExit2D(Collider2D other) {
        if (currentCollider == other) {
            currentCollider = null;
        }
    }
}
