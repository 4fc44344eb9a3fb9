/*
 * Plays the level's intro dialogue. Entering shows the story panel, may step the menu in, and
 * starts the base class's StartAnim coroutine, whose overridable steps are filled in here. The
 * opening step slides the talking model and panel in, shows four timed lines, slides them out,
 * then runs the base step. When the story finishes, control goes back to the manager with a fade,
 * which moves on to the view phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WFrame;

public class LipstickStoryController : BaseStoryView
{
	private LipstickManager Manager;
	private LipstickUIController uiController;
	private LipstickViewController viewController;

	[Space]
	public TalkingKit talkPlayer;

	/// <summary>
	/// These references come from the manager's static Instance, so this Start relies on
	/// LipstickManager.Awake having already run.
	/// </summary>
	private void Start()
	{
		Manager = LipstickManager.Instance;
		uiController = Manager.uiController;
		viewController = Manager.viewController;

		storyPanel.SetActive(true);
	}

	public override void OnEnter()
	{
		storyPanel.SetActive(true);

		if (Manager.showMenuInStoryView)
		{
			uiController.menuKit.StartItemStepIn();
		}

		StartCoroutine(StartAnim());
	}

	public override void OnExit()
	{
		storyPanel.SetActive(false);
	}

	protected override IEnumerator OnStartAnimFirst()
	{
		float sec = 0;

		yield return new WaitForSeconds(1.5f);

		talkPlayer.kitModel.MoveIn();
		// The panel starts moving in halfway through the model's move-in.
		yield return new WaitForSeconds(talkPlayer.kitModel.duration / 2);

		talkPlayer.kitPanel.MoveIn();
		yield return new WaitForSeconds(talkPlayer.kitPanel.duration);

		talkPlayer.PlayAnimation("animation", 0.0f);

		// Each pair of lines splits a window around sec: the first line gets the end time minus
		// sec, the second gets sec; with sec 4 the first runs 9 - 4 = 5 seconds and the second 4.
		sec = 4;
		text = "This is so exciting! Can't believe I got two events to go to in the same day.";
		effect = "anim/lv2/1";
		duration = 9 - sec;
		yield return talkPlayer.ShowText(text, effect, duration);

		text = "I need to go to the graduation prom with Lucas, then hurry to Farkle's fashion party.";
		effect = string.Empty;
		duration = sec;
		yield return talkPlayer.ShowText(text, effect, duration);

		sec = 9;
		text = "So I got this crazy idea, why not create the coolest makeup for myself?!";
		effect = "anim/lv2/2";
		duration = 13 - sec;
		yield return talkPlayer.ShowText(text, effect, duration);

		text = "A preppy style rainbow lip color and a magical galaxy lip color for two events, how about that? I will definitely rule the event!";
		effect = string.Empty;
		duration = sec;
		yield return talkPlayer.ShowText(text, effect, duration);

		yield return new WaitForSeconds(1.0f);
		talkPlayer.kitPanel.MoveOut();
		talkPlayer.kitModel.MoveOut();
		// Waits for the model to finish moving out before the base step continues.
		yield return new WaitForSeconds(talkPlayer.kitModel.duration);
		yield return base.OnStartAnimFirst();
	}

	protected override IEnumerator OnFinishAnimFirst()
	{
		yield return new WaitForSeconds(0.5f);
		yield return base.OnFinishAnimFirst();
	}

	protected override IEnumerator OnFinishStory()
	{
		yield return new WaitForSeconds(0.0f);
		// Passing true fades to black before OnStoryEnd switches to the view phase.
		Manager.OnStoryEnd(true);
	}
}
