/*
 * Runs a wire-plugging popup in which a hand hint loops between two points to show the drag. When
 * a dragged wire reaches its hole, OnWireHoverHole shows the plugged version of that wire, plays a
 * particle there and removes the dragged copy. After six plugs, Complete blocks input, shows a
 * full-screen particle and closes the popup with a finish call to the view controller. OnToolBack
 * gives a released piece a short bounce.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

//连线
public class WireLinkPopupController : BasePopUp
{
    public RectTransform handTip;
    /// <summary>
    /// Wires plugged so far; the sixth completes the game.
    /// </summary>
    private int m_count = 0;

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();
        if (handTip)
        {
            handTip.gameObject.SetActive(true);
            handTip.anchoredPosition = new Vector2(-160f,18f);
            handTip.DOAnchorPos(new Vector2(-90f, -42f), 1f).SetLoops(-1, LoopType.Restart);
        }
    }
    //鼠标拖拽松手
    public void OnToolBack(RectTransform trans)
    {
        trans.DOKill();
        // Scale is reset before punching so an interrupted punch can't leave the piece off size;
        // the punch adds up to 0.1 with 5 vibrations over 1 s, and the end callback sets it back
        // to one.
        trans.localScale = Vector3.one;
        trans.DOPunchScale(Vector3.one * 0.1f, 1f, 5, 0.2f).OnComplete(() =>
        {
            trans.localScale = Vector3.one;
        });
    }
    
    public void OnWireHoverHole(CollisionTriggerTool tool)
    {
        // The plugged graphic is a sibling named after the wire plus "_1" (wire A uses A_1); if it
        // is missing, the next line throws.
        var pluggedWire = tool.transform.parent.Find(tool.name + "_1");
        pluggedWire.gameObject.SetActive(true);
        Image sprite = pluggedWire.GetComponent<Image>();
        sprite.enabled = true;
        AudioManager.Instance.PlaySoundEffect("effect/wire/particles");
        GamePageManager.gamePageInstance.togetherParticle.transform.position =
            tool.currentCollider.transform.position;
        GamePageManager.gamePageInstance.togetherParticle.Play();
        // The dragged wire is removed, so it adds to m_count only once.
        Destroy(tool.gameObject);

        m_count++;

        if(m_count == 6)
        {
            // Input is blocked at once, so no drag can start during the 3 s before Close.
            BlockLayer.Show("BlockLayer2");
            StartCoroutine(Complete());
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    IEnumerator Complete()
    {
        yield return new WaitForSeconds(1.5f);
        GamePageManager.PlayParticle(EGameParticle.QUANPING,Vector3.up*0.5f);
        
        yield return new WaitForSeconds(1.5f);
        BlockLayer.Remove();
        
        onCloseEvent.AddListener(() =>
        {
            ComputerManager.Instance.viewController.FinishWirePopup();
        });
        Close();
    }
}
