/*
 * Shows the repair bench one second after the play view starts, and once the bench reports every
 * tool done, blocks input for 2 seconds before telling RepairManager the view has ended.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using WFrame;

public class RepairUIController : BaseLayerWidget
{
	private	RepairManager		Manager;

	void Start()
	{
		Manager = RepairManager.Instance;
	}

	public override void OnEnter()
	{
		StartCoroutine(StartGameUI());
	}

	public override void OnExit()
	{
	}

	private IEnumerator StartGameUI()
	{
		yield return new WaitForSeconds(1f);
		layerBench.SetActive(true);
		BenchKit benchKit = layerBench.GetComponent<BenchKit>();
		benchKit.ShowUI();

		// The menu steps in here only if the story did not already show it or the story is
		// skipped.
		if( !Manager.showMenuInStoryView || GameKit.DEBUG.NO_STORY )
			menuKit.StartItemStepIn(1.5f);
	}

	public override void OnClickSidebarDone ()
	{
		base.OnClickSidebarDone ();
	}

	public override void OnToolAllDone(bool allDone)
	{
		if( allDone )
		{
			StartCoroutine(OnFinishBenchSecond());
		}
	}

	IEnumerator OnFinishBenchSecond()
	{
		BlockLayer.Show("BlockLayer2");
		yield return new WaitForSeconds(2f);
		BlockLayer.Remove();

		Manager.OnViewEnd();
	}

	public override void UnlockAllSidebarTool ()
	{
		base.UnlockAllSidebarTool ();
	}

	public override void UnlockAllBenchTool ()
	{
		// Bench tools are unlocked from the bench's transform rather than through the base method.
		UnlockBenchTool(layerBench.transform);
	}
}
