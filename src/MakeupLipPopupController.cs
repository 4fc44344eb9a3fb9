/*
 * Popup for choosing a lip tool: a click stores the tool object's name and closes the popup, and
 * closing passes that name to the view controller's lipstick finish step.
 */
using UnityEngine;

public class MakeupLipPopupController : BasePopUp {

    private string toolName;

    protected override void OnShow ()
    {
        AudioManager.Instance.PlaySoundEffect ("lv3/3005/1", 1f, 0);
        base.OnShow ();
    }

    protected override void OnClose ()
    {
        this.onCloseEvent.AddListener (delegate() {
            MakeupManager.Instance.viewController.FinishToolLipstick (toolName);
        });
        base.OnClose ();
    }

    public void OnClickTool (GameObject tool)
    {
        toolName = tool.name;
        Close ();
    }

}
