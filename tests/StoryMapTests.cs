/*
 * Checks the story scene and the map scene. NewStory builds a StoryManager with three inactive
 * pages, each holding a Spine player. NewMap builds a MapManager with level nodes L1 to L7 and a
 * sprite-layer input. Each test first sets progress through UnlockManager and GameData.SharedData,
 * builds and activates the scene, then runs simulated time. It checks pages, captions, music, the
 * skip button, the rating popup, the sign's walk, scene loads and which nodes are locked.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using WFrame;
using Xunit;

public class StoryMapTests {
    /// <summary>
    /// Every one of these captions must appear on the label at some point during a first run.
    /// </summary>
    static readonly string[] Captions = {
        "Riley is having the best time ever.",
        "Not only is her work appreciated by top designers, she even defeated Maya in the fashion battle!",
        "Now the only problem is the two big events clashing on the same day.",
        "Will Riley be going to the prom with Lucas, or will she be meeting her favorite designer at the party?",
        "What would Riley do?!",
    };

    /// <summary>The story scene: three pages, each holding its player with an ActionKit; the second half of page 3
    /// slides in over 1 s, long enough for its first caption to finish typing.</summary>
    static StoryController NewStory() {
        var manager = Scene.Build<StoryManager>();
        StoryController story = manager.storyController;
        story.kitBgLeft.duration = story.kitLucas.duration = 1f;
        story.pages = new GameObject[3];
        story.players = new SkeletonAnimation[3];
        for (int i = 0; i < 3; i++) {
            story.pages[i] = Scene.Add(story.transform, "page" + (i + 1));
            // Pages start inactive, so showing each page is visible as a change of activeSelf.
            story.pages[i].SetActive(false);
            story.players[i] = Scene.Add(story.pages[i].transform, "player", typeof(SkeletonAnimation), typeof(ActionKit)).GetComponent<SkeletonAnimation>();
        }
        manager.gameObject.SetActive(true);
        return story;
    }

    static bool At(string scene) {
        return SceneManager.GetActiveScene().name == scene;
    }

    [Fact]
    public void First_run_plays_the_three_pages_with_their_captions_then_loads_the_map() {
        Scene.Fresh();
        StoryController story = NewStory();
        var shown = new HashSet<string>();

        // On a first run with no progress, page 1 is showing at 3.5 s and skip stays hidden.
        Engine.Run(3.5f);
        Assert.True(story.pages[0].activeSelf);
        Assert.False(story.btnSkip.gameObject.activeSelf);
        // The label text is collected every frame until the FINISHSTORY flag is set, for at most
        // 60 s.
        Assert.True(Engine.RunUntil(() => { shown.Add(story.label.label.text); return GameData.SharedData.ContainsKey("FINISHSTORY"); }, 60));
        float finished = Time.time;
        Assert.True(Engine.RunUntil(() => At("SceneMap"), 5));

        // The map is loaded between 0.5 and 0.6 s after the flag is set.
        Assert.InRange(Time.time - finished, 0.5f, 0.6f);
        Assert.Equal(1, GameData.SharedData["FINISHSTORY"]);
        Assert.All(Captions, c => Assert.Contains(c, shown));
        Assert.Equal(new[] { "story/1", "story/2", "story/3", "story/4", "story/5" }, AudioManager.Instance.musicPlayed);
        Assert.Equal(new[] { "noncore_story" }, ModuleManager.Instance.enteredModules);
        Assert.Equal(new[] { "SceneMap" }, SceneManager.loadHistory);
        Assert.Empty(Engine.errors);
    }

    [Theory]
    [InlineData(2, false)]
    [InlineData(1, true)]
    public void Skip_shows_after_3s_when_map_level_2_or_story_done_and_each_tap_moves_a_page_on(int mapLevel, bool storyDone) {
        // Each row sets only one of the two conditions: map level 2 with the story unfinished, or
        // the story finished at map level 1. Either one alone is enough to show skip.
        Scene.Fresh();
        UnlockManager.instance.SetMapLevel(mapLevel);
        if (storyDone) { GameData.SharedData["FINISHSTORY"] = 1; }
        // A 10 s first track is still playing when skip appears, so stopping it can be observed.
        Resources.Register("story/1", new AudioClip { length = 10 });
        StoryController story = NewStory();

        Engine.Run(2.9f);
        Assert.False(story.btnSkip.gameObject.activeSelf);
        Engine.Run(0.7f);
        Assert.True(story.btnSkip.gameObject.activeSelf && story.btnSkip.raycastTarget);
        Assert.True(AudioManager.Instance.musicSources["story/1"].isPlaying);

        // The first skip stops track 1 and moves to page 2 within 0.3 s. The second skip moves to
        // page 3 within one frame.
        story.OnClickSkip();
        Engine.Run(0.3f);
        Assert.False(AudioManager.Instance.musicSources["story/1"].isPlaying);
        Assert.True(story.pages[1].activeSelf && !story.pages[0].activeSelf);
        story.OnClickSkip();
        Engine.Step();
        Assert.True(story.pages[2].activeSelf && !story.pages[1].activeSelf);

        // The map arrives between 19 and 22 s. Track 2 never plays because page 2 was skipped at
        // once.
        Assert.True(Engine.RunUntil(() => At("SceneMap"), 60));
        Assert.InRange(Time.time, 19f, 22f);
        Assert.Equal(new[] { "story/1", "story/3", "story/4", "story/5" }, AudioManager.Instance.musicPlayed);
        Assert.Empty(Engine.errors);
    }

    /// <summary>The map scene: nodes L1..L7 (each with a mask child) under roadLvs and the sprite-layer input.</summary>
    static MapManager NewMap() {
        var map = Scene.Build<MapManager>();
        for (int i = 1; i <= 7; i++) {
            GameObject node = Scene.Add(map.viewController.roadLvs, "L" + i, typeof(SpriteRenderer), typeof(BoxCollider2D));
            // Nodes are 100 apart in x. Odd levels sit at y 60 and even levels at y 0 (i % 2 *
            // 60).
            node.transform.localPosition = new Vector3(i * 100, i % 2 * 60, 0);
            Scene.Add(node.transform, "mask", typeof(SpriteRenderer));
        }
        Scene.Add(map.transform, "input", typeof(SpriteLayerInputManager));
        map.gameObject.SetActive(true);
        return map;
    }

    static Transform Node(MapManager map, int lv) {
        // Nodes were added in level order, so level lv is child lv - 1.
        return map.viewController.roadLvs.GetChild(lv - 1);
    }

    /// <summary>Levels 1..unlocked show unlocked and tappable, the rest grey with their collider off.</summary>
    static void AssertUnlockedUpTo(MapManager map, int unlocked) {
        for (int lv = 1; lv <= 7; lv++) {
            Transform node = Node(map, lv);
            Assert.Equal(lv <= unlocked, node.GetComponent<Collider2D>().enabled);
            // The current level is left out of the sprite check because its node can show
            // mapStatusCurrent, as the reset test expects for L1.
            if (lv != UnlockManager.currentLv) {
                Assert.Same(lv <= unlocked ? map.viewController.mapStatusUnlocked : map.viewController.mapStatusGray, node.GetComponent<SpriteRenderer>().sprite);
            }
        }
    }

    /// <summary>
    /// With 3 levels done and no rating, the popup is asked for. With 4 done, or 3 done but already
    /// rated, it is not.
    /// </summary>
    [Theory]
    [InlineData(3, false, true)]
    [InlineData(4, false, false)]
    [InlineData(3, true, false)]
    public void Map_after_level_3_asks_for_a_rating_on_every_third_level_done_then_reveals_the_unlocked_level(int done, bool rated, bool asks) {
        Scene.Fresh();
        UnlockManager.instance.SetMapLevel(3);
        UnlockManager.currentLv = 3;
        for (int i = 0; i < done; i++) { UnlockManager.instance.SaveLvCompleteCount(); }
        if (rated) { UnlockManager.instance.SetRateused(); }
        // This marks level 3 as newly unlocked. Straight after start, L3 is grey and cannot be
        // tapped until it is revealed.
        GameData.SharedData["UnlockedMap"] = 3;
        MapManager map = NewMap();
        Engine.Step();
        Assert.False(Node(map, 3).GetComponent<Collider2D>().enabled);
        Assert.Same(map.viewController.mapStatusGray, Node(map, 3).GetComponent<SpriteRenderer>().sprite);

        Engine.Run(1.5f);
        var rate = Object.FindObjectOfType<RateUsPopUp>();
        Assert.Equal(asks, rate != null);
        // While the popup is open, the nodes stay at zero scale. Closing it lets the reveal run,
        // which takes 1.5 s.
        if (asks) {
            Assert.Equal(Vector3.zero, Node(map, 1).localScale);
            rate.OnClickClose();
            Engine.Run(1.5f);
        }
        // The reveal leaves every node and the sign at full size with the sign on L3, plays the
        // particle at L3's mask child, and clears the UnlockedMap key.
        Assert.Equal(Vector3.one, Node(map, 7).localScale);
        Assert.Equal(Vector3.one, map.viewController.sign.localScale);
        Assert.Equal(Node(map, 3).position, map.viewController.sign.position);
        AssertUnlockedUpTo(map, 3);
        Assert.Same(map.viewController.mapStatusUnlocked, Node(map, 3).GetComponent<SpriteRenderer>().sprite);
        Assert.True(map.togetherParticle.isPlaying);
        Assert.Equal(Node(map, 3).GetChild(0).position, map.togetherParticle.transform.position);
        Assert.Contains("UI/shiny", AudioManager.Instance.effectsPlayed);
        Assert.False(GameData.SharedData.ContainsKey("UnlockedMap"));
        Assert.Equal(new[] { "map" }, ModuleManager.Instance.enteredModules);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Tapping_L3_walks_the_sign_there_and_loads_it_greyed_L5_does_nothing_and_reset_relocks() {
        Scene.Fresh();
        UnlockManager.instance.SetMapLevel(3);
        MapManager map = NewMap();
        var input = map.GetComponentInChildren<SpriteLayerInputManager>();
        Engine.Run(1.5f);
        AssertUnlockedUpTo(map, 3);

        // L5 is locked, so tapping it raises no block and leaves the sign on L1.
        input.Touch(Node(map, 5).gameObject);
        Engine.Run(1f);
        Assert.Equal(0, BlockLayer.count);
        Assert.Equal(Node(map, 1).position, map.viewController.sign.position);

        // L3 is tapped and then L1 0.3 s later. The walk still goes L1, L2, L3, so the second tap
        // does not turn it back.
        input.Touch(Node(map, 3).gameObject);
        Engine.Run(0.3f);
        input.Touch(Node(map, 1).gameObject);
        var walked = new List<string> { "L1" };
        // Each time the sign sits exactly on a node different from the last one recorded, that
        // node is added, which records the path of the walk.
        Assert.True(Engine.RunUntil(() => {
            for (int lv = 1; lv <= 7; lv++) {
                if (Node(map, lv).position == map.viewController.sign.position && walked[walked.Count - 1] != "L" + lv) { walked.Add("L" + lv); }
            }
            return At("SceneLevel3");
        }, 10));
        Assert.Equal(new[] { "L1", "L2", "L3" }, walked);
        Assert.Equal(new[] { "SceneLevel3" }, SceneManager.loadHistory);
        // The chosen level is stored in PlayerPrefs as CurrentLv.
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentLv"));

        // Back on the map with level 4 revealed, the RESET menu item takes progress back to level 1.
        UnlockManager.instance.SetMapLevel(4);
        GameData.SharedData["UnlockedMap"] = 4;
        map = NewMap();
        Engine.Run(1.5f);
        Assert.Equal(Node(map, 3).position, map.viewController.sign.position);
        // RESET brings the unlocked level and CurrentLv back to 1, locks the map down to L1, marks
        // L1 as current and moves the sign there.
        map.uiController.menuKit.OnClickItem(MenuType.RESET);
        Engine.Run(1.5f);
        Assert.Equal(1, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLv"));
        AssertUnlockedUpTo(map, 1);
        Assert.Same(map.viewController.mapStatusCurrent, Node(map, 1).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(Node(map, 1).position, map.viewController.sign.position);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Debug_unlock_needs_the_flag_and_more_than_ten_taps_within_5s() {
        Scene.Fresh();
        MapManager map = NewMap();
        Engine.Run(1.5f);
        // Calls DebugUnLockMap count times, with gap seconds of simulated time after each call.
        System.Action<int, float> taps = (count, gap) => {
            for (int i = 0; i < count; i++) {
                map.viewController.DebugUnLockMap();
                Engine.Run(gap);
            }
        };
        try {
            // With the debug flag off, even 12 quick taps unlock nothing.
            taps(12, 0.2f);
            Assert.Equal(1, UnlockManager.instance.GetUnlockMapLevel());
            GameKit.DEBUG.UNLOCK_MAP_LEVEL = true;
            // The first tap stamps the time; the eleventh tap after it comes past the 5 s and starts over.
            taps(12, 0.48f);
            Assert.Equal(1, UnlockManager.instance.GetUnlockMapLevel());
            // The later taps all fall well inside 5 s of that restart; the last one is 0.48 + 10 ×
            // 0.2 = 2.48 s after it. Ten of them are not enough, and the one after unlocks all
            // seven levels.
            taps(10, 0.2f);
            Assert.Equal(1, UnlockManager.instance.GetUnlockMapLevel());
            taps(1, 0.2f);
            Assert.Equal(7, UnlockManager.instance.GetUnlockMapLevel());
        } finally {
            GameKit.DEBUG.UNLOCK_MAP_LEVEL = false;
        }
        AssertUnlockedUpTo(map, 7);
        Assert.Empty(Engine.errors);
    }
}
