using UnityEngine;

/// <summary>
/// Pages that are the children of content (the object itself when not set); one page is shown at
/// a time, the first until another is asked for.
/// </summary>
public class PageView : MonoBehaviour {
    public Transform content;

    private int m_Page = -1;

    void Start() {
        if (m_Page < 0) {
            GotoPage(0);
        }
    }

    /// <summary> Shows the page at index (clamped to the pages there are) and hides the others. </summary>
    public void GotoPage(int index) {
        Transform pages = content != null ? content : transform;
        if (pages.childCount == 0) {
            return;
        }
        m_Page = Mathf.Clamp(index, 0, pages.childCount - 1);
        for (int i = 0; i < pages.childCount; i++) {
            pages.GetChild(i).gameObject.SetActive(i == m_Page);
        }
    }

    /// <summary> Shows the page after the current one; stays on the last. </summary>
    public void NextPage() {
        GotoPage(m_Page + 1);
    }
}
