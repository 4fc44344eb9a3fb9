/*
 * Runs the story scene as a module. After loading, it registers the module unless raw-APK
 * debugging is on, blocks input while the story controller preloads, and then starts the story.
 * The story phase hands over to the view phase; ending either phase waits 0.5 s under a block
 * layer and loads the map scene.
 */
using UnityEngine;
using System.Collections;
using WFrame;

public class StoryManager : GamePageManager {

    /// <summary>
    /// Set in Awake to the instance in the current scene.
    /// </summary>
    public static StoryManager Instance;

    [Space]
    public StoryController storyController;
    public StoryViewController viewController;
    public StoryUIController uiController;

    void Awake() {
        Instance = this;
    }

    protected override void Init() {
    }
    protected override void OnLoadingRemoved() {
        if (!GameKit.DEBUG.BUILD_RAW_APK) {
            ModuleManager.Instance.EnterModule(GameKit.STUDIONAME + "noncore_story");
        }
        OnModuleStart();
    }
    public void OnModuleStart() {
        BlockLayer.Show("BlockLayer2");
        // The handler is attached before StartPreLoad, so a preload that finishes inside that call
        // still triggers it. Each call attaches another handler.
        storyController.OnPreloaded += () => {
            BlockLayer.Remove();
            storyController.Init();
            OnStoryStart();
        };
        storyController.StartPreLoad();
    }
    public void OnStoryStart() {
        uiController.OnExit();
        viewController.OnExit();
        storyController.OnEnter();
    }
    public void OnViewStart() {
        storyController.OnExit();
        uiController.OnEnter();
        viewController.OnEnter();
    }
    public void OnStoryEnd() {
        OnViewStart();
    }
    public void OnViewEnd() {
        OnModuleEnd();
    }
    public void OnModuleEnd() {
        StartCoroutine(ShowLevelComplete());
    }
    IEnumerator ShowLevelComplete() {
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0.5f);
        BlockLayer.Remove();
        string nextScene = "SceneMap";
        float delay = 0;
        Loading loading = Loading.Create(nextScene, delay);
    }

}
