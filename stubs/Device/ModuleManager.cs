// Stand-in for the studio's ads/purchase module (its ModuleManager): records the modules the pages enter;
// shows nothing.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Entry to the studio module. A new one after Engine.Reset.
/// </summary>
public class ModuleManager {
    private static ModuleManager s_Instance;

    static ModuleManager() {
        Engine.onReset += () => s_Instance = null;
    }

    public static ModuleManager Instance {
        get {
            if (s_Instance == null) {
                s_Instance = new ModuleManager();
            }
            return s_Instance;
        }
    }

    /// <summary> The module names entered, in order. </summary>
    public readonly List<string> enteredModules = new List<string>();

    /// <summary> Enters the named module (the flag is the module's own option). </summary>
    public void EnterModule(string name, bool b = true) {
        enteredModules.Add(name);
    }

    /// <summary> Opens the studio's more-games page. </summary>
    public void ShowMoreGames() {
    }
}
