using UnityEngine;

/// <summary>
/// A bar that fills from 0 to 1: setting progress scales bar along x.
/// </summary>
public class ProgressBar : MonoBehaviour {
    /// <summary> The filling part; its x scale is the progress. </summary>
    public Transform bar;

    private float m_Progress;

    /// <summary> How full the bar is, 0..1. </summary>
    public float progress {
        get { return m_Progress; }
        set {
            m_Progress = Mathf.Clamp01(value);
            if (bar != null) {
                Vector3 scale = bar.localScale;
                scale.x = m_Progress;
                bar.localScale = scale;
            }
        }
    }
}
