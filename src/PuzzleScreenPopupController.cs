/*
 * Runs a jigsaw popup. When shown, every piece under pickups flies for two seconds to the pose of
 * its same-named child under normals, then becomes draggable while a hand hint loops. A piece
 * dropped on its slot comes in through OnPartHover, which tweens it into place, returns it under
 * pickups at its recorded sibling index and counts it. When the count reaches the number of slots,
 * Complete blocks input, plays a full-screen particle and closes the popup with a finish call to
 * the view controller. ShowLight and HideLight fade a slot frame in and out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

//拼图
public class PuzzleScreenPopupController : BasePopUp
{
    [Space, SerializeField]
    public Transform pickups;
    public Transform normals;
    public RectTransform handTip;


    /// <summary>
    /// Pieces placed so far; the puzzle completes when this equals normals.childCount.
    /// </summary>
    int m_Count;
    bool m_isCompleted = false;
    List<Transform> m_Childs = new List<Transform>();
    /// <summary>
    /// Sibling index of each piece under pickups, keyed by name and taken before any piece moves,
    /// so a placed piece can be put back at the same drawing order; a duplicate name overwrites the
    /// earlier entry.
    /// </summary>
    Dictionary<string, int> SiblingIndex = new Dictionary<string, int>();

    protected override IEnumerator Start()
    {
        yield return base.Start();
    }

    protected override void OnUnlockContents()
    {
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < pickups.childCount; i++)
        {
            //初始化界面随机散开
            var child = pickups.GetChild(i);
            // Each piece needs a same-named child under normals; without one, target is null and
            // the tween lines below throw.
            var target = normals.Find(child.name);
            child.DOLocalMove(target.localPosition, 2f).SetEase(Ease.InOutQuart);
            child.DOScale(target.localScale, 2f);
            child.DOLocalRotate(target.localEulerAngles, 2f, RotateMode.FastBeyond360);
            // Dragging stays off during the two-second scatter, which matches the WaitForSeconds
            // below, so a piece can't be grabbed mid-tween.
            child.GetComponent<UGUIDrag>().enabled = false;
            m_Childs.Add(child);
            SiblingIndex[child.name] = child.GetSiblingIndex();
        }

        AudioManager.Instance.PlaySoundEffect("effect/Ice_Cracking");
        yield return new WaitForSeconds(2f);

        for (int i = 0; i < pickups.childCount; i++)
        {
            var child = pickups.GetChild(i);
            child.GetComponent<UGUIDrag>().enabled = true;
        }

        if (handTip)
        {
            handTip.gameObject.SetActive(true);
            handTip.anchoredPosition = new Vector2(-84f,-233f);
            handTip.DOAnchorPos(new Vector2(20f, 50f), 1.6f).SetLoops(-1, LoopType.Restart);
        }
    }

    //部件拖拽松手
    public void OnPartHover(CollisionTriggerTool tool)
    {
        Transform part = tool.transform;
        Transform dest = tool.currentCollider.transform;
        
        // Timeline from the drop: move during 0–0.5 s, grow to 1.2 during 0.5–1.0 s, then shrink
        // back to 1 and spin from 1.0 to 2.5 s.
        part.DOMove(dest.position, 0.5f);
        part.DOScale(Vector3.one*1.2f, 0.5f).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("effect/cracker_on");
        
        part.DOScale(Vector3.one, 1.5f).SetDelay(1f).SetEase(Ease.InBack);
        // Adding 720 degrees on z with FastBeyond360 spins the piece two extra full turns before
        // it settles at the slot's rotation.
        part.DOLocalRotate(dest.localEulerAngles + new Vector3(0f, 0f, 720f), 1.5f, RotateMode.FastBeyond360)
            .SetEase(Ease.InOutQuart).SetDelay(1)
            .OnComplete(() =>
            {
                part.SetParent(pickups);
                // Restores the index recorded in Init; a name missing from SiblingIndex throws
                // here.
                part.SetSiblingIndex(SiblingIndex[part.name]);
                GamePageManager.PlayParticle(EGameParticle.TOGETHER,dest.position);
                m_Count++;
                if (m_Count == normals.childCount)
                {
                    StartCoroutine(Complete());
                }
            });
        
        // The slot collider, drag component and trigger tool are removed, so the placed piece
        // can't be dropped again; the callbacks above still run because they only use part and
        // dest.
        Destroy(tool.currentCollider);
        Destroy(tool.drager);
        Destroy(tool);
    }

    void Sort()
    {
        m_Childs.Sort(delegate(Transform x, Transform y)
        {
            return string.Compare(x.name, y.name);
        });
        
        for (int i = 0; i < m_Childs.Count; i++)
        {
            if (m_Childs[i].parent == pickups)
            {
                m_Childs[i].SetSiblingIndex(i);
            }
        }
    }

    IEnumerator Complete()
    {
        // Input stays blocked for the 3.5 s before the popup closes and is released just before
        // Close.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(1f);
        
        yield return new WaitForSeconds(1f);
        GamePageManager.PlayParticle(EGameParticle.QUANPING,Vector3.up*0.5f);
        yield return new WaitForSeconds(1.5f);
        BlockLayer.Remove();
        onCloseEvent.AddListener(() =>
        {
            ComputerManager.Instance.viewController.FinishScreenPopup();
        });
        Close();
    }
    
    //点亮框
    public void ShowLight(Image sprite)
    {
        // Killing running tweens on the image first stops a pending delayed hide from fading it
        // out after this fade-in.
        sprite.DOKill();
        sprite.DOFade(1f, 0.2f);
    }

    //隐藏框
    public void HideLight(Image sprite)
    {
        sprite.DOKill();
        // The fade-out waits 0.4 s, so a ShowLight in that window cancels it and the frame stays
        // lit.
        sprite.DOFade(0f, 0.2f).SetDelay(0.4f);
    }
}
