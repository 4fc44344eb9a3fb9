/*
 * Runs one level from load to reward: after loading it may enter a module, shows a storyboard
 * popup and a scene lock, then runs a story phase before switching to an interactive view phase.
 * It then records unlock progress and shows a reward popup. The story and UI controllers reach
 * this object, and each other, through the static Instance set in Awake. Switching phases calls
 * OnExit on the outgoing controllers before OnEnter on the incoming one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WFrame;

public class LipstickManager : GamePageManager
{
	/// <summary>
	/// Set in Awake, which Unity runs before Start, so the controllers' Start methods can read it.
	/// </summary>
	public static LipstickManager Instance;

	[Space]
	public LipstickStoryController storyController;
	public LipstickViewController viewController;
	public LipstickUIController uiController;
	[Space]
	public bool showMenuInStoryView = true;

	private void Awake()
	{
		Instance = this;
	}

	protected override void Init()
	{
	}

	protected override void OnLoadingRemoved()
	{
		if (!WFrame.GameKit.DEBUG.BUILD_RAW_APK)
		{
			ModuleManager.Instance.EnterModule(WFrame.GameKit.STUDIONAME + "noncore_lipstick", false);
		}

		if (WFrame.GameKit.DEBUG.NO_STORY_BOARD)
		{
			OnModuleStart();
			return;
		}

		StoryBoardPopup.ShowStoyBoard(
			"storyboard/2.png",
			"storyboard/text.png",
			"storyboard/2",
			4.0f
		)
		.onCloseEvent.AddListener(() => {
			ShowSceneLock("SceneLevel2", () => {
				OnModuleStart();
			});
		});
	}

	public void OnModuleStart()
	{
		if (WFrame.GameKit.DEBUG.NO_STORY)
		{
			OnViewStart();
		}
		else
		{
			BlockLayer.Show("BlockLayer2");
			// Subscribed before StartPreLoad so the handler is in place when preloading finishes;
			// input stays blocked until then.
			storyController.OnPreloaded += () => {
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
		OnViewStart();
	}

	public void OnViewEnd()
	{
		OnModuleEnd();
	}

	/// <summary>
	/// With fade true, the module only ends after the fade to black completes.
	/// </summary>
	public void OnViewEnd(bool fade)
	{
		if (fade)
		{
			BlockLayer.TransitionFade(Color.black, () => {
				OnViewEnd();
			});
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
			BlockLayer.TransitionFade(Color.black, () => {
				OnStoryEnd();
			});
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
		// Finishing this level unlocks map level 3; the saved value is only raised, so a saved
		// level of 5 stays 5.
		int nextLevel = 3;
		if (UnlockManager.instance.GetUnlockMapLevel() < nextLevel)
		{
			WFrame.GameData.SharedData["UnlockedMap"] = nextLevel;
			UnlockManager.instance.SetMapLevel(nextLevel);
		}
		UnlockManager.instance.SaveLvCompleteCount();

		AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1.0f);
		levelfinishParticle.Play();

		BlockLayer.Show("BlockLayer2");
		// Input stays blocked for two seconds while the particle effect plays, before the reward
		// popup opens.
		yield return new WaitForSeconds(2.0f);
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
