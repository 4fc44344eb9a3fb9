/*
 * A puzzle popup like the bag puzzle, with its own sounds and hint path. When shown, each piece
 * under pickups tweens over 2 s to the pose of its same-named child under normals, and dragging
 * unlocks afterwards. OnPartHover snaps each placed piece, re-parents it and counts it. Once every
 * normals slot is filled, Complete slides in the camera body, waits for that tween, plays a small
 * full-screen particle, removes the input block and closes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WFrame;

public class PuzzleCameraPopupController : BasePopUp
{
    #region

    [Space] public ActionKit kitCameraBody;
    public Transform pickups;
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
        for (int i = 0; i < pickups.childCount; i++)
        {
            var child = pickups.GetChild(i);
            // Every pickup needs a same-named child under normals; otherwise Find returns null.
            var normal = normals.Find(child.name);
            child.DOLocalMove(normal.localPosition, 2f).SetEase(Ease.InOutQuart);
            child.DOScale(normal.localScale, 2f);
            child.DOLocalRotate(normal.localEulerAngles, 2f, RotateMode.FastBeyond360);
            child.GetComponent<UGUIDrag>().enabled = false;
            m_Childs.Add(child);
            SiblingIndex[child.name] = child.GetSiblingIndex();
        }
        AudioManager.Instance.PlaySoundEffect("effect/Ice_Cracking");
        yield return new WaitForSeconds(2);
        for (int i = 0; i < pickups.childCount; i++)
        {
            var child = pickups.GetChild(i);
            child.GetComponent<UGUIDrag>().enabled = true;
        }
        if (handTip)
        {
            handTip.gameObject.SetActive(true);
            handTip.anchoredPosition = new Vector2(-84, -233);
            // The hint loops from (-84, -233) to (20, 50) every 1.6 s and is never stopped here.
            handTip.DOAnchorPos(new Vector2(20, 50f), 1.6f).SetLoops(-1, LoopType.Restart);
        }
    }

    /// <summary>
    /// Same timeline as the bag puzzle: move in 0.5 s, grow to 1.2× after 0.5 s, then from 1 s
    /// shrink and turn an extra 720° over 1.5 s. The tool, dragger and collider are destroyed at
    /// once, so a piece is counted only once.
    /// </summary>
    public void OnPartHover(CollisionTriggerTool tool)
    {
        var part = tool.transform;
        var dest = tool.currentCollider.transform;
        part.DOMove(dest.position, 0.5f);
        part.DOScale(Vector3.one * 1.2f, 0.5f).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("effect/cracker_on");
        part.DOScale(Vector3.one, 1.5f).SetDelay(1).SetEase(Ease.InBack);
        part.DOLocalRotate(dest.localEulerAngles + new Vector3(0, 0, 720), 1.5f, RotateMode.FastBeyond360)
            .SetEase(Ease.InOutQuart).SetDelay(1).OnComplete(() =>
            {
                part.SetParent(pickups);
                part.SetSiblingIndex(SiblingIndex[part.name]);
                GamePageManager.PlayParticle(EGameParticle.TOGETHER, dest.position);

                m_Count++;
                // The popup completes only when every slot under normals has been filled once.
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
        // Orders by name; only pieces still parented to pickups receive their list position as
        // sibling index.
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
        yield return new WaitForSeconds(1);
        kitCameraBody.MoveIn(0);
        // Waits the full length of the camera body's move-in before the next 1 s pause.
        yield return new WaitForSeconds(kitCameraBody.duration);
        yield return new WaitForSeconds(1);
        GamePageManager.PlayParticle(EGameParticle.QUANPINGSMALL, Vector3.up * 0.5f);
        yield return new WaitForSeconds(1.5f);
        // The block is removed before Close, unlike the bag puzzle, which removes it in a close
        // listener.
        BlockLayer.Remove();
        onCloseEvent.AddListener(() =>
        {

        });
        Close();
    }

    public void ShowLight(Image sprite)
    {
        // Killing running tweens first stops a pending delayed fade-out from overriding this
        // fade-in.
        sprite.DOKill();
        sprite.DOFade(1, 0.2f);
    }
    public void HideLight(Image sprite)
    {
        sprite.DOKill();
        // After a 0.4 s delay the light fades out over 0.2 s; a ShowLight call in between cancels
        // it.
        sprite.DOFade(0, 0.2f).SetDelay(0.4f);
    }

    #endregion
}
