// Stand-in for the studio's native share/save plugin (PluginManager.sharePlugin): keeps each saved image for
// a test to read and reports the result through PluginManager's events.
using System;
using System.Collections.Generic;

/// <summary>
/// Saves images to the phone's photos.
/// </summary>
public class SharePlugin {
    private readonly PluginManager m_Manager;

    /// <summary> Whether the phone accepts a save (true by default). </summary>
    public bool saveSucceeds = true;

    /// <summary> Bytes of the images saved, in order. </summary>
    public readonly List<byte[]> savedImages = new List<byte[]>();

    internal SharePlugin(PluginManager manager) {
        m_Manager = manager;
    }

    /// <summary> Saves the first length bytes as an image and reports the result. </summary>
    public void SaveImage(string title, byte[] bytes, int length) {
        if (saveSucceeds && bytes != null) {
            var copy = new byte[Math.Min(length, bytes.Length)];
            Array.Copy(bytes, copy, copy.Length);
            savedImages.Add(copy);
            m_Manager.RaiseImageSaved(true);
        }
        else {
            m_Manager.RaiseImageSaved(false);
        }
    }
}
