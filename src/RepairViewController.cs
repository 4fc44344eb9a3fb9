/*
 * Handles the repair play view: the dress panel slides from a left anchor to the center, and four
 * drag tools each clear a set of marks on the dress. Hover callbacks from a CollisionTriggerTool
 * fade or animate the hovered spot, count it and hook a one-shot handler on the drag's return
 * tween. When the tool is dropped and returns, that handler marks the tool done in
 * RepairUIController once its counter reaches the target. Another tool opens a design popup whose
 * result replaces the dress shown in designDress.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using WFrame;

public class RepairViewController : BaseView
{
    private RepairManager Manager;
    private RepairUIController uiController;

    [Space] public Transform panelDress;
    public Transform layerDress;
    public Transform position_left;
    public Transform position_center;

    public Transform designDress;

    [Space] public Image dressBad;

    public Image dressOK;
    public ParticleSystem particleShower;

    /// <summary>
    /// Per-tool counts of cleared spots; each is compared against a fixed target (4, 3, 3 and 4) in
    /// the matching return handler.
    /// </summary>
    private int countMieHuoQi = 0;
    private int countQingJieJi = 0;
    private int countYunDou = 0;
    private int countZhenXian = 0;

    private void Start()
    {
        Manager = RepairManager.Instance;
        uiController = Manager.uiController;

        // Starts at the left anchor so OnEnter can tween it to the center over 0.5 s.
        panelDress.position = position_left.position;
        panelDress.localScale = position_left.localScale;
    }

    public void OnEnter()
    {

        Manager.PlayPageBgMusic();

        panelDress.DOMove(position_center.position, 0.5f);
        panelDress.DOScale(position_center.localScale, 0.5f);
    }

    public void OnExit()
    {
    }

    #region 第一个工具
    public void OnHoverToolMieHuoQi(CollisionTriggerTool tool)
    {
        RawImage img = tool.currentCollider.GetComponent<RawImage>();
        Color color = img.color;
        // Each hover call removes 0.02 alpha, so from an alpha of 1 the spot clears after about 48
        // calls, once alpha drops below 0.06.
        color.a -= 0.02f;
        img.color = color;
        ParticleSystem ps = tool.currentCollider.transform.GetChild(0).GetComponent<ParticleSystem>();
        ParticleSystem.MainModule mainModule = ps.main;
        // The child particle system takes the image's color, so its particles fade along with the
        // spot.
        mainModule.startColor = img.color;

        if (img.color.a < 0.06f)
        {
            countMieHuoQi++;
            // Destroying the collider stops further hover calls on this spot, so it is counted
            // only once.
            DestroyImmediate(tool.currentCollider);
            img.gameObject.SetActive(false);
            color.a = 0;
            img.color = color;
            // Removing before adding keeps a single subscription when several spots clear during
            // one drag.
            tool.drager.OnTweenOverAction -= OnToolMieHuoQiBack;
            tool.drager.OnTweenOverAction += OnToolMieHuoQiBack;
            tool.startDragVoicePath = null;
            GamePageManager.PlayParticle(EGameParticle.TOGETHER, img.transform.position);
        }
    }

    private void OnToolMieHuoQiBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolMieHuoQiBack;
        // Checked with ==, so the tool is marked done on the return that follows the fourth
        // cleared spot.
        if (countMieHuoQi == 4)
        {
            uiController.SetToolDone("ToolMieHuoQi");
        }
    }
    #endregion

    #region 第二个工具
    public void OnHoverToolQingJieJi(CollisionTriggerTool tool)
    {
        // Dragging stays off while the scripted motion runs and is turned back on at the end of
        // OnStartHoverToolQingJieJi.
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;

        // The tool passes over the collider's first four children, 0.4 s each; with fewer children
        // no moves are added.
        if (col.childCount >= 4)
        {
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f));
            seq.Append(tool.drager.dragTarget.DOMove(col.GetChild(3).position, 0.4f));
        }

        seq.Play();

        seq.OnComplete(delegate ()
        {
            tool.startDragVoicePath = null;
            StartCoroutine(OnStartHoverToolQingJieJi(tool));
        });
    }

    IEnumerator OnStartHoverToolQingJieJi(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");

        Transform col = tool.currentCollider.transform;
        RectTransform target = tool.drager.dragTarget;
        // Expects the dirt image on the collider's parent and a child named water under the
        // grandparent.
        Transform parent = col.parent.parent;
        UGUIDrag drager = tool.drager;
        Image imgDirt = col.parent.GetComponent<Image>();
        Image imgWater = parent.Find("water").GetComponent<Image>();
        Vector3 offset = drager.orginToTriggerOffset + new Vector3(0.5f, 0.5f, 0);

        target.DOMove(col.position + offset, 0.5f);
        yield return new WaitForSeconds(0.5f);

        AudioManager.Instance.PlaySoundEffect("effect/spray");
        particleShower.gameObject.SetActive(true);
        particleShower.Play();

        // Two spray passes: the first fades dirt and water to half, the second takes dirt to 0 and
        // water to 1. With 0.5 s steps the coroutine runs about 2.5 s before input returns.
        float interval = 0.5f;
        imgDirt.DOFade(0.5f, interval);
        imgWater.DOFade(0.5f, interval);
        yield return new WaitForSeconds(interval);

        particleShower.gameObject.SetActive(false);
        particleShower.Stop();
        yield return new WaitForSeconds(interval);

        AudioManager.Instance.PlaySoundEffect("effect/spray");
        particleShower.gameObject.SetActive(true);
        particleShower.Play();
        imgDirt.DOFade(0f, interval);
        imgWater.DOFade(1f, interval);
        yield return new WaitForSeconds(interval);

        particleShower.gameObject.SetActive(false);
        particleShower.Stop();
        yield return new WaitForSeconds(interval);

        imgDirt.gameObject.SetActive(false);

        GamePageManager.PlayParticle(EGameParticle.TOGETHER, imgWater.transform.position);

        countQingJieJi++;
        drager.OnTweenOverAction -= OnToolQingJieJiBack;
        drager.OnTweenOverAction += OnToolQingJieJiBack;
        // The handler is attached before BackPosition, so it fires when the return tween finishes.
        drager.BackPosition();

        tool.enabled = true;
        tool.SetDragEnable(true);

        yield return new WaitForSeconds(0);
        BlockLayer.Remove();
    }

    private void OnToolQingJieJiBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolQingJieJiBack;
        if (countQingJieJi == 3)
        {
            uiController.SetToolDone("ToolQingJieJi");
        }
    }
    #endregion

    #region 第三个工具
    public void OnHoverToolYunDou(CollisionTriggerTool tool)
    {
        Image img = tool.currentCollider.transform.parent.GetComponent<Image>();
        Color color = img.color;
        color.a -= 0.01f;
        img.color = color;

        // At 0.01 per call with a 0.02 threshold, a spot starting at alpha 1 clears after about 99
        // hover calls.
        if (img.color.a < 0.02f)
        {
            countYunDou++;
            DestroyImmediate(tool.currentCollider);
            img.gameObject.SetActive(false);
            color.a = 0;
            img.color = color;
            tool.drager.OnTweenOverAction -= OnToolYunDouBack;
            tool.drager.OnTweenOverAction += OnToolYunDouBack;
            tool.startDragVoicePath = null;
            GamePageManager.PlayParticle(EGameParticle.TOGETHER, img.transform.position);
        }
    }

    private void OnToolYunDouBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolYunDouBack;

        if (countYunDou == 3)
        {
            // On the third cleared spot the repaired dress fades in over 0.5 s while the damaged
            // one fades out over 1 s.
            dressOK.DOFade(1f, 0.5f);
            dressBad.DOFade(0, 1f);

            uiController.SetToolDone("ToolYunDou");
        }
    }

    #endregion

    #region 第四个工具
    public void OnHoverToolZhenXian(CollisionTriggerTool tool)
    {
        // Dragging stays off until the stitching sequence's completion callback turns it back on.
        tool.enabled = false;
        tool.SetDragEnable(false);

        Sequence seq = DOTween.Sequence();
        Transform col = tool.currentCollider.transform;
        seq.Play();

        seq.OnComplete(delegate () { StartCoroutine(OnStartHoverToolZhenXian(tool)); });
    }

    IEnumerator OnStartHoverToolZhenXian(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");

        Transform col = tool.currentCollider.transform;
        RectTransform target = tool.drager.dragTarget;
        Transform parent = col.parent;
        UGUIDrag drager = tool.drager;
        Image imgCrack = parent.GetComponent<Image>();

        Sequence seq = DOTween.Sequence();
        Vector3 offset = tool.drager.orginToTriggerOffset;
        // Stitch points are the children of the collider's first child; the tool visits them in
        // order at 0.2 s each, and duration sums those steps, so 5 points give 1.0 s.
        Transform positions = col.GetChild(0);
        float duration = 0;

        string effect = "effect/sewing";
        // The sewing sound is started as music so it can be stopped by path when the stitching
        // ends.
        AudioManager.Instance.PlayMusic(effect);
        for (int i = 0; i < positions.childCount; i++)
        {
            duration += 0.2f;
            seq.Append(tool.drager.dragTarget.DOMove(positions.GetChild(i).position + offset,
                0.2f));
        }

        seq.OnComplete(delegate ()
        {
            AudioManager.Instance.StopMusicByPath(effect);
            parent.gameObject.SetActive(false);

            GamePageManager.PlayParticle(EGameParticle.TOGETHER, imgCrack.transform.position);

            countZhenXian++;
            drager.OnTweenOverAction -= OnToolZhenXianBack;
            drager.OnTweenOverAction += OnToolZhenXianBack;
            drager.BackPosition();

            tool.enabled = true;
            tool.SetDragEnable(true);


            BlockLayer.Remove();
        });

        seq.Play();
        imgCrack.DOFade(0f, duration + 0.5f);

        yield return new WaitForSeconds(duration);
    }

    private void OnToolZhenXianBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolZhenXianBack;
        // IsToolDone keeps the voice line and SetToolDone from repeating on later returns.
        if (countZhenXian == 4 && !uiController.IsToolDone("ToolZhenXian"))
        {
            AudioManager.Instance.PlaySoundEffect("lv5/5");
            uiController.SetToolDone("ToolZhenXian");
        }
    }
    #endregion

    #region 第五个工具
    public void OnClickToolDiyDress(GameObject tool)
    {
        BasePopUp.Show<DesignDressPopupController>("DesignDressPopup", tool.transform);
    }

    public void FinishDiyDress(bool done, Transform design)
    {
        // Old designs under designDress are destroyed before the new one is parented there.
        if (designDress.childCount > 0)
        {
            for (int i = 0; i < designDress.childCount; i++)
            {
                Transform child = designDress.GetChild(i);
                if (null != child)
                {
                    DestroyImmediate(child.gameObject);
                }
            }
        }

        layerDress.gameObject.SetActive(false);

        design.SetParent(designDress);
        // Resetting scale, position and rotation fits the design to the designDress slot whatever
        // its previous parent was.
        design.localScale = Vector3.one;
        design.localPosition = Vector3.zero;
        design.localEulerAngles = Vector3.zero;

        StartCoroutine(OnFinishDiyDress(done, design));
    }

    IEnumerator OnFinishDiyDress(bool done, Transform design)
    {
        yield return new WaitForSeconds(0);

        uiController.SetToolDone("ToolDiyDress");
    }
    #endregion 第五个工具
}
