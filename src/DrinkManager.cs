/*
 * Drives the drink level from loading to completion. After loading it may register the module,
 * then shows a storyboard popup and a scene lock, then alternates between the story controller and
 * the view and UI controllers. Every phase change goes through this class: the story and UI
 * controllers call OnStoryEnd and OnViewEnd, which read storyController.nextStep to pick the next
 * phase. Entering one side exits the other first, so story and view are not entered together.
 * Completion raises the map unlock to level 5, saves the completion count and shows a present
 * popup after a two-second blocked pause.
 */
using UnityEngine;
using System.Collections;

public class DrinkManager : GamePageManager
{
    /// <summary>
    /// Set in Awake so the controllers can read it in their Start methods, which Unity runs after
    /// the Awake calls of the objects loaded with the scene.
    /// </summary>
    public static DrinkManager Instance;

    [Space]
    public DrinkStoryController storyController;
    public DrinkViewController viewController;
    public DrinkUIController uiController;

    [Space]
    public bool showMenuInStoryView = true;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {

    }

    protected override void OnLoadingRemoved()
    {
        if (!WFrame.GameKit.DEBUG.BUILD_RAW_APK)
            ModuleManager.Instance.EnterModule(WFrame.GameKit.STUDIONAME + "noncore_drink");

        // run module directly (debug only)
        if (WFrame.GameKit.DEBUG.NO_STORY_BOARD)
        {
            OnModuleStart();
            return;
        }

        // run module with story board
        StoryBoardPopup.ShowStoyBoard("storyboard/4.png", "storyboard/text.png", "storyboard/4")
            .onCloseEvent.AddListener(() => ShowSceneLock("SceneLevel4", () => OnModuleStart()));
    }

    // module - start
    public void OnModuleStart()
    {
        if (WFrame.GameKit.DEBUG.NO_STORY)
        {
            OnViewStart();
        }
        else
        {
            BlockLayer.Show("BlockLayer2");
            // The handler is attached before StartPreLoad, so a preload that completes at once
            // still triggers it; it removes the input block, initializes the story and enters it.
            storyController.OnPreloaded += delegate
            {
                BlockLayer.Remove();
                storyController.Init();
                OnStoryStart();
            };
            storyController.StartPreLoad();
        }
    }

    // story - start
    public void OnStoryStart()
    {
        uiController.OnExit();
        viewController.OnExit();
        storyController.OnEnter();
    }

    // view - start
    public void OnViewStart()
    {
        storyController.OnExit();
        uiController.OnEnter();
        viewController.OnEnter();
    }

    // story - end
    public void OnStoryEnd()
    {
        // MAX ends the module; any other step returns to the view, so a story part that does not
        // set MAX is followed by the drink view.
        switch (storyController.nextStep)
        {
            case BaseStoryView.EStoryStep.MAX:
                OnModuleEnd();
                break;
            default:
                OnViewStart();
                break;
        }
    }

    // view - end
    public void OnViewEnd()
    {
        // Only SECOND sends the player back into the story; every other step finishes the module.
        switch (storyController.nextStep)
        {
            case BaseStoryView.EStoryStep.SECOND:
                OnStoryStart();
                break;
            default:
                OnModuleEnd();
                break;
        }
    }

    // fade
    public void OnViewEnd(bool fade)
    {
        if (fade)
            BlockLayer.TransitionFade(Color.black, delegate { OnViewEnd(); });
        else
            OnViewEnd();
    }

    public void OnStoryEnd(bool fade)
    {
        if (fade)
            BlockLayer.TransitionFade(Color.black, delegate { OnStoryEnd(); });
        else
            OnStoryEnd();
    }

    // module - end
    public void OnModuleEnd()
    {
        StartCoroutine(ShowLevelComplete());
    }

    IEnumerator ShowLevelComplete()
    {
        // The unlock only ever raises the map level: a saved level of 3 becomes 5, a saved 6 stays
        // 6, and the completion count is saved in both cases.
        int nextLevel = 5;
        if (UnlockManager.instance.GetUnlockMapLevel() < nextLevel)
        {
            WFrame.GameData.SharedData["UnlockedMap"] = nextLevel;
            UnlockManager.instance.SetMapLevel(nextLevel);
        }
        UnlockManager.instance.SaveLvCompleteCount();

        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();

        BlockLayer.Show("BlockLayer2");
        // Input stays blocked for the two seconds of sound and particles before the popup appears.
        yield return new WaitForSeconds(2);

        BlockLayer.Remove();

        BasePopUp.Show<PresentPopupController>("PresentPopup");
    }

    protected override void OnUnlockContents()
    {
        Debug.Log("OnUnlockContents");
        uiController.UnlockAllSidebarTool();
    }

    protected override void OnUnlockLevels()
    {
        Debug.Log("OnUnlockLevels");
        uiController.UnlockAllBenchTool();
    }
}
