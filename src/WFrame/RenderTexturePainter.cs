using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Finger painting into a texture (shown by the RawImage on the object, if any). A screen
/// position is mapped onto the texture as if the canvas covered the whole screen: x,y are scaled
/// from Screen.width/height to the texture's width/height.
/// </summary>
public class RenderTexturePainter : MonoBehaviour {
    public Color penColor = Color.black;
    /// <summary> Radius of the pen, in texture pixels. </summary>
    public int brushSize = 8;
    /// <summary> Size of the canvas texture, in pixels. </summary>
    public int width = 512;
    public int height = 512;

    private Texture2D m_Canvas;
    private bool m_InStroke;
    private Vector2 m_LastPoint;

    /// <summary> The painted texture, transparent where nothing is painted. </summary>
    public Texture2D canvas {
        get {
            CreateCanvas();
            return m_Canvas;
        }
    }

    void Awake() {
        CreateCanvas();
    }

    /// <summary> Makes the blank canvas, once, and shows it on the RawImage. </summary>
    void CreateCanvas() {
        if (m_Canvas != null) {
            return;
        }
        m_Canvas = new Texture2D(width, height);
        RawImage image = GetComponent<RawImage>();
        if (image != null) {
            image.texture = m_Canvas;
        }
    }

    /// <summary>
    /// Paints at the screen position; within one stroke the pen draws a line from the previous
    /// point.
    /// </summary>
    public void Drawing(Vector3 screenPosition) {
        Texture2D texture = canvas;
        Vector2 point = new Vector2(
            screenPosition.x / Mathf.Max(1, Screen.width) * texture.width,
            screenPosition.y / Mathf.Max(1, Screen.height) * texture.height);
        if (!m_InStroke) {
            Stamp(texture, point);
            m_InStroke = true;
        } else {
            float dx = point.x - m_LastPoint.x;
            float dy = point.y - m_LastPoint.y;
            float length = Mathf.Sqrt(dx * dx + dy * dy);
            float step = Mathf.Max(1, brushSize / 2f);
            int count = Mathf.Max(1, (int)System.Math.Ceiling(length / step));
            for (int i = 1; i <= count; i++) {
                float t = (float)i / count;
                Stamp(texture, new Vector2(m_LastPoint.x + dx * t, m_LastPoint.y + dy * t));
            }
        }
        m_LastPoint = point;
        texture.Apply();
    }

    /// <summary> Ends the stroke; the next Drawing starts a new one. </summary>
    public void EndDraw() {
        m_InStroke = false;
    }

    /// <summary> Makes the whole canvas transparent again. </summary>
    public void ClearCanvas() {
        Texture2D texture = canvas;
        Color[] blank = new Color[texture.width * texture.height];
        for (int i = 0; i < blank.Length; i++) {
            blank[i] = Color.clear;
        }
        texture.SetPixels(blank);
        texture.Apply();
        m_InStroke = false;
    }

    /// <summary> A round dab of the pen centred on the point. </summary>
    void Stamp(Texture2D texture, Vector2 center) {
        int r = Mathf.Max(0, brushSize);
        int cx = Mathf.RoundToInt(center.x);
        int cy = Mathf.RoundToInt(center.y);
        for (int y = cy - r; y <= cy + r; y++) {
            for (int x = cx - r; x <= cx + r; x++) {
                int ox = x - cx;
                int oy = y - cy;
                if (ox * ox + oy * oy <= r * r) {
                    texture.SetPixel(x, y, penColor);
                }
            }
        }
    }
}
