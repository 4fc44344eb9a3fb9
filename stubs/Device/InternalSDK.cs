// Stand-in for the studio's native SDK (PluginManager.internalSDk): records the alert dialogs asked for.
using System.Collections.Generic;

/// <summary>
/// Native dialogs.
/// </summary>
public class InternalSDK {
    /// <summary> Texts of the alert dialogs shown, in order. </summary>
    public readonly List<string> dialogs = new List<string>();

    public void popAlertDialog(string message) {
        dialogs.Add(message);
    }
}
