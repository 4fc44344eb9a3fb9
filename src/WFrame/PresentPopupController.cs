/// <summary>
/// The level's reward popup ("PresentPopup"); closing it takes the player back to the map.
/// </summary>
public class PresentPopupController : BasePopUp {
    /// <summary> The close button. </summary>
    public void OnClickClose() {
        Close();
    }

    protected override void OnClose() {
        base.OnClose();
        Loading.Create("SceneMap");
    }
}
