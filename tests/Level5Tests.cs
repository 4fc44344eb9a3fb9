/*
 * Drives level five. BuildLevel wires a repair scene: a bench of four locked repair tools, each
 * hover-bound to the view, plus a design tool; 14 spots on the dress; and the design popup prefab
 * with pen, colour and sticker sidebars of ten items each. The full test passes the storyboard and
 * purchase gate, repairs every spot with the matching tool in order, paints, colours and erases in
 * the popup, paints again, and closes it to reach the present popup and the map. The second test
 * checks that a sticker pick leaves the pen colour and the colour image unchanged. Both tests
 * start with Scene.Fresh.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WFrame;
using Xunit;

public class Level5Tests {
    /// <summary>
    /// Order matters: tool i repairs the i-th group of spots as BuildLevel adds them, and the full
    /// test walks both lists in step.
    /// </summary>
    static readonly string[] benchTools = { "ToolMieHuoQi", "ToolQingJieJi", "ToolYunDou", "ToolZhenXian" };

    /// <summary>SceneLevel5: the bench with its tools bound to the view, the spots on the dress (4 fires, 3 dirt
    /// stains, 3 wrinkles, 4 cracks), and the "DesignDressPopup" prefab with its pen, fabric and sticker tools.</summary>
    static RepairManager BuildLevel() {
        RepairManager m = Scene.Build<RepairManager>("RepairManager");
        RepairViewController view = m.viewController;
        // The story panel starts hidden; the full test expects it shown only after the purchase.
        m.storyController.storyPanel.SetActive(false);
        GameObject bench = m.uiController.layerBench;
        bench.SetActive(false);
        bench.AddComponent<BenchKit>();
        UnityAction<CollisionTriggerTool>[] hovers = { view.OnHoverToolMieHuoQi, view.OnHoverToolQingJieJi, view.OnHoverToolYunDou, view.OnHoverToolZhenXian };
        for (int i = 0; i < 4; i++) {
            GameObject tool = Scene.Add(bench.transform, benchTools[i], typeof(BenchTool), typeof(UGUIDrag), typeof(CollisionTriggerTool));
            tool.GetComponent<BenchTool>().isLocked = true;
            tool.GetComponent<CollisionTriggerTool>().onHover.AddListener(hovers[i]);
        }
        Scene.Add(bench.transform, "ToolDiyDress", typeof(BenchTool));

        Transform dress = view.layerDress;
        // Four fires, each a collider-bearing image with a smoke particle child.
        for (int i = 0; i < 4; i++) {
            Scene.Add(Scene.Add(dress, "fire", typeof(RawImage), typeof(BoxCollider2D)).transform, "smoke", typeof(ParticleSystem));
        }
        for (int i = 0; i < 3; i++) {
            Transform stain = Scene.Add(dress, "stain").transform;
            Scene.Add(stain, "water", typeof(Image)).GetComponent<Image>().color = Color.clear;
            Transform col = Scene.Add(Scene.Add(stain, "dirt", typeof(Image)).transform, "col", typeof(BoxCollider2D)).transform;
            // Each stain is a clear water image over a dirt image whose collider child holds four
            // scrub points at (p, p % 2), namely (0, 0), (1, 1), (2, 0) and (3, 1).
            for (int p = 0; p < 4; p++) { Scene.Add(col, "scrub").transform.localPosition = new Vector3(p, p % 2, 0); }
        }
        for (int i = 0; i < 3; i++) {
            Scene.Add(Scene.Add(dress, "wrinkle", typeof(Image)).transform, "col", typeof(BoxCollider2D));
        }
        for (int i = 0; i < 4; i++) {
            Transform col = Scene.Add(Scene.Add(dress, "crack", typeof(Image)).transform, "col", typeof(BoxCollider2D)).transform;
            Transform stitches = Scene.Add(col, "stitches").transform;
            // Each crack's collider has five stitch points along x from 0 to 4.
            for (int p = 0; p < 5; p++) { Scene.Add(stitches, "stitch").transform.localPosition = new Vector3(p, 0, 0); }
        }

        var popup = Scene.Prefab<DesignDressPopupController>("DesignDressPopup");
        var pui = popup.gameObject.AddComponent<DesignDressPopupUIController>();
        Scene.Fill(pui);
        popup.canvasTop.gameObject.AddComponent<GraphicRaycaster>();
        pui.layerBench.AddComponent<BenchKit>();
        foreach (string name in new[] { "ToolPainter", "ToolColor", "ToolSticker" }) {
            SidebarData data = Scene.Add(pui.layerBench.transform, name, typeof(BenchTool), typeof(SidebarData)).GetComponent<SidebarData>();
            // Items are loaded from Resources by tool name plus 1 to 10, so items[0] is the name
            // followed by 1.
            data.items = Enumerable.Range(1, 10).Select(n => Resources.Load<Sprite>(name + n)).ToArray();
            // The pen targets the paint render, the colour tool the colour image, and the sticker
            // a new image under the design dress.
            Component target = name == "ToolPainter" ? popup.paintRender : name == "ToolColor" ? popup.imgColor
                : Scene.Add(popup.designDress, "sticker", typeof(Image)).transform;
            data.targetNode = target.gameObject.AddComponent<SidebarTargetNode>();
            data.targetNode.onResetState.AddListener(popup.OnResetTargetNode);
        }
        popup.firstData = pui.layerBench.transform.Find("ToolPainter").GetComponent<SidebarData>();
        return m;
    }

    /// <summary>Drags the bench tool onto the spot and holds it there until the spot is repaired, then lets go.</summary>
    static void Drop(Transform tool, Collider2D spot) {
        var drag = tool.GetComponent<UGUIDrag>();
        Vector3 to = spot.transform.position;
        drag.OnBeginDrag(Scene.At(tool.position));
        drag.OnDrag(Scene.At(to));
        // The trigger is entered by hand with the spot. The wait then ends when the spot is
        // destroyed (a destroyed Unity object compares equal to null) or inactive.
        tool.GetComponent<CollisionTriggerTool>().OnTriggerEnter2D(spot);
        Assert.True(Engine.RunUntil(() => !spot || !spot.gameObject.activeInHierarchy, 10));
        drag.OnEndDrag(Scene.At(to));
        // A short wait after release before the next drop.
        Engine.Run(0.5f);
    }

    static DesignDressPopupController OpenPopup(RepairManager m) {
        m.viewController.OnClickToolDiyDress(m.uiController.layerBench.transform.Find("ToolDiyDress").gameObject);
        Engine.Step();
        return UnityEngine.Object.FindObjectOfType<DesignDressPopupController>();
    }

    static SidebarData Tool(DesignDressPopupController popup, string name) {
        return popup.GetComponent<DesignDressPopupUIController>().layerBench.transform.Find(name).GetComponent<SidebarData>();
    }

    /// <summary>Taps the sidebar item (from 1).</summary>
    static void Pick(DesignDressPopupController popup, int index) {
        Transform items = popup.GetComponent<DesignDressPopupUIController>().sidebarKit.content;
        items.Find("Item" + index).GetComponent<SidebarKit.Item>().OnPointerClick(Scene.At(Vector3.zero));
    }

    /// <summary>A finger stroke across the screen (768x1024) from a to b.</summary>
    static void Stroke(Vector3 a, Vector3 b) {
        Input.SetMouse(a, true);
        Engine.Step();
        Input.SetMouse(b, true);
        Engine.Step();
        Input.SetMouse(b, false);
        Engine.Step();
    }

    static Color Rgb(int v) {
        // Splits a 0xRRGGBB integer into channels from 0 to 1, with bits 16-23 red, 8-15 green and
        // 0-7 blue. For 0x0000ff that gives (0, 0, 1), and alpha is 1.
        return new Color((v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
    }

    [Fact]
    public void Level5_repairs_and_designs_the_dress_then_goes_to_the_map() {
        Scene.Fresh();
        RepairManager m = BuildLevel();
        RepairViewController view = m.viewController;
        m.gameObject.SetActive(true);

        // Storyboard, then the scene lock: the level waits until the levels are bought.
        Assert.True(Engine.RunUntil(() => Store.requests.Count > 0, 10));
        // The storyboard ends in the one levels request; a second later the story panel is still
        // hidden.
        Assert.Equal(new[] { UnlockManager.all_level }, Store.requests);
        Engine.Run(1);
        Assert.False(m.storyController.storyPanel.activeSelf);
        Store.MarkPurchased(UnlockManager.all_level);
        // Once bought, the story panel shows within 1, then hides with the bench up within 30.
        Assert.True(Engine.RunUntil(() => m.storyController.storyPanel.activeSelf, 1));
        Assert.True(Engine.RunUntil(() => !m.storyController.storyPanel.activeSelf && m.uiController.layerBench.activeSelf, 30));
        Engine.Run(1);

        Transform bench = m.uiController.layerBench.transform;
        // Colliders come in hierarchy order: 4 fires, 3 dirt cols, 3 wrinkle cols, 4 crack cols.
        // counts walks the groups with t while s runs across all 14 spots.
        Collider2D[] spots = view.layerDress.GetComponentsInChildren<BoxCollider2D>();
        int[] counts = { 4, 3, 3, 4 };
        for (int t = 0, s = 0; t < 4; t++) {
            for (int n = 0; n < counts[t]; n++) { Drop(bench.Find(benchTools[t]), spots[s++]); }
            Assert.True(m.uiController.IsToolDone(benchTools[t]));
        }
        // All repairs leave the bad dress overlay fully transparent.
        Assert.Equal(0f, view.dressBad.color.a);

        DesignDressPopupController popup = OpenPopup(m);
        Texture2D canvas = popup.paintRender.canvas;
        // A stroke with the starting pen colours canvas pixel (64, 64).
        Stroke(new Vector3(96, 128), new Vector3(288, 256));
        Assert.Equal(Rgb(0x81511c), canvas.GetPixel(64, 64));
        popup.ReshowSidebar(Tool(popup, "ToolColor"));
        Pick(popup, 2);
        Assert.Equal(Rgb(0xffce44), popup.imgColor.color);
        // The eraser leaves no pixel with alpha above zero and resets the colour image to white,
        // but keeps the pen colour.
        popup.OnClickToolWaster();
        Assert.DoesNotContain(canvas.GetPixels(), c => c.a > 0);
        Assert.Equal(Color.white, popup.imgColor.color);
        Assert.Equal(Rgb(0x81511c), popup.paintRender.penColor);

        popup.ReshowSidebar(Tool(popup, "ToolPainter"));
        // Pen item 3 changes the pen colour for the next stroke, which is read at (256, 256) and
        // (128, 128).
        Pick(popup, 3);
        Stroke(new Vector3(192, 256), new Vector3(576, 768));
        Assert.Equal(Rgb(0x920783), canvas.GetPixel(256, 256));
        Assert.Equal(Rgb(0x920783), canvas.GetPixel(128, 128));
        Transform design = popup.designDress;
        popup.Close();
        // Closing moves the design dress under the view's designDress and hides the dress layer.
        Assert.Same(view.designDress, design.parent);
        Assert.False(view.layerDress.gameObject.activeSelf);

        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<PresentPopupController>() != null, 10));
        // The present popup comes with the map unlock at level 6 and one completed level.
        Assert.Equal(6, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
        UnityEngine.Object.FindObjectOfType<PresentPopupController>().OnClickClose();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMap", 5));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void A_sidebar_tool_neither_pen_nor_colour_leaves_both_and_takes_the_item() {
        Scene.Fresh();
        RepairManager m = BuildLevel();
        m.gameObject.SetActive(true);
        // The popup is opened after one step, with no purchase and no storyboard wait.
        Engine.Step();
        DesignDressPopupController popup = OpenPopup(m);
        SidebarData sticker = Tool(popup, "ToolSticker");
        popup.ReshowSidebar(sticker);
        Pick(popup, 1);
        Assert.Equal(Rgb(0x81511c), popup.paintRender.penColor);
        Assert.Equal(Color.white, popup.imgColor.color);
        // The chosen item, items[0], becomes the sprite of the sticker target's image.
        Assert.Same(sticker.items[0], sticker.targetNode.GetComponent<Image>().sprite);
        Assert.Empty(Engine.errors);
    }
}
