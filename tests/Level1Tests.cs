/*
 * Drives SceneLevel1 through its repairs with simulated drops and taps on a hierarchy built in
 * code. NewLevel builds the computer view with the screwdriver, four screws, the wire and three
 * popup prefabs, and binds each draggable's hover to the method that handles it. The long test
 * unscrews the screws, links six wires, solves the screen puzzle and clears viruses, then expects
 * map level 2 and a load of SceneMap. The short test checks that a screw with two path points
 * still turns. Popup waits for a popup of a given type before the test acts on it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WFrame;
using Xunit;

public class Level1Tests {
    /// <summary>
    /// SceneLevel1 as the scene holds it: the screwdriver under the holder it jumps with, four screws (each "in" with
    /// its path points and, beside it, a hidden spot holding "out"), the wire, and the three popup prefabs.
    /// </summary>
    static ComputerManager NewLevel(int pathPoints) {
        ComputerManager m = Scene.Build<ComputerManager>();
        ComputerViewController v = m.viewController;
        Transform holder = Scene.Add(v.transform, "holder").transform;
        // The screwdriver sits under its own holder, so the first test reads the holder's
        // position, not the tool's, to see the jump.
        v.toolLuoSiDao = Scene.Add(holder, "toolLuoSiDao", typeof(RectTransform), typeof(UGUIDrag), typeof(ActionKit),
            typeof(Toggle), typeof(CollisionTriggerTool), typeof(CircleCollider2D));
        // Starts hidden; the tests take its activeSelf turning true as the sign that the story is
        // over.
        v.toolLuoSiDao.SetActive(false);
        v.toolLuoSiDao.GetComponent<CollisionTriggerTool>().onHover.AddListener(v.OnHoverLuosi);
        v.tranWire = Scene.Add(v.transform, "wire", typeof(BoxCollider2D)).transform;
        // Both start disabled; the first test takes the wire collider turning on as the sign that
        // the first screw round is done, and the screen box turning on as the sign that the second
        // round is done.
        v.tranWire.GetComponent<BoxCollider2D>().enabled = v.boxScreen.enabled = false;
        // Child 0 is broken and child 1 is fixed; the first test reads GetChild(1) to see the wire
        // repaired.
        Scene.Add(v.tranWire, "broken");
        Scene.Add(v.tranWire, "fixed").SetActive(false);
        v.itemOuts = new Transform[4];
        for (int i = 0; i < 4; i++) {
            Transform screw = Scene.Add(v.transform, "screw" + i).transform;
            // Screws stand 200 apart on x at y 100, so they are at 0, 200, 400 and 600.
            screw.localPosition = new Vector3(200 * i, 100, 0);
            Transform screwIn = Scene.Add(screw, "in", typeof(CircleCollider2D)).transform;
            Transform spot = Scene.Add(screw, "spot").transform;
            // The spot sits 60 right of its screw and starts hidden, as does its out; itemOuts
            // keeps the spots, and each spot's GetChild(0) is this out.
            spot.localPosition = new Vector3(60, 0, 0);
            spot.gameObject.SetActive(false);
            Transform screwOut = Scene.Add(spot, "out", typeof(CircleCollider2D)).transform;
            screwOut.gameObject.SetActive(false);
            // In and out get path points at the same local positions: with pathPoints 4 these are
            // at y 0, -5, -10 and -15. The second test passes 2 to fall below four.
            for (int k = 0; k < pathPoints; k++) {
                Scene.Add(screwIn, "p" + k).transform.localPosition = Scene.Add(screwOut, "p" + k).transform.localPosition = new Vector3(0, -5 * k, 0);
            }
            v.itemOuts[i] = spot;
        }

        var wires = Scene.Prefab<WireLinkPopupController>("WireLinkPopup");
        // Holes and wires pair by index, w0 with hole0 and so on, the order in which the first
        // test drops them; each w{i}_1 image starts hidden.
        for (int i = 0; i < 6; i++) {
            Scene.Add(wires.transform, "hole" + i, typeof(BoxCollider2D));
            Scene.Add(wires.transform, "w" + i, typeof(RectTransform), typeof(UGUIDrag), typeof(CollisionTriggerTool), typeof(BoxCollider2D))
                .GetComponent<CollisionTriggerTool>().onHover.AddListener(wires.OnWireHoverHole);
            Scene.Add(wires.transform, "w" + i + "_1", typeof(Image)).SetActive(false);
        }
        var puzzle = Scene.Prefab<PuzzleScreenPopupController>("PuzzleScreenPopup");
        // Slots pair by index with the draggable pieces under pickups; the pieces under normals
        // sit at x -300, 0 and 300, at y -200.
        for (int i = 0; i < 3; i++) {
            Scene.Add(puzzle.transform, "slot" + i, typeof(BoxCollider2D));
            Scene.Add(puzzle.pickups, "piece" + i, typeof(RectTransform), typeof(UGUIDrag), typeof(CollisionTriggerTool), typeof(BoxCollider2D))
                .GetComponent<CollisionTriggerTool>().onHover.AddListener(puzzle.OnPartHover);
            Scene.Add(puzzle.normals, "piece" + i).transform.localPosition = new Vector3(-300 + 300 * i, -200, 0);
        }
        var virus = Scene.Prefab<VirusPopupController>("VirusPopup");
        virus.right.localPosition = virus.top.localPosition = new Vector3(3, 3, 0);
        // Each colour gets a tappable body with a look child and a burst with three frames; both
        // are hidden and share the colour's name.
        foreach (var (body, burst, name) in new[] { (virus.virGreen, virus.animGreen, "green"),
                                                    (virus.virOrange, virus.animOrange, "orange"), (virus.virPink, virus.animPink, "pink") }) {
            body.name = burst.name = name;
            body.AddComponent<UITouch>();
            Scene.Add(body.transform, "look");
            for (int k = 0; k < 3; k++) { Scene.Add(burst.transform, "frame" + k); }
            body.SetActive(false);
            burst.SetActive(false);
        }
        return m;
    }

    /// <summary>
    /// Waits up to a limit of 30 for an object of type T, keeping the one the lambda found, then
    /// lets 0.1 pass before the test acts on it.
    /// </summary>
    static T Popup<T>() where T : Object {
        T popup = null;
        Assert.True(Engine.RunUntil(() => (popup = Object.FindObjectOfType<T>()) != null, 30));
        Engine.Run(0.1f);
        return popup;
    }

    [Fact]
    public void Level1_runs_from_the_storyboard_through_the_repairs_to_the_map() {
        Scene.Fresh();
        ComputerManager m = NewLevel(4);
        ComputerViewController v = m.viewController;
        var tool = v.toolLuoSiDao.GetComponent<CollisionTriggerTool>();
        m.gameObject.SetActive(true);

        // Storyboard, then story parts one to three; the view shows the screwdriver, which jumps.
        Assert.True(Engine.RunUntil(() => v.toolLuoSiDao.activeSelf, 60));
        Assert.True(m.storyController.boomPingMu.activeSelf && m.storyController.boomZhuJi.activeSelf && v.itemSmoke.activeSelf);
        Engine.Run(0.8f);
        // After the jump time, the holder is expected to have moved away from zero.
        Assert.NotEqual(Vector3.zero, v.toolLuoSiDao.transform.parent.localPosition);

        Transform[] screws = Enumerable.Range(0, 4).Select(i => v.transform.Find("screw" + i)).ToArray();
        // Each screw gets 4 of engine time to turn before the next drop.
        foreach (Transform screw in screws) { Scene.Drop(tool, screw.Find("in")); Engine.Run(4); }
        Assert.True(Engine.RunUntil(() => v.tranWire.GetComponent<BoxCollider2D>().enabled, 5));

        v.OnClickWirePopup();
        var wires = Popup<WireLinkPopupController>();
        for (int i = 0; i < 6; i++) { Scene.Drop(wires.transform.Find("w" + i).GetComponent<CollisionTriggerTool>(), wires.transform.Find("hole" + i)); }
        Assert.True(Engine.RunUntil(() => v.itemOuts.All(s => s.GetChild(0).gameObject.activeSelf), 10));
        Assert.True(v.tranWire.GetChild(1).gameObject.activeSelf && !v.itemSmoke.activeSelf);

        // Second round: the tool goes to the out under each spot, which is now shown.
        foreach (Transform screw in screws) { Scene.Drop(tool, screw.Find("spot/out")); Engine.Run(4); }
        Assert.True(Engine.RunUntil(() => v.boxScreen.enabled && !v.toolLuoSiDao.activeSelf, 5));

        v.OnClickScreenPopup();
        var puzzle = Popup<PuzzleScreenPopupController>();
        // The test lets 2.5 pass before dropping the pieces, one into each slot by index.
        Engine.Run(2.5f);
        for (int i = 0; i < 3; i++) { Scene.Drop(puzzle.pickups.Find("piece" + i).GetComponent<CollisionTriggerTool>(), puzzle.transform.Find("slot" + i)); }
        Assert.True(Engine.RunUntil(() => v.screenOK.activeSelf && v.computerTips.activeSelf, 10));

        // The same screen click, made after screenOK shows, is expected to open the virus popup.
        v.OnClickScreenPopup();
        var virus = Popup<VirusPopupController>();
        // Each pass taps whichever virus is first under layerVirus at that moment and gives its
        // burst 0.8.
        for (int i = 0; i < 10; i++) {
            var touch = virus.layerVirus.GetChild(0).GetComponent<UITouch>();
            touch.OnPointerClick(new PointerEventData(null));
            if (i == 0) { touch.OnPointerClick(new PointerEventData(null)); } // tapped again while it bursts
            Engine.Run(0.8f);
            if (i == 0) { Assert.Equal(3, virus.layerVirus.childCount); } // one cleared, one new
        }

        // The view ends, story part four plays, and the level completes.
        var present = Popup<PresentPopupController>();
        // Finishing level 1 is expected to unlock map level 2 and count one completed level.
        Assert.Equal(2, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
        Assert.True(m.levelfinishParticle.isPlaying);
        present.OnClickClose();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMap", 5));
        // NewLevel built the level instead of loading it, so the map is the only load recorded.
        Assert.Equal(new[] { "SceneMap" }, SceneManager.loadHistory);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void A_screw_with_fewer_than_four_path_points_skips_the_path_and_still_turns() {
        Scene.Fresh();
        // Two path points, fewer than the four the path needs, so the screw is expected to turn
        // without following a path.
        ComputerManager m = NewLevel(2);
        ComputerViewController v = m.viewController;
        m.gameObject.SetActive(true);
        Assert.True(Engine.RunUntil(() => v.toolLuoSiDao.activeSelf, 60));
        Engine.Run(1);

        Transform screw = v.transform.Find("screw0");
        Scene.Drop(v.toolLuoSiDao.GetComponent<CollisionTriggerTool>(), screw.Find("in"));
        // One step after the drop is expected to be enough to switch the screwdriver's Toggle on.
        Engine.Step();
        Assert.True(v.toolLuoSiDao.GetComponent<Toggle>().isOn);
        // After 3, the in part is expected to be hidden and the spot shown.
        Engine.Run(3);
        Assert.False(screw.Find("in").gameObject.activeSelf);
        Assert.True(screw.Find("spot").gameObject.activeSelf);
        Assert.Empty(Engine.errors);
    }
}
