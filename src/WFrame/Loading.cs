using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading layer: shown over everything and kept across the load, it loads the scene after
/// `delay` and removes itself `nextDelay` seconds after the load. Page managers wait for it to go.
/// </summary>
public class Loading : MonoBehaviour {
    /// <summary> Seconds before the scene load; read when the layer starts, so set it right after Create. </summary>
    public float delay;

    /// <summary> Seconds the layer stays after the scene load. </summary>
    public float nextDelay;

    /// <summary> Marks the first load after launch. </summary>
    public bool isLaunchLoading;

    /// <summary> The scene this layer loads. </summary>
    public string sceneName;

    private static readonly List<Loading> s_Layers = new List<Loading>();

    /// <summary> The loading layer shown last, or null when none is left. </summary>
    public static Loading current {
        get {
            s_Layers.RemoveAll(l => l == null);
            return s_Layers.Count > 0 ? s_Layers[s_Layers.Count - 1] : null;
        }
    }

    /// <summary>
    /// Shows a loading layer that loads the scene.
    /// </summary>
    public static Loading Create(string sceneName, float delay = 0) {
        var go = new GameObject("Loading");
        DontDestroyOnLoad(go);
        var loading = go.AddComponent<Loading>();
        loading.sceneName = sceneName;
        loading.delay = delay;
        s_Layers.Add(loading);
        return loading;
    }

    private IEnumerator Start() {
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }
        SceneManager.LoadScene(sceneName);
        // The scene is loaded at the end of this frame.
        yield return null;
        if (nextDelay > 0) {
            yield return new WaitForSeconds(nextDelay);
        }
        s_Layers.Remove(this);
        Destroy(gameObject);
    }
}
