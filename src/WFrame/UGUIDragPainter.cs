using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sits on a dragged tool beside its UGUIDrag and paints painter's canvas where the tool's
/// trigger (see UGUIDrag.orginToTriggerOffset) passes over the painter's RectTransform; each drag
/// is a new stroke. Once the painted share of the canvas reaches completeRatio, onCheckComplete
/// (bound in the scene to a view's handler) is raised, once.
/// </summary>
public class UGUIDragPainter : MonoBehaviour {
    /// <summary> The canvas; its RectTransform (size, pivot, scale) is the area painted over. </summary>
    public RenderTexturePainter painter;
    /// <summary> Share of the canvas's pixels that must be painted to complete the check. </summary>
    [Range(0, 1)] public float completeRatio = 0.5f;
    /// <summary> Raised when the painted share first reaches completeRatio. </summary>
    public UnityEvent onCheckComplete = new UnityEvent();

    private bool m_Completed;

    void Awake() {
        UGUIDrag drag = GetComponent<UGUIDrag>();
        drag.OnPrevBeginDragAction += delegate { painter.EndDraw(); };
        drag.OnDragTargetMoveAction += OnDragTargetMove;
    }

    void OnDragTargetMove(UGUIDrag drag) {
        RectTransform area = (RectTransform)painter.transform;
        Vector3 trigger = drag.dragTarget.position - drag.orginToTriggerOffset;
        Vector3 scale = area.lossyScale;
        float u = (trigger.x - area.position.x) / (area.sizeDelta.x * scale.x) + area.pivot.x;
        float v = (trigger.y - area.position.y) / (area.sizeDelta.y * scale.y) + area.pivot.y;
        if (u < 0 || u > 1 || v < 0 || v > 1) {
            painter.EndDraw();
            return;
        }
        // Drawing maps the whole screen onto the canvas, so the place on the area goes in as the
        // same share of the screen.
        painter.Drawing(new Vector3(u * Screen.width, v * Screen.height, 0));
        if (!m_Completed && PaintedShare() >= completeRatio) {
            m_Completed = true;
            onCheckComplete.Invoke();
        }
    }

    /// <summary> Share of the canvas's pixels that hold paint. </summary>
    float PaintedShare() {
        Color[] pixels = painter.canvas.GetPixels();
        int painted = 0;
        foreach (Color pixel in pixels) {
            if (pixel.a > 0) {
                painted++;
            }
        }
        return (float)painted / pixels.Length;
    }
}
