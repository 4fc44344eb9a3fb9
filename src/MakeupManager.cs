/*
 * Coordinates the makeup level by holding the story, view, UI and model controllers and switching
 * between story and play views as each part ends. The module starts once loading is removed, and
 * the story controller's nextStep decides whether more story, more play, or the end of the level
 * comes next. The end unlocks the next map level, plays a finish effect and opens a present popup.
 */
using UnityEngine;
using System.Collections;

public class MakeupManager : GamePageManager {

    /// <summary>
    /// Assigned in Awake, so the story, UI and view controllers that read it in their Start find it
    /// set.
    /// </summary>
    public static MakeupManager Instance;

    [Space(10)]
    public MakeupStoryController storyController;
    public MakeupViewController viewController;
    public MakeupUIController uiController;
    public MakeupModel modelController;

    [Space(10)]
    public bool showMenuInStoryView = true;

    void Awake ()
    {
        Instance = this;
    }

    protected override void Init ()
    {
        
    }

    protected override void OnLoadingRemoved ()
    {
        if (!WFrame.GameKit.DEBUG.BUILD_RAW_APK) {
            ModuleManager.Instance.EnterModule (WFrame.GameKit.STUDIONAME + "core_makeup");
        }

        // With the storyboard skipped the module starts at once; otherwise it starts only after
        // the storyboard popup closes and the scene lock for SceneLevel3 completes.
        if (WFrame.GameKit.DEBUG.NO_STORY_BOARD) {
            this.OnModuleStart ();
        } else {
            StoryBoardPopup popup = StoryBoardPopup.ShowStoyBoard (
                                        "storyboard/3.png",
                                        "storyboard/text.png",
                                        "storyboard/3",
                                        5f
                                    );
            popup.onCloseEvent.AddListener (delegate() {
                ShowSceneLock ("SceneLevel3", delegate() {
                    this.OnModuleStart ();
                });
            });
        }
    }

    /**
     * 模块开始
     **/
    public void OnModuleStart ()
    {
        if (WFrame.GameKit.DEBUG.NO_STORY) {
            this.OnViewStart ();
        } else {
            // Input is covered while story assets preload; the handler removes the cover,
            // initialises the story controller and enters the story.
            BlockLayer.Show ("BlockLayer2");

            this.storyController.OnPreloaded += delegate() {
                BlockLayer.Remove ();
                
                this.storyController.Init ();
                this.OnStoryStart ();
            };
            this.storyController.StartPreLoad ();
        }
    }

    /**
     * 章节开始
     **/
    public void OnStoryStart ()
    {
        this.uiController.OnExit ();
        this.viewController.OnExit ();

        this.storyController.OnEnter ();
    }

    /**
     * 游戏开始
     **/
    public void OnViewStart ()
    {
        this.storyController.OnExit ();

        this.uiController.OnEnter ();
        this.viewController.OnEnter ();
    }

    /**
     * 章节结束
     **/
    public void OnStoryEnd ()
    {
        // MAX as the next step means no story part remains, so the module ends; any other step
        // returns to play.
        switch (this.storyController.nextStep) {
        case MakeupStoryController.EStoryStep.MAX:
            this.OnModuleEnd ();
            break;
        default:
            this.OnViewStart ();
            break;
        }
    }

    /**
     * 游戏结束
     **/
    public void OnViewEnd ()
    {
        // After play, only a pending SECOND story step leads back into the story; any other step
        // ends the module.
        switch (this.storyController.nextStep) {
        case MakeupStoryController.EStoryStep.SECOND:
            this.OnStoryStart ();
            break;
        default:
            this.OnModuleEnd ();
            break;
        }
    }

    /**
     * 模块结束
     **/
    public void OnModuleEnd ()
    {
        this.StartCoroutine (this.ShowLevelComplete ());
    }

    IEnumerator ShowLevelComplete ()
    {
        // Finishing this level opens map level 4; the saved unlock is raised only when it is
        // lower, so a replay leaves a higher saved level as it is.
        int nextLevel = 4;

        // 解锁地图关卡
        if (UnlockManager.instance.GetUnlockMapLevel () < nextLevel) {
            WFrame.GameData.SharedData ["UnlockedMap"] = nextLevel;
            UnlockManager.instance.SetMapLevel (nextLevel);
        }

        UnlockManager.instance.SaveLvCompleteCount ();

        AudioManager.Instance.PlaySoundEffect ("UI/MagicWand");
        this.levelfinishParticle.Play ();

        // Input stays blocked for the 2 seconds of the finish effect before the present popup
        // opens.
        BlockLayer.Show ("BlockLayer2");

        yield return new WaitForSeconds (2f);
        BlockLayer.Remove ();

        BasePopUp.Show<PresentPopupController> ("PresentPopup");
    }

    protected override void OnUnlockContents ()
    {
        Debug.Log ("OnUnlockContents");
        this.uiController.UnlockAllSidebarTool ();
    }

    protected override void OnUnlockLevels ()
    {
        Debug.Log ("OnUnlockLevels");
        this.uiController.UnlockAllBenchTool ();
    }

}
