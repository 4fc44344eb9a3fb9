/*
 * A puzzle popup. When shown, each piece under pickups tweens over 2 s to the pose of its
 * same-named child under normals, and dragging stays off until the tweens end. When a dragged
 * piece's trigger tool reports an overlap, OnPartHover snaps, spins and re-parents it and counts
 * it. Once every slot in normals is filled, Complete blocks input, plays a full-screen particle
 * and closes the popup, telling the makeup view controller on close.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using WFrame;

public class PuzzleBagPopupController : BasePopUp
{
    #region

    [Space] public Transform pickups;
    public Transform normals;

    private List<Transform> m_Childs = new List<Transform>();
    /// <summary>
    /// Keyed by piece name, so pickup names must be unique; a duplicate would overwrite the earlier
    /// index.
    /// </summary>
    private Dictionary<string, int> SiblingIndex = new Dictionary<string, int>();
    private int m_Count;
    private bool m_isCompleted;
    public RectTransform handTip;

    protected override IEnumerator Start()
    {
        yield return base.Start();
    }

    protected override void OnUnlockContents()
    {
    }

    #endregion

    #region Show Params

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();
        // Every pickup needs a child of the same name under normals; otherwise Find returns null
        // and the tweens below fail.
        for (int i = 0; i < pickups.childCount; i++)
        {
            var child = pickups.GetChild(i);
            var normal = normals.Find(child.name);
            child.DOLocalMove(normal.localPosition, 2f).SetEase(Ease.InOutQuart);
            child.DOScale(normal.localScale, 2f);
            child.DOLocalRotate(normal.localEulerAngles, 2f, RotateMode.FastBeyond360);
            child.GetComponent<UGUIDrag>().enabled = false;
            m_Childs.Add(child);
            SiblingIndex[child.name] = child.GetSiblingIndex();
        }
        yield return new WaitForSeconds(2);
        for (int i = 0; i < pickups.childCount; i++)
        {
            var child = pickups.GetChild(i);
            child.GetComponent<UGUIDrag>().enabled = true;
        }
        if (handTip)
        {
            handTip.gameObject.SetActive(true);
            // The hint runs from (-84, -233) to (-36, 140) every 1.6 s, restarting forever;
            // nothing in this class stops it.
            handTip.anchoredPosition = new Vector2(-84, -233);
            handTip.DOAnchorPos(new Vector2(-36, 140f), 1.6f).SetLoops(-1, LoopType.Restart);
        }
    }

    /// <summary>
    /// Timeline: move onto the collider over 0–0.5 s, grow to 1.2× over 0.5–1 s, then over 1–2.5 s
    /// shrink back to 1× while rotating to the target angles plus 720° (two extra turns). The
    /// collider, dragger and tool are destroyed straight away, so the piece cannot trigger twice,
    /// while the tweens keep their own reference to the transform.
    /// </summary>
    public void OnPartHover(CollisionTriggerTool tool)
    {
        var part = tool.transform;
        var dest = tool.currentCollider.transform;
        part.DOMove(dest.position, 0.5f);
        part.DOScale(Vector3.one * 1.2f, 0.5f).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/Click");
        part.DOScale(Vector3.one, 1.5f).SetDelay(1).SetEase(Ease.InBack);
        part.DOLocalRotate(dest.localEulerAngles + new Vector3(0, 0, 720), 1.5f, RotateMode.FastBeyond360)
            .SetEase(Ease.InOutQuart).SetDelay(1).OnComplete(() =>
            {
                part.SetParent(pickups);
                // Puts the piece back at the sibling index recorded in Init.
                part.SetSiblingIndex(SiblingIndex[part.name]);
                GamePageManager.gamePageInstance.togetherParticle.transform.position = dest.position;
                GamePageManager.gamePageInstance.togetherParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");

                m_Count++;
                // Finishes when the count equals the number of normals slots, so each slot must
                // receive exactly one piece.
                if (m_Count == normals.childCount)
                {
                    StartCoroutine(Complete());
                }
            });
        Destroy(tool.currentCollider);
        Destroy(tool.drager);
        Destroy(tool);
    }

    private void Sort()
    {
        // Orders by name; only pieces whose parent is pickups get their list position as sibling
        // index.
        m_Childs.Sort((x, y) => string.Compare(x.name, y.name));
        for (int i = 0; i < m_Childs.Count; i++)
        {
            if (m_Childs[i].parent == pickups)
            {
                m_Childs[i].SetSiblingIndex(i);
            }
        }
    }

    private IEnumerator Complete()
    {
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(.5f);
        GamePageManager.PlayParticle(EGameParticle.QUANPING, Vector3.up * 0.5f);
        yield return new WaitForSeconds(1.5f);
        // Added before Close, so it runs on close and removes the block layer shown at the start.
        onCloseEvent.AddListener(() =>
        {
            BlockLayer.Remove();
            MakeupManager.Instance.viewController.OnFinishToolBag();
        });
        Close();
    }

    #endregion
}
