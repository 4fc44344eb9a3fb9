/*
 * Plays the repair level's opening story: a talking character shows two timed lines with
 * animations, then the base class continues and OnFinishStory hands control back to RepairManager.
 * Start caches the manager and its UI controller, so RepairManager.Awake must have run first.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using WFrame;

public class RepairStoryController : BaseStoryView
{
	private	RepairManager		Manager;
	private	RepairUIController	uiController;

	[Space]
	public	TalkingKit			talkPlayer;

	void Start()
	{
		Manager = RepairManager.Instance;
		uiController = Manager.uiController;

		talkPlayer.strAnimHuXi = "lv5_hu_xi_dong_hua";
	}
		
	public override void OnEnter()
	{
		storyPanel.SetActive(true);
		talkPlayer.kitModel.SetActive(true);

		// The menu appears here only when showMenuInStoryView is set; otherwise RepairUIController
		// shows it.
		if( Manager.showMenuInStoryView )
			uiController.menuKit.StartItemStepIn(0.5f);

		StartCoroutine(StartAnim());
	}

	public override void OnExit()
	{
		storyPanel.SetActive(false);
		talkPlayer.kitModel.SetActive(false);
	}

	protected override IEnumerator OnStartAnimFirst()
	{
		yield return new WaitForSeconds(1.5f);
		text = "I need to hurry...WHAT HAPPENED TO MY DRESS?!";
		effect = "anim/lv5/1";
		duration = 4;
		// Started as its own coroutine, so the model moves in 0.5 s later while the first line is
		// still showing.
		StartCoroutine(talkPlayer.ShowPanel(text, effect, duration));

		//显示model.go
		yield return new WaitForSeconds(0.5f);
		talkPlayer.kitModel.MoveIn ();

		talkPlayer.PlayAnimation("lv5_1", 0, true);
		yield return new WaitForSeconds(talkPlayer.kitPanel.duration);
		yield return new WaitForSeconds(4);
		yield return new WaitForSeconds(1f);

		talkPlayer.strAnimHuXi = string.Empty;

		talkPlayer.PlayAnimation("lv5_2", 0, true);
		text = "No time for worrying, I need to fix it right now.";
		effect = "anim/lv5/2";
		duration = 3;
		// This line is awaited, so the model leaves only after the panel finishes.
		yield return talkPlayer.ShowPanel(text, effect, duration, true);
		//隐藏model.go
		talkPlayer.kitModel.MoveOut ();
		yield return new WaitForSeconds(talkPlayer.kitModel.duration);
		yield return new WaitForSeconds(1f);
		yield return base.OnStartAnimFirst();
	}

	protected override IEnumerator OnFinishAnimFirst()
	{
		yield return new WaitForSeconds(0);

		yield return base.OnFinishAnimFirst();
	}

	protected override IEnumerator OnFinishStory()
	{
		yield return new WaitForSeconds(0);

		// RepairManager.OnStoryEnd then switches to the play view.
		Manager.OnStoryEnd();
	}
}
