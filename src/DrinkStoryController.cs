/*
 * Plays the scripted scenes of the drink level as coroutine overrides of the base story view. Each
 * OnStartAnim step moves characters in, plays animations and shows timed speech panels, then
 * yields to the base implementation. The first part ends by asking the manager to fade out of the
 * story, so the drink view can run between parts. Later parts chain fades, music changes and layer
 * swaps. A fade becomes a wait by clearing a local flag in the fade callback and polling it with
 * WaitWhile. Manager and UI references come from DrinkManager.Instance in Start, and OnFinishStory
 * hands control back to the manager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using WFrame;

public class DrinkStoryController : BaseStoryView
{
    /// <summary>
    /// Cached in Start from DrinkManager.Instance, which the manager's Awake must already have set.
    /// </summary>
    DrinkManager Manager;
    DrinkUIController uiController;

    [Header("MaYa捣乱背景音乐")]
    public AudioClip clipDaoLuan;
    public AudioClip clipManGe;
    public AudioClip clipZuiHou;

    [Space]
    public TalkingKit talkPlayer;
    public TalkingKit talkLucas1;
    public TalkingKit talkLucas2;
    public TalkingKit talkDancePlayer;
    public TalkingKit talkDanceLucas;
    public TalkingKit talkMaya;

    [Space]
    public GameObject layerDressBG;
    public GameObject layerDress;
    public Image layerText;
    public Image[] imgDirts;
    public Image[] imgCracks;
    public ParticleSystem[] particlSmokes;

    void Start()
    {
        Manager = DrinkManager.Instance;
        uiController = Manager.uiController;

        // The talkPlayer name is played at the start of the second part, before the characters
        // move in.
        talkPlayer.strAnimHuXi = "riley_huxi";
        talkLucas2.strAnimHuXi = "lucas_huxi";

        storyPanel.SetActive(true);
    }

    public override void OnEnter()
    {
        storyPanel.SetActive(true);
        // The menu slides in over 0.5 s here; the UI controller then leaves it alone unless
        // NO_STORY is set.
        if(Manager.showMenuInStoryView)
            uiController.menuKit.StartItemStepIn(0.5f);

        StartCoroutine(StartAnim());
    }

    public override void OnExit()
    {
        storyPanel.SetActive(false);
    }

    // story -1
    protected override IEnumerator OnStartAnimFirst()
    {
        yield return new WaitForSeconds(1.5f);
        talkLucas1.kitModel.MoveIn();
        // Waiting kitModel.duration lets the move-in finish before the character speaks.
        yield return new WaitForSeconds(talkLucas1.kitModel.duration);

        // lucas - 你好
        talkLucas1.PlayAnimation("animation");
        text = "Every girl loves smoothies, right? I'm gonna make one for Riley.";
        effect = "anim/lv4/1A";
        duration = 4;
        // ShowPanel runs as its own coroutine here and is not awaited, so the fixed 4.8 s wait
        // covers its 4 s duration plus 0.8 s before Lucas moves out.
        StartCoroutine(talkLucas1.ShowPanel(text, effect, duration));
        yield return new WaitForSeconds(4.8f);

        talkLucas1.kitModel.MoveOut();
        yield return new WaitForSeconds(talkLucas1.kitModel.duration);

        yield return new WaitForSeconds(1);
        // Each override ends by yielding the base version, so whatever the base implementation
        // does for this step runs after the scene.
        yield return base.OnStartAnimFirst();
    }

    protected override IEnumerator OnFinishAnimFirst()
    {
        yield return new WaitForSeconds(0);

        // Instead of yielding to the base, the first part fades out and lets the manager pick the
        // next phase from nextStep.
        Manager.OnStoryEnd(true);
    }

    // story - 2
    protected override IEnumerator OnStartAnimSecond()
    {
        talkPlayer.gameObject.SetActive(true);
        talkPlayer.PlayAnimation(talkPlayer.strAnimHuXi);
        yield return new WaitForSeconds(0.5f);

        talkPlayer.kitModel.MoveIn();
        yield return new WaitForSeconds(talkPlayer.kitModel.duration);
        talkLucas2.kitModel.MoveIn();
        yield return new WaitForSeconds(talkLucas2.kitModel.duration);

        // lucas - 1
        talkLucas2.PlayAnimation("lucas_1");
        // text, effect and duration are inherited fields, overwritten for each line and passed
        // straight to ShowPanel.
        text = "Hey Riley, here you are! I made a special drink for you!";
        effect = "anim/lv4/1B";
        duration = 3;
        // Unlike the first part, panels here are awaited, so each 0.5 s wait is a gap after a
        // finished line.
        yield return talkLucas2.ShowPanel(text, effect, duration);
        yield return new WaitForSeconds(0.5f);

        // riley - 2
        talkPlayer.PlayAnimation("riley_2");
        text = "Oh this looks so nice Lucas! Thank you!";
        effect = "anim/lv4/2";
        duration = 3;
        yield return talkPlayer.ShowPanel(text, effect, duration);
        yield return new WaitForSeconds(0.5f);

        // lucas - 2
        talkLucas2.PlayAnimation("lucas_2");
        text = "Did I tell you how beautiful you are?";
        effect = "anim/lv4/3";
        duration = 2;
        yield return talkLucas2.ShowPanel(text, effect, duration);
        yield return new WaitForSeconds(0.5f);

        // riley - 3
        talkPlayer.PlayAnimation("riley_2");
        text = "Yes, and I’ve said thank you every time. Should we go dance now?";
        effect = "anim/lv4/4";
        duration = 4;
        yield return talkPlayer.ShowPanel(text, effect, duration);
        yield return new WaitForSeconds(0.5f);

        // lucas - 3
        talkLucas2.PlayAnimation("lucas_3");
        text = "I’d rather wait for a slow song, so that we can get closer, you know?";
        effect = "anim/lv4/5";
        duration = 3;
        yield return talkLucas2.ShowPanel(text, effect, duration);
        yield return new WaitForSeconds(0.5f);

        talkPlayer.PlayAnimation("riley_smile");
        yield return new WaitForSeconds(2.5f);

        yield return base.OnStartAnimSecond();
    }

    protected override IEnumerator OnFinishAnimSecond()
    {
        yield return new WaitForSeconds(0);

        bool loop = true;
        // The fade callback clears loop, and WaitWhile checks it every frame, so the coroutine
        // resumes only after the fade has called back.
        BlockLayer.TransitionFade(Color.black, delegate
        {
            loop = false;
        });
        yield return new WaitWhile(() => loop);
        yield return base.OnFinishAnimSecond();
    }

    // story - 3
    protected override IEnumerator OnStartAnimThird()
    {
        AudioManager.Instance.PlayBgMusic(clipManGe);
        // The standing characters are hidden and the dance talker takes their place for the dance
        // scene.
        talkPlayer.gameObject.SetActive(false);
        talkLucas1.gameObject.SetActive(false);
        talkLucas2.gameObject.SetActive(false);
        talkDancePlayer.gameObject.SetActive(true);

        talkDancePlayer.PlayAnimation("dance1");
        yield return new WaitForSeconds(5);

        // Dance animations play at three quarters speed from here on; the last part sets the same
        // value again after the Maya scene.
        talkDancePlayer.animModel.timeScale = 0.75f;
        talkDancePlayer.PlayAnimation("dance2");
        text = "You are a pretty good dancer.";
        effect = "anim/lv4/6";
        duration = 2;
        yield return talkDancePlayer.ShowPanel(text, effect, duration);
        yield return new WaitForSeconds(0.5f);

        talkDanceLucas.PlayAnimation("dance3");
        text = "Hey. Is everything alright? You seem distracted.";
        effect = "anim/lv4/7_1";
        duration = 3;
        yield return talkDanceLucas.ShowPanel(text, effect, duration, false);

        talkDancePlayer.PlayAnimation("dance4");
        text = "I’ve had so much fun with you tonight. Haven’t you?";
        effect = "anim/lv4/7_2";
        duration = 3;
        yield return talkDanceLucas.ShowPanel(text, effect, duration);
        yield return new WaitForSeconds(0.5f);

        talkDancePlayer.PlayAnimation("dance5");
        text = "Yes, but will you excuse me? I have to use the bathroom. ";
        effect = "anim/lv4/8";
        duration = 5;
        yield return talkDancePlayer.ShowPanel(text, effect, duration);
        yield return new WaitForSeconds(0.5f);

        yield return base.OnStartAnimThird();
    }

    protected override IEnumerator OnFinishAnimThird()
    {
        yield return new WaitForSeconds(0);

        yield return base.OnFinishAnimThird();
    }

    // story - 4
    protected override IEnumerator OnStartAnimFourth()
    {
        bool loop = true;
        // Here loop is cleared in the first callback, so the text layer shows and the 2 s wait
        // starts without waiting for the second callback. The next fade clears loop only in its
        // second callback, so both fade callbacks have run before Maya appears.
        BlockLayer.TransitionFade(Color.black, delegate
        {
            layerText.gameObject.SetActive(true);
            loop = false;
        }, delegate { });
        yield return new WaitWhile(() => loop);
        yield return new WaitForSeconds(2);

        loop = true;
        BlockLayer.TransitionFade(Color.black, delegate
        {
            layerText.gameObject.SetActive(false);
            layerDressBG.SetActive(true);
            layerDress.SetActive(true);
        }, delegate
        {
            loop = false;
        });
        yield return new WaitWhile(() => loop);

        AudioManager.Instance.PlayBgMusic(clipDaoLuan);
        talkMaya.gameObject.SetActive(true);
        // With timeScale 0 Maya's animation holds still while she moves in; it resumes 0.2 s after
        // the move-in duration ends.
        talkMaya.animModel.timeScale = 0;
        talkMaya.PlayAnimation("animation");
        talkMaya.kitModel.MoveIn();
        yield return new WaitForSeconds(talkMaya.kitModel.duration);
        yield return new WaitForSeconds(0.20f);
        talkMaya.animModel.timeScale = 1;

        text = "So who are you going to impress this time, Riley.";
        effect = "anim/lv4/maya/1";
        duration = 4;
        yield return talkMaya.ShowPanel(text, effect, duration);

        yield return new WaitForSeconds(2);
        // Smoke, cracks and dirt appear together: cracks reach full alpha in 1 s and dirt in 2 s,
        // and the 3 s wait outlasts both fades. An empty array just skips its effect.
        foreach (ParticleSystem iter in particlSmokes)
            iter.gameObject.SetActive(true);
        foreach (Image img in imgCracks)
            img.DOFade(1, 1);
        foreach (Image img in imgDirts)
            img.DOFade(1, 2);
        AudioManager.Instance.PlaySoundEffect("anim/lv4/maya/2");
        yield return new WaitForSeconds(3);

        yield return base.OnStartAnimFourth();
    }

    protected override IEnumerator OnFinishAnimFourth()
    {
        yield return new WaitForSeconds(0);

        yield return base.OnFinishAnimFourth();
    }

    // story - last
    protected override IEnumerator OnStartAnimLast()
    {
        bool loop = true;
        // The fade callback hides Maya and the dress layers and releases the wait in the same
        // step.
        BlockLayer.TransitionFade(Color.black, delegate
        {
            talkMaya.gameObject.SetActive(false);
            layerDress.SetActive(false);
            layerDressBG.SetActive(false);

            loop = false;
        });
        yield return new WaitWhile(() => loop);

        AudioManager.Instance.PlayBgMusic(clipZuiHou);
        talkDancePlayer.gameObject.SetActive(true);

        talkDancePlayer.animModel.timeScale = 0.75f;
        talkDancePlayer.PlayAnimation("dance6");
        text = "Sorry, Lucas, I really need to go. My cat is sick and my parents can’t take care of her.";
        effect = "anim/lv4/9";
        duration = 5;
        yield return talkDancePlayer.ShowPanel(text, effect, duration);
        yield return new WaitForSeconds(0.5f);

        talkDanceLucas.PlayAnimation("dance7");
        text = "You have a cat?";
        effect = "anim/lv4/10";
        duration = 1;
        yield return talkDanceLucas.ShowPanel(text, effect, duration);
        yield return new WaitForSeconds(0.5f);

        talkDancePlayer.SetToSetupPose();
        talkDancePlayer.PlayAnimation("dance8");
        text = "Thanks for understanding, bye! ";
        effect = "anim/lv4/11";
        duration = 1;
        yield return talkDancePlayer.ShowPanel(text, effect, duration);
        yield return new WaitForSeconds(0.5f);

        // Together with the previous wait, the last line is followed by 1.5 s before the base step
        // runs.
        yield return new WaitForSeconds(1);

        yield return base.OnStartAnimLast();
    }

    protected override IEnumerator OnFinishAnimLast()
    {
        yield return new WaitForSeconds(0);

        yield return base.OnFinishAnimLast();
    }

    // story - end
    protected override IEnumerator OnFinishStory()
    {
        // WaitForSeconds(0) still suspends until a later frame, so the handover is deferred by at
        // least one frame.
        yield return new WaitForSeconds(0);

        // Called without a fade, so the manager switches at once; when nextStep is MAX this ends
        // the module and starts the level completion.
        Manager.OnStoryEnd();
    }
}
