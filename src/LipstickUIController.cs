/*
 * Drives the level's tool UI. Entering steps the menu in unless the story view already did. When
 * every tool on the first bench is done, it hides the bench behind a block layer and tells the
 * manager the view phase has ended. Unlock requests reach both view pages' bench tools before the
 * base unlock runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WFrame;

public class LipstickUIController : BaseLayerWidget
{
	private LipstickManager Manager;
	private LipstickViewController viewController;

	private void Start()
	{
		Manager = LipstickManager.Instance;
		viewController = Manager.viewController;
	}

	public override void OnEnter()
	{
		StartCoroutine(StartGameUI());
	}

	public override void OnExit()
	{
	}

	IEnumerator StartGameUI()
	{
		yield return new WaitForSeconds(0.0f);

		// When showMenuInStoryView is set, the story already stepped the menu in, unless NO_STORY
		// skipped the story.
		if (!Manager.showMenuInStoryView || WFrame.GameKit.DEBUG.NO_STORY)
		{
			menuKit.StartItemStepIn();
		}
	}

	public override void OnClickSidebarDone()
	{
		base.OnClickSidebarDone();
	}

	public override void OnToolAllDone(bool allDone)
	{
		if (allDone)
		{
			if (layerBench.name == "LayerBench")
			{
				StartCoroutine(OnFinishBenchFirst());
			}
			else if (layerBench.name == "BenchSecond")
			{
			}
		}
	}

	IEnumerator OnFinishBenchFirst()
	{
		BlockLayer.Show("BlockLayer2");
		yield return new WaitForSeconds(0.0f);

		HideBench();
		// Waits half a second for the bench to hide before input is released and the view ends.
		yield return new WaitForSeconds(0.5f);
		BlockLayer.Remove();

		Manager.OnViewEnd();
	}

	public override void UnlockAllSidebarTool()
	{
		base.UnlockAllSidebarTool();
	}

	public override void UnlockAllBenchTool()
	{
		UnlockBenchTool(viewController.layerPage1.transform);
		UnlockBenchTool(viewController.layerPage2.transform);
		
		base.UnlockAllBenchTool();
	}
}
