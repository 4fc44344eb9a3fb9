/*
 * Drives level four: Build wires a scene of a banana, three berries, juicer frames, two knives,
 * two cups and a one-tool bench, with each tool's hover bound to the view. PlayToJuicer takes a
 * fresh scene through the storyboard and the purchase gate, then cuts the banana and each berry.
 * Both tests start from there. The full test runs the juicer twice, pours both cups into the
 * glass, decorates from the bench and ends on the map; the other checks that a second tap on the
 * running juicer changes nothing. The fields carry the built objects to the helpers and tests and
 * are replaced on each PlayToJuicer.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WFrame;
using Xunit;

public class Level4Tests {
    DrinkManager m;
    DrinkViewController v;
    /// <summary>
    /// The four dragged tools, as returned by Tool.
    /// </summary>
    CollisionTriggerTool knife, knife2, cupBanana, cupBerry;
    /// <summary>
    /// Drop targets: the banana and the glass, plus one collider per berry in berries.
    /// </summary>
    Collider2D banana, glass;
    Collider2D[] berries;

    /// <summary>The scene's part of SceneLevel4: the view's fruit, tools and juicer, and a bench with one tool.</summary>
    void Build() {
        m = Scene.Build<DrinkManager>("SceneLevel4");
        v = m.viewController;
        banana = Scene.Add(v.layerBanana.transform, "banana", typeof(BoxCollider2D)).GetComponent<Collider2D>();
        // Three banana stages, each with a line, and three hidden pieces.
        for (int i = 0; i < 3; i++) {
            Line(Scene.Add(v.kitBanana.transform, "stage" + i).transform);
            Scene.Add(v.layerPieces, "piece" + i).SetActive(false);
        }
        v.layerPieces.gameObject.AddComponent<ActionKit>();
        v.kitBerrys = new ActionKit[3];
        berries = new Collider2D[3];
        for (int i = 0; i < 3; i++) {
            var berry = Scene.Add(v.layerBerry.transform, "berry" + i, typeof(ActionKit));
            // Only berry 0 starts active; PlayToJuicer waits for each berry in turn to be active
            // and back at its original local position before cutting it.
            berry.SetActive(i == 0);
            v.kitBerrys[i] = berry.GetComponent<ActionKit>();
            Scene.Add(berry.transform, "whole");
            // The whole berry is shown and its half hidden; the full test expects every half shown
            // after cutting.
            Scene.Add(berry.transform, "half").SetActive(false);
            Line(berry.transform);
            berries[i] = Scene.Add(berry.transform, "collider", typeof(BoxCollider2D)).GetComponent<Collider2D>();
        }
        foreach (Transform t in new[] { v.panelBananas, v.panelBerrys, v.transZhuan }) {
            for (int i = 0; i < 3; i++) { Scene.Add(t, "frame" + i); }
        }
        foreach (Transform t in new[] { v.bananaImgItems, v.berryImgItems }) {
            for (int i = 0; i < 4; i++) { Scene.Add(t, "item" + i, typeof(Image)); }
        }
        glass = Scene.Add(v.kitBeiZi.transform, "glass", typeof(BoxCollider2D)).GetComponent<Collider2D>();
        knife = Tool(v.kitKnife.gameObject, v.OnHoverKnifeAndBanana);
        knife2 = Tool(v.kitKnife2.gameObject, v.OnHoverKnifeAndBerry);
        v.toolCupBanana.dragTarget = v.toolCupBerry.dragTarget = null;
        cupBanana = Tool(v.toolCupBanana.gameObject, v.OnHoverToolBananaAndBeiZi);
        cupBerry = Tool(v.toolCupBerry.gameObject, v.OnHoverToolBerryAndBeiZi);
        v.touchSwitch.onTouchClick.AddListener(v.OnClickBtnSwitch);
        GameObject bench = m.uiController.layerBench;
        // Berries, juicer, both cups and the bench start hidden, and the tests wait for each of
        // them to appear.
        foreach (GameObject hidden in new[] { v.layerBerry, v.layerJuicer, v.toolCupBanana.gameObject, v.toolCupBerry.gameObject, bench }) {
            hidden.SetActive(false);
        }
        bench.AddComponent<BenchKit>();
        // One bench tool with a one-sprite sidebar; the full test taps it and then that single
        // item.
        Scene.Add(bench.transform, "ToolSticker", typeof(BenchTool), typeof(SidebarData)).GetComponent<SidebarData>().items = new[] { new Sprite() };
    }

    /// <summary>
    /// Gives parent a line child whose two end points sit one unit above and below it, at (0, 1)
    /// and (0, -1).
    /// </summary>
    static void Line(Transform parent) {
        var line = Scene.Add(parent, "line").transform;
        Scene.Add(line, "0").transform.localPosition = new Vector3(0, 1, 0);
        Scene.Add(line, "1").transform.localPosition = new Vector3(0, -1, 0);
    }

    /// <summary>A dragged tool with its trigger, its line (knives) and its pour (cups), bound to the view's hover handler.</summary>
    static CollisionTriggerTool Tool(GameObject go, UnityAction<CollisionTriggerTool> onHover) {
        // UGUIDrag is added only when the object lacks one; the line, collider, hidden particle
        // child and trigger are always added.
        if (!go.GetComponent<UGUIDrag>()) { go.AddComponent<UGUIDrag>(); }
        go.AddComponent<UGUIDragLine>();
        go.AddComponent<BoxCollider2D>();
        Scene.Add(go.transform, "particle").SetActive(false);
        var tool = go.AddComponent<CollisionTriggerTool>();
        tool.onHover.AddListener(onHover);
        return tool;
    }

    /// <summary>Waits until the effect has played and nothing blocks input.</summary>
    static void Await(string effect) {
        // The effect name doubles as the failure message; the limit is 60.
        Assert.True(Engine.RunUntil(() => AudioManager.Instance.effectsPlayed.Contains(effect) && !BlockLayer.isBlocking, 60), effect);
    }

    /// <summary>Waits until the knife may be dragged, then strokes it down.</summary>
    static void Cut(CollisionTriggerTool tool) {
        // Waits until the tool's trigger is enabled and input is free. It then drags from the drag
        // target to 0.3 right and 0.5 down and releases at the same point.
        Assert.True(Engine.RunUntil(() => tool.enabled && !BlockLayer.isBlocking, 10));
        UGUIDrag drag = tool.drager;
        Vector3 p = drag.dragTarget.position;
        drag.OnBeginDrag(Scene.At(p));
        drag.OnDrag(Scene.At(p + new Vector3(0.3f, -0.5f, 0)));
        drag.OnEndDrag(Scene.At(p + new Vector3(0.3f, -0.5f, 0)));
    }

    static void Tap(UITouch touch) { touch.OnPointerClick(Scene.At(touch.transform.position)); }

    /// <summary>Storyboard, the gate passed by buying the levels, story part one, then banana and berries cut.</summary>
    void PlayToJuicer() {
        Scene.Fresh();
        Build();
        m.gameObject.SetActive(true);
        Engine.Run(6);
        Assert.Equal(new[] { UnlockManager.all_level }, Store.requests);
        Assert.DoesNotContain("anim/lv4/1A", AudioManager.Instance.musicPlayed);
        Store.MarkPurchased(UnlockManager.all_level);

        Await("lv4/1");
        // The knife is dropped on the banana and then stroked twice.
        Scene.Drop(knife, banana);
        Cut(knife);
        Cut(knife);
        Await("lv4/3");
        for (int i = 0; i < 3; i++) {
            ActionKit berry = v.kitBerrys[i];
            // Waits for berry i to be active, back at its original local position and unblocked
            // before its drop and cut.
            Assert.True(Engine.RunUntil(() => berry.gameObject.activeInHierarchy && berry.transform.localPosition == berry.originalLocalPosition && !BlockLayer.isBlocking, 10));
            Scene.Drop(knife2, berries[i]);
            Cut(knife2);
        }
        Await("lv4/4");
    }

    /// <summary>
    /// Counts exact matches of effect among the played effects, so repeats show up.
    /// </summary>
    static int Count(string effect) { return AudioManager.Instance.effectsPlayed.Count(e => e == effect); }

    [Fact]
    public void Level4_from_the_storyboard_to_the_map() {
        PlayToJuicer();
        // After the cuts every banana stage is hidden and every berry shows its half.
        Assert.True(v.kitBanana.transform.Cast<Transform>().All(s => !s.gameObject.activeSelf));
        Assert.True(v.kitBerrys.All(b => b.transform.Find("half").gameObject.activeSelf));

        // The first tap juices the banana; its cup then appears and is poured into the glass until
        // the banana juice image is full.
        Tap(v.touchSwitch);
        Await("lv4/5");
        Assert.True(Engine.RunUntil(() => !BlockLayer.isBlocking && cupBanana.gameObject.activeInHierarchy, 5));
        Scene.Drop(cupBanana, glass);
        Await("effect/pouring");
        Assert.True(Engine.RunUntil(() => v.touchSwitch.enabled && !BlockLayer.isBlocking, 10));
        Assert.Equal(1f, v.imgJuiceBanana.fillAmount);

        Tap(v.touchSwitch);
        Assert.True(Engine.RunUntil(() => !BlockLayer.isBlocking && cupBerry.gameObject.activeInHierarchy, 10));
        Scene.Drop(cupBerry, glass);
        // Pouring the berry cup ends with the bench shown and input free.
        Assert.True(Engine.RunUntil(() => m.uiController.layerBench.activeSelf && !BlockLayer.isBlocking, 10));
        Assert.Equal(1f, v.imgJuiceBerry.fillAmount);

        // The cup is decorated from the bench: its one tool, then an item of its sidebar.
        m.uiController.layerBench.transform.Find("ToolSticker").GetComponent<BenchTool>().OnPointerClick(Scene.At(Vector3.zero));
        m.uiController.sidebarKit.GetComponentInChildren<SidebarKit.Item>().OnPointerClick(Scene.At(Vector3.zero));

        // Waits up to 200 for a present popup under the popup layer.
        Assert.True(Engine.RunUntil(() => BasePopUp.PopupLayer().GetComponentInChildren<PresentPopupController>() != null, 200));
        Assert.Contains("anim/lv4/11", AudioManager.Instance.musicPlayed);
        // Completion moves the map unlock to level 5 and records one completed level.
        Assert.Equal(5, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
        BasePopUp.PopupLayer().GetComponentInChildren<PresentPopupController>().OnClickClose();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMap", 5));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void A_second_tap_on_the_running_juicer_is_ignored() {
        PlayToJuicer();
        // Taps once, waits 1, then taps again while the juicer runs.
        Tap(v.touchSwitch);
        Engine.Run(1);
        Tap(v.touchSwitch);

        Await("lv4/5");
        Engine.Run(3);
        // Afterwards the blender and lv4/5 effects have each played exactly once, the switch is
        // disabled and the banana cup is out.
        Assert.Equal(1, Count("effect/blender"));
        Assert.Equal(1, Count("lv4/5"));
        Assert.False(v.touchSwitch.enabled);
        Assert.True(cupBanana.gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }
}
