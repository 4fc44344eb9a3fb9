/*
 * Plays the level's two story scenes around the play parts. Entering shows the story panel and
 * talking character, optionally slides the menu in and starts the story animation; each scene
 * moves the character in, plays its talk animation and timed text panels, moves it out and then
 * runs the base step. Finishing the story hands control back to the manager, which reads nextStep
 * to choose what follows.
 */
using UnityEngine;
using System.Collections;

public class MakeupStoryController : BaseStoryView {

    MakeupManager Manager;
    MakeupUIController uiController;

    [Space(10)]
    public WFrame.TalkingKit talkPlayer;

    void Start ()
    {
        // Cached in Start, relying on the manager having set Instance in its Awake.
        this.Manager = MakeupManager.Instance;
        this.uiController = this.Manager.uiController;
    }

    #region implemented abstract members of BaseStoryView

    public override void OnEnter ()
    {
        this.storyPanel.SetActive (true);
        this.talkPlayer.kitModel.SetActive (true);

        if (this.Manager.showMenuInStoryView) {
            this.uiController.menuKit.StartItemStepIn (0.5f);
        }

        this.StartCoroutine (this.StartAnim ());
    }

    public override void OnExit ()
    {
        this.storyPanel.SetActive (false);
        this.talkPlayer.kitModel.SetActive (false);
    }

    protected override IEnumerator OnStartAnimFirst ()
    {
        yield return new WaitForSeconds (1.5f);
        this.talkPlayer.kitModel.MoveIn ();

        yield return new WaitForSeconds (0.5f);
        this.talkPlayer.PlayAnimation ("lv3_1", 0f, true);

        this.text = "What will be the kind of look that will make me look perfect for the prom? I need one right now!";
        this.effect = "anim/lv3/1";
        this.duration = 5f;
        // Yielding on ShowPanel holds this coroutine until the panel's wait ends, so the character
        // only leaves after the line has played.
        yield return this.talkPlayer.ShowPanel (text, effect, duration, true);

        yield return new WaitForSeconds (0.5f);

        yield return new WaitForSeconds (0.5f);
        this.talkPlayer.kitModel.MoveOut ();
        // Waits the kit's move duration so the exit finishes before the base step runs.
        yield return new WaitForSeconds (this.talkPlayer.kitModel.duration);

        yield return new WaitForSeconds (1f);
        yield return base.OnStartAnimFirst ();
    }

    protected override IEnumerator OnFinishAnimFirst ()
    {
        yield return new WaitForSeconds (0f);
        // The first scene ends the story straight away, leaving the manager to choose the next
        // part.
        this.FinishStory ();
    }

    protected override IEnumerator OnStartAnimSecond ()
    {
        yield return new WaitForSeconds (0.5f);
        this.talkPlayer.animModel.timeScale = 1f;
        this.talkPlayer.PlayAnimation ("lv3_2", 0f, true);
        this.talkPlayer.kitModel.MoveIn ();
        yield return new WaitForSeconds (this.talkPlayer.kitModel.duration);

        this.talkPlayer.animModel.timeScale = 1f;
        // The 8 seconds of speech are split: the first panel gets 8 - 2.5 = 5.5 seconds and the
        // closing line the remaining 2.5.
        float sec = 2.5f;

        this.text = "Oh, it’s this late already?! I need to hurry up now! But I can't spend too much time with Lucas.";
        this.effect = "anim/lv3/2";
        this.duration = 8f - sec;
        yield return this.talkPlayer.ShowPanel (text, effect, duration, false);

        this.text = "Later on, I need to make an excuse to leave early.";
        this.effect = string.Empty;
        this.duration = sec;
        yield return this.talkPlayer.ShowPanel (text, effect, duration, true);
        yield return new WaitForSeconds (0.5f);

        yield return new WaitForSeconds (0.5f);
        this.talkPlayer.kitModel.MoveOut ();
        yield return new WaitForSeconds (this.talkPlayer.kitModel.duration);

        yield return new WaitForSeconds (1f);
        yield return base.OnStartAnimSecond ();
    }

    protected override IEnumerator OnFinishAnimSecond ()
    {
        yield return new WaitForSeconds (0f);
        yield return base.OnFinishAnimSecond ();
    }

    protected override IEnumerator OnFinishStory ()
    {
        yield return new WaitForSeconds (0f);
        // The manager's OnStoryEnd reads nextStep to either end the module or return to play.
        this.Manager.OnStoryEnd ();
    }

    #endregion

}
