/*
 * Drives level six. Build wires the dress-up scene: three spots, two hair stages, clothes and
 * necklaces on the model; a seven-tool bench whose five drag tools are hover-bound to the view;
 * and a makeup bench of two sidebar tools inside the design widget. The full test passes the
 * storyboard and purchase gate, uses every bench tool with the makeup pair through the Makeup
 * helper, and checks the model's exit, the saved progress and the return to the map. The second
 * test presses Done after one makeup tool and checks that makeup stays undone while the widget
 * closes and the model zooms back out.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using WFrame;
using Xunit;

public class Level6Tests {
    /// <summary>SceneLevel6 as the scene holds it: the model with its spots, hair, clothes and necklaces, the bench
    /// of seven tools bound to the view, and the makeup bench of two tools in the design widget.</summary>
    static DressupManager Build() {
        Scene.Fresh();
        var m = Scene.Build<DressupManager>("SceneLevel6");
        DressupViewController view = m.viewController;
        DressupDesignUIController design = view.uiDesign;
        Transform model = view.layerModel.transform;
        view.layerModel.AddComponent<ActionKit>();
        // The MakeupModel shares the model object with its ActionKit.
        view.kitMakeup = view.layerModel.AddComponent<MakeupModel>();
        view.spModelBackground.gameObject.SetActive(false);
        view.hairs = Enumerable.Range(0, 2).Select(i => Scene.Add(model, "Hair" + i).transform).ToArray();
        view.hairs[1].gameObject.SetActive(false);
        view.itemNecklaces = Enumerable.Range(0, 2).Select(i => Scene.Add(model, "Necklace" + i)).ToArray();
        // The necklaces, default bag and dress and shoe clones all start hidden; the full test
        // later expects each of them shown.
        foreach (GameObject go in view.itemNecklaces.Append(view.bagDefault).Append(view.dressClone.gameObject).Append(view.shoeClone.gameObject)) { go.SetActive(false); }
        view.dressDefault.gameObject.AddComponent<BoxCollider2D>();
        view.shoeDefault.gameObject.AddComponent<BoxCollider2D>();
        // Three spots with renderer and collider, the towel's drop targets.
        for (int i = 0; i < 3; i++) { Scene.Add(model, "Spot" + i, typeof(SpriteRenderer), typeof(BoxCollider2D)); }
        Scene.Add(model, "HairArea", typeof(BoxCollider2D));
        Scene.Add(model, "Neck", typeof(BoxCollider2D));

        // The bench is created and assigned to the UI controller in one expression, then hidden
        // until the gate opens.
        Transform bench = (m.uiController.layerBench = Scene.Add(m.uiController.transform, "LayerBench", typeof(BenchKit))).transform;
        bench.gameObject.SetActive(false);
        Tool(bench, "ToolTowel", view.OnHoverToolMabu);
        Tool(bench, "ToolHair", view.OnHoverHair);
        Tool(bench, "ToolDress", view.OnHoverDress);
        Tool(bench, "ToolShoe", view.OnHoverShoe);
        Tool(bench, "ToolNecklace", view.OnHoverNecklace);
        // Bag and makeup have no drag parts; the test completes them by call and click.
        Scene.Add(bench, "ToolBag", typeof(BenchTool));
        Scene.Add(bench, "ToolMakeup", typeof(BenchTool));

        design.layerBench = Scene.Add(design.kitWidget.transform, "BenchMakeup", typeof(BenchKit));
        foreach (string name in new[] { "ToolEyeshadow", "ToolBlush" }) {
            // Each makeup tool has a sidebar of three empty sprite slots; Makeup taps only the
            // first item.
            Scene.Add(design.layerBench.transform, name, typeof(BenchTool), typeof(SidebarData)).GetComponent<SidebarData>().items = new Sprite[3];
        }
        // firstData is the eyeshadow data, the first SidebarData child found.
        design.firstData = design.layerBench.GetComponentInChildren<SidebarData>();
        // Widget and Done button start hidden; the full test waits for Done to appear.
        design.kitWidget.gameObject.SetActive(false);
        design.kitDone.gameObject.SetActive(false);
        return m;
    }

    static void Tool(Transform bench, string name, UnityAction<CollisionTriggerTool> onHover) {
        GameObject go = Scene.Add(bench, name, typeof(UGUIDrag), typeof(CollisionTriggerTool), typeof(BoxCollider2D), typeof(BenchTool));
        go.GetComponent<CollisionTriggerTool>().onHover.AddListener(onHover);
    }

    /// <summary>Once nothing blocks input, the player taps makeup and, for each makeup tool given, taps it and
    /// the first item of its sidebar.</summary>
    static void Makeup(DressupManager m, params string[] tools) {
        DressupDesignUIController design = m.viewController.uiDesign;
        Assert.True(Engine.RunUntil(() => !BlockLayer.isBlocking, 5));
        m.viewController.OnClickToolMakeup(m.uiController.layerBench.transform.Find("ToolMakeup").gameObject);
        // The makeup sidebar counts as ready once it has a child and input is free.
        Assert.True(Engine.RunUntil(() => design.sidebarKit.transform.childCount > 0 && !BlockLayer.isBlocking, 5));
        foreach (string tool in tools) {
            // Each named tool is tapped, then the first item its sidebar shows.
            design.layerBench.transform.Find(tool).GetComponent<BenchTool>().OnPointerClick(null);
            design.sidebarKit.GetComponentInChildren<SidebarKit.Item>().OnPointerClick(null);
        }
        // This last wait is not asserted; callers check the results themselves.
        Engine.RunUntil(() => !BlockLayer.isBlocking, 5);
    }

    [Fact]
    public void Level6_plays_story_dressup_and_makeup_then_saves_level_7_and_returns_to_map() {
        DressupManager m = Build();
        DressupViewController view = m.viewController;
        DressupUIController ui = m.uiController;
        Transform model = view.layerModel.transform, bench = ui.layerBench.transform;
        System.Func<string, bool> done = tool => Engine.RunUntil(() => ui.IsToolDone(tool), 10);
        m.gameObject.SetActive(true);

        // The storyboard closes after 6 s; the level then waits behind the levels purchase.
        Engine.Run(8);
        Assert.Equal(new[] { UnlockManager.all_level }, Store.requests);
        Assert.Equal(new[] { "storyboard/6" }, AudioManager.Instance.musicPlayed);
        Assert.False(bench.gameObject.activeSelf);
        Store.MarkPurchased(UnlockManager.all_level);
        Assert.True(Engine.RunUntil(() => bench.gameObject.activeInHierarchy && !BlockLayer.isBlocking, 10));
        Assert.True(view.viewPanel.activeSelf && model.gameObject.activeSelf);
        Assert.False(m.storyController.storyPanel.activeSelf);

        // Towel: about 19 hover frames clear a spot; done when it comes home with all three cleared.
        for (int i = 0; i < 3; i++) { Scene.Drop(bench.Find("ToolTowel"), model.Find("Spot" + i), 20); }
        Assert.True(done("ToolTowel"));
        // Clearing all three spots also shows the model background.
        Assert.True(view.spModelBackground.gameObject.activeSelf);
        Assert.All(Enumerable.Range(0, 3), i => Assert.False(model.Find("Spot" + i).gameObject.activeSelf));
        // Hair: 150 hover frames a stage.
        Scene.Drop(bench.Find("ToolHair"), model.Find("HairArea"), 150);
        Assert.True(done("ToolHair"));
        Assert.True(view.hairs[1].gameObject.activeSelf && !view.hairs[0].gameObject.activeSelf);
        Scene.Drop(bench.Find("ToolDress"), view.dressDefault.transform);
        Assert.True(done("ToolDress"));
        Scene.Drop(bench.Find("ToolShoe"), view.shoeDefault.transform);
        Assert.True(done("ToolShoe"));
        Assert.True(view.dressClone.gameObject.activeSelf && view.shoeClone.gameObject.activeSelf && !view.shoeDefault.gameObject.activeSelf);
        Scene.Drop(bench.Find("ToolNecklace"), model.Find("Neck"));
        Assert.True(done("ToolNecklace"));
        Assert.All(view.itemNecklaces, go => Assert.True(go.activeSelf));
        // The bag is completed by calling the view's update directly, not by a drag.
        view.OnUpdateBagActive();
        Assert.True(done("ToolBag"));
        Assert.True(view.bagDefault.activeSelf);

        // Makeup: the model zooms in, both makeup tools are used, the Done button hands the bench back.
        Makeup(m, "ToolEyeshadow", "ToolBlush");
        // The makeup zoom reads as localScale.x 3.
        Assert.Equal(3f, model.localScale.x, 3);
        Assert.True(Engine.RunUntil(() => view.uiDesign.kitDone.gameObject.activeSelf && !BlockLayer.isBlocking, 5));
        view.uiDesign.OnClickBtnDone();
        Assert.True(done("ToolMakeup"));

        // All tools done: the bench goes, the model moves out, story part two plays, the level is complete.
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<PresentPopupController>() != null, 90));
        Assert.False(bench.gameObject.activeSelf || view.viewPanel.activeSelf || view.spModelBackground.gameObject.activeSelf);
        // After the exit the model sits at local y -1500, and the unlock has reached level 7 with
        // one completed level.
        Assert.Equal(-1500f, model.localPosition.y, 3);
        Assert.Contains("anim/lv6/10", AudioManager.Instance.musicPlayed);
        Assert.Equal(7, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
        Object.FindObjectOfType<PresentPopupController>().OnClickClose();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMap", 5));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Done_pressed_before_every_makeup_tool_is_done_leaves_makeup_undone() {
        DressupManager m = Build();
        Store.MarkPurchased(UnlockManager.all_level);
        m.gameObject.SetActive(true);
        Assert.True(Engine.RunUntil(() => m.uiController.layerBench.activeInHierarchy, 20));

        Makeup(m, "ToolEyeshadow");
        m.viewController.uiDesign.OnClickBtnDone();
        Engine.Run(3);

        // With one of two tools used, makeup stays undone even though eyeshadow is done. The main
        // bench stays shown, the widget hides and the model scale returns to 0.95.
        Assert.False(m.uiController.IsToolDone("ToolMakeup"));
        Assert.True(m.viewController.uiDesign.layerBench.transform.Find("ToolEyeshadow").GetComponent<BenchTool>().isDone);
        Assert.True(m.uiController.layerBench.activeSelf);
        Assert.False(m.viewController.uiDesign.kitWidget.gameObject.activeSelf);
        Assert.Equal(0.95f, m.viewController.layerModel.transform.localScale.x, 3);
        Assert.Empty(Engine.errors);
    }
}
