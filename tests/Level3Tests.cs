/*
 * Drives level three end to end: Build wires a scene graph by hand, time advances through Engine,
 * and every tool is used by simulated drags, clicks and mouse input. The full theory goes through
 * the storyboard and the purchase gate. It then plays the first bench (hair, lipstick by either
 * popup route, bag puzzle) and the second bench (dress, shoe, necklace), and finally checks the
 * saved progress and the return to the map scene. The second test closes the lipstick chooser
 * without a choice and checks that the tool can still be used afterwards. Build starts with
 * Scene.Fresh, so each test calls it before touching any field of the manager.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using WFrame;
using Xunit;

public class Level3Tests {
    /// <summary>SceneLevel3 as the scene holds it: one model, the two benches and their tools bound to the view,
    /// the lipstick and bag popup prefabs.</summary>
    static MakeupManager Build() {
        Scene.Fresh();
        var m = Scene.Build<MakeupManager>("SceneLevel3");
        MakeupViewController view = m.viewController;
        MakeupUIController ui = m.uiController;
        Transform model = view.layerModel.transform;
        view.layerModel.AddComponent<ActionKit>();
        // One MakeupModel is shared: the UI controller's layerModel and the manager's
        // modelController are the same component on the view's model object.
        ui.layerModel = m.modelController = view.layerModel.AddComponent<MakeupModel>();
        m.modelController.spBackground = Scene.Add(model, "BGSprite");
        // The background starts hidden; the full test expects it shown once the second bench is
        // up.
        m.modelController.spBackground.SetActive(false);
        view.kitToolLipstick.gameObject.AddComponent<UGUIDrag>();
        view.lip_canvas.gameObject.AddComponent<RectTransform>();
        // A 64 x 64 lip canvas; the ChooseGao branch reads pixel (32, 32), its middle.
        view.lip_canvas.width = view.lip_canvas.height = 64;
        // The painter draws on lip_canvas while the stick is dragged. Its completion check goes to
        // the view, which is the route that can mark the lipstick done.
        var painter = view.kitToolLipstick.gameObject.AddComponent<UGUIDragPainter>();
        painter.painter = view.lip_canvas;
        painter.onCheckComplete.AddListener(view.OnLipstickCheckComplete);
        // Four hair stages with only stage 0 shown; the hair test ends with stage 3 visible and
        // stage 0 hidden.
        view.hairs = Enumerable.Range(0, 4).Select(i => Scene.Add(model, "Hair" + i).transform).ToArray();
        view.itemNecklaces = Enumerable.Range(0, 2).Select(i => Scene.Add(model, "Necklace" + i)).ToArray();
        foreach (Transform t in view.hairs.Skip(1)) { t.gameObject.SetActive(false); }
        // Both necklaces start hidden; the necklace tool must make all of them active.
        foreach (GameObject go in view.itemNecklaces) { go.SetActive(false); }
        view.dressDefault.gameObject.AddComponent<BoxCollider2D>();
        view.shoeDefault.gameObject.AddComponent<BoxCollider2D>();
        // Drop targets for the hair and necklace tools, looked up by name in the test.
        Scene.Add(model, "HairArea", typeof(BoxCollider2D));
        Scene.Add(model, "Neck", typeof(BoxCollider2D));

        // The first bench is also the starting layerBench. Both benches start hidden, and the
        // tests wait for them to become active.
        ui.layerBench = ui.benchFirst = Scene.Add(ui.transform, "BenchFirst", typeof(BenchKit));
        ui.benchSecond = Scene.Add(ui.transform, "BenchSecond", typeof(BenchKit));
        ui.benchFirst.SetActive(false);
        ui.benchSecond.SetActive(false);
        // Hair gets drag, trigger and collider bound to the view's hover handler, while Lipstick
        // and ToolBag get only BenchTool because the test uses them by click.
        Tool(ui.benchFirst.transform, "ToolHair", view.OnHoverHair).AddComponent<BenchTool>();
        Scene.Add(ui.benchFirst.transform, "Lipstick", typeof(BenchTool));
        Scene.Add(ui.benchFirst.transform, "ToolBag", typeof(BenchTool));
        Tool(ui.benchSecond.transform, "ToolDress", view.OnHoverDress).AddComponent<BenchTool>().isLocked = true;
        Tool(ui.benchSecond.transform, "ToolShoe", view.OnHoverShoe).AddComponent<BenchTool>();
        Tool(ui.benchSecond.transform, "ToolNecklace", view.OnHoverNecklace).AddComponent<BenchTool>();

        var lip = Scene.Prefab<MakeupLipPopupController>("ChooseLipPopup");
        Scene.Add(lip.transform, "ToolChunGao");
        Scene.Add(lip.transform, "ToolHeZi");
        var bag = Scene.Prefab<PuzzleBagPopupController>("PuzzleBagPopup");
        for (int i = 0; i < 2; i++) {
            // Normal part i sits at x = 200 * i, y = 100, and slot i sits at x = 200 * i, y =
            // -300. So part 0 and slot 0 share x 0, and part 1 and slot 1 share x 200.
            Scene.Add(bag.normals, "Part" + i).transform.localPosition = new Vector3(200 * i, 100, 0);
            // The pickup copy of each part reports its hovers to the bag popup.
            Tool(bag.pickups, "Part" + i, bag.OnPartHover);
            Scene.Add(bag.transform, "Slot" + i, typeof(BoxCollider2D)).transform.localPosition = new Vector3(200 * i, -300, 0);
        }
        return m;
    }

    /// <summary>
    /// Adds a draggable, colliding tool under parent and binds its hover event to the handler;
    /// bench tools get BenchTool added on the returned object.
    /// </summary>
    static GameObject Tool(Transform parent, string name, UnityAction<CollisionTriggerTool> onHover) {
        GameObject go = Scene.Add(parent, name, typeof(UGUIDrag), typeof(CollisionTriggerTool), typeof(BoxCollider2D));
        go.GetComponent<CollisionTriggerTool>().onHover.AddListener(onHover);
        return go;
    }

    static T Popup<T>() where T : BasePopUp {
        // Returns null when no object of type T is found, which the tests use to check that a
        // popup has closed.
        return Object.FindObjectOfType<T>();
    }

    /// <summary>The player drags the stick from where it rests across the lip canvas (100 x 100 around its centre),
    /// row by row from the top, and lets go.</summary>
    static void Paint(MakeupViewController view, int rows) {
        var drag = view.kitToolLipstick.GetComponent<UGUIDrag>();
        // Stroke points are offsets from the canvas centre: x alternates -45 and +45, and y starts
        // at +45 and drops 10 per row. With 2 rows the stroke covers y 45 and 35; with 10 rows it
        // reaches 45 - 90 = -45.
        Vector3 centre = view.lip_canvas.transform.position;
        // The drag begins where the stick rests, not on the canvas.
        drag.OnBeginDrag(Scene.At(drag.dragTarget.position));
        for (int row = 0; row < rows; row++) {
            foreach (int x in new[] { -45, 45 }) {
                drag.OnDrag(Scene.At(centre + new Vector3(x, 45 - 10 * row, 0)));
            }
        }
        Engine.Step();
        drag.OnEndDrag(Scene.At(centre));
    }

    [Theory]
    [InlineData("ToolHeZi")]
    [InlineData("ToolChunGao")]
    public void Level3_plays_story_benches_and_story_then_saves_level_4_and_returns_to_map(string lipTool) {
        MakeupManager m = Build();
        MakeupViewController view = m.viewController;
        MakeupUIController ui = m.uiController;
        Transform model = view.layerModel.transform, first = ui.benchFirst.transform, second = ui.benchSecond.transform;
        // Waits up to 10 for the UI controller to report the named tool finished.
        System.Func<string, bool> done = tool => Engine.RunUntil(() => ui.IsToolDone(tool), 10);
        m.gameObject.SetActive(true);

        // The storyboard closes after 5 s; the level then waits behind the levels purchase.
        Engine.Run(10);
        // By now exactly one store request, for all levels, has been made, and only the level's
        // storyboard track has played.
        Assert.Equal(new[] { UnlockManager.all_level }, Store.requests);
        Assert.Equal(new[] { "storyboard/3" }, AudioManager.Instance.musicPlayed);
        // Marking the purchase releases the gate; the first bench must then appear within 20.
        Store.MarkPurchased(UnlockManager.all_level);
        Assert.True(Engine.RunUntil(() => first.gameObject.activeInHierarchy, 20));
        Assert.Contains("anim/lv3/1", AudioManager.Instance.musicPlayed);
        Assert.True(view.viewPanel.activeSelf && model.gameObject.activeSelf);

        // Hair: 75 hover frames a stage, three stages, then the tool comes home.
        Scene.Drop(first.Find("ToolHair"), model.Find("HairArea"), 225);
        Assert.True(done("ToolHair"));
        Assert.True(view.hairs[3].gameObject.activeSelf && !view.hairs[0].gameObject.activeSelf);
        Assert.False(view.proBar.gameObject.activeSelf);

        // Lipstick: with the lip box the lips are painted in its popup and land on the face; the stick paints the
        // lip canvas, a short stroke too little, and moves out once the lips are covered.
        view.OnClickToolLipstick(first.Find("Lipstick").gameObject);
        Engine.Step();
        var choose = Popup<MakeupLipPopupController>();
        choose.OnClickTool(choose.transform.Find(lipTool).gameObject);
        // The two choices take different routes. ToolHeZi opens a second popup that is driven by a
        // mouse press at screen centre and then closed, and the lips land on the face sprite.
        // ToolChunGao enables the stick to paint the lip canvas.
        if (lipTool == "ToolHeZi") {
            Engine.RunFrames(2);
            // A press held for three frames at screen centre, then released.
            Input.SetMouse(new Vector3(Screen.width / 2, Screen.height / 2, 0), true);
            Engine.RunFrames(3);
            Input.SetMouse(new Vector3(Screen.width / 2, Screen.height / 2, 0), false);
            Engine.Step();
            Popup<LisptickPopupController>().OnClickClose();
            Assert.True(done("Lipstick"));
            var lips = view.layerMakeup.Find("LayerLipstick").GetComponent<SpriteRenderer>();
            Assert.Equal(Color.black, lips.sprite.texture.GetPixel(256, 256));
        } else {
            Assert.True(Engine.RunUntil(() => view.kitToolLipstick.GetComponent<UGUIDrag>().enabled, 5));
            // Two rows, y 45 and 35, are too little: after 2 more the lipstick is still not done.
            Paint(view, 2);
            Engine.Run(2);
            Assert.False(ui.IsToolDone("Lipstick"));
            // Ten rows sweep y from 45 down to -45. Afterwards the tool is done, the stick is
            // hidden and the canvas middle is black.
            Paint(view, 10);
            Assert.True(done("Lipstick"));
            Assert.False(view.kitToolLipstick.gameObject.activeSelf);
            Assert.Equal(Color.black, view.lip_canvas.canvas.GetPixel(32, 32));
        }

        // Bag puzzle: the parts fly out, each is dropped on its slot, the popup closes by itself.
        view.OnClickToolBag(first.Find("ToolBag").gameObject);
        Engine.Run(2.5f);
        var bag = Popup<PuzzleBagPopupController>();
        // Part i goes to slot i, the pairs that share an x in Build.
        for (int i = 0; i < 2; i++) { Scene.Drop(bag.pickups.Find("Part" + i), bag.transform.Find("Slot" + i)); }
        Assert.True(done("ToolBag"));

        // Second bench, with the model zoomed out.
        Assert.True(Engine.RunUntil(() => second.gameObject.activeInHierarchy && !BlockLayer.isBlocking, 5));
        Assert.False(first.gameObject.activeSelf);
        // The zoom-out shows as localScale.x 0.95, compared to three decimals.
        Assert.Equal(0.95f, model.localScale.x, 3);
        Assert.True(m.modelController.spBackground.activeSelf);
        Scene.Drop(second.Find("ToolDress"), view.dressDefault.transform);
        Assert.True(done("ToolDress"));
        Scene.Drop(second.Find("ToolShoe"), view.shoeDefault.transform);
        Assert.True(done("ToolShoe"));
        Scene.Drop(second.Find("ToolNecklace"), model.Find("Neck"));
        Assert.True(done("ToolNecklace"));
        Assert.All(view.itemNecklaces, go => Assert.True(go.activeSelf));

        // The model moves out, story part two plays, the level is complete.
        Assert.True(Engine.RunUntil(() => Popup<PresentPopupController>() != null, 30));
        // Once the present popup exists, the model's x is 6, the map unlock has reached level 4
        // and one completed level is recorded.
        Assert.Equal(6f, model.position.x, 3);
        Assert.Contains("anim/lv3/2", AudioManager.Instance.musicPlayed);
        Assert.Equal(4, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
        Popup<PresentPopupController>().OnClickClose();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMap", 5));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Closing_the_lipstick_popup_with_no_tool_chosen_marks_nothing() {
        MakeupManager m = Build();
        // Bought before activation, so the test never stops at the gate.
        Store.MarkPurchased(UnlockManager.all_level);
        m.gameObject.SetActive(true);
        Assert.True(Engine.RunUntil(() => m.uiController.benchFirst.activeInHierarchy, 30));

        m.viewController.OnClickToolLipstick(m.uiController.benchFirst.transform.Find("Lipstick").gameObject);
        Engine.Step();
        // Close, not OnClickTool: the chooser goes away with no tool picked.
        Popup<MakeupLipPopupController>().Close();
        Engine.Run(1);

        Assert.Null(Popup<MakeupLipPopupController>());
        Assert.Null(Popup<LisptickPopupController>());
        Assert.False(m.uiController.IsToolDone("Lipstick"));
        // Nothing was added under layerMakeup.
        Assert.Equal(0, m.viewController.layerMakeup.childCount);

        // The player can still choose afterwards.
        m.viewController.OnClickToolLipstick(m.uiController.benchFirst.transform.Find("Lipstick").gameObject);
        Engine.Step();
        Popup<MakeupLipPopupController>().OnClickTool(Popup<MakeupLipPopupController>().transform.Find("ToolHeZi").gameObject);
        Engine.Step();
        Assert.NotNull(Popup<LisptickPopupController>());
        Assert.Empty(Engine.errors);
    }
}
