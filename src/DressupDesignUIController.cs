/*
 * Drives the done button and tool sidebar on a dressup design bench. When the bench reports every
 * tool finished, the done button slides in and then bounces on an endless yoyo jump. Clicking it
 * stops that jump, slides the widgets out, clears the sidebar and tells the view controller
 * whether all tools are done. Entering the layer shows the button at once if the bench is already
 * complete.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using WFrame;

public class DressupDesignUIController : BaseLayerWidget
{
	[Space]
	public ActionKit kitWidget;
	public ActionKit kitDone;

	[Space]
	public SidebarData firstData;

	public override void OnEnter()
	{
		BenchKit benchKit = layerBench.GetComponent<BenchKit>();
		if( benchKit.CheckToolAllDone() )
		{
			kitDone.MoveIn(0);
		}
	}

	public override void OnExit()
	{
	}
		
	public void ShowDefaultSidebar()
	{
		OnClickBenchTool(firstData);
	}

	public override void OnClickBenchTool (SidebarData data)
	{
		ReloadSidebar(data);
	}

	public void OnClickBtnDone()
	{
		BenchKit benchKit = layerBench.GetComponent<BenchKit>();

		ResetJumpActionPosition();

		kitDone.MoveOut();

		kitWidget.MoveOut(0, delegate()
		{
			sidebarKit.ClearContent();
			bool done = benchKit.CheckToolAllDone();
			DressupManager.Instance.viewController.OnToolMakeupDone(done);
		});
	}

	#region IToolListener interface

	public override void OnToolAllDone(bool allDone)
	{
		if( allDone )
		{
			if( "BenchMakeup" == layerBench.name )
			{
				StartCoroutine(OnFinishBenchFirst());
			}
			else if( "BenchSecond" == layerBench.name )
			{
			}
		}
	}

	IEnumerator OnFinishBenchFirst()
	{
		BlockLayer.Show("BlockLayer2");
		yield return new WaitForSeconds(0.5f);

		kitDone.MoveIn();
		yield return new WaitForSeconds(kitDone.duration);
		JumpAction();
		BlockLayer.Remove();
	}

	void JumpAction()
	{
		// Jump power 15, one jump per 0.5 s, looped forever (-1) as a yoyo, so it keeps running
		// until ResetJumpActionPosition kills it and puts the button back in place.
		kitDone.transform.DOLocalJump(kitDone.originalLocalPosition, 15, 1, 0.5f)
			.SetLoops(-1, LoopType.Yoyo);
	}

	public void ResetJumpActionPosition()
	{
		DOTween.Kill(kitDone.gameObject);
		kitDone.transform.DOKill();
		kitDone.transform.localPosition = kitDone.originalLocalPosition;
	}
	#endregion

	public override void UnlockAllSidebarTool ()
	{
		base.UnlockAllSidebarTool ();
	}

	public override void UnlockAllBenchTool ()
	{
		base.UnlockAllBenchTool ();
	}
}
