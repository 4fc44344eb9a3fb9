/// <summary>
/// Asks the player to rate the game ("RateUsPopUp"); rating sets the rated flag so it is not asked
/// again.
/// </summary>
public class RateUsPopUp : BasePopUp {
    /// <summary> The rate button. </summary>
    public void OnClickRate() {
        UnlockManager.instance.SetRateused();
        Close();
    }

    /// <summary> The close button. </summary>
    public void OnClickClose() {
        Close();
    }
}
