using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen layers that block input: named layers put up and lifted by callers, and the colour
/// fade used to switch views behind a covered screen. isBlocking is true while any layer is up (the
/// sprite-layer input takes no touch then); the layers go with the scene.
/// </summary>
public class BlockLayer : MonoBehaviour {
    /// <summary> Seconds of each half of TransitionFade. </summary>
    public const float FadeTime = 0.5f;

    private static readonly List<BlockLayer> s_Layers = new List<BlockLayer>();

    private bool m_Removing;
    private bool m_IsFade;

    /// <summary> Layers up now (a layer asked to go after a delay counts until it goes). </summary>
    public static int count {
        get {
            s_Layers.RemoveAll(l => l == null);
            return s_Layers.Count;
        }
    }

    /// <summary> True while any layer blocks input. </summary>
    public static bool isBlocking {
        get { return count > 0; }
    }

    /// <summary>
    /// Puts up a blocking layer with the name.
    /// </summary>
    public static void Show(string name) {
        Create(name);
    }

    /// <summary>
    /// Lifts the last layer put up, after the delay.
    /// </summary>
    public static void Remove(float delay = 0) {
        s_Layers.RemoveAll(l => l == null);
        for (int i = s_Layers.Count - 1; i >= 0; i--) {
            BlockLayer layer = s_Layers[i];
            if (!layer.m_Removing && !layer.m_IsFade) {
                layer.m_Removing = true;
                Destroy(layer.gameObject, delay);
                return;
            }
        }
    }

    /// <summary>
    /// Fades a full-screen layer of the colour in, runs onCovered while the screen is covered,
    /// fades it out and runs onDone. Input is blocked meanwhile.
    /// </summary>
    public static void TransitionFade(Color color, Action onCovered, Action onDone = null) {
        BlockLayer layer = Create("TransitionFade");
        layer.m_IsFade = true;
        layer.StartCoroutine(layer.Fade(color, onCovered, onDone));
    }

    private static BlockLayer Create(string name) {
        var go = new GameObject(name);
        BlockLayer layer = go.AddComponent<BlockLayer>();
        s_Layers.Add(layer);
        return layer;
    }

    private IEnumerator Fade(Color color, Action onCovered, Action onDone) {
        Image image = gameObject.AddComponent<Image>();
        float alpha = color.a;
        for (float t = 0; t < FadeTime; t += Time.deltaTime) {
            image.color = new Color(color.r, color.g, color.b, alpha * t / FadeTime);
            yield return null;
        }
        image.color = color;
        if (onCovered != null) {
            onCovered();
        }
        for (float t = 0; t < FadeTime; t += Time.deltaTime) {
            image.color = new Color(color.r, color.g, color.b, alpha * (1 - t / FadeTime));
            yield return null;
        }
        image.color = new Color(color.r, color.g, color.b, 0);
        s_Layers.Remove(this);
        Destroy(gameObject);
        if (onDone != null) {
            onDone();
        }
    }
}
