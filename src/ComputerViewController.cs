/*
 * Runs the interactive repair puzzle. Dragging toolLuoSiDao onto four colliders named "in" swaps
 * kitGaiZi1 for kitGaiZi2 and enables the wire popup. Finishing the wire popup restores kitGaiZi1
 * and shows four "out" colliders, and after those the screen opens a puzzle popup, then a virus
 * popup. The virus popup hands control back to the manager. The fields doneIn, doneOut and
 * doneScreen carry progress across tweens, coroutines and popup callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WFrame;
using static WFrame.GameKit;

public class ComputerViewController : BaseView
{

    ComputerManager Manager;

    [Space]
    public GameObject toolLuoSiDao;

    public Transform tranWire;

    public ActionKit kitGaiZi1;
    public ActionKit kitGaiZi2;
    public GameObject itemSmoke;


    public GameObject wireTips;
    public GameObject computerTips;
    public BoxCollider2D boxScreen;

    public GameObject screenOK;
    public GameObject screenBright;

    [Space]
    public Transform[] itemOuts;



    /// <summary>
    /// Local position of toolLuoSiDao's parent, recorded in OnEnter; the jump loop targets it and
    /// drags reset to it.
    /// </summary>
    Vector3 toolOriginalPosition;
    /// <summary>
    /// Counts finished "in" and "out" colliders; each follow-up fires when its count reaches 4.
    /// </summary>
    int doneIn;
    int doneOut;
    bool doneScreen;
    bool isLuoSiDaoJumping;

    void Start() {
        Manager = ComputerManager.Instance;
        // Start shows the intact screen with no smoke; the story's first scene and OnEnter switch
        // to the broken state.
        screenOK.SetActive(true);
        itemSmoke.SetActive(false);
    }

    public void OnEnter()
    {
        Manager.PlayPageBgMusic();
        StartCoroutine(OnViewStart());

        toolOriginalPosition = toolLuoSiDao.transform.parent.localPosition;
        toolLuoSiDao.GetComponent<UGUIDrag>().OnPrevBeginDragAction += OnPrevBeginDragAction;


        // Forcing the broken state here also covers a skipped story, where the first scene never
        // ran.
        screenOK.SetActive(false);
        itemSmoke.SetActive(true);
    }

    public void OnExit() { }


    void ShowLuoSiDao(bool showIn)
    {
        ActionKit kitLuoSi = toolLuoSiDao.GetComponent<ActionKit>();
        if (showIn)
        {
            kitLuoSi.MoveIn(0, () => {
                JumpLuoSiDao();
            });
        }
        else
        {
            kitLuoSi.MoveOut();
        }
    }

    void JumpLuoSiDao()
    {
        // Loops forever (-1), jumping 30 units high once per 0.5 s in place, until
        // ResetLuoSiDaoPosition kills it.
        toolLuoSiDao.transform.parent.DOLocalJump(toolOriginalPosition, 30, 1, 0.5f).SetLoops(-1);
    }

    void OnPrevBeginDragAction(UGUIDrag drager, PointerEventData data) {
        ResetLuoSiDaoPosition();
    }

    public void ResetLuoSiDaoPosition(){
        // Both kill calls clear the looping jump on the parent so it does not fight the drag; then
        // the position snaps back.
        DOTween.Kill(toolLuoSiDao.transform.parent.gameObject);
        toolLuoSiDao.transform.parent.DOKill();
        toolLuoSiDao.transform.parent.localPosition = toolOriginalPosition;
    }

    IEnumerator OnViewStart() {
        yield return new WaitForSeconds(0.5f);
        ShowLuoSiDao(true);
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect("lv1/3005/1");
    }

    public void OnHoverLuosi(CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable(false);
        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        // The drag target walks through the first four children of the hit collider, 0.4 s each,
        // 1.6 s in all. With fewer than four children the sequence is empty and completes at once.
        if (col.childCount >= 4) {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }
        seq.Play();
        // This block is removed in the callback below, after SetToolLuoSiDaoAnim finishes.
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() => {
            SetToolLuoSiDaoAnim(tool, () => {
                // Removing before adding keeps one OnLuoSiBack subscription even if this callback
                // runs again.
                tool.drager.OnTweenOverAction -= OnLuoSiBack;
                tool.drager.OnTweenOverAction += OnLuoSiBack;
                tool.drager.BackPosition();
                tool.SetDragEnable(true);
                tool.enabled = true;
                BlockLayer.Remove();
            });
        });
    }

    void OnLuoSiBack(UGUIDrag drager) {
        // The handler unsubscribes itself, so each return tween triggers it once. doneOut is
        // already counted by then, because it is raised inside the animation sequence before the
        // callback.
        drager.OnTweenOverAction -= OnLuoSiBack;
        if (doneOut == 4) {
            ShowLuoSiDao(false);
        }
    }

    void SetToolLuoSiDaoAnim(CollisionTriggerTool tool, System.Action callback = null) {
        Transform col = tool.currentCollider.transform;
        var offset = col.GetComponent<CircleCollider2D>().offset.x;
        toolLuoSiDao.transform.position = col.position;
        // Places the tool on the collider, shifted by its drag origin-to-trigger offset and the
        // collider's x offset.
        toolLuoSiDao.transform.position += toolLuoSiDao.GetComponent<UGUIDrag>().orginToTriggerOffset + new Vector3(offset, 0, 0);
        Toggle toggle = toolLuoSiDao.GetComponent<Toggle>();
        float aniDur = 0.2f;
        DOTween.Kill(toolLuoSiDao);
        BlockLayer.Show("BlockLayer2");
        AudioManager.Instance.PlaySoundEffect("effect/screw");
        Sequence seq = DOTween.Sequence();
        // Three on/off toggle cycles of 0.2 s each way make 1.2 s of animation before the branch
        // callback runs.
        for (int i = 0; i < 3; i++) {
            seq.AppendCallback(() => {
                toggle.isOn = true;
            });
            seq.AppendInterval(aniDur);
            seq.AppendCallback(() => {
                toggle.isOn = false;
            });
            seq.AppendInterval(aniDur);
        }
        seq.AppendCallback(() => {
            // For "in", col's first child is destroyed, col is hidden and its sibling at index 1
            // is shown. The tool then slides to the CircleCollider2D on that sibling's first
            // child.
            if (col.name == "in") {
                DestroyObject(col.transform.GetChild(0).gameObject);
                Transform trans = col.parent.GetChild(1);
                CircleCollider2D circle = trans.GetChild(0).GetComponent<CircleCollider2D>();
                Vector3 dragOffset = toolLuoSiDao.GetComponent<UGUIDrag>().orginToTriggerOffset;
                Vector3 tarPos = circle.transform.position + dragOffset;

                col.gameObject.SetActive(false);
                trans.gameObject.SetActive(true);
                toolLuoSiDao.transform.DOMoveX(tarPos.x + circle.offset.x, 0.1f).OnComplete(()=> {
                    doneIn++;
                    if (doneIn == 4) {
                        AudioManager.Instance.PlaySoundEffect("effect/case");
                        //进入第二逻辑
                        StartCoroutine(OnFinishLuoSiIn());
                    }
                });
            }
            else if (col.name == "out") {
                // For "out", col's grandparent must have a CircleCollider2D child at index 0. That
                // child replaces col's parent, and its collider is destroyed after the slide so it
                // cannot be hit again.
                Transform trans = col.parent.parent.GetChild(0);

                col.parent.gameObject.SetActive(false);
                trans.gameObject.SetActive(true);

                CircleCollider2D circle = trans.GetComponent<CircleCollider2D>();
                Vector3 dragOffset = toolLuoSiDao.GetComponent<UGUIDrag>().orginToTriggerOffset;
                Vector3 tarPos = circle.transform.position + dragOffset;

                toolLuoSiDao.transform.DOMoveX(tarPos.x + circle.offset.x, 0.1f).OnComplete(()=> {
                    Destroy(circle);
                    doneOut++;
                    if (doneOut == 4) {
                        StartCoroutine(OnFinishLuoSiOut());
                    }
                });
            }
        });
        // The 0.5 s pause lets the 0.1 s slide finish and the counters update before the callback
        // sends the tool back.
        seq.AppendInterval(0.5f);
        seq.OnComplete(() => {
            BlockLayer.Remove();
            toggle.isOn = false;
            if (callback != null) {
                callback();
            }
        });
        seq.Play();
    }

    IEnumerator OnFinishLuoSiIn() {
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("lv1/3005/2");
        yield return new WaitForSeconds(0.5f);
        // kitGaiZi1 is swapped for kitGaiZi2, which moves out before the wire collider and tips
        // are enabled.
        kitGaiZi1.SetActive(false);
        kitGaiZi2.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("effect/iron_1");
        kitGaiZi2.MoveOut(0, () => {
            tranWire.GetComponent<BoxCollider2D>().enabled = true;
            wireTips.SetActive(true);
        });
    }

    IEnumerator OnFinishLuoSiOut() {
        yield return new WaitForSeconds(1.5f);
        computerTips.SetActive(true);
        boxScreen.enabled = true;
        AudioManager.Instance.PlaySoundEffect("lv1/3005/5");
    }

    public void OnClickWirePopup() {
        AudioManager.Instance.PlaySoundEffect("lv1/3005/3");
        wireTips.SetActive(false);
        BasePopUp.Show<WireLinkPopupController>("WireLinkPopup", tranWire);
    }

    public void FinishWirePopup() {
        AudioManager.Instance.PlaySoundEffect("lv1/3005/7");
        StartCoroutine(OnFinishWirePopup());
    }

    IEnumerator OnFinishWirePopup() {
        // Disabling the wire collider keeps the wire popup from being opened again.
        tranWire.GetComponent<BoxCollider2D>().enabled = false;
        itemSmoke.SetActive(false);
        tranWire.GetChild(0).gameObject.SetActive(false);
        tranWire.GetChild(1).gameObject.SetActive(true);
        GamePageManager.PlayParticle(EGameParticle.TOGETHER, tranWire.position);
        yield return new WaitForSeconds(1.5f);
        // kitGaiZi2 moves back in and is swapped for kitGaiZi1, then the first child of each
        // itemOuts entry is shown for the "out" step.
        kitGaiZi2.MoveIn(0, () => {
            kitGaiZi2.SetActive(false);
            kitGaiZi1.SetActive(true);
            for (int i = 0; i < itemOuts.Length; i++) {
                itemOuts[i].GetChild(0).gameObject.SetActive(true);
            }
        });
        yield return new WaitForSeconds(0.25f);
        // Restarts the jump loop that the earlier drags killed.
        JumpLuoSiDao();
    }

    public void OnClickScreenPopup() {
        computerTips.SetActive(false);
        // doneScreen is set in FinishScreenPopup, so the first click opens the puzzle popup and
        // later clicks the virus popup.
        if (doneScreen) {
            AudioManager.Instance.PlaySoundEffect("lv1/3005/9");
            BasePopUp.Show<VirusPopupController>("VirusPopup", boxScreen.transform);
        }
        else {
            AudioManager.Instance.PlaySoundEffect("lv1/3005/6");
            BasePopUp.Show<PuzzleScreenPopupController>("PuzzleScreenPopup", boxScreen.transform);
        }
    }

    public void FinishVirusPopup() {
        screenBright.SetActive(true);
        GamePageManager.PlayParticle(EGameParticle.TOGETHER, screenBright.transform.position);
        StartCoroutine(OnFinishVirusPopup());
    }

    IEnumerator OnFinishVirusPopup() {
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("lv1/3005/4");
        yield return new WaitForSeconds(2f);
        // 2.5 s after the virus popup finishes, the manager starts the next story scene.
        Manager.OnViewEnd();
    }

    public void FinishScreenPopup() {
        screenOK.SetActive(true);
        doneScreen = true;
        GamePageManager.PlayParticle(EGameParticle.TOGETHER, screenOK.transform.position);
        StartCoroutine(OnFinishScreenPopup());
    }

    IEnumerator OnFinishScreenPopup() {
        yield return new WaitForSeconds(0.5f);
        // The tips are shown again for the second screen click.
        computerTips.SetActive(true);
    }

}
