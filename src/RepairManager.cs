/*
 * Runs the repair level: after loading, a storyboard popup and scene lock (skippable by debug
 * flags) lead to a preloaded story, which plays once and hands over to the play view. When the
 * view ends, the level ends by raising the saved map level, playing the finish effects and opening
 * the present popup after a 2 second input block.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using WFrame;

public class RepairManager : GamePageManager
{
	public static RepairManager Instance;

	[Space]
	public RepairStoryController storyController;
	public RepairViewController viewController;
	public RepairUIController uiController;

	[Space]
	public	bool			showMenuInStoryView = true;

	void Awake()
	{
		Instance = this;
	}

	protected override void Init()
	{
	}

	protected override void OnLoadingRemoved()
	{
		if( !GameKit.DEBUG.BUILD_RAW_APK )
		{
			ModuleManager.Instance.EnterModule(GameKit.STUDIONAME + "noncore_repair", false);
		}

		if( GameKit.DEBUG.NO_STORY_BOARD )
		{
			OnModuleStart();
		}
		else
        {
            StoryBoardPopup popup = StoryBoardPopup.ShowStoyBoard("storyboard/5.png", "storyboard/text.png", "storyboard/5", 5);
            popup.onCloseEvent.AddListener(delegate ()
            {
                ShowSceneLock("SceneLevel5", delegate ()
                {
                    OnModuleStart();
                });
            });
        }
    }

	public	void OnModuleStart()
	{
		if( GameKit.DEBUG.NO_STORY )
		{
			OnViewStart();
		}
		else
		{
			BlockLayer.Show("BlockLayer2");
			// The story starts only after preloading, and input stays blocked until this callback
			// runs.
			storyController.OnPreloaded += delegate ()
			{
				BlockLayer.Remove();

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

	public void OnViewStart()
	{
		storyController.OnExit();

		uiController.OnEnter();
		viewController.OnEnter();
	}

	public void OnStoryEnd()
	{
		// Unlike the dressup flow, a finished story here always leads to the play view.
		OnViewStart();
	}

	public void OnViewEnd()
	{
		//当前模块到此结束
		OnModuleEnd();
	}

    public void OnModuleEnd()
    {
        StartCoroutine(ShowLevelComplete());
    }

    IEnumerator ShowLevelComplete()
    {
        // when completed current level
        int nextLevel = 6;
        // The map level is raised to 6 only when it is lower, and never lowered.
        if (UnlockManager.instance.GetUnlockMapLevel() < nextLevel)
        {
            GameData.SharedData["UnlockedMap"] = nextLevel;
            UnlockManager.instance.SetMapLevel(nextLevel);
        }
        // set completed count increment
        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();

        // Input is blocked for the 2 seconds of the finish effects before the popup appears.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2);
        BlockLayer.Remove();
        BasePopUp.Show<PresentPopupController>("PresentPopup", null);
    }


    protected override void OnUnlockContents()
    {
        Debug.Log("OnUnlockContents");
        // Unlocks reach only the UI controller here.
        uiController.UnlockAllSidebarTool();
    }

    protected override void OnUnlockLevels()
    {
        Debug.Log("OnUnlockLevels");
        uiController.UnlockAllBenchTool();
    }
}
