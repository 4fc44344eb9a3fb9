using System;
using System.Linq;
using NORLALIX.Algo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WFrame;
using Xunit;

public class Level2Tests {
    /// <summary>SceneLevel2 as the scene holds it: briefs, the pot with two bowl slots and four bowl places, two page
    /// views of tools, mould, fridges, timer, lip, lollipop board, lip panel; each tool's hover bound to the view.</summary>
    static LipstickManager Build() {
        var m = Scene.Build<LipstickManager>("SceneLevel2");
        LipstickViewController v = m.viewController;
        Transform pot = v.kitGuo.transform;
        foreach (var (tips, layer, count) in new[] { (v.kitLipTips1, v.layerLipBrief1, 5), (v.kitLipTips2, v.layerLipBrief2, 6) }) {
            tips.gameObject.AddComponent<RectTransform>();
            foreach (Transform item in Items(layer, count, "Item", typeof(ActionKit))) { Scene.Add(item, "Sub", typeof(ActionKit)); }
            layer.gameObject.SetActive(false);
        }
        v.touchSwitch.gameObject.AddComponent<Image>();
        v.touchSwitch.onTouchClick.AddListener(v.OnClickBtnSwitch);
        foreach (Transform p in Items(v.rtProgress, 3, "Mark")) { p.localPosition = new Vector3(2 * p.GetSiblingIndex(), 0, 0); }
        Items(v.layerWater, 2, "Water");
        Items(Scene.Add(v.kitTimerTips.transform, "Digits").transform, 5, "Digit");
        Items(v.benchCheckList.transform, 2, "lip", typeof(BenchTool), 1);

        // First lipstick: the pot with two bowl slots, a page view of bowls, oil, crayons and powders, the mould.
        pot.SetParent(v.layerDiy1.transform, false);
        pot.gameObject.AddComponent<BoxCollider2D>();
        foreach (Transform bowl in new[] { v.bowl_1_1, v.bowl_1_2 }) {
            Transform slot = Scene.Add(pot, "Slot").transform;
            Scene.Add(slot, "collider", typeof(BoxCollider2D));
            bowl.SetParent(slot, false);
            Scene.Add(slot, "bubble");
            Parts(bowl, "water", "oil", "blue", "purple", "golden", "sliver");
            bowl.gameObject.SetActive(false);
        }
        Transform[] page1 = Pages(v.layerPage1, v.layerDiy1, 4), page2 = Pages(v.layerPage2, v.layerDiy2, 3);
        Tool(Scene.Add(page1[0], "Bowl1"), v.OnHoverBowl1);
        Tool(Scene.Add(page1[0], "Bowl2"), v.OnHoverBowl1);
        Tool(Scene.Add(page1[1], "Oil"), v.OnHoverCoconutOil1, "water");
        Tool(Scene.Add(page1[2], "blueCrayon"), v.OnHoverCrayon);
        Tool(Scene.Add(page1[2], "purpleCrayon"), v.OnHoverCrayon);
        Tool(Scene.Add(page1[3], "goldenPowder"), v.OnHoverPowder, "water");
        Tool(Scene.Add(page1[3], "sliverPowder"), v.OnHoverPowder, "water");
        v.kitToolBowl1.name = "ToolBowl1";
        v.kitToolBowl2.name = "ToolBowl2";
        Tool(v.kitToolBowl1.gameObject, v.OnHoverToolAndMoju, "particle");
        Tool(v.kitToolBowl2.gameObject, v.OnHoverToolAndMoju, "particle");
        Tool(v.kitMoju.gameObject, v.OnHoverMojuAndBinggui).GetComponent<UGUIDrag>().enabled = false;
        foreach (Transform sub in Items(Scene.Add(v.kitMoju.transform, "lip").transform, 2, "sub", null, 1)) {
            Scene.Add(Scene.Add(sub, "mask", typeof(SpriteMask)).transform, "fill", typeof(SpriteRenderer));
            sub.gameObject.SetActive(false);
        }
        Tool(v.kitMojuClone.gameObject, v.OnHoverMojuAndCollider);
        v.colliderMoJu.transform.localPosition = new Vector3(3, -2, 0);
        Tool(v.kitMojuDone.gameObject, v.OnHoverMojuAndLip);
        Scene.Add(v.kitLip.transform, "collider", typeof(BoxCollider2D));
        Scene.Add(v.kitLip.transform, "lip_in");
        Scene.Add(v.kitLip.transform, "lip_out").SetActive(false);

        // Second lipstick: lollipops for the board, four bowls for the pot's places, two oils, the lip panel, its box.
        v.transPositions.SetParent(pot, false);
        foreach (Component c in new Component[] { v.kitCaiBan, v.kitLipPanel, v.kitBinggui2, v.kitToolLipHeZiDone }) {
            c.gameObject.AddComponent<BoxCollider2D>();
        }
        for (int i = 0; i < 4; i++) {
            Tool(Scene.Add(page2[0], "Lollipop" + i), v.OnHoverBangBangTangAndCaiPan);
            Items(Scene.Add(v.kitLolliPop.transform, "Lollipop" + i, typeof(ActionKit)).transform, 4, "Piece");
            Tool(Scene.Add(page2[1], "Cup" + i), v.OnHoverBowlAndCollider2);
            Parts(v.layerDiy1.transform, "Cup" + i);
            Parts(v.layerDiy1.transform.Find("Cup" + i), "oil", "mix");
            Transform place = Scene.Add(Scene.Add(v.transPositions, "Place" + i).transform, "bowl").transform;
            Scene.Add(place, "collider", typeof(BoxCollider2D));
            Scene.Add(place, "bubble");
            Tool(Scene.Add(v.transToolPanel, "LipBowl" + i, typeof(ActionKit)), v.OnHoverToolBowlAndLipPanel, "particle").gameObject.SetActive(false);
            Scene.Add(v.kitLipPanel.transform, "Slot" + i, typeof(ActionKit)).SetActive(false);
        }
        Tool(Scene.Add(page2[2], "OilA"), v.OnHoverCoconutOil2, "water");
        Tool(Scene.Add(page2[2], "OilB"), v.OnHoverCoconutOil2, "water");
        Tool(v.kitToolLipHeZi.gameObject, v.OnHoverLipHeZiAndBingGui).GetComponent<UGUIDrag>().enabled = false;
        Tool(v.kitToolLipHeZiClone.gameObject, v.OnHoverLipHeZiAndBingGuiClone);
        foreach (Component c in new Component[] { v.kitBinggui, v.kitBinggui2 }) {
            Scene.Add(c.transform, "off");
            Scene.Add(c.transform, "open");
        }
        foreach (Component c in new Component[] { v.kitToolBowl1, v.kitToolBowl2, v.kitMojuClone, v.kitMojuDone, v.kitToolLipHeZiClone, v.kitToolLipHeZiDone }) {
            c.gameObject.SetActive(false);
        }
        return m;
    }

    /// <summary>Children named name0, name1... (from first) holding the component.</summary>
    static Transform[] Items(Transform parent, int count, string name, Type component = null, int first = 0) {
        return Enumerable.Range(first, count).Select(i => Scene.Add(parent, name + i, component == null ? new Type[0] : new[] { component }).transform).ToArray();
    }

    /// <summary>Hidden parts that scale in: an image with two images (the colours a heated mix fades to).</summary>
    static void Parts(Transform parent, params string[] names) {
        foreach (string name in names) {
            GameObject part = Scene.Add(parent, name, typeof(ActionKit), typeof(Image));
            Items(part.transform, 2, "layer", typeof(Image));
            part.SetActive(false);
        }
    }

    static Transform[] Pages(PageView view, GameObject layer, int count) {
        view.gameObject.AddComponent<ActionKit>();
        view.transform.SetParent(layer.transform, false);
        return Items(view.content, count, "Page");
    }

    static Transform Tool(GameObject go, UnityAction<CollisionTriggerTool> onHover, string child = null) {
        go.AddComponent<UGUIDrag>();
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<CollisionTriggerTool>().onHover.AddListener(onHover);
        if (child != null) { Scene.Add(go.transform, child); }
        return go.transform;
    }

    /// <summary>The player waits until the tool can be taken and the target is shown, drags the tool onto the
    /// target (the trigger enters only if the tool got there) and lets go.</summary>
    static void Drop(Component tool, Component target, bool wait = true) {
        var drag = tool.GetComponent<UGUIDrag>();
        if (wait) {
            Engine.Run(0.5f);
            Assert.True(Engine.RunUntil(() => drag.isActiveAndEnabled && target.gameObject.activeInHierarchy && !BlockLayer.isBlocking, 60), tool.name);
        }
        drag.OnBeginDrag(Scene.At(drag.dragTarget.position));
        drag.OnDrag(Scene.At(target.transform.position));
        if (Vector2.Distance(drag.dragTarget.position, target.transform.position) < 0.01f) {
            tool.GetComponent<CollisionTriggerTool>().OnTriggerEnter2D(target.GetComponent<Collider2D>());
        }
        Engine.Step();
        drag.OnEndDrag(Scene.At(target.transform.position));
    }

    /// <summary>The player taps the heater switch once it takes taps.</summary>
    static void Switch(LipstickViewController v) {
        Assert.True(Engine.RunUntil(() => v.touchSwitch.enabled, 30));
        v.touchSwitch.OnPointerClick(new PointerEventData(null));
    }

    static bool Shown(Transform t, string path) {
        return t.Find(path).gameObject.activeSelf;
    }

    /// <summary>From the scene start (levels bought before; the map opens it through the loading layer) through the
    /// story, brief 1 and the first lipstick's bowls, oil, crayons, powders and heating, to the mould in the fridge.</summary>
    static LipstickManager PlayToFridge() {
        Scene.Fresh();
        Store.MarkPurchased(UnlockManager.all_level);
        LipstickManager m = null;
        SceneManager.Register("SceneLevel2", () => (m = Build()).gameObject.SetActive(true));
        Loading.Create("SceneLevel2");
        Engine.Step();
        LipstickViewController v = m.viewController;
        Transform page1 = v.layerPage1.content, slot1 = v.bowl_1_1.parent, slot2 = v.bowl_1_2.parent;

        // Storyboard 2 closes after 4 s, the bought levels open the gate, the story's lines play, then brief 1.
        Assert.True(Engine.RunUntil(() => v.layerLipBrief1.gameObject.activeSelf, 60));
        Assert.Empty(Store.requests);
        Assert.Equal(new[] { "storyboard/2", "anim/lv2/1", "anim/lv2/2" }, AudioManager.Instance.musicPlayed);

        Drop(page1.Find("Page0/Bowl1"), slot1.Find("collider"));
        Drop(page1.Find("Page0/Bowl2"), slot2.Find("collider"));
        Drop(page1.Find("Page1/Oil"), v.kitGuo);
        Drop(page1.Find("Page2/blueCrayon"), slot1.Find("collider"));
        Drop(page1.Find("Page2/purpleCrayon"), slot2.Find("collider"));
        Drop(page1.Find("Page3/goldenPowder"), slot1.Find("collider"));
        Drop(page1.Find("Page3/sliverPowder"), slot2.Find("collider"));

        // The switch heats for 5 s while the marker crosses the first segment; the second tap stops it.
        Switch(v);
        Assert.True(Shown(v.bowl_1_1, "oil") && Shown(v.bowl_1_1, "blue") && Shown(v.bowl_1_1, "golden"));
        Assert.True(Shown(v.bowl_1_2, "oil") && Shown(v.bowl_1_2, "purple") && Shown(v.bowl_1_2, "sliver"));
        Switch(v);
        Assert.Equal(0f, v.bowl_1_1.Find("blue").GetComponent<Image>().color.a, 2);
        Assert.False(v.particleBubble1.activeSelf || v.particleBubble2.activeSelf);

        // The blue bowl is poured second; then the mould goes into the open fridge.
        Drop(v.kitToolBowl1, v.colliderMoJu);
        Assert.Equal(v.kitToolBowl2.transform, v.bowl_1_1.parent);
        Drop(v.kitToolBowl2, v.colliderMoJu);
        Drop(v.kitMoju, v.colliderBingGui);
        Assert.Equal(-180f, v.kitMoju.transform.Find("lip/sub1/mask").GetComponent<SpriteMask>().maskSize.y);
        Assert.Equal(-125f, v.kitMoju.transform.Find("lip/sub2/mask").GetComponent<SpriteMask>().maskSize.y);
        Assert.True(Engine.RunUntil(() => v.kitMojuClone.gameObject.activeSelf, 3));
        return m;
    }

    [Fact]
    public void Level2_makes_both_lipsticks_then_saves_level_3_and_returns_to_map() {
        LipstickManager m = PlayToFridge();
        LipstickViewController v = m.viewController;

        // 5 s on the timer, then the mould comes out and is pressed into the lip.
        Drop(v.kitMojuClone, v.colliderMoJu);
        Assert.True(Shown(v.kitTimerTips.transform, "Digits/Digit0"));
        Drop(v.kitMojuDone, v.kitLip.transform.Find("collider"));
        Assert.True(Engine.RunUntil(() => v.kitLipTips2.gameObject.activeSelf, 20));
        Assert.True(v.benchCheckList.FindTool("lip1").isDone);

        // Brief 2, four lollipops broken on the board, four bowls into the pot, two oils, heating.
        Transform page2 = v.layerPage2.content;
        for (int i = 0; i < 4; i++) { Drop(page2.Find("Page0/Lollipop" + i), v.kitCaiBan); }
        for (int i = 0; i < 4; i++) { Drop(page2.Find("Page1/Cup" + i), v.transPositions.GetChild(i).Find("bowl/collider")); }
        Assert.All(v.kitLolliPop.transform.Cast<Transform>(), t => Assert.True(Shown(t, "Piece3") && !Shown(t, "Piece1")));
        Drop(page2.Find("Page2/OilA"), v.kitGuo);
        Drop(page2.Find("Page2/OilB"), v.kitGuo);
        Assert.All(v.transPositions.Cast<Transform>(), t => Assert.True(Shown(t, "bowl/bowl/oil")));
        Switch(v);
        Switch(v);
        Assert.All(v.transPositions.Cast<Transform>(), t => Assert.Equal(0f, t.Find("bowl/bowl/mix").GetComponent<Image>().color.a, 2));
        Assert.All(v.transPositions.Cast<Transform>(), t => Assert.False(Shown(t, "bowl/bubble")));

        // Four bowls poured into the lip panel, its box into the fridge and out onto its place.
        foreach (Transform bowl in v.transToolPanel) { Drop(bowl, v.kitLipPanel); }
        Drop(v.kitToolLipHeZi, v.kitBinggui2);
        Assert.All(v.kitLipPanel.transform.Cast<Transform>(), t => Assert.True(t.gameObject.activeSelf));
        Drop(v.kitToolLipHeZiClone, v.kitToolLipHeZiDone);

        // The level is complete: map level 3, one more level done, the present; closing it goes to the map.
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<PresentPopupController>() != null, 30));
        Assert.True(v.benchCheckList.FindTool("lip2").isDone);
        Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
        UnityEngine.Object.FindObjectOfType<PresentPopupController>().OnClickClose();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMap", 5));
        Assert.Equal(new[] { "SceneLevel2", "SceneMap" }, SceneManager.loadHistory);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Taking_the_mould_out_before_the_timer_rings_does_nothing_until_the_fridge_opens() {
        LipstickManager m = PlayToFridge();
        LipstickViewController v = m.viewController;
        Engine.Run(2);
        Vector3 inFridge = v.kitMojuClone.transform.position;

        Drop(v.kitMojuClone, v.colliderMoJu, false);
        Engine.Run(2);
        Assert.Equal(inFridge, v.kitMojuClone.transform.position);
        Assert.False(v.kitMojuDone.gameObject.activeSelf);

        // Once the fridge opens again, the same drop takes the mould out.
        Drop(v.kitMojuClone, v.colliderMoJu);
        Assert.True(Engine.RunUntil(() => v.kitMojuDone.gameObject.activeSelf, 5));
        Assert.Empty(Engine.errors);
    }
}
