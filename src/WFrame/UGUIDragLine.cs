using UnityEngine;

/// <summary>
/// Keeps the drag of the UGUIDrag on the same object on the line from dragStartPos to
/// dragEndPos, while enabled and both ends are set.
/// </summary>
public class UGUIDragLine : MonoBehaviour {
    public Transform dragStartPos;
    public Transform dragEndPos;

    /// <summary>
    /// The point of the segment nearest to position (in x,y; z kept), or position itself when
    /// the line is off.
    /// </summary>
    public Vector3 Constrain(Vector3 position) {
        if (!isActiveAndEnabled || dragStartPos == null || dragEndPos == null) {
            return position;
        }
        Vector3 a = dragStartPos.position;
        Vector3 b = dragEndPos.position;
        float dx = b.x - a.x;
        float dy = b.y - a.y;
        float length2 = dx * dx + dy * dy;
        float t = 0;
        if (length2 > 0) {
            t = Mathf.Clamp01(((position.x - a.x) * dx + (position.y - a.y) * dy) / length2);
        }
        return new Vector3(a.x + dx * t, a.y + dy * t, position.z);
    }
}
