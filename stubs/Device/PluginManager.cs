// Stand-in for the studio's native plugin bridge (PluginManager): the photo permission answer is a value a
// test sets; saved images and alert dialogs are recorded for a test to read. A new one after Engine.Reset.
using System;
using UnityEngine;

/// <summary>
/// Permission, image saving, share results and alert dialogs of the phone.
/// </summary>
public class PluginManager {
    private static PluginManager s_Instance;

    static PluginManager() {
        Engine.onReset += () => s_Instance = null;
    }

    public static PluginManager Instance {
        get {
            if (s_Instance == null) {
                s_Instance = new PluginManager();
            }
            return s_Instance;
        }
    }

    /// <summary> The answer RequestPermission gives (granted by default). </summary>
    public bool permissionGranted = true;

    /// <summary> How many times the permission was asked for. </summary>
    public int permissionRequests;

    /// <summary> Receives the answer of RequestPermission. </summary>
    public Action<bool> OnPermissionAction;

    public event Action OnImageSaveFailed;
    public event Action OnImageSaveSuccessed;
#pragma warning disable 0067 // the game never asks for a share, so nothing raises these
    public event Action OnShareDidFailed;
    public event Action OnShareDidSuccessed;
#pragma warning restore 0067

    public readonly SharePlugin sharePlugin;
    public readonly InternalSDK internalSDk = new InternalSDK();

    private PluginManager() {
        sharePlugin = new SharePlugin(this);
    }

    /// <summary> Asks for the photo permission; the answer goes to OnPermissionAction. </summary>
    public void RequestPermission() {
        permissionRequests++;
        if (OnPermissionAction != null) {
            OnPermissionAction(permissionGranted);
        }
    }

    internal void RaiseImageSaved(bool success) {
        Action handler = success ? OnImageSaveSuccessed : OnImageSaveFailed;
        if (handler != null) {
            handler();
        }
    }
}
