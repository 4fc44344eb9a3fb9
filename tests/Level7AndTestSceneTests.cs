/*
 * Checks three scenes by running them through a simulated engine. The first is Level 7's narrated
 * slide show, which ends in a rating popup and a load of the map. The second is a test scene that
 * covers lifecycle logging, Spine tracks, key input, painting, typed text and path markers. The
 * third is an empty scene. Each test clears shared state with Scene.Fresh and brings its scene in
 * through Load, which registers a builder with SceneManager and waits for the loading layer to go.
 * Each test then advances time with Engine.Run, RunUntil and Step, and reads back what the
 * AudioManager, ModuleManager, SceneManager, BlockLayer and Engine singletons have recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class Level7AndTestSceneTests {
    /// <summary>Registers the scene (its manager built by Scene.Build, then set up), loads it as the game does
    /// through a loading layer and runs until the layer is gone.</summary>
    static T Load<T>(string scene, Action<T> setup = null) where T : GamePageManager {
        // Stays null until SceneManager runs the registered builder, so the wait below cannot pass
        // before the scene has really been built.
        T manager = null;
        SceneManager.Register(scene, () => {
            // Setup runs on the built but still inactive manager, so any positions or event
            // handlers it sets are in place before activation starts the scene's lifecycle
            // callbacks.
            manager = Scene.Build<T>();
            setup?.Invoke(manager);
            manager.gameObject.SetActive(true);
        });
        Loading.Create(scene, 0.2f);
        // Waits up to 5 s of simulated time for two things: the build, and the removal of the
        // loading layer. If either is missing, the test fails here.
        Assert.True(Engine.RunUntil(() => manager != null && Loading.current == null, 5));
        // One more frame passes after the layer is gone before the manager is handed to the test.
        Engine.Step();
        return manager;
    }

    static void Near(Vector3 expected, Vector3 actual) {
        // A 0.001-unit tolerance absorbs float error from tweened positions. The failure message
        // shows both vectors.
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);
    }

    static bool Playing(string path) {
        return AudioManager.Instance.musicSources[path].isPlaying;
    }

    [Fact]
    public void Level7_slides_three_narrated_panels_then_rate_popup_and_goes_to_map() {
        Scene.Fresh();
        NextAppManager manager = Load<NextAppManager>("SceneLevel7");
        Transform panel = manager.viewController.layerPanel;
        List<string> effects = AudioManager.Instance.effectsPlayed;

        // Entering the level records exactly one module entry and starts the manager's own clip as
        // background music.
        Assert.Equal(new[] { "noncore_nextapp" }, ModuleManager.Instance.enteredModules);
        Assert.Same(manager.bgMusic, AudioManager.Instance.bgSource.clip);
        Assert.True(AudioManager.Instance.bgSource.isPlaying);
        var xs = new List<float>();
        // Each slide adds two effects: its narration and a rope-swing sound, as the list checked
        // below shows. So slide 1 is done at 2 effects and slide 2 at 4. The extra 0.6 s lets the
        // panel's slide settle before its x is read.
        for (int slide = 1; slide <= 2; slide++) {
            Assert.True(Engine.RunUntil(() => effects.Count == 2 * slide, 10));
            Engine.Run(0.6f);
            xs.Add(panel.localPosition.x);
        }
        // Each slide moves the panel 7.68 units left: -7.68 after the first, and 2 × -7.68 =
        // -15.36 after the second, compared to 3 decimals.
        Assert.Equal(-7.68f, xs[0], 3);
        Assert.Equal(-15.36f, xs[1], 3);

        RateUsPopUp popup = null;
        // The popup is assigned inside the predicate, so the instance found is kept for the close
        // call below.
        Assert.True(Engine.RunUntil(() => (popup = UnityEngine.Object.FindObjectOfType<RateUsPopUp>()) != null, 10));
        // The third narration has no swing after it, so the popup comes after five effects in all.
        Assert.Equal(new[] { "lv7/1", "UI/RopeSwing", "lv7/2", "UI/RopeSwing", "lv7/3" }, effects);
        // Two more seconds with the popup open load nothing more: leaving the level waits for the
        // popup.
        Engine.Run(2);
        Assert.Equal(new[] { "SceneLevel7" }, SceneManager.loadHistory);

        // Closing the popup raises a block layer within 0.9 s. Within a further 0.2 s the loading
        // layer for the map appears with a 0.5 s next delay, and by then the block is gone.
        popup.OnClickClose();
        Engine.Run(0.9f);
        Assert.True(BlockLayer.isBlocking);
        Assert.True(Engine.RunUntil(() => Loading.current != null, 0.2f));
        Assert.Equal("SceneMap", Loading.current.sceneName);
        Assert.Equal(0.5f, Loading.current.nextDelay);
        Assert.False(BlockLayer.isBlocking);
        Assert.True(Engine.RunUntil(() => Loading.current == null, 1));
        Assert.Equal(new[] { "SceneLevel7", "SceneMap" }, SceneManager.loadHistory);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Test_scene_logs_lifecycle_moves_picture_plays_tracks_paints_types_marks_path_and_goes_to_level7() {
        Scene.Fresh();
        // Lifecycle and animation messages are written to the console, so it is redirected into a
        // StringWriter. The finally block restores it even when an assertion throws.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try {
            // Collects every animation started on track 0, with " loop" added for looping ones, so
            // the last entry shows what the track is left playing.
            var track0 = new List<string>();
            TestManager manager = Load<TestManager>("SceneTest", m => {
                // Set before activation. After 1 s the picture is expected to have moved onto this
                // head position.
                m.viewController.head.transform.position = new Vector3(3, 2, 0);
                m.viewController.anim.state.Start += e => { if (e.trackIndex == 0) track0.Add(e.Animation.Name + (e.loop ? " loop" : "")); };
            });
            TestViewController view = manager.viewController;
            Engine.Run(1);
            Near(new Vector3(3, 2, 0), view.picture.transform.position);
            // Contains only checks that each message was written as a whole line, not the order of
            // the messages.
            foreach (string message in new[] { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnGUI" }) {
                Assert.Contains(message + Environment.NewLine, log.ToString());
            }
            Assert.Equal("huxidonghua loop", track0.Last()); // track 0 is left with the breathing loop
            // No track has reported a new animation yet. That message is first expected after the
            // A and B keys below.
            Assert.DoesNotContain("started a new animation", log.ToString());

            // A and B are pressed on separate frames. Each starts animation "0" on its own track
            // (1 and 2) while track 0 keeps looping.
            Input.SetKey(KeyCode.A, true);
            Engine.Step();
            Input.SetKey(KeyCode.B, true);
            Engine.Step();
            Assert.Equal("0", view.anim.state.GetCurrent(1).Animation.Name);
            Assert.Equal("0", view.anim.state.GetCurrent(2).Animation.Name);
            Assert.True(view.anim.state.GetCurrent(0).loop);
            Engine.Run(1.1f);
            Assert.Contains("track 1 started a new animation.", log.ToString());
            Assert.Contains("track 2 An animation ended!", log.ToString());

            // A press, a drag and a release draw a line on the painter's texture (screen 768x1024 onto 512x512).
            Texture2D canvas = view.painter.canvas;
            // Screen coordinates scale by 512/768 = 2/3 in x and 512/1024 = 1/2 in y. So the press
            // at (150, 300) lands on (100, 150) and the drag end (600, 300) on (400, 150). The
            // pixels checked at x 100, 250 and 400 on row 150 lie on that segment.
            Input.SetMouse(new Vector3(150, 300), true);
            view.OnClick();
            Input.SetMouse(new Vector3(600, 300), true);
            Engine.Step();
            Input.SetMouse(new Vector3(600, 300), false);
            Engine.Step();
            foreach (int x in new[] { 100, 250, 400 }) {
                Assert.Equal(Color.black, canvas.GetPixel(x, 150));
            }
            Assert.Equal(Color.clear, canvas.GetPixel(250, 250));
            // A new press at (375, 750), which is texture (250, 375), comes without a new OnClick
            // call and paints nothing, because the stroke ended with the release.
            Input.SetMouse(new Vector3(375, 750), true);
            Engine.Step();
            Assert.Equal(Color.clear, canvas.GetPixel(250, 375));
            // Released so that the held button does not carry into the steps below.
            Input.SetMouse(new Vector3(375, 750), false);

            view.StartStepIn();
            var lines = new[] { "Will Riley go out with Farkle?", "What will happen between Riley & Lucas?",
                "Will Riley’s internship go well?", "Stay tuned to our next app." };
            foreach (string line in lines) {
                // More than three characters that begin the expected line show that this line's
                // typing has started, rather than text left over from the previous line.
                Assert.True(Engine.RunUntil(() => view.texView.text.Length > 3 && line.StartsWith(view.texView.text), 4));
                // The typing sound plays on a loop while the text grows.
                Assert.True(Playing("UI/Type") && AudioManager.Instance.musicSources["UI/Type"].loop);
                Assert.True(Engine.RunUntil(() => view.texView.text == line, 3));
                Engine.Step(); // the tween ends (and stops the sound) a frame after its eased text is whole
                Assert.Equal(line, view.texView.text);
                Assert.False(Playing("UI/Type"));
            }
            // One voice effect is played per line, in line order.
            Assert.Equal(new[] { "lv7/1", "lv7/2", "lv7/3", "lv7/4" }, AudioManager.Instance.effectsPlayed);

            // pathHeart is moved away first. Each OnDotweenPath call is expected to put the next
            // heart child, h1 then h2, at the path's current world position, wherever pathHeart
            // itself sits.
            view.pathHeart.position = new Vector3(5, 0, 0);
            view.path.transform.position = new Vector3(1, 2, 0);
            view.OnDotweenPath();
            view.path.transform.position = new Vector3(4, -1, 0);
            view.OnDotweenPath();
            Near(new Vector3(1, 2, 0), view.pathHeart.Find("h1").position);
            Near(new Vector3(4, -1, 0), view.pathHeart.Find("h2").position);

            // Ending the scene loads Level 7 through a loading layer with a 1 s next delay, and
            // leaving the test scene logs its OnDisable and OnDestroy.
            manager.OnSceneEnd();
            Assert.Equal(1f, Loading.current.nextDelay);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneLevel7", 1));
            Assert.Contains("OnDisable" + Environment.NewLine, log.ToString());
            Assert.Contains("OnDestroy" + Environment.NewLine, log.ToString());
            Assert.Equal(new[] { "SceneTest", "SceneLevel7" }, SceneManager.loadHistory);
        }
        finally {
            Console.SetOut(console);
        }
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Empty_scene_starts_and_loads_and_does_nothing_more() {
        Scene.Fresh();
        // The story, UI and view controllers are added as children before activation, so the
        // manager starts with all three present.
        ZeroManager manager = Load<ZeroManager>("SceneZero", m => {
            Scene.Add(m.transform, "Story", typeof(ZeroStoryController));
            Scene.Add(m.transform, "UI", typeof(ZeroUIController));
            Scene.Add(m.transform, "View", typeof(ZeroViewController));
        });
        // After 3 s the empty scene has only registered itself as the current page. There are no
        // modules, effects, music, further loads or block layers.
        Engine.Run(3);
        Assert.Same(manager, GamePageManager.gamePageInstance);
        Assert.Equal(new[] { "SceneZero" }, SceneManager.loadHistory);
        Assert.Empty(ModuleManager.Instance.enteredModules);
        Assert.Empty(AudioManager.Instance.effectsPlayed);
        Assert.Empty(AudioManager.Instance.musicPlayed);
        Assert.Equal(0, BlockLayer.count);
        Assert.Empty(Engine.errors);
    }
}
