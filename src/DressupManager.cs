/*
 * Runs the dressup level as alternating story and play phases. After loading, a storyboard popup
 * and a scene lock come first unless debug flags skip them, and the story controller is preloaded
 * before the story starts. OnStoryStart and OnViewStart each exit the other side before entering
 * their own. The story's nextStep decides whether a finished story leads to the play view or ends
 * the level, and ending raises the saved map level, plays effects and opens the present popup.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using WFrame;

public class DressupManager : GamePageManager
{
    public static DressupManager Instance;

    [Space] public DressupStoryController storyController;

    public DressupViewController viewController;
    public DressupUIController uiController;

    [Space] public bool showMenuInStoryView = true;

    void Awake()
    {
        // Set in Awake, before any Start runs, so other components can read it from their own
        // Start.
        Instance = this;
    }

    protected override void Init()
    {
    }

    protected override void OnLoadingRemoved()
    {
        if (!GameKit.DEBUG.BUILD_RAW_APK)
        {
            ModuleManager.Instance.EnterModule(GameKit.STUDIONAME + "core_dressup", false);
        }

        if (GameKit.DEBUG.NO_STORY_BOARD)
        {
            OnModuleStart();
        }
        else
        {
            StoryBoardPopup kit = StoryBoardPopup.ShowStoyBoard("storyboard/6.png", "storyboard/text.png", "storyboard/6", 6);
            kit.onCloseEvent.AddListener(delegate ()
            {
                ShowSceneLock("SceneLevel6", delegate ()
                {
                    OnModuleStart();
                });
            });
        }
    }

    public void OnModuleStart()
    {
        if (GameKit.DEBUG.NO_STORY)
        {
            OnViewStart();
        }
        else
        {
            BlockLayer.Show("BlockLayer2");
            storyController.OnPreloaded += delegate ()
            {
                BlockLayer.Remove();

                // Init runs only after preloading has finished, and the input block shown above
                // stays until this callback runs.
                storyController.Init();
                OnStoryStart();
            };
            storyController.StartPreLoad();
        }
    }

    public void OnStoryStart()
    {
        uiController.OnExit();
        viewController.OnExit();
        storyController.OnEnter();
    }

    public void OnStoryEnd()
    {
        switch (storyController.nextStep)
        {
            // MAX as the next step means no play phase follows, so the level ends; any other step
            // returns to the play view.
            case BaseStoryView.EStoryStep.MAX:
                {
                    OnModuleEnd();
                    break;
                }
            default:
                {
                    OnViewStart();
                    break;
                }
        }
    }

    public void OnViewStart()
    {
        storyController.OnExit();

        uiController.OnEnter();
        viewController.OnEnter();
    }

    public void OnViewEnd()
    {
        OnStoryStart();
    }

    public void OnViewEnd(bool fade)
    {
        if (fade)
        {
            // The phase switch is deferred to the fade's callback instead of running at once.
            BlockLayer.TransitionFade(Color.black, delegate () { OnViewEnd(); });
        }
        else
        {
            OnViewEnd();
        }
    }

    public void OnStoryEnd(bool fade)
    {
        if (fade)
        {
            BlockLayer.TransitionFade(Color.black, delegate () { OnStoryEnd(); });
        }
        else
        {
            OnStoryEnd();
        }
    }

    public void OnModuleEnd()
    {
        StartCoroutine(ShowLevelComplete());
    }

    IEnumerator ShowLevelComplete()
    {
        // when completed current level
        int nextLevel = 7;
        // Only raises the unlocked map level: if it is already 7 or more nothing changes here,
        // while the completion count below is saved on every run.
        if (UnlockManager.instance.GetUnlockMapLevel() < nextLevel)
        {
            GameData.SharedData["UnlockedMap"] = nextLevel;
            UnlockManager.instance.SetMapLevel(nextLevel);
        }
        // set completed count increment
        UnlockManager.instance.SaveLvCompleteCount();

        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2);
        BlockLayer.Remove();
        BasePopUp.Show<PresentPopupController>("PresentPopup", null);
    }

    protected override void OnUnlockContents()
    {
        Debug.Log("OnUnlockContents");
        uiController.UnlockAllSidebarTool();
        // Unlocks go to both the main UI and the design UI held by the view controller.
        viewController.uiDesign.UnlockAllSidebarTool();
    }

    protected override void OnUnlockLevels()
    {
        Debug.Log("OnUnlockLevels");
        uiController.UnlockAllBenchTool();
        viewController.uiDesign.UnlockAllBenchTool();
    }
}
