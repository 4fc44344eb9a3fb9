/*
 * Checks three pieces of interactive UI. The first is the phone photo popup: it captures a zone,
 * flashes, shows the picture, saves a PNG, and reports when Android photo access is refused. The
 * second is the camera puzzle popup, whose pieces fly in, are dragged onto slots, assemble the
 * camera, and close the popup once. The third is the juice bottle, which opens, pours and closes
 * again. For each popup, a prefab is given the children and components its controller reads before
 * Stage builds the page, camera and canvases and BasePopUp.Show creates the popup from that
 * prefab. Time then advances with Engine.Run, and results are read from the scene, AudioManager,
 * PluginManager, BlockLayer and Engine.errors.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WFrame;
using Xunit;

public class PopupTests {
    /// <summary>The page of the scene the popups open in (it holds the particles).</summary>
    class Page : GamePageManager {
        /// <summary>
        /// Init and OnLoadingRemoved do nothing, so the page does no scene setup of its own.
        /// </summary>
        protected override void Init() { }
        protected override void OnLoadingRemoved() { }
    }

    /// <summary>The scene: its page, the main camera, the tagged main canvas and the popup layer's canvas.</summary>
    static Page Stage() {
        var page = Scene.Build<Page>();
        page.gameObject.SetActive(true);
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        // Placed at z -10, in front of the objects at z 0, which the camera looks toward.
        cam.transform.position = new Vector3(0, 0, -10);
        // Orthographic size is half the visible height in world units. With a 1024-pixel screen it
        // becomes 5.12, so the view is 10.24 units tall.
        cam.GetComponent<Camera>().orthographicSize = Screen.height / 200f; // 100 pixels a unit
        // Tagged so it can be found by the "Canvas" tag, as the planeDistance checks below do.
        new GameObject("Canvas", typeof(Canvas)) { tag = "Canvas" };
        // The popup is expected to be parented under this canvas, whose planeDistance is checked
        // after the capture.
        new GameObject(BasePopUp.PopupLayerName, typeof(Canvas));
        return page;
    }

    [Fact]
    public void Photo_popup_captures_the_zone_shows_it_and_saves_the_png_or_says_it_cannot() {
        Scene.Fresh();
        // Android is selected so that the refused-permission path at the end applies.
        Application.platform = RuntimePlatform.Android;
        var prefab = Scene.Prefab<PhonePopupController>("PhonePopup");
        Scene.Fill(prefab.gameObject.AddComponent<PhoneUIController>());
        foreach (ActionKit b in new[] { prefab.btnCamera, prefab.btnDownload, prefab.btnClose }) { b.gameObject.AddComponent<UITouch>(); }
        prefab.picture.gameObject.AddComponent<AspectRatioFitter>();
        prefab.picture.gameObject.AddComponent<Mask>();
        // Hidden at first, because the capture is expected to reveal it.
        prefab.phoneScreen.SetActive(false);
        // The container starts 300 up and is expected back at zero once the photo is shown.
        Scene.Add(prefab.transform, "Container", typeof(UGUIDrag)).transform.localPosition = new Vector3(0, 300, 0);
        // The corners LB (-1, -1) and RT (2, 1) span 3 × 2 units. At 100 pixels a unit, that gives
        // the 300 × 200 shot and the 1.5 aspect ratio checked below.
        Scene.Add(prefab.camereZone.transform, "LB").transform.localPosition = new Vector3(-1, -1, 0);
        Scene.Add(prefab.camereZone.transform, "RT").transform.localPosition = new Vector3(2, 1, 0);
        Stage();

        var popup = BasePopUp.Show<PhonePopupController>("PhonePopup");
        var ui = popup.GetComponent<PhoneUIController>();
        // The camera button's scale stays within 1 to 1.1 at 1 s and is above 1 at 1.3 s.
        Engine.Run(1);
        Assert.InRange(popup.btnCamera.transform.localScale.x, 1f, 1.1f);
        Engine.Run(0.3f);
        Assert.True(popup.btnCamera.transform.localScale.x > 1f); // pulsing

        // During capture, dragging and the camera button's touch are switched off, and the main
        // canvas is pushed back to plane distance 10000.
        popup.OnClickCamera();
        Assert.False(popup.transform.Find("Container").GetComponent<UGUIDrag>().enabled);
        Assert.False(popup.btnCamera.GetComponent<UITouch>().enabled);
        Assert.Equal(10000f, GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>().planeDistance); // behind while read
        Engine.Run(0.5f);
        Assert.NotNull(GameObject.Find("__temp")); // the white flash fades out
        Engine.Run(3);
        Assert.Null(GameObject.Find("__temp"));
        // After the flash, both the main canvas and the popup layer's canvas are back at plane
        // distance 100.
        Assert.Equal(100f, GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>().planeDistance);
        Assert.Equal(100f, popup.transform.parent.GetComponent<Canvas>().planeDistance);
        Assert.False(popup.btnCamera.gameObject.activeSelf);
        Assert.True(popup.phoneScreen.activeSelf);
        Texture2D shot = popup.picture.sprite.texture;
        Assert.Equal(new[] { 300, 200 }, new[] { shot.width, shot.height }); // the zone: 3 x 2 units
        Assert.Equal(1.5f, popup.picture.GetComponent<AspectRatioFitter>().aspectRatio);
        Assert.Equal(Vector3.zero, popup.transform.Find("Container").localPosition);
        Assert.Equal(Vector3.one, popup.btnDownload.transform.localScale);
        Assert.Equal(Vector3.one, popup.btnClose.transform.localScale);
        Assert.True(ui.layerSidebar.activeSelf);
        Assert.Contains("UI/camera", AudioManager.Instance.effectsPlayed);

        // Download with the permission granted: the file and the one saved image are the same PNG.
        popup.OnClickDownLoad();
        Assert.False(popup.btnDownload.gameObject.activeSelf || ui.layerSidebar.activeSelf); // hidden from the shot
        Engine.Run(0.5f);
        // A PNG starts with the byte 0x89 and "PNG". Bytes 16 to 23 are the header's big-endian
        // width and height: 0,0,1,44 is 256 + 44 = 300, and 0,0,0,200 is 200.
        byte[] file = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "screenshot.png"));
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, file.Take(4));
        Assert.Equal(new byte[] { 0, 0, 1, 44, 0, 0, 0, 200 }, file.Skip(16).Take(8)); // 300 x 200
        // Assert.Single requires exactly one saved image and returns it, so the saved bytes must
        // equal the written file.
        Assert.Equal(file, Assert.Single(PluginManager.Instance.sharePlugin.savedImages));
        Assert.True(popup.btnDownload.gameObject.activeSelf && ui.layerSidebar.activeSelf);
        Assert.Equal(new[] { "Saved succesfully." }, PluginManager.Instance.internalSDk.dialogs);

        // Refused on Android: the file is still written, nothing is saved, the dialog says why.
        PluginManager.Instance.permissionGranted = false;
        popup.OnClickDownLoad();
        Engine.Run(0.5f);
        Assert.Single(PluginManager.Instance.sharePlugin.savedImages);
        Assert.Equal("Fail to save. This app does not have the access to your photos or videos.",
            PluginManager.Instance.internalSDk.dialogs.Last());
        Assert.Equal(2, PluginManager.Instance.permissionRequests);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Camera_puzzle_pieces_fly_in_three_drops_assemble_it_and_the_popup_closes_once() {
        Scene.Fresh();
        var prefab = Scene.Prefab<PuzzleCameraPopupController>("PuzzleCameraPopup");
        // Hidden at first; it is expected to show once the pieces have flown in.
        prefab.handTip.gameObject.SetActive(false);
        // For each of the three parts: a target in normals at (100i, 100) turned 30°, a draggable
        // pickup at (100i, -500) whose hover calls OnPartHover, and a slot with a collider at
        // (100i, -200).
        for (int i = 0; i < 3; i++) {
            var normal = Scene.Add(prefab.normals, "Part" + i).transform;
            normal.localPosition = new Vector3(100 * i, 100, 0);
            normal.localEulerAngles = new Vector3(0, 0, 30);
            var piece = Scene.Add(prefab.pickups, "Part" + i, typeof(UGUIDrag), typeof(CollisionTriggerTool), typeof(BoxCollider2D));
            piece.transform.localPosition = new Vector3(100 * i, -500, 0);
            piece.GetComponent<CollisionTriggerTool>().onHover.AddListener(prefab.OnPartHover);
            Scene.Add(prefab.transform, "Slot" + i, typeof(BoxCollider2D)).transform.localPosition = new Vector3(100 * i, -200, 0);
        }
        Page page = Stage();

        var popup = BasePopUp.Show<PuzzleCameraPopupController>("PuzzleCameraPopup");
        int closed = 0;
        popup.onCloseEvent.AddListener(() => closed++);
        // At 1 s the pieces are still moving and cannot be dragged. By 2.2 s, part 0 sits at its
        // normal's position and angle, and dragging and the hand tip are on.
        Engine.Run(1);
        var part0 = popup.pickups.Find("Part0");
        Assert.False(part0.GetComponent<UGUIDrag>().enabled); // still flying in
        Engine.Run(1.2f);
        Assert.Equal(new Vector3(0, 100, 0), part0.localPosition);
        Assert.Equal(30f, part0.localEulerAngles.z, 2);
        Assert.True(part0.GetComponent<UGUIDrag>().enabled && popup.handTip.gameObject.activeSelf);

        // The light fades in while held and out a moment after.
        var light = Scene.Add(popup.transform, "Light", typeof(Image)).GetComponent<Image>();
        popup.ShowLight(light);
        Engine.Run(0.3f);
        Assert.Equal(1f, light.color.a);
        popup.HideLight(light);
        Engine.Run(0.3f);
        Assert.Equal(1f, light.color.a);
        Engine.Run(0.4f);
        Assert.Equal(0f, light.color.a);

        for (int i = 0; i < 3; i++) {
            Transform piece = popup.pickups.Find("Part" + i), slot = popup.transform.Find("Slot" + i);
            var drag = piece.GetComponent<UGUIDrag>();
            // Stopped first, so isPlaying afterwards shows that this piece's placement started the
            // particle again.
            page.togetherParticle.Stop();
            drag.OnBeginDrag(Scene.At(piece.position));
            drag.OnDrag(Scene.At(slot.position));
            // The trigger is called directly with the slot's collider to stand for the dragged
            // piece reaching it.
            piece.GetComponent<CollisionTriggerTool>().OnTriggerEnter2D(slot.GetComponent<Collider2D>());
            Engine.Step();
            Assert.Null(piece.GetComponent<CollisionTriggerTool>()); // placed: no longer draggable
            // After 2.6 s the piece sits exactly on its slot at unit scale, still under pickups.
            Engine.Run(2.6f);
            Assert.Equal(slot.position, piece.position);
            Assert.Equal(Vector3.one, piece.localScale);
            Assert.Equal(popup.pickups, piece.parent);
            Assert.True(page.togetherParticle.isPlaying);
        }
        // With the third piece placed, input is blocked while the camera assembles.
        Assert.True(BlockLayer.isBlocking);
        Engine.Run(2);
        Assert.True(popup.kitCameraBody.gameObject.activeSelf);
        Assert.Equal(popup.kitCameraBody.originalLocalPosition, popup.kitCameraBody.transform.localPosition);
        // The close event comes within 5 s. One more second shows it fired only once, the popup
        // object is gone and the block is released.
        Assert.True(Engine.RunUntil(() => closed > 0, 5));
        Assert.True(page.quanpingSmallParticle.isPlaying);
        Engine.Run(1);
        Assert.Equal(1, closed);
        Assert.Null(Object.FindObjectOfType<PuzzleCameraPopupController>());
        Assert.False(BlockLayer.isBlocking);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Juice_bottle_opens_pours_once_and_closes_when_dragged_back() {
        Scene.Fresh();
        // Built without activation so that the drag, sprite, cap position, colour and hidden water
        // are all set up first.
        var bottle = Scene.Build<JuiceBottle>("JuiceBottle");
        var drag = bottle.gameObject.AddComponent<UGUIDrag>();
        Scene.Add(bottle.itemBottle.transform, "Sprite", typeof(Image));
        bottle.itemCap.localPosition = new Vector3(0, 80, 0);
        bottle.color = Color.red;
        bottle.water.gameObject.SetActive(false);
        bottle.gameObject.SetActive(true);
        Engine.Step();
        // After activation and one frame, the particle's start colour is the bottle's colour.
        Assert.Equal(Color.red, bottle.water.main.startColor.color);

        // Tapped twice: the cap jumps off upside down, and is hooked to the drag's return once.
        bottle.OnOpenBottle();
        bottle.OnOpenBottle();
        Engine.Run(0.6f);
        Assert.Equal(new Vector2(-12, 0), bottle.itemCap.anchoredPosition);
        Assert.Equal(180f, bottle.itemCap.eulerAngles.z, 2);
        // Two taps leave only one handler on the drag's return action.
        Assert.Single(drag.OnTweenOverAction.GetInvocationList());

        // Poured twice: the second pour replaces the first; one callback when it ends.
        int calls = 0;
        // The first pour adds 10 when its callback runs. The final total of 1 shows that only the
        // second pour's callback ran.
        bottle.OnShowParticleWater(() => calls += 10);
        Engine.Run(0.5f);
        Assert.True(bottle.water.isPlaying);
        bottle.OnShowParticleWater(() => calls++);
        Engine.Run(0.5f);
        // Adding 360 and taking the remainder maps a tilt of -60° to 300°.
        Assert.Equal(300f, (bottle.itemBottle.transform.localEulerAngles.z + 360) % 360, 2);
        Engine.Run(1.5f);
        Assert.Equal(1, calls);
        // When the pour ends, the water is hidden and stopped, and 2 s later no further callback
        // has come.
        Assert.False(bottle.water.gameObject.activeSelf || bottle.water.isPlaying);
        Engine.Run(2);
        Assert.Equal(1, calls);

        // Dragged to the glass and let go: the bottle comes home and the cap goes back on.
        drag.OnBeginDrag(Scene.At(bottle.transform.position));
        drag.OnDrag(Scene.At(new Vector3(3, 2, 0)));
        drag.OnEndDrag(Scene.At(new Vector3(3, 2, 0)));
        Engine.Run(1);
        Assert.Equal(Vector3.zero, bottle.transform.position);
        Assert.Equal(new Vector3(0, 80, 0), bottle.itemCap.localPosition);
        Assert.Equal(0f, bottle.itemCap.eulerAngles.z, 2);
        Assert.Empty(Engine.errors);
    }
}
