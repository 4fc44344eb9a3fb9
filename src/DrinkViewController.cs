/*
 * Runs a fixed drink-making sequence: cutting a banana, cutting berries, running the juicer once
 * for banana and once for berry, then placing the cup. The `state` field picks which layer
 * coroutine `OnFadeSwitchState` starts. Drag tools call the public `OnHover...` handlers, which
 * tween the tool through anchor children and then hand control to coroutines that arm drags, play
 * effects and advance shared counters (`indexBanana`, `indexBerry`, `isMakingBerry`). Callbacks on
 * `OnDragTargetMoveAction` and `OnTweenOverAction` move the flow to the next step, and a completed
 * stage sets `state` and re-enters `OnFadeSwitchState`. Most scripted coroutines call
 * `BlockLayer.Show` before their tweens and `BlockLayer.Remove` after them.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using WFrame;

public class DrinkViewController : BaseView
{
    /// <summary>
    /// Steps of the sequence in play order; `None` is handled the same as `ELayerBanana` in
    /// `OnFadeSwitchState`.
    /// </summary>
    public enum EDrinkState
    {
        None,
        /// <summary>
        /// 切香蕉
        /// </summary>
        ELayerBanana,
        /// <summary>
        /// 切草莓
        /// </summary>
        ELayerBerry,
        /// <summary>
        /// 果汁机
        /// </summary>
        ELayerJuicer,
        /// <summary>
        /// 放杯子里
        /// </summary>
        ELayerCup,
    }

    /// <summary>
    /// Read by `OnFadeSwitchState` to choose the layer, and advanced only by `OnFinishCutBanana`,
    /// `OnToolKnifeBack2` and `OnToolBerryBack`; its starting value decides where `OnEnter` begins.
    /// </summary>
    public EDrinkState state;

    /// <summary>
    /// Cached in `Start`, so `OnEnter` and the tip calls depend on `Start` having run first.
    /// </summary>
    DrinkManager Manager;

    DrinkUIController uiController;

    [Space]
    public GameObject layerBanana;
    public GameObject layerBerry;
    public GameObject layerJuicer;
    public GameObject layerCup;

    /// <summary>
    /// Each kit's `duration` is what the layer coroutines wait on after `MoveIn`, so the next step
    /// starts only when the move has had time to finish.
    /// </summary>
    public ActionKit kitLayerBanana;
    public ActionKit kitLayerBerry;
    public ActionKit kitLayerJuicer;
    public ActionKit kitLayerCup;

    [Space]
    public ActionKit kitBanana;
    /// <summary>
    /// Indexed by `indexBerry`; `OnToolKnifeBack2` stops at 3, so three entries are used, and each
    /// needs `whole` and `half` children plus a `line` child beside its collider.
    /// </summary>
    public ActionKit[] kitBerrys;
    public ActionKit kitJuicer;

    [Space]
    public Toggle btnSwitch;
    public UITouch touchSwitch;

    [Space]
    public ActionKit kitKnife;
    public ActionKit kitKnife2;
    public ActionKit kitBeiZi;

    [Space]
    public Transform layerPieces;

    public Transform panelBananas;
    public Transform panelBerrys;
    /// <summary>
    /// Frames swapped by `ShowZhuanItem`; `OnJuicerZhuan` uses indices 0 to 2.
    /// </summary>
    public Transform transZhuan;

    /// <summary>
    /// Fill amounts tween to 1 over 2 seconds while the matching cup tool pours.
    /// </summary>
    [Space]
    public Image imgJuiceBanana;
    public Image imgJuiceBerry;

    [Space]
    public GameObject defaultCupPanel;
    public UGUIDrag toolCupBanana;
    public UGUIDrag toolCupBerry;

    [Space]
    public Transform bananaImgItems;
    public Transform berryImgItems;

    [Space]
    public ActionKit kitHandTips;

    /// <summary>
    /// Current banana stage: it selects the visible child of `kitBanana`, its cutting `line` and
    /// the next slice in `layerPieces`.
    /// </summary>
    int indexBanana;
    /// <summary>
    /// Berry being cut, 0 to 2 during play; it reaches 3 when the last berry is done.
    /// </summary>
    int indexBerry;

    /// <summary>
    /// False for the first juicer round (banana) and set true in `OnStartBerryState`;
    /// `OnClickBtnSwitch` branches on it.
    /// </summary>
    bool isMakingBerry;

    /// <summary>
    /// The downward-stroke hint for each knife is shown at most once; the flag is cleared when the
    /// hint is shown or at the first drag, whichever comes first.
    /// </summary>
    bool needKnifeMoveTips1 = true;
    bool needKnifeMoveTips2 = true;

    void Start()
    {
        Manager = DrinkManager.Instance;
        uiController = Manager.uiController;
    }

    public void OnEnter()
    {
        // Enters the current state directly, with no fade, unlike the later stage changes made
        // through `OnSwitchState`.
        Manager.PlayPageBgMusic();

        OnFadeSwitchState();
    }

    public void OnExit()
    {
    }

    void OnSwitchState()
    {
        // Passes `OnFadeSwitchState` as the callback, so the layer change runs from within the
        // white fade.
        BlockLayer.TransitionFade(Color.white, OnFadeSwitchState);
    }

    void OnFadeSwitchState()
    {
        switch (state)
        {
            case EDrinkState.None:
            case EDrinkState.ELayerBanana:
                StartCoroutine(ShowLayerBanana());
                break;
            case EDrinkState.ELayerBerry:
                StartCoroutine(ShowLayerBerry());
                break;
            case EDrinkState.ELayerJuicer:
                StartCoroutine(ShowLayerJuicer());
                break;
            case EDrinkState.ELayerCup:
                StartCoroutine(ShowLayerCup());
                break;
            default:
                break;
        }
    }

    void ScaleLoopTips()
    {
        // The pulsing tip stays on until `OnClickBtnSwitch` hides it.
        kitHandTips.SetActive(true);
        kitHandTips.ScaleLoop(1f, 1.5f, 0.5f, 0.8f);
    }

    IEnumerator ShowLayerBanana()
    {
        BlockLayer.Show("BlockLayer2");

        kitLayerBanana.MoveIn();
        // The kit's duration plus a 0.5 s pause lets each piece finish its entrance before the
        // next one moves in.
        yield return new WaitForSeconds(kitLayerBanana.duration);

        yield return new WaitForSeconds(0.5f);

        kitKnife.MoveIn();
        yield return new WaitForSeconds(kitKnife.duration);

        yield return new WaitForSeconds(0.5f);

        // Picks the banana stage before it slides in; on first entry `indexBanana` is 0.
        ShowBananaByIndex(indexBanana);
        kitBanana.MoveIn();
        yield return new WaitForSeconds(kitBanana.duration);

        yield return new WaitForSeconds(0.5f);

        uiController.ShowHandTip(kitKnife.transform.position, kitBanana.transform.position, 1, 2);

        AudioManager.Instance.PlaySoundEffect("lv4/1");

        // Input is released only after the tip and the sound have started.
        BlockLayer.Remove(0f);
    }

    /// <summary>
    /// 香蕉分段
    /// </summary>
    void ShowBananaByIndex(int index)
    {
        // Leaves exactly one child active, e.g. index 2 of 5 shows only child 2; an index past the
        // last child hides them all.
        for (int i = 0; i < kitBanana.transform.childCount; i++)
        {
            var active = i == index;
            kitBanana.transform.GetChild(i).gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// 刀和香蕉能相交
    /// </summary>
    public void OnHoverKnifeAndBanana(CollisionTriggerTool tool)
    {
        // Disabling the tool and its drag stops further hovers and user drags while the knife is
        // tweened through the target.
        tool.enabled = false;
        tool.SetDragEnable(false);

        var seq = DOTween.Sequence();
        var col = tool.currentCollider.transform;

        // Walks the knife through the collider's first four children at 0.4 s each, 1.6 s in all.
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }

        seq.Play();
        // Registered after `Play`, but the sequence runs over later frames, so the callback is
        // still in place when it completes.
        seq.OnComplete(() =>
        {
            StartCoroutine(OnStartHoverKnifeAndBanana(tool));
        });
    }
    IEnumerator OnStartHoverKnifeAndBanana(CollisionTriggerTool tool)
    {
        // A zero wait resumes on a later frame, so the work below runs outside the tween callback.
        yield return new WaitForSeconds(0);

        var col = tool.currentCollider.transform;
        // Hiding the collider keeps the knife from triggering this hover again.
        col.gameObject.SetActive(false);

        // The nested coroutine arms the first cut before the 1 s wait and the hint.
        yield return OnMoveKnife(tool);
        yield return new WaitForSeconds(1f);
        if (needKnifeMoveTips1)
        {
            needKnifeMoveTips1 = false;
            var originPos = kitKnife.transform.position;
            var startPos = originPos + new Vector3(0, 0, 0);
            // The hint runs from the knife to 0.5 units below it, showing a downward stroke.
            var endPos = originPos + new Vector3(0, -0.5f, 0);
            uiController.ShowHandTip(startPos, endPos, 0.2f);
        }
    }
    /// <summary>
    /// 移动刀
    /// </summary>
    /// <returns></returns>
    IEnumerator OnMoveKnife(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");

        var target = tool.drager.dragTarget;
        // The current stage must have a `line` child with at least two children, the start and the
        // end of the cut.
        var parent = kitBanana.transform.GetChild(indexBanana);
        var line = parent.Find("line");
        var drager = tool.GetComponent<UGUIDrag>();
        var dragerLine = tool.GetComponent<UGUIDragLine>();

        var pos0 = line.GetChild(0);
        var pos1 = line.GetChild(1);
        // Snaps the knife to the line start before the drag is re-armed.
        yield return target.DOMove(pos0.position, 0.2f).SetEase(Ease.Linear).WaitForCompletion();

        drager.isDragEnableMoveX = false;

        tool.enabled = true;
        tool.SetDragEnable(true);

        // Stays off between cuts; only the final cut in `OnCutBanana` sets it back to true before
        // `BackPosition`.
        drager.releaseAutoBack = false;

        // Limits the drag to the segment between the two line anchors.
        dragerLine.dragStartPos = pos0;
        dragerLine.dragEndPos = pos1;

        // Removing before adding keeps one subscription even though this runs again for every cut.
        drager.OnDragTargetMoveAction -= OnDragKnifeMoveAction1;
        drager.OnDragTargetMoveAction += OnDragKnifeMoveAction1;

        BlockLayer.Remove(0f);
    }
    /// <summary>
    /// The first drag movement counts as the cut; the handler unsubscribes itself, and
    /// `OnMoveKnife` subscribes it again for the next segment.
    /// </summary>
    void OnDragKnifeMoveAction1(UGUIDrag drager)
    {
        needKnifeMoveTips1 = false;
        uiController.HideHandTip();

        drager.OnDragTargetMoveAction -= OnDragKnifeMoveAction1;
        var tool = drager.GetComponent<CollisionTriggerTool>();
        StartCoroutine(OnCutBanana(tool));
    }
    /// <summary>
    /// 切香蕉
    /// </summary>
    /// <returns></returns>
    IEnumerator OnCutBanana(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");

        // The knife dips 100 local units in 0.1 s as the cutting stroke.
        kitKnife.transform.DOLocalMoveY(-100, 0.1f);

        AudioManager.Instance.PlaySoundEffect("effect/cut");

        tool.enabled = false;
        tool.SetDragEnable(false);
        yield return new WaitForSeconds(0f);
        // The slice is chosen by the index before the increment below.
        var piece = layerPieces.GetChild(indexBanana);

        var endPos = piece.position;
        // The slice starts 1 unit above the knife and tweens back to its layout position, so it
        // appears to fall from the cut.
        piece.position = tool.transform.position + new Vector3(0, 1f, 0f);

        piece.gameObject.SetActive(true);
        indexBanana++;

        ShowBananaByIndex(indexBanana);

        piece.DOMove(endPos, 0.1f).SetEase(Ease.Linear);


        // Example with 4 banana children: cuts at stages 0 and 1 re-arm the knife; the cut at
        // stage 2 makes `indexBanana` 3, which matches, so slice 3 drops as well and stage 3 is
        // hidden. Three drags give four slices.
        if (indexBanana == kitBanana.transform.childCount - 1)
        {
            //最后一帧显示
            var piece2 = layerPieces.GetChild(indexBanana);
            var endPos2 = piece2.position;
            // Starts 0.1 units left of the other slice so the two final drops do not begin at the
            // same point.
            piece2.position = tool.transform.position + new Vector3(-0.1f, 1f, 0f);
            piece2.gameObject.SetActive(true);
            piece2.DOMove(endPos2, 0.1f).SetEase(Ease.Linear);

            tool.drager.releaseAutoBack = true;
            // Hooked before `SetDefalutCachePosition` and `BackPosition`, so the callback fires
            // when the knife finishes returning.
            tool.drager.OnTweenOverAction -= OnToolKnifeBack;
            tool.drager.OnTweenOverAction += OnToolKnifeBack;
            tool.drager.SetDefalutCachePosition();
            tool.drager.BackPosition();

            kitBanana.transform.GetChild(indexBanana).gameObject.SetActive(false);

            layerPieces.GetComponent<ActionKit>().MoveOut();
        }
        else
        {
            // Not the last stage yet, so the knife is re-armed on the new stage's line.
            yield return OnMoveKnife(tool);
        }

        BlockLayer.Remove(0f);
    }

    private void OnToolKnifeBack(UGUIDrag drager)
    {
        // Unsubscribes first so later returns of this drag do not rerun the banana finish.
        drager.OnTweenOverAction -= OnToolKnifeBack;

        kitKnife.MoveOut(0f, () =>
        {
            OnFinishCutBanana();
        });
    }
    void OnFinishCutBanana()
    {
        AudioManager.Instance.PlaySoundEffect("lv4/2");

        kitBanana.MoveOut(0f, () =>
        {
            state = EDrinkState.ELayerBerry;
            // Calls the switch directly, so the berry layer starts without the white fade.
            OnFadeSwitchState();
        });
    }

    /// <summary>
    /// 切草莓
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowLayerBerry()
    {
        BlockLayer.Show("BlockLayer2");

        // Swaps layers, then slides in the berry at `indexBerry` (0 on first entry).
        layerBerry.SetActive(true);
        layerBanana.SetActive(false);
        kitBerrys[indexBerry].MoveIn();
        yield return new WaitForSeconds(kitBerrys[indexBerry].duration);

        yield return new WaitForSeconds(0.5f);

        kitKnife2.MoveIn();
        yield return new WaitForSeconds(kitKnife2.duration);

        yield return new WaitForSeconds(0.5f);

        // Hint from the second knife to the current berry, matching the banana intro.
        uiController.ShowHandTip(kitKnife2.transform.position, kitBerrys[indexBerry].transform.position, 1, 2);

        AudioManager.Instance.PlaySoundEffect("lv4/3");

        BlockLayer.Remove(0f);
    }

    public void OnHoverKnifeAndBerry(CollisionTriggerTool tool)
    {
        // Same hover handling as the banana path, but it leads to `OnStartHoverKnifeAndBerry`.
        tool.enabled = false;
        tool.SetDragEnable(false);

        var seq = DOTween.Sequence();
        var col = tool.currentCollider.transform;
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
            StartCoroutine(OnStartHoverKnifeAndBerry(tool));
        });
    }
    /// <summary>
    /// Unlike the banana path, the cutting line comes from the collider's parent, so each berry
    /// carries its own `line`; the knife is armed here directly rather than through a shared
    /// helper.
    /// </summary>
    IEnumerator OnStartHoverKnifeAndBerry(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0f);
        var col = tool.currentCollider.transform;
        col.gameObject.SetActive(false);


        var target = tool.drager.dragTarget;
        var parent = col.parent;
        var line = parent.Find("line");
        var drager = tool.GetComponent<UGUIDrag>();
        var dragerLine = tool.GetComponent<UGUIDragLine>();

        var pos0 = line.GetChild(0);
        var pos1 = line.GetChild(1);
        yield return target.DOMove(pos0.position, 0.2f).SetEase(Ease.Linear).WaitForCompletion();

        drager.isDragEnableMoveX = false;

        tool.enabled = true;
        tool.SetDragEnable(true);

        drager.releaseAutoBack = false;

        dragerLine.dragStartPos = pos0;
        dragerLine.dragEndPos = pos1;

        // Remove-then-add keeps a single subscription across the three berries.
        drager.OnDragTargetMoveAction -= OnDragKnifeMoveAction2;
        drager.OnDragTargetMoveAction += OnDragKnifeMoveAction2;

        BlockLayer.Remove(0f);

        // `OnCutBerry` turns the line constraint off, so it is turned back on for each berry.
        dragerLine.enabled = true;

        yield return new WaitForSeconds(1f);
        if (needKnifeMoveTips2)
        {
            needKnifeMoveTips2 = false;
            var originPos = kitKnife2.transform.position;
            var startPos = originPos + new Vector3(0, 0, 0);
            var endPos = originPos + new Vector3(0, -0.5f, 0);
            uiController.ShowHandTip(startPos, endPos, 0.2f);
        }
    }
    void OnDragKnifeMoveAction2(UGUIDrag drager)
    {
        // Same role as `OnDragKnifeMoveAction1`: one drag movement gives one cut, and the handler
        // detaches itself.
        needKnifeMoveTips2 = false;
        uiController.HideHandTip();

        drager.OnDragTargetMoveAction -= OnDragKnifeMoveAction2;
        var tool = drager.GetComponent<CollisionTriggerTool>();
        StartCoroutine(OnCutBerry(tool));
    }

    /// <summary>
    /// 切草莓
    /// </summary>
    /// <returns></returns>
    IEnumerator OnCutBerry(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        // Clears the line constraint on `kitKnife2` so the knife can return home.
        var dragLine = kitKnife2.GetComponent<UGUIDragLine>();
        dragLine.enabled = false;
        dragLine.dragStartPos = null;
        dragLine.dragEndPos = null;
        yield return new WaitForSeconds(0.1f);
        kitKnife2.transform.DOLocalMoveY(-100, 0.1f);

        AudioManager.Instance.PlaySoundEffect("effect/cut");

        // The cut is shown by swapping the berry's `whole` child for its `half` child.
        kitBerrys[indexBerry].transform.Find("whole").gameObject.SetActive(false);
        kitBerrys[indexBerry].transform.Find("half").gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        // X movement and auto-return are restored, and the return callback is hooked before
        // `BackPosition` so it sees this return.
        tool.drager.isDragEnableMoveX = true;
        tool.drager.releaseAutoBack = true;
        tool.drager.SetDefalutCachePosition();
        tool.drager.OnTweenOverAction -= OnToolKnifeBack2;
        tool.drager.OnTweenOverAction += OnToolKnifeBack2;
        tool.drager.BackPosition();
        // The tool is re-enabled so the knife can hover the next berry.
        tool.enabled = true;
        tool.SetDragEnable(true);
        BlockLayer.Remove(0f);
    }

    void OnToolKnifeBack2(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolKnifeBack2;

        // Example: after the first cut `indexBerry` becomes 1, so berry 0 moves out and berry 1
        // moves in; after the third it is 3, so berry 2 and the knife move out and the juicer
        // stage follows.
        indexBerry++;
        if (indexBerry == 3)
        {
            kitBerrys[indexBerry - 1].MoveOut();

            kitKnife2.MoveOut(0f, () =>
            {
                state = EDrinkState.ELayerJuicer;
                OnSwitchState();
            });
        }
        else
        {
            var kit = kitBerrys[indexBerry - 1];
            kit.MoveOut(0f, () =>
            {
                // Reads the field when the callback runs; nothing changes it in between, so this
                // is the berry just after the one that moved out.
                kitBerrys[indexBerry].MoveIn();
            });
        }
    }

    /// <summary>
    /// 开启果汁机
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowLayerJuicer()
    {
        BlockLayer.Show("BlockLayer2");
        // The first round shows the banana panels, since `isMakingBerry` starts false.
        layerBanana.SetActive(false);
        layerBerry.SetActive(false);
        layerJuicer.SetActive(true);
        panelBananas.gameObject.SetActive(true);
        panelBerrys.gameObject.SetActive(false);
        kitJuicer.MoveIn();
        yield return new WaitForSeconds(kitJuicer.duration);

        AudioManager.Instance.PlaySoundEffect("lv4/4");
        ScaleLoopTips();
        BlockLayer.Remove(0f);
    }

    /// <summary>
    /// 点击果汁机切换状态
    /// </summary>
    public void OnClickBtnSwitch()
    {
        // Hides the tip and starts the spin, then disables both inputs so clicks during the 7 s
        // round do not start another.
        kitHandTips.SetActive(false);
        OnJuicerZhuan(true);
        touchSwitch.enabled = false;
        btnSwitch.enabled = false;
        if (isMakingBerry)
        {
            OnClickBerryBtnSwitch();
        }
        else
        {
            OnClickBananaBtnSwitch();
        }
    }

    void ShowZhuanItem(int index)
    {
        // Same pattern as `ShowBananaByIndex`: exactly one frame is shown.
        for (int i = 0; i < transZhuan.childCount; i++)
        {
            var active = i == index;
            transZhuan.GetChild(i).gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Held so the looping spin can be killed later; only `OnJuicerZhuan` assigns it.
    /// </summary>
    Sequence seqZhuan;
    /// <summary>
    /// 转圈特效
    /// </summary>
    void OnJuicerZhuan(bool active)
    {
        // Any running spin is killed before starting or stopping, so two loops never drive the
        // frames at once.
        if (seqZhuan != null)
        {
            seqZhuan.Kill();
            seqZhuan = null;
        }

        if (!active)
        {
            // Stopping resets the juicer to frame 0.
            ShowZhuanItem(0);
            return;
        }

        AudioManager.Instance.PlaySoundEffect("effect/blender");

        // Frames 0, 1, 2, 1 at 0.1 s each give a 0.4 s back-and-forth cycle; the loop count of -1
        // repeats it until `OnJuicerZhuan(false)`.
        seqZhuan = DOTween.Sequence();
        var interval = 0.1f;
        seqZhuan.AppendCallback(() =>
        {
            ShowZhuanItem(0);
        });
        seqZhuan.AppendInterval(interval);

        seqZhuan.AppendCallback(() =>
        {
            ShowZhuanItem(1);
        });
        seqZhuan.AppendInterval(interval);

        seqZhuan.AppendCallback(() =>
        {
            ShowZhuanItem(2);
        });
        seqZhuan.AppendInterval(interval);


        seqZhuan.AppendCallback(() =>
        {
            ShowZhuanItem(1);
        });
        seqZhuan.AppendInterval(interval);

        seqZhuan.SetLoops(-1, LoopType.Restart);
        seqZhuan.Play();
    }
    #region 制作香蕉果汁
    /// <summary>
    /// 制作香蕉果汁
    /// </summary>
    void OnClickBananaBtnSwitch()
    {
        StartCoroutine(OnClickBananaBtnSwitchHandle());
    }

    void OnClickBerryBtnSwitch()
    {
        StartCoroutine(OnClickBerryBtnSwitchHandle());
    }

    void ShowBananaItem(int index)
    {
        // Touches only the first three children of `panelBananas`.
        for (int j = 0; j < 3; j++)
        {
            var active = j == index;
            panelBananas.GetChild(j).gameObject.SetActive(active);
        }
    }
    void ShowBerryItem(int index)
    {
        for (int j = 0; j < 3; j++)
        {
            var active = j == index;
            panelBerrys.GetChild(j).gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// 开始香蕉
    /// </summary>
    IEnumerator OnStartBananaAction()
    {
        // The juicer shakes for 7 s, the same fixed wait used in `OnClickBananaBtnSwitchHandle`.
        kitJuicer.transform.DOShakeRotation(7f, 10, 20, 0, false);
        for (int i = 0; i < 3; i++)
        {
            var bg = panelBananas.GetChild(i);
            bg.DOShakePosition(2f, 10, 20, 0);
            bg.DOShakeRotation(2f, 10, 20, 0, false);
        }

        // Cycles the panel frames 0, 1, 2 every 0.1 s; 10 loops last 3 s.
        var seq = DOTween.Sequence();
        var interval = 0.1f;
        seq.AppendCallback(() =>
        {
            ShowBananaItem(0);
        });
        seq.AppendInterval(interval);

        seq.AppendCallback(() =>
        {
            ShowBananaItem(1);
        });
        seq.AppendInterval(interval);

        seq.AppendCallback(() =>
        {
            ShowBananaItem(2);
        });
        seq.AppendInterval(interval);
        seq.SetLoops(10);
        seq.Play();

        // Timeline: item 0 fades in at 2 s, the panel images fade out at 3 s, then items 1, 2 and
        // 3 replace each other one second apart, ending at 6 s, inside the 7 s round.
        yield return new WaitForSeconds(2f);

        var duration = 1f;
        DOFadeBananaItem(0, 1f);
        yield return new WaitForSeconds(duration);

        for (int j = 0; j < 3; j++)
        {
            var panel = panelBananas.GetChild(j);

            for (int k = 0; k < panel.childCount; k++)
            {
                var img = panel.GetChild(k).GetComponent<Image>();
                img.DOFade(0f, 0.25f);
            }
        }

        DOFadeBananaItem(0, 0f);
        DOFadeBananaItem(1, 1f);
        yield return new WaitForSeconds(duration);

        DOFadeBananaItem(1, 0f);
        DOFadeBananaItem(2, 1f);
        yield return new WaitForSeconds(duration);

        DOFadeBananaItem(2, 0f);
        DOFadeBananaItem(3, 1f);
        yield return new WaitForSeconds(duration);
    }

    void DOFadeBananaItem(int index, float endValue)
    {
        // The tween runs for 1 s whatever the target alpha, matching the one-second steps of the
        // callers.
        var img = bananaImgItems.GetChild(index).GetComponent<Image>();
        img.DOFade(endValue, 1f);
    }

    void DOFadeBerryItem(int index, float endValue)
    {
        var img = berryImgItems.GetChild(index).GetComponent<Image>();
        img.DOFade(endValue, 1f);
    }


    /// <summary>
    /// 开始草莓
    /// </summary>
    IEnumerator OnStartBerryAction()
    {
        // Mirrors `OnStartBananaAction` with the berry panels and `berryImgItems`, including the
        // same 6 s timeline.
        kitJuicer.transform.DOShakeRotation(7f, 10, 20, 0, false);
        for (int i = 0; i < 3; i++)
        {
            var bg = panelBerrys.GetChild(i);
            bg.DOShakePosition(2f, 10, 20, 0);
            bg.DOShakeRotation(2f, 10, 20, 0, false);
        }

        var seq = DOTween.Sequence();
        var interval = 0.1f;
        seq.AppendCallback(() =>
        {
            ShowBerryItem(0);
        });
        seq.AppendInterval(interval);

        seq.AppendCallback(() =>
        {
            ShowBerryItem(1);
        });
        seq.AppendInterval(interval);

        seq.AppendCallback(() =>
        {
            ShowBerryItem(2);
        });
        seq.AppendInterval(interval);
        seq.SetLoops(10);
        seq.Play();

        yield return new WaitForSeconds(2f);

        var duration = 1f;
        DOFadeBerryItem(0, 1f);
        yield return new WaitForSeconds(duration);

        for (int j = 0; j < 3; j++)
        {
            var panel = panelBerrys.GetChild(j);

            for (int k = 0; k < panel.childCount; k++)
            {
                var img = panel.GetChild(k).GetComponent<Image>();
                img.DOFade(0f, 0.25f);
            }
        }

        DOFadeBerryItem(0, 0f);
        DOFadeBerryItem(1, 1f);
        yield return new WaitForSeconds(duration);

        DOFadeBerryItem(1, 0f);
        DOFadeBerryItem(2, 1f);
        yield return new WaitForSeconds(duration);

        DOFadeBerryItem(2, 0f);
        DOFadeBerryItem(3, 1f);
        yield return new WaitForSeconds(duration);
    }

    IEnumerator OnClickBananaBtnSwitchHandle()
    {
        // Started alongside rather than yielded; the fixed 7 s wait below sets when the round
        // ends.
        StartCoroutine(OnStartBananaAction());

        yield return new WaitForSeconds(7f);

        OnFinishJuicerZhuan();

        AudioManager.Instance.PlaySoundEffect("lv4/5");

        // `kitBeiZi` moves in only in the banana round; the berry round uses it where it stands.
        kitBeiZi.MoveIn();
        yield return new WaitForSeconds(kitBeiZi.duration);

        // Swaps the default cup for the banana pouring tool.
        defaultCupPanel.SetActive(false);
        toolCupBanana.gameObject.SetActive(true);

        uiController.ShowHandTip(toolCupBanana.transform.position, kitBeiZi.transform.position, 1, 2);
    }

    IEnumerator OnClickBerryBtnSwitchHandle()
    {
        // Same flow as the banana handler, but without moving `kitBeiZi` in again.
        StartCoroutine(OnStartBerryAction());

        yield return new WaitForSeconds(7f);

        OnFinishJuicerZhuan();

        AudioManager.Instance.PlaySoundEffect("lv4/5");

        defaultCupPanel.SetActive(false);
        toolCupBerry.gameObject.SetActive(true);

        uiController.ShowHandTip(toolCupBerry.transform.position, kitBeiZi.transform.position, 1, 2);
    }
    void OnFinishJuicerZhuan()
    {
        OnJuicerZhuan(false);
        // Resets the toggle so the juicer shows as off again.
        btnSwitch.isOn = false;
    }

    public void OnHoverToolBananaAndBeiZi(CollisionTriggerTool tool)
    {
        // Same hover-and-walk pattern as the knife handlers, leading to the pour.
        tool.enabled = false;
        tool.SetDragEnable(false);

        var seq = DOTween.Sequence();
        var col = tool.currentCollider.transform;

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
            StartCoroutine(OnStartHoverToolBananaAndBeiZi(tool));
        });
    }

    IEnumerator OnStartHoverToolBananaAndBeiZi(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0);

        var col = tool.currentCollider.transform;
        var target = tool.drager.dragTarget;
        var parent = col.parent;

        var drager = tool.drager;
        var water = target.Find("particle").gameObject;
        // Pour position: collider position plus the drag offset, moved by (-0.1, 2.35, 0).
        var endPos = col.position + drager.orginToTriggerOffset + new Vector3(-0.1f, 2.35f, 0f);

        target.DOMove(endPos, 0.2f).SetEase(Ease.Linear).WaitForCompletion();
        // Tilts the tool 60° around Z; the particle child plays while the juice image fills for 2
        // s, then the tool levels out.
        target.DOLocalRotate(new Vector3(0, 0, 60f), 0.2f);
        yield return new WaitForSeconds(0.1f);

        AudioManager.Instance.PlaySoundEffect("effect/pouring");

        water.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        imgJuiceBanana.DOFillAmount(1f, 2f);
        yield return new WaitForSeconds(2f);
        water.SetActive(false);
        target.DOLocalRotate(Vector3.zero, 0.1f);
        yield return new WaitForSeconds(0.1f);

        // Hooked before `BackPosition` so the juicer leaves once the tool is back home.
        tool.drager.OnTweenOverAction -= OnToolBananaBack;
        tool.drager.OnTweenOverAction += OnToolBananaBack;
        tool.drager.BackPosition();

        BlockLayer.Remove(0f);
    }
    /// <summary>
    /// 工具送回
    /// </summary>
    /// <param name="drager"></param>
    void OnToolBananaBack(UGUIDrag drager)
    {
        // Unsubscribes first, then slides the juicer out and starts the berry round.
        drager.OnTweenOverAction -= OnToolBananaBack;

        kitJuicer.MoveOut(0f, () =>
        {
            StartCoroutine(OnStartBerryState());
        });
    }

    IEnumerator OnStartBerryState()
    {
        BlockLayer.Show("BlockLayer2");
        // Restores the default cup and swaps the panels, then re-enables the toggle and touch that
        // `OnClickBtnSwitch` disabled.
        defaultCupPanel.SetActive(true);
        panelBananas.gameObject.SetActive(false);
        panelBerrys.gameObject.SetActive(true);
        toolCupBanana.gameObject.SetActive(false);

        btnSwitch.isOn = false;
        btnSwitch.enabled = true;
        touchSwitch.enabled = true;

        // Makes the next `OnClickBtnSwitch` take the berry path.
        isMakingBerry = true;
        kitJuicer.MoveIn();
        // Waits a fixed 0.5 s rather than `kitJuicer.duration` before pulsing the tip.
        yield return new WaitForSeconds(0.5f);
        ScaleLoopTips();
        BlockLayer.Remove(0f);
    }

    public void OnHoverToolBerryAndBeiZi(CollisionTriggerTool tool)
    {
        // Berry counterpart of `OnHoverToolBananaAndBeiZi`.
        tool.enabled = false;
        tool.SetDragEnable(false);

        var seq = DOTween.Sequence();
        var col = tool.currentCollider.transform;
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
            StartCoroutine(OnStartHoverToolBerryAndBeiZi(tool));
        });
    }

    IEnumerator OnStartHoverToolBerryAndBeiZi(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0);

        var col = tool.currentCollider.transform;
        var target = tool.drager.dragTarget;
        var parent = col.parent;

        var drager = tool.drager;
        var water = target.Find("particle").gameObject;

        var endPos = col.position + drager.orginToTriggerOffset + new Vector3(-0.1f, 2.35f, 0f);
        // Same pour position and motion as the banana pour; this one fills `imgJuiceBerry`.
        target.DOMove(endPos, 0.2f).SetEase(Ease.Linear).WaitForCompletion();

        target.DOLocalRotate(new Vector3(0, 0, 60f), 0.2f);
        yield return new WaitForSeconds(0.1f);
        water.SetActive(true);

        AudioManager.Instance.PlaySoundEffect("effect/pouring");

        yield return new WaitForSeconds(0.2f);
        imgJuiceBerry.DOFillAmount(1f, 2f);
        yield return new WaitForSeconds(2f);
        water.SetActive(false);
        target.DOLocalRotate(Vector3.zero, 0.1f);
        yield return new WaitForSeconds(0.1f);

        tool.drager.OnTweenOverAction -= OnToolBerryBack;
        tool.drager.OnTweenOverAction += OnToolBerryBack;
        tool.drager.BackPosition();

        BlockLayer.Remove(0f);
    }
    /// <summary>
    /// 工具送回
    /// </summary>
    /// <param name="drager"></param>
    void OnToolBerryBack(UGUIDrag drager)
    {
        // Ends the juicer stage and goes to the cup layer through the white fade.
        drager.OnTweenOverAction -= OnToolBerryBack;

        kitJuicer.MoveOut(0f, () =>
        {
            state = EDrinkState.ELayerCup;
            OnSwitchState();
        });
    }

    #endregion
    /// <summary>
    /// 放杯子
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowLayerCup()
    {
        // Activates the cup and sets its local x and y to 50 and -141, keeping z, then waits a
        // frame before handing off to `uiController.InitShowBench`.
        kitBeiZi.SetActive(true);
        var pos = kitBeiZi.transform.localPosition;
        pos.x = 50f;
        pos.y = -141f;

        kitBeiZi.transform.localPosition = pos;
        yield return new WaitForSeconds(0f);

        uiController.InitShowBench();
    }
}
