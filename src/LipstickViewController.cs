/*
 * Runs a two-round lip-making scene as a state machine: OnFadeSwitchState maps each ELipState
 * value to one stage coroutine, and stages advance by setting state and calling OnSwitchState,
 * which fades to white before starting the next stage. Player input arrives through the public
 * OnHover handlers, which CollisionTriggerTool drags trigger. Each handler walks the dragged
 * object along the collider's child points, plays a DOTween result, and bumps a counter whose
 * target value turns a page or moves the stage on. One toggle switch runs a timed progress bar and
 * a looping water effect in both rounds, and the doingMakeLip and doneMakeLip flags pick which
 * round's bowls react. BlockLayer.Show and Remove bracket most animations, and the second round
 * ends by calling the manager's OnViewEnd.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using WFrame;
using UnityEngine.UI;
using NORLALIX.Algo;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;

/// <summary>
/// Many steps look objects up by child index or by name, such as "bowl", "oil", "particle",
/// "lip_in" and "off", so the hierarchy under the inspector fields must keep those names and child
/// orders.
/// </summary>
public class LipstickViewController : BaseView
{
    /// <summary>
    /// Filled in Start from LipstickManager.Instance; OnEnter and the final step call it, so Start
    /// must have run first.
    /// </summary>
    LipstickManager Manager;
    LipstickUIController uiController;

    /// <summary>
    /// Declaration order is not play order. A normal run goes LipBrief1, LipMake1, LipMakeDone1,
    /// LipBrief2, LipMake2, LipMakeDone2, then LipMakeBingGui2.
    /// </summary>
    public enum ELipState
    {
        None,
        LipBrief1,
        LipBrief2,
        LipMake1,
        LipMakeDone1,
        LipMake2,
        LipMakeDone2,
        LipMakeBingGui2
    };
    /// <summary>
    /// OnFadeSwitchState reads this to pick the stage coroutine. Outside the editor Start forces it
    /// to LipBrief1; in the editor the inspector value lets a run begin at any stage.
    /// </summary>
    public ELipState state;

    /// <summary>
    /// One-based page numbers. DebugPage1 and DebugPage2 subtract one, so Page1 becomes page index
    /// 0 and Page4 becomes 3, while None means no jump.
    /// </summary>
    public enum EPageIndex
    {
        None,
        Page1,
        Page2,
        Page3,
        Page4
    };
    /// <summary>
    /// Editor-only jump targets for the two page views, which Start resets to None outside the
    /// editor. ShowLipMake2 also reads indexPage2 to decide whether to skip the lollipop step.
    /// </summary>
    public EPageIndex indexPage1 = EPageIndex.None;
    public EPageIndex indexPage2 = EPageIndex.None;
    [Space]
    public ActionKit kitLipTips1;
    public ActionKit kitLipTips2;
    public ActionKit kitTimerTips;
    public ActionKit kitCheckList;

    /// <summary>
    /// Each child of a brief layer is one item card for ShowLipBriefItems. It needs an ActionKit,
    /// and its first child needs an ActionKit of its own.
    /// </summary>
    public Transform layerLipBrief1;
    public Transform layerLipBrief2;
    /// <summary>
    /// Round one uses layerDiy1 and then layerDiy1_2. Round two uses layerDiy2 and then
    /// layerDiy2_2, and also turns layerDiy1 back on for kitGuo and the bowl drops.
    /// </summary>
    public GameObject layerDiy1;
    public GameObject layerDiy1_2;
    public GameObject layerDiy2;
    public GameObject layerDiy2_2;

    /// <summary>
    /// 第一个碗
    /// </summary>
    public PageView layerPage1;

    /// <summary>
    /// 第二个碗
    /// </summary>
    public PageView layerPage2;

    /// <summary>
    /// 非彩虹般色彩碗
    /// </summary>
    public Transform bowl_1_1;

    /// <summary>
    /// 彩虹般色彩碗
    /// </summary>
    public Transform bowl_1_2;

    /// <summary>
    /// 热水
    /// </summary>
    public Transform layerWater;

    /// <summary>
    /// The switch that starts and stops heating. touchSwitch is its touch target, which
    /// SetBtnSwitchTouchEanble locks while a progress run is between its start and its middle
    /// point.
    /// </summary>
    [Space]
    public Toggle btnSwitch;
    public UITouch touchSwitch;

    [Space]
    public ActionKit kitGuo;

    [Space]
    public GameObject bgItems;

    /// <summary>
    /// Start point for the brief cards and the timer card.
    /// </summary>
    public Transform btnTips;
    /// <summary>
    /// 进度条
    /// </summary>
    public RectTransform rtProgress;
    /// <summary>
    /// The marker that slides along rtProgress. rtProgress needs three children whose x positions
    /// give the start, the middle point where finishing becomes possible, and the end.
    /// </summary>
    public RectTransform rtSchedule;

    /// <summary>
    /// Bubbles for the two round-one bowls, shown while the water runs in round one. Round two
    /// shows a "bubble" child under each position's bowl instead.
    /// </summary>
    public GameObject particleBubble1;
    public GameObject particleBubble2;

    /// <summary>
    /// Holders that ShowLipMakeDone1 reparents the two round-one bowls under before they are poured
    /// onto kitMoju. OnStartHoverToolAndMoju tells the pours apart by the dragged tool's name.
    /// </summary>
    [Space]
    public ActionKit kitToolBowl1;
    public ActionKit kitToolBowl2;

    /// <summary>
    /// 调色板
    /// </summary>
    public ActionKit kitMoju;
    /// <summary>
    /// 调色板克隆
    /// </summary>
    public ActionKit kitMojuClone;
    /// <summary>
    /// 调色板最终态
    /// </summary>
    public ActionKit kitMojuDone;
    /// <summary>
    /// 唇膏
    /// </summary>
    public ActionKit kitLip;
    /// <summary>
    /// Slides in after both bowls are poured. OpenBingGui switches its "off" and "open" children.
    /// </summary>
    public ActionKit kitBinggui;

    [Space]
    /// <summary>
    /// 调色板的乳液区域街
    /// </summary>
    public BoxCollider2D colliderMoJu;
    /// <summary>
    /// This and colliderMoJu are read here only for their positions, as end points of hand tips.
    /// </summary>
    public BoxCollider2D colliderBingGui;

    [Space]
    public ActionKit kitHandTips;

    /// <summary>
    /// The BingGui kits tween to binggui_center while the countdown runs, then back to
    /// binggui_original.
    /// </summary>
    [Space]
    public Transform binggui_original;
    public Transform binggui_center;

    /// <summary>
    /// Marks "lip1" and then "lip2" as done when each round finishes.
    /// </summary>
    public BenchKit benchCheckList;


    #region 需要提前加载的音效
    /// <summary>
    /// Played by clip rather than by path, partway through the first segment of a progress run.
    /// </summary>
    [Space]
    [Header("需要提前加载的音效")]
    public AudioClip clip_lv2_18;


    #endregion


    /// <summary>
    /// ActionKits of the two page views, fetched in Start. Their MoveIn and MoveOut bring the page
    /// views on and off screen.
    /// </summary>
    ActionKit kitPageView1;
    ActionKit kitPageView2;
    /// <summary>
    /// Round-one counters. Each handler acts only when its counter equals exactly 2, so a third
    /// event adds nothing.
    /// </summary>
    int countHoverBowl1 = 0;
    int countHoverCrayon1 = 0;
    int countHoverPowder1 = 0;
    int countHoverToolBowl1 = 0;

    /// <summary>
    /// OnScheduleProgress sets these once the marker passes the middle point of the bar.
    /// OnClickBtnSwitch reads them to decide whether a click finishes the round or starts a run.
    /// </summary>
    bool doneMakeLip1 = false;
    bool doneMakeLip2 = false;

    /// <summary>
    /// Which round owns the switch. FinishPowderBack sets doingMakeLip1, and OnCoconutOil2Back
    /// clears it and sets doingMakeLip2. ScheduleWater and OnScheduleProgress use them to pick
    /// bowls and bubbles.
    /// </summary>
    bool doingMakeLip1 = false;
    bool doingMakeLip2 = false;

    /// <summary>
    /// Handle of the running OnScheduleProgress, kept so that the finishing click can stop its
    /// automatic finish.
    /// </summary>
    Coroutine scheduleProgress;
    /// <summary>
    /// The looping water-frame sequence, which ScheduleWater kills before every change.
    /// </summary>
    Sequence seqWater;

    /// <summary>
    /// Voice suffixes appended to "lv2/", indexed by brief item child index; an empty entry plays
    /// nothing for that item. Round one reads the first array and round two the second, so each
    /// brief layer must have no more children than its array has entries.
    /// </summary>
    string[] itemVoices1 = { "3", "4", "7", "6", "5" };
    string[] itemVoices2 = { "", "10", "", "", "11", "3" };

	/// <summary>
	/// Path of the looping sound that ScheduleWater starts with heating and later stops by the same
	/// path.
	/// </summary>
	string effect = "effect/boiling";

    /// <summary>
    /// The round-two lollipop step. kitCaiBan is the board shown first, kitLolliPop holds one child
    /// per lollipop matched by name, kitHammer swings to break each one, and the stick flies to
    /// kitGunZi.
    /// </summary>
    [Space]
    public ActionKit kitCaiBan;
    public ActionKit kitLolliPop;
    public ActionKit kitGunZi;
    public ActionKit kitHammer;
    public ActionKit kitLipPanel;

    /// <summary>
    /// Round-two steps visit every child. Each child needs a "bowl" child that holds "bubble" and a
    /// second "bowl", and that inner bowl in turn holds "oil" and "mix".
    /// </summary>
    [Space]
    /// <summary>
    /// 4个act调色板的位置
    /// </summary>
    public Transform transPositions;

    /// <summary>
    /// The round-two tool bowls, shown one at a time. Child i pours into child i of kitLipPanel.
    /// </summary>
    public Transform transToolPanel;

    [Space]
    public GameObject bingGuiLayer;
    public GameObject bingGuiPanel;
    public ActionKit kitBinggui2;
    public ActionKit kitToolLipHeZi;
    public ActionKit kitToolLipHeZiClone;
    public ActionKit kitToolLipHeZiDone;



    /// <summary>
    /// ShowLipMakeDone2 reads indexToolBowl only once, as the first tool shown; later tools come
    /// from doneLipToolBowl. The round-two counters move on at exactly 4 lollipops, 4 bowls, 2 oil
    /// returns and 4 tool bowls.
    /// </summary>
    int indexToolBowl = 0;
    int doneLolliPop = 0;
    int doneBowl2 = 0;
    int doneOil2 = 0;
    int doneLipToolBowl = 0;

    /// <summary>
    /// GetComponent on the page views needs an ActionKit on each one. The switch starts locked and
    /// unlocks only when a round's ingredients are all in.
    /// </summary>
    void Start()
    {
        Manager = LipstickManager.Instance;
        uiController = Manager.uiController;
        kitPageView1 = layerPage1.GetComponent<ActionKit>();
        kitPageView2 = layerPage2.GetComponent<ActionKit>();
        SetBtnSwitchTouchEanble(false);

        // Outside the editor the inspector debug values are ignored, so every run begins at the
        // first brief.
        if (!GameKit.isEdior)
        {
            state = ELipState.LipBrief1;
            indexPage1 = EPageIndex.None;
            indexPage2 = EPageIndex.None;
        }
    }

    /// <summary>
    /// Starts the current stage at once, without the white fade that OnSwitchState uses.
    /// </summary>
    public void OnEnter()
    {
        Manager.PlayPageBgMusic();
        OnFadeSwitchState();
    }

    public void OnExit()
    {

    }

    #region BtnSwitch
    /// <summary>
    /// Turns off both the touch component and its graphic's raycast target, so the locked switch
    /// ignores input and no longer catches pointer raycasts.
    /// </summary>
    void SetBtnSwitchTouchEanble(bool touch)
    {
        touchSwitch.enabled = touch;
        touchSwitch.GetComponent<Graphic>().raycastTarget = touch;
    }
    #endregion

    #region KitHandTips
    /// <summary>
    /// Shows the hand hint and starts a looping scale pulse on it. The switch click hides it again.
    /// </summary>
    void ScaleLoopTips()
    {
        kitHandTips.SetActive(true);
        kitHandTips.ScaleLoop(1, 1.5f, 0.5f, 0.8f);
    }
    #endregion

    #region OnSwitchState
    /// <summary>
    /// Every stage change after the first goes through here. The fade calls OnFadeSwitchState, so
    /// the new stage starts only when the fade reaches it.
    /// </summary>
    void OnSwitchState()
    {
        BlockLayer.TransitionFade(Color.white, OnFadeSwitchState);
    }

    /// <summary>
    /// None falls through to the first brief. Each case starts a new coroutine, so calling this
    /// twice would run a stage twice.
    /// </summary>
    void OnFadeSwitchState()
    {
        switch (state)
        {
            case ELipState.None:
            case ELipState.LipBrief1:
                StartCoroutine(ShowLipBrief1());
                break;
            case ELipState.LipBrief2:
                StartCoroutine(ShowLipBrief2());
                break;
            case ELipState.LipMake1:
                StartCoroutine(ShowLipMake1());
                break;
            case ELipState.LipMakeDone1:
                StartCoroutine(ShowLipMakeDone1());
                break;
            case ELipState.LipMake2:
                StartCoroutine(ShowLipMake2());
                break;
            case ELipState.LipMakeDone2:
                StartCoroutine(ShowLipMakeDone2());
                break;
            case ELipState.LipMakeBingGui2:
                StartCoroutine(ShowLipBingGui2());
                break;
        }
    }

    /// <summary>
    /// Editor-only jump for round one's page view. Pages 2 to 4 expect the two bowls to be in place
    /// already, so both are shown and their colliders turned on first. For example, Page3 calls
    /// GotoPage(2).
    /// </summary>
    void DebugPage1()
    {
        if (!GameKit.isEdior)
        {
            return;
        }

        switch (indexPage1)
        {
            case EPageIndex.None:
                return;
            case EPageIndex.Page1:
                break;
            case EPageIndex.Page2:
            case EPageIndex.Page3:
            case EPageIndex.Page4:
                bowl_1_1.gameObject.SetActive(true);
                bowl_1_2.gameObject.SetActive(true);
                SetEnableBowlCollider1();
                break;
        }
        int index = (int)indexPage1 - 1;
        layerPage1.GotoPage(index);
    }


    /// <summary>
    /// Editor-only jump for round two's page view. No page gets any setup; only the one-based to
    /// zero-based conversion happens.
    /// </summary>
    void DebugPage2()
    {
        if (!GameKit.isEdior)
        {
            return;
        }

        switch (indexPage2)
        {
            case EPageIndex.None:
                return;
            case EPageIndex.Page1:
                break;
            case EPageIndex.Page2:
                break;
        }
        int index = (int)indexPage2 - 1;
        layerPage2.GotoPage(index);
    }
    #endregion

    #region ShowLipBrief1

    /// <summary>
    /// Hides all make layers and shows the background items. It plays the first voice after 1 s,
    /// opens the brief card 2 s later, and the brief chain then sets state to LipMake1.
    /// </summary>
    IEnumerator ShowLipBrief1()
    {
        layerDiy1.SetActive(false);
        layerDiy1_2.SetActive(false);
        layerDiy2.SetActive(false);
        layerDiy2_2.SetActive(false);
        bgItems.SetActive(true);

        yield return new WaitForSeconds(1);
        AudioManager.Instance.PlaySoundEffect("lv2/1");

        yield return new WaitForSeconds(2);
        yield return ShowLipBrief(kitLipTips1, layerLipBrief1, ELipState.LipMake1);
    }

    /// <summary>
    /// The same as ShowLipBrief1 for round two, but without the extra 2 s wait, and the brief chain
    /// leads to LipMake2.
    /// </summary>
    IEnumerator ShowLipBrief2()
    {
        layerDiy1.SetActive(false);
        layerDiy1_2.SetActive(false);
        layerDiy2.SetActive(false);
        layerDiy2_2.SetActive(false);
        bgItems.SetActive(true);

        yield return new WaitForSeconds(1);
        AudioManager.Instance.PlaySoundEffect("lv2/8");

        yield return ShowLipBrief(kitLipTips2, layerLipBrief2, ELipState.LipMake2);
    }

    /// <summary>
    /// Pops a brief card out from btnTips to the middle and back. The pivot is moved to the centre
    /// so the 5x scale grows from the middle. The pivot is then tweened back to its saved value
    /// while RunSpawn restores the original scale and local position, both taking 0.5 s. The items
    /// start from RunSpawn's callback, so this coroutine ends before they appear.
    /// </summary>
    IEnumerator ShowLipBrief(ActionKit kit, Transform layer, ELipState nextState)
    {
        kit.transform.position = btnTips.position;
        kit.SetActive(true);

        RectTransform rt = kit.GetComponent<RectTransform>();
        Vector2 pivot = rt.pivot;
        rt.pivot = Vector2.one * 0.5f;
        // The world origin is where the card grows; the saved pivot is restored after the scale.
        rt.position = Vector3.zero;

        AudioManager.Instance.PlaySoundEffect("effect/picture");
        float duration = 0.5f;
        // Only this first tween is waited on; the pivot tween and RunSpawn below run side by side.
        yield return kit.transform.DOScale(Vector3.one * 5f, duration).OnComplete(() =>
        {

        }).WaitForCompletion();
        DOTween.To(() => rt.pivot, (x) =>
        {
            rt.pivot = x;
        }, pivot, duration).OnComplete(() =>
        {
            rt.pivot = pivot;
        });

        kit.RunSpawn(kit.originalScale.x, kit.originalLocalPosition, duration, true, () =>
        {
            StartCoroutine(ShowLipBriefItems(layer, nextState));
        });
    }

    /// <summary>
    /// Reveals each child of the layer in order: its ActionKit moves in, its voice plays, its first
    /// child scales in, and then a 0.5 s pause follows. Each item takes its kit duration plus its
    /// sub kit duration plus 0.5 s. Round one's fourth item, at index 3, adds 0.5 s more after its
    /// voice. After the last item it sets nextState and fades on.
    /// </summary>
    IEnumerator ShowLipBriefItems(Transform layer, ELipState nextState)
    {
        layer.gameObject.SetActive(true);

        string[] itemVoices = itemVoices1;
        // nextState picks both the opening voice and the voice array used.
        if (nextState == ELipState.LipMake1)
        {
            yield return new WaitForSeconds(2);
            AudioManager.Instance.PlaySoundEffect("lv2/2");
            yield return new WaitForSeconds(1);
        }
        else
        {
            yield return new WaitForSeconds(2);
            itemVoices = itemVoices2;
            AudioManager.Instance.PlaySoundEffect("lv2/9");
            yield return new WaitForSeconds(1);
        }

        for (int i = 0; i < layer.childCount; ++i)
        {
            Transform item = layer.GetChild(i);
            ActionKit kit = item.GetComponent<ActionKit>();
            kit.MoveIn(0, null);
            yield return new WaitForSeconds(kit.duration);

            // For example, in round two index 0 is empty so nothing plays, and index 1 plays
            // "lv2/10".
            string voice = itemVoices[i];
            if (!string.IsNullOrEmpty(voice))
            {
                AudioManager.Instance.PlaySoundEffect("lv2/" + voice);
                if (nextState == ELipState.LipMake1 && i == 3)
                {
                    yield return new WaitForSeconds(0.5f);
                }
            }

            Transform itemSub = item.GetChild(0);
            ActionKit kitSub = itemSub.GetComponent<ActionKit>();
            kitSub.ScaleIn(0, null);
            yield return new WaitForSeconds(kitSub.duration);

            yield return new WaitForSeconds(0.5f);
        }

        state = nextState;
        OnSwitchState();
    }
    #endregion

    #region ShowLipMake
    /// <summary>
    /// Clears everything left from the brief stages; both make stages call it first.
    /// </summary>
    void PreShowLipMake()
    {
        bgItems.SetActive(false);
        layerLipBrief1.gameObject.SetActive(false);
        layerLipBrief2.gameObject.SetActive(false);
        kitLipTips1.SetActive(false);
        kitLipTips2.SetActive(false);
    }

    /// <summary>
    /// Shows the round-one layer, brings in kitGuo, and then the page view. DebugPage1 runs only
    /// after the page view has moved in. Nothing here moves the state on; the page steps and the
    /// switch do that.
    /// </summary>
    IEnumerator ShowLipMake1()
    {
        PreShowLipMake();
        layerDiy1.SetActive(true);
        layerDiy2.SetActive(false);
        layerDiy1_2.SetActive(false);

        yield return new WaitForSeconds(0);
        AudioManager.Instance.PlaySoundEffect("lv2/12");

        kitGuo.MoveIn(0, null);
        yield return new WaitForSeconds(kitGuo.duration);

        yield return new WaitForSeconds(1);
        kitPageView1.MoveIn(0, () =>
        {
            DebugPage1();
        });
        yield return new WaitForSeconds(kitPageView1.duration);

        AudioManager.Instance.PlaySoundEffect("lv2/13");
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Drop handler for the two empty bowls. The tool is disabled first so it can't fire again. The
    /// dragged object visits four collider children at 0.4 s each, 1.6 s in all. At the end the
    /// collider is hidden, child 1 of its parent is shown in its place, and the tool hides. The
    /// second drop turns the page.
    /// </summary>
    public void OnHoverBowl1(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        // With fewer than four children no moves are added, so the path is skipped; every drop
        // handler below uses this same pattern.
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        // Input is blocked only for the path, and the completion callback lifts the block.
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() =>
        {
            BlockLayer.Remove();
            AudioManager.Instance.PlaySoundEffect("effect/bowl");

            tool.currentCollider.gameObject.SetActive(false);
            col.parent.GetChild(1).gameObject.SetActive(true);
            tool.gameObject.SetActive(false);

            countHoverBowl1++;
            if (countHoverBowl1 == 2)
            {
                StartCoroutine(OnFinishHoverBowl1());
            }
        });
    }

    /// <summary>
    /// The short pause lets the last bowl swap show before the page turns.
    /// </summary>
    IEnumerator OnFinishHoverBowl1()
    {
        yield return new WaitForSeconds(0.5f);
        layerPage1.NextPage();

        yield return new WaitForSeconds(0.1f);
        AudioManager.Instance.PlaySoundEffect("lv2/14");
    }

    /// <summary>
    /// Uses the same path as the bowl drop and then starts the pour. The tool is not hidden because
    /// it is sent back to its start afterwards.
    /// </summary>
    public void OnHoverCoconutOil1(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        seq.OnComplete(() =>
        {
            StartCoroutine(OnStartHoverCoconutOil1(tool));
        });
    }

    /// <summary>
    /// Pours into bowl_1_1 and then bowl_1_2. For each bowl it moves to 0.75 right and 0.75 above
    /// it, tilts 60 degrees, shows the stream from the dragged object's first child and scales in
    /// the bowl's "oil" child, which takes about 2.3 s per bowl. The return handler is attached
    /// just before BackPosition so it fires when the tween back ends.
    /// </summary>
    IEnumerator OnStartHoverCoconutOil1(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");

        float duration = 0.2f;
        RectTransform target = tool.drager.dragTarget;
        GameObject water = target.GetChild(0).gameObject;
        target.DOMove(bowl_1_1.position + new Vector3(0.75f, 0.75f, 0), duration);
        target.DOLocalRotate(new Vector3(0, 0, 60), duration);

        yield return new WaitForSeconds(0.1f);
        AudioManager.Instance.PlaySoundEffect("effect/pouring");

        water.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        ActionKit kitOil = bowl_1_1.Find("oil").GetComponent<ActionKit>();
        kitOil.ScaleIn();
        yield return new WaitForSeconds(2);
        water.SetActive(false);
        target.DOLocalRotate(Vector3.zero, 0.1f);
        yield return new WaitForSeconds(0.1f);

        target.DOMove(bowl_1_2.position + new Vector3(0.75f, 0.75f, 0), duration);
        yield return new WaitForSeconds(duration);
        target.DOLocalRotate(new Vector3(0, 0, 60), duration);

        yield return new WaitForSeconds(0.1f);
        AudioManager.Instance.PlaySoundEffect("effect/pouring");

        water.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        kitOil = bowl_1_2.Find("oil").GetComponent<ActionKit>();
        kitOil.ScaleIn();
        yield return new WaitForSeconds(2);
        water.SetActive(false);

        // Removing first keeps the handler from being attached twice if this runs again on the
        // same drag.
        tool.drager.OnTweenOverAction -= OnCoconutOil1Back;
        tool.drager.OnTweenOverAction += OnCoconutOil1Back;
        tool.drager.BackPosition();
        BlockLayer.Remove();
    }

    /// <summary>
    /// Detaches itself so a later return of the same drag doesn't turn the page again.
    /// </summary>
    void OnCoconutOil1Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnCoconutOil1Back;
        StartCoroutine(OnFinishCoconutOil1());
    }

    /// <summary>
    /// Turns on the collider beside each bowl so the next page's tools have a drop target. Each
    /// later page step calls it again.
    /// </summary>
    void SetEnableBowlCollider1()
    {
        bowl_1_1.parent.Find("collider").gameObject.SetActive(true);
        bowl_1_2.parent.Find("collider").gameObject.SetActive(true);
    }

    IEnumerator OnFinishCoconutOil1()
    {
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0.2f);
        layerPage1.NextPage();
        SetEnableBowlCollider1();

        yield return new WaitForSeconds(0.2f);
        AudioManager.Instance.PlaySoundEffect("lv2/15");

        BlockLayer.Remove();
    }

    /// <summary>
    /// The collider is hidden before the crayon animation starts, so it takes no further drops.
    /// </summary>
    public void OnHoverCrayon(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        seq.OnComplete(() =>
        {
            col.gameObject.SetActive(false);
            StartCoroutine(FinishHoverCrayon(tool));
        });
    }

    /// <summary>
    /// Moves the dragged object under child 1 of the collider's parent, jumps it to half a unit
    /// above the collider in 0.5 s and hides it. The child named by the tool's prefix, "blue" or
    /// "purple", then scales in; a tool name with neither prefix shows nothing but still counts.
    /// The second crayon turns on the bowl colliders and turns the page.
    /// </summary>
    IEnumerator FinishHoverCrayon(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        Transform col = tool.currentCollider.transform;
        RectTransform target = tool.drager.dragTarget;
        Transform parent = col.parent.GetChild(1);
        target.SetParent(parent);
        target.gameObject.SetActive(true);

        float duration = 0.5f;
        target.DOJump(col.position + Vector3.up * 0.5f, 1, 1, duration);
        yield return new WaitForSeconds(duration);
        target.gameObject.SetActive(false);

        AudioManager.Instance.PlaySoundEffect("effect/crayon");

        if (tool.name.StartsWith("blue"))
        {
            ActionKit a = parent.Find("blue").GetComponent<ActionKit>();
            a.ScaleIn();
        }
        if (tool.name.StartsWith("purple"))
        {
            ActionKit a = parent.Find("purple").GetComponent<ActionKit>();
            a.ScaleIn();
        }

        yield return new WaitForSeconds(duration);

        countHoverCrayon1++;
        if (countHoverCrayon1 == 2)
        {
            yield return new WaitForSeconds(0.5f);
            SetEnableBowlCollider1();
            layerPage1.NextPage();

            yield return new WaitForSeconds(0.25f);
            AudioManager.Instance.PlaySoundEffect("lv2/16");
        }

        BlockLayer.Remove();
    }

    /// <summary>
    /// Same as the crayon drop: the path, then the collider hides and the pour starts.
    /// </summary>
    public void OnHoverPowder(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        seq.OnComplete(() =>
        {
            col.gameObject.SetActive(false);
            StartCoroutine(FinishHoverPowder(tool));
        });
    }

    /// <summary>
    /// Pours at 0.35 right of and 1.3 above the collider. The tool name prefix, "golden" or
    /// "sliver", picks which child of the placed bowl scales in. The tool is then sent back and
    /// OnPowder1Back counts the return.
    /// </summary>
    IEnumerator FinishHoverPowder(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        float duration = 0.2f;
        RectTransform target = tool.drager.dragTarget;
        GameObject water = target.GetChild(0).gameObject;

        Transform col = tool.currentCollider.transform;
        Transform parent = col.parent.GetChild(1);

        target.DOMove(col.position + new Vector3(0.35f, 1.3f, 0), duration);
        target.DOLocalRotate(new Vector3(0, 0, 60), duration);

        yield return new WaitForSeconds(0.1f);
        AudioManager.Instance.PlaySoundEffect("effect/powder");

        water.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        if (tool.name.StartsWith("golden"))
        {
            ActionKit a = parent.Find("golden").GetComponent<ActionKit>();
            a.ScaleIn();
        }
        if (tool.name.StartsWith("sliver"))
        {
            ActionKit a = parent.Find("sliver").GetComponent<ActionKit>();
            a.ScaleIn();
        }

        yield return new WaitForSeconds(2);
        water.SetActive(false);
        target.DOLocalRotate(Vector3.zero, 0.1f);
        yield return new WaitForSeconds(duration);

        tool.drager.OnTweenOverAction -= OnPowder1Back;
        tool.drager.OnTweenOverAction += OnPowder1Back;
        tool.drager.BackPosition();
        BlockLayer.Remove();
    }

    /// <summary>
    /// Counts returns, not drops, so round one finishes only once the second powder tool is back in
    /// place.
    /// </summary>
    void OnPowder1Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnPowder1Back;
        countHoverPowder1++;
        if (countHoverPowder1 == 2)
        {
            StartCoroutine(FinishPowderBack());
        }
    }

    /// <summary>
    /// Ends the ingredient pages. The page view leaves, doingMakeLip1 routes the switch to round
    /// one, and the switch unlocks with its toggle off so the first click starts heating.
    /// </summary>
    IEnumerator FinishPowderBack()
    {
        yield return new WaitForSeconds(0.5f);
        kitPageView1.MoveOut();

        doingMakeLip1 = true;

        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("lv2/17");

        ScaleLoopTips();
        btnSwitch.isOn = false;
        SetBtnSwitchTouchEanble(true);
    }
    #endregion

    #region 乳液
    /// <summary>
    /// One handler serves both rounds. The switch locks at once, so clicks are ignored until
    /// OnScheduleProgress unlocks it. If the active round's done flag is set, the run is stopped,
    /// the water and marker are cleared, and the round finishes; otherwise a new progress run
    /// starts.
    /// </summary>
    public void OnClickBtnSwitch()
    {
        SetBtnSwitchTouchEanble(false);
        kitHandTips.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("effect/turn_on");

        if (doingMakeLip1)
        {
            if (doneMakeLip1)
            {
                // Stops the automatic click at the end of the bar. ScheduleWater has to run before
                // the doing flag is cleared, because it uses that flag to pick which bubbles to
                // hide.
                StopCoroutine(scheduleProgress);
                ScheduleWater(false);
                doingMakeLip1 = false;

                // Kills the marker tween without jumping it to its end.
                rtSchedule.DOKill(false);
                rtSchedule.gameObject.SetActive(false);

                StartCoroutine(OnProgressDone1());
            }
            else
            {
                scheduleProgress = StartCoroutine(OnScheduleProgress());
            }
        }
        else if (doingMakeLip2)
        {
            if (doneMakeLip2)
            {
                StopCoroutine(scheduleProgress);
                ScheduleWater(false);
                doingMakeLip2 = false;

                rtSchedule.DOKill(false);
                rtSchedule.gameObject.SetActive(false);

                StartCoroutine(OnProgressDone2());
            }
            else
            {
                scheduleProgress = StartCoroutine(OnScheduleProgress());
            }
        }
    }

    /// <summary>
    /// Yields once and then fades to LipMakeDone1; OnProgressDone2 does the same for LipMakeDone2.
    /// </summary>
    IEnumerator OnProgressDone1()
    {
        yield return new WaitForSeconds(0.0f);
        state = ELipState.LipMakeDone1;
        OnSwitchState();
    }

    IEnumerator OnProgressDone2()
    {
        yield return new WaitForSeconds(0.0f);
        state = ELipState.LipMakeDone2;
        OnSwitchState();
    }

    /// <summary>
    /// Times the heating from rtProgress: d1 and d2 are the x distances between its children
    /// divided by 0.4 units per second. For example, children at x = 0, 2 and 3 give d1 = 5 s and
    /// d2 = 2.5 s. Each bowl mix takes d1 / 2 per half, so it ends as the marker reaches the middle
    /// child.
    /// </summary>
    IEnumerator OnScheduleProgress()
    {
        yield return new WaitForSeconds(0);
        rtSchedule.position = rtProgress.GetChild(0).position;
        rtSchedule.gameObject.SetActive(true);

        float speed = 0.4f;
        Transform sub0 = rtProgress.GetChild(0);
        Transform sub1 = rtProgress.GetChild(1);
        Transform sub2 = rtProgress.GetChild(2);
        float d1 = (sub1.position.x - sub0.position.x) / speed;
        float d2 = (sub2.position.x - sub1.position.x) / speed;

        Debug.Log("time : " + d1 + "," + d2);

        // Round one mixes its two bowls; round two mixes the bowl under each of the four
        // positions.
        if (doingMakeLip1)
        {
            StartCoroutine(OnProgressMix1(bowl_1_1, d1 * 0.5f));
            StartCoroutine(OnProgressMix1(bowl_1_2, d1 * 0.5f));
        }
        else if (doingMakeLip2)
        {
            StartCoroutine(OnProgressMix2(transPositions.GetChild(0).Find("bowl"), d1 * 0.5f));
            StartCoroutine(OnProgressMix2(transPositions.GetChild(1).Find("bowl"), d1 * 0.5f));
            StartCoroutine(OnProgressMix2(transPositions.GetChild(2).Find("bowl"), d1 * 0.5f));
            StartCoroutine(OnProgressMix2(transPositions.GetChild(3).Find("bowl"), d1 * 0.5f));
        }

        // Not yielded, so the marker moves while the timed waits below run.
        rtSchedule.DOMoveX(sub1.position.x, d1).SetEase(Ease.Linear).WaitForCompletion();

        // Waits 1 s, then |d1 - 1| split in two around the voice clip. For d1 of 1 or more the
        // total is d1, so the switch unlocks as the marker reaches the middle child; with d1 = 5
        // that is 1 + 2 + 2 s.
        float useDuration = 0;
        useDuration += 1;
        yield return new WaitForSeconds(1);

        ScheduleWater(true);
        yield return new WaitForSeconds(Mathf.Abs(d1 - useDuration) / 2);
        AudioManager.Instance.PlaySoundEffect(clip_lv2_18);

        yield return new WaitForSeconds(Mathf.Abs(d1 - useDuration) / 2);
        kitHandTips.SetActive(true);
        SetBtnSwitchTouchEanble(true);
        // From here a click finishes the round. doingMakeLip tells which round's done flag to set.
        if (doingMakeLip1)
        {
            doneMakeLip1 = true;
        }
        else if (doingMakeLip2)
        {
            doneMakeLip1 = false;
            doneMakeLip2 = true;
        }

        // If the player hasn't clicked by the end of the bar plus 0.5 s, the switch is still
        // unlocked. The code then turns the toggle off and clicks for them, which finishes the
        // round.
        yield return rtSchedule.DOMoveX(sub2.position.x, d2).SetEase(Ease.Linear).WaitForCompletion();

        yield return new WaitForSeconds(0.5f);
        if (touchSwitch.enabled)
        {
            btnSwitch.isOn = false;
            OnClickBtnSwitch();
        }
    }

    /// <summary>
    /// Always kills the previous loop and hides both water frames and the current round's bubbles
    /// first. With false it also stops the looping sound. With true it starts the sound and an
    /// endless sequence that swaps child 1 and child 0 of layerWater every 0.2 s, a 0.4 s cycle,
    /// and shows the bubbles.
    /// </summary>
    void ScheduleWater(bool schedule)
    {
        if (seqWater != null)
        {
            seqWater.Kill();
        }

        layerWater.GetChild(0).gameObject.SetActive(false);
        layerWater.GetChild(1).gameObject.SetActive(false);

        if (doingMakeLip1)
        {
            particleBubble1.SetActive(false);
            particleBubble2.SetActive(false);
        }
        else if (doingMakeLip2)
        {
            ShowBubbles2(false);
        }

        if (!schedule)
        {
			AudioManager.Instance.StopMusicByPath(effect);
			return;
		}

		AudioManager.Instance.PlayMusic(effect, isLoop: true);

        float speed = 0.2f;
        seqWater = DOTween.Sequence();
        seqWater.AppendCallback(() =>
        {
            layerWater.GetChild(0).gameObject.SetActive(false);
            layerWater.GetChild(1).gameObject.SetActive(true);
        });
        seqWater.AppendInterval(speed);
        seqWater.AppendCallback(() =>
        {
            layerWater.GetChild(1).gameObject.SetActive(false);
            layerWater.GetChild(0).gameObject.SetActive(true);
        });
        seqWater.AppendInterval(speed);
        seqWater.SetLoops(-1);
        seqWater.Play();

        if (doingMakeLip1)
        {
            particleBubble1.SetActive(true);
            particleBubble2.SetActive(true);
        }
        else if (doingMakeLip2)
        {
            ShowBubbles2(true);
        }
    }

    /// <summary>
    /// Works on the crayon and powder that were dropped, found by which child is active: blue
    /// before purple, golden before sliver. First the crayon's child 0 fades in. Then the crayon
    /// and powder images fade out while child 1 fades in, with each half taking duration.
    /// </summary>
    IEnumerator OnProgressMix1(Transform parent, float duration)
    {
        yield return new WaitForSeconds(0);

        Transform blue = parent.Find("blue");
        Transform purple = parent.Find("purple");
        Transform golden = parent.Find("golden");
        Transform sliver = parent.Find("sliver");

        Transform crayon = blue.gameObject.activeSelf ? blue : purple;
        Transform powder = golden.gameObject.activeSelf ? golden : sliver;

        Image imgCrayon = crayon.GetComponent<Image>();
        Image imgPowder = powder.GetComponent<Image>();
        Image sub0 = crayon.GetChild(0).GetComponent<Image>();
        Image sub1 = crayon.GetChild(1).GetComponent<Image>();
        sub0.DOFade(1, duration);

        yield return new WaitForSeconds(duration);

        imgCrayon.DOFade(0, duration);
        imgPowder.DOFade(0, duration);
        sub1.DOFade(1, duration);

        yield return new WaitForSeconds(duration);
    }

    /// <summary>
    /// Shows or hides the "bubble" under every position's bowl.
    /// </summary>
    void ShowBubbles2(bool visible)
    {
        for (int i = 0; i < transPositions.childCount; ++i)
        {
            Transform item = transPositions.GetChild(i);
            Transform bowl = item.Find("bowl");
            Transform bubble = bowl.Find("bubble");
            bubble.gameObject.SetActive(visible);
        }
    }

    /// <summary>
    /// The round-two form of OnProgressMix1: the "mix" image under the inner bowl gets the same
    /// two-stage fade.
    /// </summary>
    IEnumerator OnProgressMix2(Transform parent, float duration)
    {
        yield return new WaitForSeconds(0);

        Transform bowl = parent.Find("bowl");
        Transform mix = bowl.Find("mix");

        Image imgMix = mix.GetComponent<Image>();
        Image sub0 = mix.GetChild(0).GetComponent<Image>();
        Image sub1 = mix.GetChild(1).GetComponent<Image>();
        sub0.DOFade(1, duration);
        yield return new WaitForSeconds(duration);
        imgMix.DOFade(0, duration);
        sub1.DOFade(1, duration);

        yield return new WaitForSeconds(duration);
    }
    #endregion

    #region ShowLipMakeDone1

    /// <summary>
    /// Switches to layerDiy1_2 and hands the two bowls to the tool holders. If bowl_1_1 holds the
    /// blue crayon it goes under kitToolBowl2 and bowl_1_2 under kitToolBowl1; otherwise the other
    /// way round. Each bowl is reset to zero local position and unit scale, bubbles and water are
    /// hidden, kitMoju and the first holder move in, and a hand tip joins them.
    /// </summary>
    IEnumerator ShowLipMakeDone1()
    {
        yield return new WaitForSeconds(0);

        layerDiy1.SetActive(false);
        layerDiy1_2.SetActive(true);
        // The timer card starts from btnTips, like the brief cards.
        kitTimerTips.transform.position = btnTips.position;
        Transform bowl1 = kitToolBowl1.transform;
        Transform bowl2 = kitToolBowl2.transform;
        bowl_1_1.parent.Find("bubble").gameObject.SetActive(false);
        bowl_1_2.parent.Find("bubble").gameObject.SetActive(false);
        bowl_1_1.Find("water").gameObject.SetActive(false);
        bowl_1_2.Find("water").gameObject.SetActive(false);
        GameObject blue = bowl_1_1.Find("blue").gameObject;
        if (blue.activeSelf)
        {
            bowl_1_1.SetParent(bowl2);
            bowl_1_2.SetParent(bowl1);
        }
        else
        {
            bowl_1_1.SetParent(bowl1);
            bowl_1_2.SetParent(bowl2);
        }

        bowl_1_1.gameObject.SetActive(true);
        bowl_1_2.gameObject.SetActive(true);
        bowl_1_1.localPosition = Vector3.zero;
        bowl_1_1.localScale = Vector3.one;
        bowl_1_2.localPosition = Vector3.zero;
        bowl_1_2.localScale = Vector3.one;

        yield return new WaitForSeconds(0.5f);
        kitMoju.MoveIn();
        yield return new WaitForSeconds(kitMoju.duration);
        kitToolBowl1.MoveIn();
        yield return new WaitForSeconds(kitToolBowl1.duration);

        uiController.ShowHandTip(kitToolBowl1.transform.position, kitMoju.transform.position, 1, 2);
        AudioManager.Instance.PlaySoundEffect("lv2/19");
    }

    public void OnHoverToolAndMoju(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();

        seq.OnComplete(() =>
        {
            StartCoroutine(OnStartHoverToolAndMoju(tool));
        });
    }

    /// <summary>
    /// Pours a tool bowl onto kitMoju, using the dragged object's "particle" child as the stream. A
    /// tool named exactly "ToolBowl1" opens lip/sub1 and tweens its mask rect's y to -180 over 2 s.
    /// Any other tool plays a voice, opens sub2, fades its sprite in over 0.25 s, and tweens the
    /// mask y to -125 over 1.75 s.
    /// </summary>
    IEnumerator OnStartHoverToolAndMoju(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        float duration = 0.2f;
        RectTransform target = tool.drager.dragTarget;
        GameObject water = target.Find("particle").gameObject;
        target.DOMove(kitMoju.transform.position + new Vector3(0.3f, 1.85f, 0), duration);
        target.DOLocalRotate(new Vector3(0, 0, 60), duration);

        yield return new WaitForSeconds(0.1f);

        water.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("effect/pouring");

        yield return new WaitForSeconds(0.2f);
        Transform lip = kitMoju.transform.Find("lip");
        Transform sub1 = lip.Find("sub1");
        Transform sub2 = lip.Find("sub2");
        if (tool.name == "ToolBowl1")
        {
            sub1.gameObject.SetActive(true);

            SpriteMask mask = sub1.GetChild(0).GetComponent<SpriteMask>();
            Rect rect = mask.maskSize;
            rect.y = -180;
            DOTween.To(() => mask.maskSize, (x) =>
            {
                mask.maskSize = x;
            }, rect, 2);
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("lv2/22");

            sub2.gameObject.SetActive(true);

            SpriteMask mask = sub2.GetChild(0).GetComponent<SpriteMask>();
            SpriteRenderer spr = mask.transform.GetChild(0).GetComponent<SpriteRenderer>();
            spr.DOFade(1, 0.25f);

            Rect rect = mask.maskSize;
            rect.y = -125;
            DOTween.To(() => mask.maskSize, (x) =>
            {
                mask.maskSize = x;
            }, rect, 1.75f);
        }

        yield return new WaitForSeconds(2);
        water.SetActive(false);
        target.DOLocalRotate(Vector3.zero, 0.1f);
        yield return new WaitForSeconds(0.1f);

        tool.drager.OnTweenOverAction -= OnToolBowlBack;
        tool.drager.OnTweenOverAction += OnToolBowlBack;
        tool.drager.BackPosition();
        BlockLayer.Remove();
    }

    /// <summary>
    /// After each return the holder moves out. The first return brings in kitToolBowl2; the second
    /// brings in kitBinggui and opens it once it lands.
    /// </summary>
    void OnToolBowlBack(UGUIDrag dragger)
    {
        dragger.OnTweenOverAction -= OnToolBowlBack;
        countHoverToolBowl1++;
        ActionKit kit = dragger.GetComponent<ActionKit>();
        kit.MoveOut(0, () =>
          {
              if (countHoverToolBowl1 == 2)
              {
                  kitBinggui.MoveIn(0, () =>
                  {
                      StartCoroutine(OnBingGuiMoveIn());
                  });
              }
              else
              {
                  kitToolBowl2.MoveIn();
              }
          });
    }

    /// <summary>
    /// Opens the BingGui and points the hand from kitMoju to the BingGui target. Only then does
    /// kitMoju become draggable.
    /// </summary>
    IEnumerator OnBingGuiMoveIn()
    {
        yield return new WaitForSeconds(0.5f);
        OpenBingGui(true, true);
        yield return new WaitForSeconds(0.2f);
        uiController.ShowHandTip(kitMoju.transform.position, colliderBingGui.transform.position, 1, 2);

        kitMoju.GetComponent<UGUIDrag>().enabled = true;
        AudioManager.Instance.PlaySoundEffect("lv2/20");
    }

    /// <summary>
    /// Shows open or closed by toggling the "off" and "open" children of kitBinggui. The sound
    /// plays only when withEffect is true.
    /// </summary>
    void OpenBingGui(bool open, bool withEffect = true)
    {
        if (withEffect)
        {
            AudioManager.Instance.PlaySoundEffect("effect/fridge");
        }

        kitBinggui.transform.Find("off").gameObject.SetActive(!open);
        kitBinggui.transform.Find("open").gameObject.SetActive(open);
    }

    #endregion

    #region BingGui

    public void OnHoverMojuAndBinggui(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        seq.OnComplete(() =>
        {
            StartCoroutine(OnStartHoverMojuAndBinggui(tool));
        });
    }

    /// <summary>
    /// kitMoju is swapped for kitMojuClone, which stays undraggable while the BingGui closes,
    /// slides to binggui_center and a 5 s countdown runs. The 7.5 s wait covers the 5 s count and
    /// the 1.5 s shake after it. The BingGui then slides back and OnFinishBingGui reopens it.
    /// </summary>
    IEnumerator OnStartHoverMojuAndBinggui(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0);

        BlockLayer.Show("BlockLayer2");
        Transform col = tool.currentCollider.transform;
        RectTransform target = tool.drager.dragTarget;

        yield return target.DOMove(col.position, 0.5f).SetEase(Ease.Linear).WaitForCompletion();

        yield return new WaitForSeconds(0.5f);
        kitMoju.SetActive(false);
        kitMojuClone.SetActive(true);
        kitMojuClone.GetComponent<UGUIDrag>().enabled = false;
        OpenBingGui(false);
        kitBinggui.transform.DOMove(binggui_center.position, 0.25f);

        yield return new WaitForSeconds(0.5f);
        kitTimerTips.MoveIn();
        yield return new WaitForSeconds(kitTimerTips.duration);
        AudioManager.Instance.PlaySoundEffect("lv2/21");
        StartTimer(5);
        yield return new WaitForSeconds(7.5f);
        kitTimerTips.MoveOut();
        yield return new WaitForSeconds(0.5f);
        kitBinggui.transform.DOMove(binggui_original.position, 0.25f);

        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(kitTimerTips.duration);

        StartCoroutine(OnFinishBingGui());

        BlockLayer.Remove();
    }

    /// <summary>
    /// Reopens the BingGui and plays a particle on the clone. After 0.5 s the clone becomes
    /// draggable toward colliderMoJu.
    /// </summary>
    IEnumerator OnFinishBingGui()
    {
        yield return new WaitForSeconds(0);
        OpenBingGui(true);
        GamePageManager.PlayParticle(EGameParticle.TOGETHER, kitMojuClone.transform.position);
        yield return new WaitForSeconds(0.5f);
        kitMojuClone.GetComponent<UGUIDrag>().enabled = true;
        uiController.ShowHandTip(kitMojuClone.transform.position, colliderMoJu.transform.position, 1, 2);
    }

    public void OnHoverMojuAndCollider(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        seq.OnComplete(() =>
        {
            StartCoroutine(OnStartHoverMojuAndCollider(tool));
        });
    }

    /// <summary>
    /// Leaves the clone at the drop point under layerDiy1_2, so it stays when the BingGui moves
    /// out. Then kitLip comes in and kitMojuDone replaces the clone as the piece dragged onto the
    /// lip.
    /// </summary>
    IEnumerator OnStartHoverMojuAndCollider(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0);

        BlockLayer.Show("BlockLayer2");
        Transform col = tool.currentCollider.transform;
        RectTransform target = tool.drager.dragTarget;

        yield return target.DOMove(col.position, 0.5f).SetEase(Ease.Linear).WaitForCompletion();
        target.SetParent(layerDiy1_2.transform);

        OpenBingGui(false);
        kitBinggui.MoveOut();
        yield return new WaitForSeconds(kitBinggui.duration);
        kitLip.MoveIn();
        yield return new WaitForSeconds(kitLip.duration);

        kitMojuClone.gameObject.SetActive(false);
        kitMojuDone.gameObject.SetActive(true);

        uiController.ShowHandTip(kitMojuDone.transform.position, kitLip.transform.position, 1, 2);
        BlockLayer.Remove();
    }

    #endregion

    #region Timer
    /// <summary>
    /// Shows only digit child num - 1 under the timer card's first child, so num 5 shows child 4.
    /// Values outside 1 to the child count leave the display as it is.
    /// </summary>
    void SetTimerNumber(int num)
    {
        Transform layer = kitTimerTips.transform.GetChild(0);
        if (num <= 0 || num > layer.childCount)
        {
            return;
        }

        for (int i = 0; i < layer.childCount; ++i)
        {
            bool act = i == num - 1;
            layer.GetChild(i).gameObject.SetActive(act);
        }
    }

    /// <summary>
    /// SetLoops reads num once, so a count of 5 makes five one-second loops. The callback shows num
    /// and then decrements the captured copy, giving 5, 4, 3, 2, 1. When the loops end the card
    /// shakes for 1.5 s and the alarm plays.
    /// </summary>
    void StartTimer(int num, Action callback = null)
    {
        AudioManager.Instance.PlaySoundEffect("effect/ticking");

        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            SetTimerNumber(num);
            num--;
        });
        seq.AppendInterval(1);
        seq.SetLoops(num);
        seq.OnComplete(() =>
        {
            kitTimerTips.transform.DOShakeRotation(1.5f, 20, 20);
            AudioManager.Instance.PlaySoundEffect("effect/alarm_clock");

            if (callback != null)
            {
                seq.AppendCallback(() =>
                {
                    callback();
                });
            }
        });

        seq.Play();
    }

    #endregion

    #region Lip
    public void OnHoverMojuAndLip(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        seq.OnComplete(() =>
        {
            StartCoroutine(OnStartHoverMojuAndLip(tool));
        });
    }

    /// <summary>
    /// Finishes round one. The dragged piece hides, lip_out next to the collider appears and slides
    /// onto lip_in in 0.5 s, and a particle plays. The checklist then marks "lip1", and about 2.5 s
    /// later OnFinishMojuAndLip moves on to LipBrief2.
    /// </summary>
    IEnumerator OnStartHoverMojuAndLip(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0);

        BlockLayer.Show("BlockLayer2");
        Transform col = tool.currentCollider.transform;
        RectTransform target = tool.drager.dragTarget;
        Transform parent = col.parent;
        Transform lip_in = parent.Find("lip_in");
        Transform lip_out = parent.Find("lip_out");

        yield return target.DOMove(lip_out.position + new Vector3(0, 0.5f, 0), 0.25f).SetEase(Ease.Linear).WaitForCompletion();
        target.gameObject.SetActive(false);
        lip_out.gameObject.SetActive(true);
        kitMojuDone.MoveOut();

        yield return lip_out.DOMove(lip_in.position, 0.5f).SetEase(Ease.Linear).WaitForCompletion();

        GamePageManager.PlayParticle(EGameParticle.TOGETHER, lip_in.position);

        yield return new WaitForSeconds(0.25f);

        yield return new WaitForSeconds(0.5f);
        kitCheckList.MoveIn();
        yield return new WaitForSeconds(kitCheckList.duration);
        benchCheckList.SetToolDone("lip1");
        yield return new WaitForSeconds(0.1f);
        kitLip.SetActive(false);

        yield return new WaitForSeconds(2);

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(OnFinishMojuAndLip());
        BlockLayer.Remove();
    }

    /// <summary>
    /// Moves the checklist out, then starts round two's brief after 1 s.
    /// </summary>
    IEnumerator OnFinishMojuAndLip()
    {
        kitCheckList.MoveOut();
        yield return new WaitForSeconds(kitCheckList.duration);

        yield return new WaitForSeconds(1);
        state = ELipState.LipBrief2;
        OnSwitchState();
    }

    #endregion

    /// <summary>
    /// Shows round two's layer and page view. When an editor jump targets Page2 or Page3, the
    /// lollipop step is skipped and kitGuo comes in at once. Outside the editor indexPage2 is None,
    /// so kitCaiBan always comes first.
    /// </summary>
    IEnumerator ShowLipMake2()
    {
        PreShowLipMake();
        layerDiy2.SetActive(true);
        layerDiy1.SetActive(false);
        layerDiy1_2.SetActive(false);
        bingGuiLayer.SetActive(false);
        bingGuiPanel.SetActive(true);

        yield return new WaitForSeconds(1);

        kitPageView2.MoveIn(0, () =>
        {
            DebugPage2();
        });
        yield return new WaitForSeconds(kitPageView2.duration);

        yield return new WaitForSeconds(1);

        if (indexPage2 == EPageIndex.Page2 || indexPage2 == EPageIndex.Page3)
        {
            layerDiy1.SetActive(true);
            kitGuo.MoveIn();
        }
        else
        {
            kitCaiBan.MoveIn();
        }
        yield return new WaitForSeconds(1);
    }

    #region DiyPannel2
    #region LollipopTank
    public void OnHoverBangBangTangAndCaiPan(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        seq.OnComplete(() =>
        {
            StartCoroutine(OnStartHoverBangBangTangAndCaiPan(tool));
        });
    }

    /// <summary>
    /// Replaces the dragged lollipop with the kitLolliPop child of the same name, so the names must
    /// match. Stage 1 is shown, then the hammer swings twice, 0.25 s to zero rotation and 0.1 s
    /// back, switching to stages 2 and 3. The fourth lollipop finishes the step.
    /// </summary>
    IEnumerator OnStartHoverBangBangTangAndCaiPan(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0);

        BlockLayer.Show("BlockLayer2");
        Transform col = tool.currentCollider.transform;
        RectTransform target = tool.drager.dragTarget;
        Transform parent = col.parent;

        yield return target.DOMove(kitLolliPop.transform.position, 0.5f).SetEase(Ease.Linear).WaitForCompletion();
        Transform item = kitLolliPop.transform.Find(target.name);
        target.gameObject.SetActive(false);
        item.gameObject.SetActive(true);
        ShowLollipopItem(item, 1);

        kitHammer.MoveIn();
        yield return new WaitForSeconds(kitHammer.duration);

        yield return new WaitForSeconds(0.2f);

        Vector3 rotate = kitHammer.transform.localEulerAngles;
        yield return kitHammer.transform.DOLocalRotate(Vector3.zero, 0.25f).SetEase(Ease.Linear).WaitForCompletion();
        ShowLollipopItem(item, 2);
        AudioManager.Instance.PlaySoundEffect("effect/break_1");

        yield return kitHammer.transform.DOLocalRotate(rotate, 0.1f).SetEase(Ease.Linear).WaitForCompletion();

        yield return new WaitForSeconds(0.25f);

        yield return kitHammer.transform.DOLocalRotate(Vector3.zero, 0.25f).SetEase(Ease.Linear).WaitForCompletion();
        ShowLollipopItem(item, 3);
        AudioManager.Instance.PlaySoundEffect("effect/break_2");

        // ShowLollipopItem hid child 0, so the stick has to be turned back on before it flies to
        // kitGunZi.
        Transform stick = item.GetChild(0);
        stick.gameObject.SetActive(true);
        stick.DOMove(kitGunZi.transform.position, 0.25f);

        yield return kitHammer.transform.DOLocalRotate(rotate, 0.1f).SetEase(Ease.Linear).WaitForCompletion();
        kitHammer.MoveOut();
        yield return new WaitForSeconds(kitHammer.duration);

        ActionKit kit = item.GetComponent<ActionKit>();
        stick.gameObject.SetActive(false);
        kit.MoveOut();
        yield return new WaitForSeconds(kit.duration);
        doneLolliPop++;

        if (doneLolliPop == 4)
        {
            StartCoroutine(OnFinishLollipop());
        }

        BlockLayer.Remove();
    }

    /// <summary>
    /// Shows only child index of item and hides every other child, child 0 included.
    /// </summary>
    void ShowLollipopItem(Transform item, int index)
    {
        for (int i = 0; i < item.childCount; ++i)
        {
            bool act = i == index;
            item.GetChild(i).gameObject.SetActive(act);
        }
    }

    /// <summary>
    /// Clears the board, turns the page, and shows kitGuo in layerDiy1 for the bowl drops.
    /// </summary>
    IEnumerator OnFinishLollipop()
    {
        kitCaiBan.MoveOut();
        yield return new WaitForSeconds(kitCaiBan.duration);
        layerPage2.NextPage();

        layerDiy1.SetActive(true);
        kitGuo.MoveIn();
        yield return new WaitForSeconds(kitGuo.duration);

    }
    #endregion

    public void OnHoverBowlAndCollider2(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        seq.OnComplete(() =>
        {
            StartCoroutine(OnStartHoverBowlAndCollider2(tool));
        });
    }

    /// <summary>
    /// Moves a bowl onto its collider. Then the layerDiy1 child with the dragged object's name goes
    /// under the collider's parent, renamed "bowl" and reset to zero position and unit scale,
    /// because later steps find it by that name. Four bowls turn the page.
    /// </summary>
    IEnumerator OnStartHoverBowlAndCollider2(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0);

        BlockLayer.Show("BlockLayer2");
        Transform col = tool.currentCollider.transform;
        RectTransform target = tool.drager.dragTarget;
        Transform parent = col.parent;

        AudioManager.Instance.PlaySoundEffect("effect/bowl");
        yield return target.DOMove(col.position, 0.2f).SetEase(Ease.Linear).WaitForCompletion();
        target.gameObject.SetActive(false);
        col.gameObject.SetActive(false);

        Transform item = layerDiy1.transform.Find(target.name);
        item.SetParent(parent);
        item.name = "bowl";
        item.localPosition = Vector3.zero;
        item.localScale = Vector3.one;
        item.gameObject.SetActive(true);

        doneBowl2++;
        if (doneBowl2 == 4)
        {
            StartCoroutine(OnFinishHoverBowlAndCollider2());
        }

        BlockLayer.Remove();
    }

    IEnumerator OnFinishHoverBowlAndCollider2()
    {
        yield return new WaitForSeconds(0);

        layerPage2.NextPage();
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("lv2/14");
    }
    #endregion

    #region Bowl2
    #region coconut oily
    public void OnHoverCoconutOil2(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        seq.OnComplete(() =>
        {
            StartCoroutine(OnStartHoverCoconutOil2(tool));
        });
    }

    /// <summary>
    /// One oil tool pours into every position in turn, about 2.4 s each, and OnCoconutOil2Back
    /// counts its return.
    /// </summary>
    IEnumerator OnStartHoverCoconutOil2(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");

        float duration = 0.2f;
        RectTransform target = tool.drager.dragTarget;
        GameObject water = target.GetChild(0).gameObject;

        for (int i = 0; i < transPositions.childCount; ++i)
        {
            Transform item = transPositions.GetChild(i);
            target.DOMove(item.position + new Vector3(0.75f, 0.75f, 0), duration);
            target.DOLocalRotate(new Vector3(0, 0, 60), duration);

            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("effect/pouring");

            water.SetActive(true);
            yield return new WaitForSeconds(0.2f);

            Transform bowl = item.Find("bowl").Find("bowl");
            ActionKit kitOil = bowl.Find("oil").GetComponent<ActionKit>();
            kitOil.ScaleIn();
            yield return new WaitForSeconds(2);
            water.SetActive(false);
            target.DOLocalRotate(Vector3.zero, 0.1f);
            yield return new WaitForSeconds(0.1f);
        }

        tool.drager.OnTweenOverAction -= OnCoconutOil2Back;
        tool.drager.OnTweenOverAction += OnCoconutOil2Back;
        tool.drager.BackPosition();
        BlockLayer.Remove();
    }

    /// <summary>
    /// Once both oil tools are back, the page view leaves and the switch unlocks. The flags are set
    /// to round two here, so OnClickBtnSwitch and ScheduleWater act on the four positions.
    /// </summary>
    void OnCoconutOil2Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnCoconutOil2Back;
        doneOil2++;
        if (doneOil2 == 2)
        {
            kitPageView2.MoveOut(0, () =>
            {
                AudioManager.Instance.PlaySoundEffect("lv2/17");

                ScaleLoopTips();
                SetBtnSwitchTouchEanble(true);

                doingMakeLip1 = false;
                doingMakeLip2 = true;
            });
        }
    }
    #endregion
    #endregion

    #region ShowLipMakeDone2
    /// <summary>
    /// Switches to layerDiy2_2, brings in kitLipPanel, then shows the first tool bowl.
    /// </summary>
    IEnumerator ShowLipMakeDone2()
    {
        yield return new WaitForSeconds(0);

        bgItems.SetActive(false);
        layerDiy1.SetActive(false);
        layerDiy1_2.SetActive(false);
        layerDiy2.SetActive(false);
        layerDiy2_2.SetActive(true);

        kitLipPanel.MoveIn();
        yield return new WaitForSeconds(kitLipPanel.duration);

        ShowToolBowl(indexToolBowl);

        AudioManager.Instance.PlaySoundEffect("lv2/24");
    }

    /// <summary>
    /// Brings transToolPanel child index in, and runs the callback after its move-in time.
    /// </summary>
    IEnumerator OnShowToolBowl(int index, Action callback = null)
    {
        Transform tool = transToolPanel.GetChild(index);
        ActionKit kit = tool.GetComponent<ActionKit>();
        kit.MoveIn();
        yield return new WaitForSeconds(kit.duration);

        if (callback != null)
        {
            callback();
        }
    }

    void ShowToolBowl(int index, Action callback = null)
    {
        StartCoroutine(OnShowToolBowl(index, callback));
    }

    public void OnHoverToolBowlAndLipPanel(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        seq.OnComplete(() =>
        {
            StartCoroutine(OnStartHoverBowlAndLipPanel(tool));
        });
    }

    /// <summary>
    /// Pours the tool bowl numbered doneLipToolBowl into the kitLipPanel child with the same index,
    /// so four bowls fill children 0 to 3 in order. The voice plays only for the second bowl, when
    /// doneLipToolBowl is 1.
    /// </summary>
    IEnumerator OnStartHoverBowlAndLipPanel(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");

        if(doneLipToolBowl == 1)
        {
            AudioManager.Instance.PlaySoundEffect("lv2/22");
        }

        float duration = 0.2f;
        RectTransform target = tool.drager.dragTarget;
        GameObject water = target.Find("particle").gameObject;

        Collider2D col = tool.currentCollider;

        target.DOMove(col.transform.GetChild(0).position + new Vector3(0.3f, 1, 0), duration);
        target.DOLocalRotate(new Vector3(0, 0, 60), duration);

        yield return new WaitForSeconds(0.1f);

        water.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("effect/pouring");

        Transform item = kitLipPanel.transform.GetChild(doneLipToolBowl);
        ActionKit kit = item.GetComponent<ActionKit>();
        kit.ScaleIn();

        yield return new WaitForSeconds(0.2f);
        yield return new WaitForSeconds(2);
        water.SetActive(false);
        target.DOLocalRotate(Vector3.zero, 0.1f);
        yield return new WaitForSeconds(0.1f);


    
        tool.drager.OnTweenOverAction -= OnLipToolBowlBack;
        tool.drager.OnTweenOverAction += OnLipToolBowlBack;
        tool.drager.BackPosition();
        BlockLayer.Remove();
    }

    /// <summary>
    /// Each return moves the bowl out, then shows the next one by the new count. The fourth return
    /// moves to LipMakeBingGui2 instead.
    /// </summary>
    void OnLipToolBowlBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnLipToolBowlBack;
        doneLipToolBowl++;
        ActionKit kit = drager.GetComponent<ActionKit>();
        if(doneLipToolBowl == 4)
        {
            kit.MoveOut(0, () =>
            {
                state = ELipState.LipMakeBingGui2;
                OnSwitchState();
            });
        }
        else
        {
            kit.MoveOut(0, () =>
            {
                ShowToolBowl(doneLipToolBowl);
            });
        }
      
    }

    #endregion

    #region LipWater
    /// <summary>
    /// Round two's BingGui step: kitBinggui2 and kitToolLipHeZi move in, and the HeZi becomes
    /// draggable only after the BingGui opens and the hand tip appears.
    /// </summary>
    IEnumerator ShowLipBingGui2()
    {
        layerDiy2_2.SetActive(true);
        bingGuiLayer.SetActive(true);
        bingGuiPanel.SetActive(false);
        kitTimerTips.transform.position = btnTips.position;
        yield return new WaitForSeconds(0);

        kitBinggui2.MoveIn();
        yield return new WaitForSeconds(kitBinggui2.duration);

        yield return new WaitForSeconds(0.5f);
        kitToolLipHeZi.MoveIn();
        yield return new WaitForSeconds(kitToolLipHeZi.duration);
        yield return new WaitForSeconds(0.5f);

        OpenBingGui2(true);
        uiController.ShowHandTip(kitToolLipHeZi.transform.position, kitToolLipHeZiClone.transform.position, 1, 2);
        AudioManager.Instance.PlaySoundEffect("lv2/20");

        kitToolLipHeZi.GetComponent<UGUIDrag>().enabled = true;
    }

    /// <summary>
    /// Unlike OpenBingGui, the sound plays on every call.
    /// </summary>
    void OpenBingGui2(bool open)
    {
        AudioManager.Instance.PlaySoundEffect("effect/fridge");
        kitBinggui2.transform.Find("off").gameObject.SetActive(!open);
        kitBinggui2.transform.Find("open").gameObject.SetActive(open);
    }

    public void OnHoverLipHeZiAndBingGui(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        seq.OnComplete(() =>
        {
            StartCoroutine(OnStartHoverLipHeZiAndBingGui(tool));
        });
    }

    /// <summary>
    /// Uses the same timing as round one's BingGui step. The HeZi shrinks to 0.8 as it moves in, is
    /// swapped for its undraggable clone, the 5 s countdown runs, and the BingGui returns.
    /// </summary>
    IEnumerator OnStartHoverLipHeZiAndBingGui(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0);

        BlockLayer.Show("BlockLayer2");
        Transform col = tool.currentCollider.transform;
        RectTransform target = tool.drager.dragTarget;

        target.DOScale(Vector3.one * 0.8f, 0.5f).SetEase(Ease.Linear);
        yield return target.DOMove(col.position, 0.5f).SetEase(Ease.Linear).WaitForCompletion();

        yield return new WaitForSeconds(0.5f);
        kitToolLipHeZi.SetActive(false);
        kitToolLipHeZiClone.SetActive(true);
        kitToolLipHeZiClone.GetComponent<UGUIDrag>().enabled = false;
        OpenBingGui2(false);
        kitBinggui2.transform.DOMove(binggui_center.position, 0.25f);

        yield return new WaitForSeconds(0.5f);
        kitTimerTips.MoveIn();
        yield return new WaitForSeconds(kitTimerTips.duration);
        AudioManager.Instance.PlaySoundEffect("lv2/21");
        StartTimer(5);
        yield return new WaitForSeconds(7.5f);
        kitTimerTips.MoveOut();
        yield return new WaitForSeconds(kitTimerTips.duration);
        kitBinggui2.transform.DOMove(binggui_original.position, 0.25f);
        yield return new WaitForSeconds(0.5f);

        StartCoroutine(OnFinishBingGui2());

        BlockLayer.Remove();
    }

    /// <summary>
    /// Reopens the BingGui and plays a particle. It then lets the clone be dragged to
    /// kitToolLipHeZiDone, shown here as its target.
    /// </summary>
    IEnumerator OnFinishBingGui2()
    {
        yield return new WaitForSeconds(0);
        OpenBingGui2(true);
        GamePageManager.PlayParticle(EGameParticle.TOGETHER, kitToolLipHeZiClone.transform.position);
        yield return new WaitForSeconds(0.25f);
        kitToolLipHeZiClone.GetComponent<UGUIDrag>().enabled = true;
        kitToolLipHeZiDone.gameObject.SetActive(true);
        uiController.ShowHandTip(kitToolLipHeZiClone.transform.position, kitToolLipHeZiDone.transform.position, 1, 2);
    }

    public void OnHoverLipHeZiAndBingGuiClone(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        seq.OnComplete(() =>
        {
            StartCoroutine(OnStartHoverLipHeZiAndBingGuiClone(tool));
        });
    }

    /// <summary>
    /// Reparents the HeZi under bingGuiLayer before the BingGui moves out, then starts the finish.
    /// </summary>
    IEnumerator OnStartHoverLipHeZiAndBingGuiClone(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0);

        BlockLayer.Show("BlockLayer2");
        Transform col = tool.currentCollider.transform;
        RectTransform target = tool.drager.dragTarget;

        yield return target.DOMove(col.position, 0.5f).SetEase(Ease.Linear).WaitForCompletion();

        target.SetParent(bingGuiLayer.transform);

        OpenBingGui2(false);
        kitBinggui2.MoveOut();
        yield return new WaitForSeconds(kitBinggui.duration);

        StartCoroutine(FinishLipHezi());
        BlockLayer.Remove();
    }

    /// <summary>
    /// Marks "lip2" on the checklist and hides the HeZi pieces; the last voice plays about 2.5 s
    /// later.
    /// </summary>
    IEnumerator FinishLipHezi()
    {

        BlockLayer.Show("BlockLayer2");

        kitCheckList.MoveIn();
        yield return new WaitForSeconds(kitCheckList.duration);
        benchCheckList.SetToolDone("lip2");
        yield return new WaitForSeconds(0.1f);
        kitToolLipHeZiDone.SetActive(false);
        kitToolLipHeZiClone.SetActive(false);

        yield return new WaitForSeconds(2);

        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("lv2/23");

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(OnFinishLipHezi());
        BlockLayer.Remove();
    }

    /// <summary>
    /// Hands control back to the manager one second after the last voice step.
    /// </summary>
    IEnumerator OnFinishLipHezi()
    {
        yield return new WaitForSeconds(1);
        Manager.OnViewEnd();
    }
    #endregion

}
