using UnityEngine;

/// <summary>
/// Base of the play views. A sidebar tool whose drag comes back home is passed to the active views
/// through SidebarToolBack.
/// </summary>
public class BaseView : MonoBehaviour {

    /// <summary> Tells every active view that the sidebar tool of this drag came back home. </summary>
    public static void SidebarToolBack(UGUIDrag drager) {
        foreach (BaseView view in FindObjectsOfType<BaseView>()) {
            if (view.isActiveAndEnabled) {
                view.OnSidebarToolBack(drager);
            }
        }
    }

    /// <summary> A sidebar tool's drag came back home; the view may open its sidebar. </summary>
    protected virtual void OnSidebarToolBack(UGUIDrag drager) {
    }
}
