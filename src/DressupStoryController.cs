/*
 * Plays a scripted three-character dialogue cutscene with the talkPlayer, talkFarkle and talkDail
 * kits, using the coroutine hooks of BaseStoryView. OnEnter may step the menu in, starts the story
 * music and runs StartAnim. OnStartAnimSecond brings the characters on stage, shows each line with
 * ShowPanel and waits for it before the next, then moves the characters off and hands over to the
 * base hook. OnFinishStory reports the end to DressupManager. The text, effect and duration fields
 * are reassigned before every ShowPanel call, so each assignment belongs to the panel call that
 * follows it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using WFrame;
using WFrame.GAMEKIT;

public class DressupStoryController : BaseStoryView
{
    private DressupManager Manager;
    private DressupUIController uiController;

    [Space]
    public WFrame.TalkingKit talkPlayer;
    public WFrame.TalkingKit talkFarkle;
    public WFrame.TalkingKit talkDail;
    [Space]
    private int index = 0;

    /// <summary>
    /// Caches the manager and its UI controller. OnEnter dereferences Manager, so Start must run
    /// before the view is entered.
    /// </summary>
    void Start ()
    {
        Manager = DressupManager.Instance;
        uiController = Manager.uiController;

        // These are only starting values. The dialogue later overwrites talkPlayer's and
        // talkFarkle's strAnimHuXi, and nothing here sets them back.
        talkPlayer.strAnimHuXi = "hu_xi_dong_hua_1";
        talkFarkle.strAnimHuXi = "hu_xi_dong_hua_1";
        talkDail.strAnimHuXi = "hu_xi_dong_hua";
    }

    public override void OnEnter()
    {
        // This pairs with the inverse check in DressupUIController.StartGameUI, so the menu steps
        // in either here or on the UI layer.
        if (Manager.showMenuInStoryView)
        {
            uiController.menuKit.StartItemStepIn(0.5f);
        }
        PlayStoryMusic();
        StartCoroutine(StartAnim());
    }

    public override void OnExit()
    {
        // Only the panel is hidden. The talk kits stay in whatever pose and position the sequence
        // left them.
        storyPanel.SetActive(false);
    }

    protected override IEnumerator OnStartAnimFirst()
    {
        yield return base.OnStartAnimFirst();
        
    }

    protected override IEnumerator OnFinishAnimFirst()
    {
        yield return new WaitForSeconds(0f);

        // With a zero wait, finishing the first animation leads directly to FinishStory.
        FinishStory();
    }


    protected override IEnumerator OnStartAnimSecond()
    {
        // sec splits one spoken line across two ShowPanel calls. For example, a total of 8 with
        // sec = 3 gives 5 s for the first part and 3 s for the second.
        float sec = 0f;
        storyPanel.SetActive(true);

        yield return new WaitForSeconds(1.2f);

        talkFarkle.gameObject.SetActive(true);
        // A timeScale of 0 holds Farkle on animation "1" while sliding in. Time resumes only after
        // Dail has arrived and started breathing.
        talkFarkle.animModel.timeScale = 0;

        talkFarkle.PlayAnimation("1", 0f, true);
        talkFarkle.kitModel.MoveIn(0f, null);

        // Waiting the kit's move duration makes Dail's entrance start only after Farkle's has
        // ended.
        yield return new WaitForSeconds(talkFarkle.kitModel.duration);


        talkDail.kitModel.MoveIn(0f, null);
        yield return new WaitForSeconds(talkDail.kitModel.duration);

        talkDail.PlayAnimation(talkDail.strAnimHuXi, 0f, true);
        yield return new WaitForSeconds(0.5f);

        talkFarkle.animModel.timeScale = 1;

        yield return new WaitForSeconds(0.5f);

        sec = 3f;
        text =  "Riley, you made it! I’m so glad you’re here. I’d like you to meet Mr. Jack Dali.";
        effect = "anim/lv6/1";
        duration = 8f - sec;
        // false is passed only on the first half of a split line. Every other panel in this
        // sequence gets true.
        yield return talkFarkle.ShowPanel(text, effect, duration, false);

        text= "Mr. Dali, this is Riley. She works in Teen Vogue.";
        effect = string.Empty;
        duration = sec;
        yield return talkFarkle.ShowPanel(text, effect, duration, true);

        yield return new WaitForSeconds(0.5f);

        talkDail.PlayAnimation("1", 0f, true);
        text =  "So nice to finally meet you, Riley. Farkle's been talking about you a lot. You two are really cute together.";
        effect = "anim/lv6/2";
        duration = 8f;
        yield return talkDail.ShowPanel(text, effect, duration, true);

        yield return new WaitForSeconds(0.5f);

        talkPlayer.PlayAnimation("2", 0f, true);
        // Here the split is 10 s in total: 10 - 6 = 4 s for the first panel, then 6 s for the
        // continuation.
        sec = 6f;
        text =  "Together?...Oh no...We are not dating, Mr. Dali.";
        effect = "anim/lv6/3";
        duration = 10f - sec;
        yield return talkPlayer.ShowPanel(text, effect, duration, false);
        text= "But it would be so lucky to be his girlfriend cause he's such a great guy. And you are lucky to have him as your assistant!";
        effect = string.Empty;
        duration = sec;
        yield return talkPlayer.ShowPanel(text, effect, duration, true);

        yield return new WaitForSeconds(0.5f);

        talkDail.PlayAnimation("2", 0f, true);
        // Dail's reaction has no text panel. Only the sound plays, followed by a fixed 1 s plus
        // 0.5 s pause.
        AudioManager.Instance.PlaySoundEffect("anim/lv6/4");
        yield return new WaitForSeconds(1f);

        yield return new WaitForSeconds(0.5f);

        talkFarkle.PlayAnimation("3", 0f, true);
        text =  "Riley…Calm down.";
        effect = "anim/lv6/5";
        duration = 2f;
        yield return talkFarkle.ShowPanel(text, effect, duration, true);

        yield return new WaitForSeconds(0.5f);

        talkPlayer.strAnimHuXi = "hu_xi_dong_hua_2";
        talkPlayer.PlayAnimation("4", 0f, true);
        text =  "Oh, I’m sorry. I talked too much.";
        effect = "anim/lv6/6";
        duration = 3f;
        yield return talkPlayer.ShowPanel(text, effect, duration,true);

        yield return new WaitForSeconds(0.5f);

        talkDail.PlayAnimation("3", 0f, true);
        text =  "That's fine. I should go visit some of my friends, you guys have fun.";
        effect = "anim/lv6/7";
        duration = 5f;
        yield return talkDail.ShowPanel(text, effect, duration, true);

        yield return new WaitForSeconds(0.5f);

        talkFarkle.strAnimHuXi = "hu_xi_dong_hua_3";
        talkFarkle.PlayAnimation("5", 0f, true);
        // ClearTrack(1) empties track 1 of the model's animation state right after the new pose is
        // started. The same is done for the player below.
        talkFarkle.animModel.state.ClearTrack(1);
        text =  "You look so cute when you're nervous.";
        effect = "anim/lv6/8";
        duration = 2f;
        yield return talkFarkle.ShowPanel(text, effect, duration, true);

        yield return new WaitForSeconds(0.5f);

        talkPlayer.strAnimHuXi = "hu_xi_dong_hua_3";
        talkPlayer.PlayAnimation("6", 0f, true);
        talkPlayer.animModel.state.ClearTrack(1);
        text =  "Yeah...How about hanging around here?";
        effect = "anim/lv6/9";
        duration = 2f;
        yield return talkPlayer.ShowPanel(text, effect, duration, true);

        yield return new WaitForSeconds(0.5f);

        talkFarkle.PlayAnimation("7", 0f, true);
        text =  "Of Course!";
        effect = "anim/lv6/10";
        duration = 1f;
        yield return talkFarkle.ShowPanel(text, effect, duration, true);

        yield return new WaitForSeconds(0.5f);

        // Clearing the breathing name before the run loop is the only place a kit's strAnimHuXi
        // becomes null.
        talkFarkle.strAnimHuXi = null;
        talkFarkle.PlayAnimation("run", 0f, true);
        yield return new WaitForSeconds(3f);
        // Farkle leaves by being deactivated after 3 s of running, while Dail below uses MoveOut
        // and waits its duration.
        talkFarkle.kitModel.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        talkDail.kitModel.MoveOut();
        yield return new WaitForSeconds(talkDail.kitModel.duration);

        yield return new WaitForSeconds(0.5f);
        // The base step runs only after both characters have left the stage.
        yield return base.OnStartAnimSecond();
    }

    protected override IEnumerator OnFinishAnimSecond()
    {
        yield return new WaitForSeconds(0.5f);
        yield return base.OnFinishAnimSecond();
    }

    /// <summary>
    /// Hands control back to DressupManager once the story finishes.
    /// </summary>
    protected override IEnumerator OnFinishStory()
    {
        yield return new WaitForSeconds(0f);
        Manager.OnStoryEnd();
    }
}
