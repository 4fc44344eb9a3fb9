using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags dragTarget with the pointer. A drag starts from where the target rests: that place is
/// cached when the drag begins (after OnPrevBeginDragAction), and BackPosition tweens the target
/// back to it. The pointer's PointerEventData.position is read as a world-space x,y (the target
/// keeps the offset it was grabbed at, and its z).
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
    /// <summary> Seconds the tween home takes. </summary>
    public const float BackDuration = 0.3f;

    /// <summary> The object the drag moves; the object's own RectTransform when not set. </summary>
    public RectTransform dragTarget;
    /// <summary> Tweens the target home when the drag ends. </summary>
    public bool releaseAutoBack = true;
    /// <summary> Whether the target follows the pointer along x; when false only y follows. </summary>
    public bool isDragEnableMoveX = true;

    /// <summary> Raised when the tween home (BackPosition) has ended. </summary>
    public Action<UGUIDrag> OnTweenOverAction;
    /// <summary> Raised each time the drag has moved the target. </summary>
    public Action<UGUIDrag> OnDragTargetMoveAction;
    /// <summary> Raised when a drag begins, before the target's place is cached. </summary>
    public Action<UGUIDrag, PointerEventData> OnPrevBeginDragAction;

    private bool m_DragEnable = true;
    private bool m_Dragging;
    private bool m_HasDefault;
    private Vector3 m_DefaultPosition;
    private bool m_HasCache;
    private Vector3 m_CachePosition;
    private Vector3 m_GrabOffset;
    private Tween m_BackTween;

    /// <summary> True between the start and the end of a drag. </summary>
    public bool isDragging {
        get { return m_Dragging; }
    }

    /// <summary>
    /// Offset from the trigger (the CollisionTriggerTool's collider centre) to the target's
    /// origin: the target's position when its trigger sits on a point p is p + this.
    /// </summary>
    public Vector3 orginToTriggerOffset {
        get {
            if (dragTarget == null) {
                return Vector3.zero;
            }
            CollisionTriggerTool tool = GetComponentInChildren<CollisionTriggerTool>(true);
            if (tool == null) {
                tool = dragTarget.GetComponentInChildren<CollisionTriggerTool>(true);
            }
            if (tool == null) {
                return Vector3.zero;
            }
            Vector3 trigger = tool.transform.position;
            Collider2D col = tool.GetComponent<Collider2D>();
            if (col != null) {
                trigger += Vector3.Scale(col.offset, tool.transform.lossyScale);
            }
            Vector3 offset = dragTarget.position - trigger;
            offset.z = 0;
            return offset;
        }
    }

    void Awake() {
        if (dragTarget == null) {
            dragTarget = transform as RectTransform;
            if (dragTarget == null) {
                dragTarget = gameObject.AddComponent<RectTransform>();
            }
        }
    }

    void OnDisable() {
        m_Dragging = false;
    }

    /// <summary> Turns dragging on or off; turning it off ends a drag in progress (no tween home). </summary>
    public void SetDragEnable(bool enable) {
        m_DragEnable = enable;
        if (!enable) {
            m_Dragging = false;
        }
    }

    bool CanDrag() {
        return this && isActiveAndEnabled && m_DragEnable && dragTarget != null;
    }

    /// <summary> The pointer as a world position (x,y of the event, z of the target). </summary>
    Vector3 PointerWorld(PointerEventData eventData) {
        return new Vector3(eventData.position.x, eventData.position.y, dragTarget.position.z);
    }

    public void OnBeginDrag(PointerEventData eventData) {
        if (!CanDrag()) {
            return;
        }
        if (OnPrevBeginDragAction != null) {
            OnPrevBeginDragAction(this, eventData);
        }
        if (!CanDrag()) {
            return;
        }
        // Grabbed on its way home, the target keeps the home it was going to.
        bool returning = m_BackTween != null;
        if (returning) {
            m_BackTween.Kill();
            m_BackTween = null;
        }
        if (!returning || !m_HasCache) {
            m_CachePosition = dragTarget.position;
            m_HasCache = true;
        }
        if (!m_HasDefault) {
            m_DefaultPosition = m_CachePosition;
            m_HasDefault = true;
        }
        m_GrabOffset = dragTarget.position - PointerWorld(eventData);
        m_Dragging = true;
    }

    public void OnDrag(PointerEventData eventData) {
        if (!m_Dragging || !CanDrag()) {
            return;
        }
        Vector3 current = dragTarget.position;
        Vector3 next = PointerWorld(eventData) + m_GrabOffset;
        if (!isDragEnableMoveX) {
            next.x = current.x;
        }
        UGUIDragLine line = GetComponent<UGUIDragLine>();
        if (line != null) {
            next = line.Constrain(next);
        }
        if (next == current) {
            return;
        }
        dragTarget.position = next;
        if (OnDragTargetMoveAction != null) {
            OnDragTargetMoveAction(this);
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (!m_Dragging) {
            return;
        }
        m_Dragging = false;
        if (releaseAutoBack && CanDrag()) {
            BackPosition();
        }
    }

    /// <summary>
    /// Ends any drag and tweens the target to the place cached at the drag's start, then raises
    /// OnTweenOverAction.
    /// </summary>
    public void BackPosition() {
        m_Dragging = false;
        if (dragTarget == null) {
            return;
        }
        if (!m_HasCache) {
            m_CachePosition = dragTarget.position;
            m_HasCache = true;
        }
        if (m_BackTween != null) {
            m_BackTween.Kill();
        }
        Tween tween = null;
        tween = dragTarget.DOMove(m_CachePosition, BackDuration).OnComplete(() => {
            if (m_BackTween == tween) {
                m_BackTween = null;
            }
            if (OnTweenOverAction != null) {
                OnTweenOverAction(this);
            }
        });
        m_BackTween = tween;
    }

    /// <summary>
    /// Makes the default place (where the first drag began) the place BackPosition returns to,
    /// instead of where the last drag began.
    /// </summary>
    public void SetDefalutCachePosition() {
        if (!m_HasDefault && dragTarget != null) {
            m_DefaultPosition = dragTarget.position;
            m_HasDefault = true;
        }
        m_CachePosition = m_DefaultPosition;
        m_HasCache = true;
    }
}
