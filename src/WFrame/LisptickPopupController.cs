using UnityEngine;
using WFrame;

/// <summary>
/// The lip painting popup ("MakeupMouthPopup"): the pointer paints the lips on its painter. On
/// close the painting is handed to the makeup view as a sprite layer, put in GameData under
/// ModelInfo.CLONE_LAYER_LIPSTICK, and the view is told to take it (OnUpdateLipstick).
/// </summary>
public class LisptickPopupController : BasePopUp {
    /// <summary> The lip canvas; the one in the popup's children, or a new one, when not set. </summary>
    public RenderTexturePainter painter;

    protected override void OnStart() {
        base.OnStart();
        if (painter == null) {
            painter = GetComponentInChildren<RenderTexturePainter>(true);
        }
        if (painter == null) {
            painter = gameObject.AddComponent<RenderTexturePainter>();
        }
    }

    void Update() {
        if (painter == null) {
            return;
        }
        if (Input.GetMouseButton(0)) {
            painter.Drawing(Input.mousePosition);
        } else if (Input.GetMouseButtonUp(0)) {
            painter.EndDraw();
        }
    }

    /// <summary> The popup's done/close button. </summary>
    public void OnClickClose() {
        Close();
    }

    protected override void OnClose() {
        if (painter != null) {
            GameData.Instance.AddObject(ModelInfo.CLONE_LAYER_LIPSTICK, CreateLipLayer());
        }
        // Close raises onCloseEvent once OnClose returns, so the view takes the layer then.
        onCloseEvent.AddListener(delegate() {
            if (MakeupManager.Instance != null) {
                MakeupManager.Instance.viewController.OnUpdateLipstick();
            }
        });
        base.OnClose();
    }

    /// <summary> A sprite layer showing a copy of the painted lips. </summary>
    GameObject CreateLipLayer() {
        Texture2D source = painter.canvas;
        Texture2D copy = new Texture2D(source.width, source.height);
        copy.SetPixels(source.GetPixels());
        copy.Apply();

        GameObject layer = new GameObject("LayerLipstick");
        SpriteRenderer spriteRenderer = layer.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = Sprite.Create(copy, new Rect(0, 0, copy.width, copy.height), new Vector2(0.5f, 0.5f));
        return layer;
    }
}
