/*
 * Runs one computer-repair level. After loading it may enter a module and show a storyboard, then
 * alternates a story phase and an interactive view phase until the story reports its last step. At
 * that point it raises the map unlock and shows a completion popup. Controllers call back through
 * the static Instance, and each phase switch exits the other controllers before entering the new
 * one.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using static WFrame.GameKit;

public class ComputerManager : GamePageManager {
    /// <summary>
    /// Set in Awake, so the controllers' Start methods, which run after every Awake, can read it.
    /// </summary>
    public static ComputerManager Instance;

    [Space]
    public ComputerStoryController storyController;

    public ComputerViewController viewController;
    public ComputerUIController   uiController;

    [Space]
    public bool showMenuInStoryView = true;

    private void Awake() {
        Instance = this;
    }

    protected override void Init() {
    }

    protected override void OnLoadingRemoved() {
        if (!DEBUG.BUILD_RAW_APK) {
            ModuleManager.Instance.EnterModule(STUDIONAME + "noncore_computer");
        }

        if (DEBUG.NO_STORY_BOARD) {
            OnModuleStart();
        }
        else {
            StoryBoardPopup.ShowStoyBoard("storyboard/1.png", "storyboard/text.png", "storyboard/1",5).onCloseEvent.AddListener(() => {
                OnModuleStart();
            });
        }
    }

    public void OnModuleStart() {
        if (DEBUG.NO_STORY) {
            OnViewStart();
        }
        else {
            BlockLayer.Show("BlockLayer2");
            // The block layer holds input until the preload finishes, and only then are Init and
            // OnStoryStart called.
            storyController.OnPreloaded += () => {
                BlockLayer.Remove();
                storyController.Init();
                OnStoryStart();
            };
            storyController.StartPreLoad();
        }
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
        // A nextStep of MAX ends the module; any other step returns to the interactive view.
        switch (storyController.nextStep) {
            default:
                OnViewStart();
                break;
            case BaseStoryView.EStoryStep.MAX:
                OnModuleEnd();
                break;
        }
    }

    public void OnViewEnd() {
        OnStoryStart();
    }

    public void OnModuleEnd() {
        StartCoroutine(ShowLevelComplete());
    }

    IEnumerator ShowLevelComplete() {
        // The stored map unlock is raised to 2 only when it is below 2, so a higher unlock is
        // never lowered.
        var nextLevel = 2;
        if (UnlockManager.instance.GetUnlockMapLevel() < nextLevel) {
            WFrame.GameData.SharedData["UnlockedMap"] = nextLevel;
            UnlockManager.instance.SetMapLevel(nextLevel);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2);
        BlockLayer.Remove();
        BasePopUp.Show<PresentPopupController>("PresentPopup");
    }

    protected override void OnUnlockContents() {
        Debug.Log("OnUnlockContents");
        uiController.UnlockAllSidebarTool();
    }

    protected override void OnUnlockLevels() {
        Debug.Log("OnUnlockLevels");
        uiController.UnlockAllBenchTool();
    }
}
