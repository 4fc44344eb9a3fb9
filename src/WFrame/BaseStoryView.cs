using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the story controllers: plays the story's parts one step after another. nextStep is the
/// step being played; each step runs OnStartAnimX() then OnFinishAnimX(). The base OnStartAnimX
/// moves nextStep on, the base OnFinishAnimX goes on with the next step, and OnFinishStory() runs
/// once nextStep is MAX. Steps no subclass fills pass through at once.
/// </summary>
public abstract class BaseStoryView : MonoBehaviour {

    /// <summary> Story steps; First is 1 so that (int)nextStep - 1 pages a 0-based array. </summary>
    public enum EStoryStep {
        First = 1,
        SECOND = 2,
        Third = 3,
        Fourth = 4,
        Fifth = 5,
        Six = 6,
        Last = 7,
        MAX = 8
    }

    /// <summary> Raised a frame after StartPreLoad. </summary>
    public event Action OnPreloaded;

    public GameObject storyPanel;
    /// <summary> Background music of the story, played by PlayStoryMusic. </summary>
    public AudioClip storyMusic;

    /// <summary> The line, voice path and seconds of the part being played. </summary>
    public string text;
    public string effect;
    public float duration;

    /// <summary> The step being played, or the next one to play once a part has ended. </summary>
    public EStoryStep nextStep = EStoryStep.First;

    // Each run takes a new id; FinishStory and a newer run make older runs stop between steps.
    int m_runId;
    bool m_goOn;

    public abstract void OnEnter();

    public abstract void OnExit();

    /// <summary> Raises OnPreloaded on the next frame; it loads nothing. </summary>
    public void StartPreLoad() {
        StartCoroutine(PreLoad());
    }

    IEnumerator PreLoad() {
        yield return null;
        if (OnPreloaded != null) {
            OnPreloaded();
        }
    }

    /// <summary> Sets the story back to its first step. </summary>
    public void Init() {
        m_runId++;
        nextStep = EStoryStep.First;
    }

    public void PlayStoryMusic() {
        if (null != storyMusic) {
            AudioManager.Instance.PlayBgMusic(storyMusic);
        }
    }

    /// <summary> Plays from nextStep on until a part ends the run or the story is over. </summary>
    protected IEnumerator StartAnim() {
        int run = ++m_runId;
        while (run == m_runId) {
            if (nextStep >= EStoryStep.MAX) {
                m_runId++;
                yield return OnFinishStory();
                yield break;
            }
            EStoryStep step = nextStep;
            m_goOn = false;
            yield return OnStartAnim(step);
            if (run != m_runId) {
                yield break;
            }
            yield return OnFinishAnim(step);
            if (!m_goOn) {
                yield break;
            }
        }
    }

    /// <summary> Plays nextStep anew, dropping any run still going. </summary>
    protected IEnumerator SwitchAnim() {
        return StartAnim();
    }

    /// <summary> Stops the run and ends the story here; a later StartAnim resumes at nextStep. </summary>
    protected void FinishStory() {
        m_runId++;
        StartCoroutine(OnFinishStory());
    }

    IEnumerator OnStartAnim(EStoryStep step) {
        switch (step) {
            case EStoryStep.First: return OnStartAnimFirst();
            case EStoryStep.SECOND: return OnStartAnimSecond();
            case EStoryStep.Third: return OnStartAnimThird();
            case EStoryStep.Fourth: return OnStartAnimFourth();
            case EStoryStep.Last: return OnStartAnimLast();
            default: return NextStep(step);
        }
    }

    IEnumerator OnFinishAnim(EStoryStep step) {
        switch (step) {
            case EStoryStep.First: return OnFinishAnimFirst();
            case EStoryStep.SECOND: return OnFinishAnimSecond();
            case EStoryStep.Third: return OnFinishAnimThird();
            case EStoryStep.Fourth: return OnFinishAnimFourth();
            case EStoryStep.Last: return OnFinishAnimLast();
            default: return GoOn();
        }
    }

    /// <summary> The played step is over: nextStep becomes the one after it. </summary>
    IEnumerator NextStep(EStoryStep played) {
        nextStep = played + 1;
        return Nothing();
    }

    /// <summary> Lets the run go on with nextStep (or OnFinishStory once it is MAX). </summary>
    IEnumerator GoOn() {
        m_goOn = true;
        return Nothing();
    }

    static IEnumerator Nothing() {
        yield break;
    }

    protected virtual IEnumerator OnStartAnimFirst() { return NextStep(EStoryStep.First); }

    protected virtual IEnumerator OnFinishAnimFirst() { return GoOn(); }

    protected virtual IEnumerator OnStartAnimSecond() { return NextStep(EStoryStep.SECOND); }

    protected virtual IEnumerator OnFinishAnimSecond() { return GoOn(); }

    protected virtual IEnumerator OnStartAnimThird() { return NextStep(EStoryStep.Third); }

    protected virtual IEnumerator OnFinishAnimThird() { return GoOn(); }

    protected virtual IEnumerator OnStartAnimFourth() { return NextStep(EStoryStep.Fourth); }

    protected virtual IEnumerator OnFinishAnimFourth() { return GoOn(); }

    protected virtual IEnumerator OnStartAnimLast() { return NextStep(EStoryStep.Last); }

    protected virtual IEnumerator OnFinishAnimLast() { return GoOn(); }

    /// <summary> Runs once the story is over (nextStep MAX) or was ended by FinishStory. </summary>
    protected virtual IEnumerator OnFinishStory() {
        yield break;
    }
}
