/*
 * Plays the scripted intro story as a series of steps. Each step shows the page for the current
 * nextStep, animates characters and backgrounds through ActionKit tweens, and types caption text
 * while its voice track plays. StoryManager calls OnEnter, which starts the step animation and, in
 * parallel, a timer that shows a skip button. The button appears only if a later map level is
 * unlocked or the story was finished before. Skipping stops the running step and advances
 * nextStep. Finishing records completion in GameData.SharedData and hands control back to the
 * manager.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using WFrame;

public class StoryController : BaseStoryView {
    StoryManager Manager;
    
    [Space]
    public GameObject[] pages;
    public SkeletonAnimation[] players;
    public LabelKit label;
    public GameObject labelPanel;
    public Image btnSkip;
    public ActionKit kitPlayer;
    public ActionKit kitFarkel;
    public ActionKit kitLucas;
    public SkeletonAnimation animPlayer;
    public SkeletonAnimation animFarkel;
    public SkeletonAnimation animLucas;
    public ActionKit kitBgRight;
    public ActionKit kitBgLeft;
    GameObject page;
    SkeletonAnimation player;
    /// <summary>
    /// Guards OnFinishStory so the finish hand-off runs only once.
    /// </summary>
    bool done = false;
    bool canShowSkip;
    const string FINISHSTORY = "FINISHSTORY";

    int pageIndex = -1;
    void Start() {
        Manager = StoryManager.Instance;
        // With more than one map level unlocked the skip button is always allowed. Otherwise it
        // depends on the FINISHSTORY flag stored when a previous run finished.
        if (UnlockManager.instance.GetUnlockMapLevel() > 1) {
            canShowSkip = true;
        }
        else {
            if (GameData.SharedData.ContainsKey(FINISHSTORY)) {
                int value = (int)GameData.SharedData[FINISHSTORY];
                canShowSkip = value == 1; 
            }
        }
        btnSkip.gameObject.SetActive(false);
    }
    public override void OnEnter() {
        storyPanel.SetActive(true);
        StartCoroutine(StartStory());
    }
    
    public override void OnExit() {

    }
    /// <summary>
    /// Hides the previous page, then shows the page for nextStep, which is 1-based. The player
    /// comes from the same index, so players must be at least as long as pages. Out of range, the
    /// old page stays hidden and player keeps its last value.
    /// </summary>
    void ShowPage() {
        if (null != page) {
            page.SetActive(false);
        }
        int index = (int)nextStep - 1;
        if (index >= 0 && index < pages.Length) {
            page = pages[index];
            page.SetActive(true);
            player = players[index];
            label.Clear();
        }

    }
    /// <summary>
    /// Waits one frame after the panel is activated, then runs the skip timer and the step
    /// animation side by side.
    /// </summary>
    IEnumerator StartStory() {
        yield return new WaitForEndOfFrame();
        StartCoroutine(StartShowSkip());
        StartCoroutine(StartAnim());
    }
    /// <summary>
    /// Remembers the track started last, so StopPage can stop it when a step is skipped.
    /// </summary>
    string curEffectPath = null;
    void PlayEffect(string effect) {
        curEffectPath = effect;
        AudioManager.Instance.PlayMusic(effect);
    }
    protected override IEnumerator OnStartAnimFirst() {
        ShowPage();
        // Uses the player chosen by ShowPage, so ShowPage must run first.
        ActionKit action = player.GetComponent<ActionKit>();
        action.MoveIn();
        // The two half waits together cover the full move-in time before the caption appears.
        yield return new WaitForSeconds(action.duration / 2);

        yield return new WaitForSeconds(action.duration / 2);
        labelPanel.SetActive(true);
        PlayEffect("story/1");
        label.DOText("Riley is having the best time ever.", 2f);
        // Waits label.duration after starting the text, plus a 1 s pause.
        yield return new WaitForSeconds(label.duration);
        yield return new WaitForSeconds(1f);
        labelPanel.SetActive(false);
        action.MoveOut();
        yield return new WaitForSeconds(action.duration);
        yield return base.OnStartAnimFirst();
    }
    protected override IEnumerator OnFinishAnimFirst() {
        yield return new WaitForSeconds(0.5f);
        yield return base.OnFinishAnimFirst();
    }
    protected override IEnumerator OnStartAnimSecond() {
        ShowPage();
        yield return new WaitForSeconds(1f);
        labelPanel.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        PlayEffect("story/2");
        label.DOText("Not only is her work appreciated by top designers, she even defeated Maya in the fashion battle!", 5f);
        yield return new WaitForSeconds(label.duration);
        yield return new WaitForSeconds(1f);
        yield return base.OnStartAnimSecond();
    }
    protected override IEnumerator OnFinishAnimSecond() {
        yield return new WaitForSeconds(0.5f);
        yield return base.OnFinishAnimSecond();
    }
    protected override IEnumerator OnStartAnimThird() {
        ShowPage();
        yield return new WaitForSeconds(0.5f);
        kitBgRight.MoveIn();
        yield return new WaitForSeconds(kitBgRight.duration/2);
        kitFarkel.MoveIn();
        yield return new WaitForSeconds(1f);
        PlayEffect("story/3");
        labelPanel.SetActive(true);
        label.DOText("Now the only problem is the two big events clashing on the same day.", 4f);
        // The left background starts halfway through the caption's duration, so it overlaps the
        // first line.
        yield return new WaitForSeconds(label.duration/2);
        kitBgLeft.MoveIn();
        yield return new WaitForSeconds(kitBgLeft.duration/2);
        kitLucas.MoveIn();
        yield return new WaitForSeconds(kitLucas.duration);
        yield return new WaitForSeconds(1f);
        PlayEffect("story/4");
        label.DOText("Will Riley be going to the prom with Lucas, or will she be meeting her favorite designer at the party?", 6f);
        yield return new WaitForSeconds(label.duration);
        kitPlayer.MoveIn();
        yield return new WaitForSeconds(1);
        PlayEffect("story/5");
        label.DOText("What would Riley do?!", 1f);
        yield return new WaitForSeconds(label.duration);
        yield return new WaitForSeconds(1.5f);
        yield return base.OnStartAnimThird();
    }
    protected override IEnumerator OnFinishAnimThird() {
        yield return new WaitForSeconds(0.5f);
        yield return base.OnFinishAnimThird();
    }
    IEnumerator StartShowSkip() {
        yield return new WaitForSeconds(3f);
        ShowSkip();
    }
    /// <summary>
    /// The button grows from zero with raycasts off, so it cannot be tapped mid-grow. Once full
    /// size it pulses between 1 and 1.2 forever and becomes tappable.
    /// </summary>
    void ShowSkip() {
        if (!canShowSkip) { return; }
        btnSkip.gameObject.SetActive(true);
        btnSkip.DOKill();
        btnSkip.raycastTarget = false;
        btnSkip.transform.localScale = Vector3.zero;
        btnSkip.transform.DOScale(1.0f, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
            btnSkip.transform.DOScale(1.2f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            btnSkip.raycastTarget = true;
        });
    }
    /// <summary>
    /// Stops the caption tween, hides the caption panel and stops the current voice track, then
    /// clears it so it is not stopped twice.
    /// </summary>
    void StopPage() {
        label.DOKill();
        labelPanel.SetActive(false);
        if (!string.IsNullOrEmpty(curEffectPath)) {
            AudioManager.Instance.StopMusicByPath(curEffectPath);
            curEffectPath = null;
        }
    }
    public void OnClickSkip() {
        // Stops every coroutine on this component, including the step sequence and a pending skip
        // timer.
        StopAllCoroutines();
        StopPage();
        // nextStep does not advance past Six.
        if (nextStep < EStoryStep.Six) {
            nextStep += 1;
        }
        StartCoroutine(SwitchAnim());
    }

    protected override IEnumerator OnFinishStory() {
        if (done) { yield break; }
        done = true;
        yield return new WaitForEndOfFrame();
        // Stores the flag that Start reads on the next run to allow skipping.
        GameData.SharedData[FINISHSTORY] = 1;
        Manager.OnModuleEnd();
    }
}
