/*
 * Scripts the four story scenes of the computer level as coroutines that the base story view runs
 * in turn. Each scene moves a character in, plays an animation, shows a timed talk panel and moves
 * out before chaining to the base step. The first scene also stages the breakage by toggling
 * objects owned by the view controller. Start caches references from ComputerManager.Instance, and
 * the story hands control back through Manager.OnStoryEnd.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using WFrame;
using static WFrame.GameKit;

public class ComputerStoryController : BaseStoryView {
    ComputerManager       Manager;
    ComputerUIController  uiController;
    ComputerViewController   viewController;

    [Space]
    public TalkingKit talkPlayer;

    public TalkingKit talkMaya;

    public GameObject boomZhuJi;
    public GameObject boomPingMu;

    void Start() {
        Manager = ComputerManager.Instance;
        uiController = Manager.uiController;
        viewController = Manager.viewController;
    }

    /// <summary>
    /// When the manager shows the menu during the story, the menu steps in here rather than in the
    /// UI controller.
    /// </summary>
    public override void OnEnter() {
        storyPanel.SetActive(true);
        if (Manager.showMenuInStoryView) {
            uiController.menuKit.StartItemStepIn();
        }
        StartCoroutine(StartAnim());
    }

    public override void OnExit() {
        storyPanel.SetActive(false);
    }

    protected override IEnumerator OnStartAnimFirst() {
        // Auto-hide is turned off for this scene and turned back on in the second scene.
        talkMaya.kitModel.autoHideAfterActionOut = false;
        talkMaya.kitModel.MoveIn();
        // Waiting the move duration plus 0.5 s lets the move-in finish before the animation
        // starts.
        yield return new WaitForSeconds(talkMaya.kitModel.duration + 0.5f);
        talkMaya.PlayAnimation("1", 0);
        text     = "So Riley's being too cocky lately, she has to take a lesson.";
        effect   = "anim/lv1/1";
        duration = 5;
        yield return talkPlayer.ShowPanel(text, effect, duration);
        talkMaya.kitModel.MoveOut();
        yield return new WaitForSeconds(talkMaya.kitModel.duration + 1f);
        // After the move-out, the breakage takes 4.25 s: screen effect, 1 s, screenOK off, 1 s,
        // case effect, 0.25 s, smoke on, 2 s.
        boomPingMu.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("effect/screen_broken");
        yield return new WaitForSeconds(1f);
        viewController.screenOK.SetActive(false);
        yield return new WaitForSeconds(1f);
        boomZhuJi.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("effect/case_broken");
        yield return new WaitForSeconds(0.25f);
        viewController.itemSmoke.SetActive(true);
        yield return new WaitForSeconds(2f);
        yield return base.OnStartAnimFirst();

    }

    protected override IEnumerator OnFinishAnimFirst() {
        yield return new WaitForSeconds(0f);
        yield return base.OnFinishAnimFirst();
    }

    protected override IEnumerator OnStartAnimSecond() {
        talkMaya.kitModel.autoHideAfterActionOut = true;
        talkMaya.kitModel.MoveIn();
        yield return new WaitForSeconds(talkMaya.kitModel.duration);
        talkMaya.PlayAnimation("2", 0);
        text     = "Oops, I better hide before she sees me.";
        effect   = "anim/lv1/2";
        duration = 2;
        yield return talkPlayer.ShowPanel(text, effect, duration);
        talkMaya.kitModel.MoveOut();
        yield return new WaitForSeconds(talkMaya.kitModel.duration + 1f);
        yield return base.OnStartAnimSecond();
    }

    protected override IEnumerator OnFinishAnimSecond() {
        yield return new WaitForSeconds(0f);
        yield return base.OnFinishAnimSecond();
    }
    
    protected override IEnumerator OnStartAnimThird() {
        talkPlayer.kitModel.MoveIn();
        yield return new WaitForSeconds(talkPlayer.kitModel.duration);
        talkPlayer.PlayAnimation("1", 0);
        
        // The two lines split 8 seconds: the first gets 8 - 4 = 4 s and the second the remaining 4
        // s.
        var sec = 4;
        text     = "Not again! All the fashion show details are in the computer!";
        effect   = "anim/lv1/3";
        duration = 8 - sec;
        yield return talkPlayer.ShowPanel(text, effect, duration, false);

        text     = "Amanda will need it today. I have no time to start it all over again!";
        effect   = string.Empty;
        duration = sec;
        yield return talkPlayer.ShowPanel(text, effect, duration);
        talkPlayer.kitModel.MoveOut();
        yield return new WaitForSeconds(talkPlayer.kitModel.duration + 1f);
        yield return base.OnStartAnimThird();
    }

    protected override IEnumerator OnFinishAnimThird() {
        yield return new WaitForSeconds(0f);
        // Unlike the other finish steps, this one calls FinishStory instead of chaining to the
        // base step.
        FinishStory();
    }

    protected override IEnumerator OnStartAnimFourth() {
        talkPlayer.kitModel.MoveIn();
        // Only half the move duration is waited, so the animation starts while the character is
        // still moving in.
        yield return new WaitForSeconds(talkPlayer.kitModel.duration / 2);
        talkPlayer.PlayAnimation("xiu_wan_dian_nao_hou", 0);
        text     = "Again I fixed it on time!";
        effect   = "anim/lv1/4";
        duration = 2;
        yield return talkPlayer.ShowPanel(text, effect, duration);
        talkPlayer.kitModel.MoveOut();
        yield return new WaitForSeconds(talkPlayer.kitModel.duration + 1f);
        yield return base.OnStartAnimFourth();
    }

    protected override IEnumerator OnFinishAnimFourth() {
        yield return new WaitForSeconds(0f);
        yield return base.OnFinishAnimFourth();
    }

    protected override IEnumerator OnFinishStory() {
        yield return new WaitForSeconds(0f);
        // The manager then uses nextStep to decide whether to reopen the view or end the module.
        Manager.OnStoryEnd();
    }

}
