/*
 * Animates a juice bottle: opening jumps and flips the cap, and the parent drag's tween-over event
 * brings it back. Pouring tilts the bottle, runs the water particles for a fixed time, then stops
 * them. Start captures the cap position and particle color; mActionSeq holds the running pour so a
 * new pour or hide cancels it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class JuiceBottle : MonoBehaviour
{
    public RectTransform itemCap;
    public Image itemBottle;
    public ParticleSystem water;

    private Vector3 capOriginalPosition;
    private Sequence mActionSeq;

    /// <summary>
    /// The sprite lives on itemBottle's first child, while color tints itemBottle itself.
    /// </summary>
    public Sprite bottle
    {
        get { return itemBottle.transform.GetChild(0).GetComponent<Image>().sprite; }
        set { itemBottle.transform.GetChild(0).GetComponent<Image>().sprite = value; }
    }

    public Color color
    {
        get { return itemBottle.color; }
        set { itemBottle.color = value; }
    }

    private void Start()
    {
        if(null != itemCap)
        {
            capOriginalPosition = itemCap.anchoredPosition;
        }
        if(null != water)
        {
            ParticleSystem.MainModule mainModule = water.main;
            // The water takes the tint read at Start; later color changes do not reach the
            // particles.
            mainModule.startColor = color;
        }
    }

    public void OnOpenBottle()
    {
        float duration = 0.5f;
        RectTransform targetRect = itemCap;

        // Stops any cap tween still running so the new jump and rotation do not fight it.
        targetRect.DOKill();
        targetRect.DOJumpAnchorPos(new Vector2(-12, 0), 100, 1, duration);
        targetRect.DORotate(new Vector3(0, 0, 180), duration);
        AudioManager.Instance.PlaySoundEffect("effect/jar");

        UGUIDrag drag = targetRect.parent.GetComponent<UGUIDrag>();
        // Removing before adding keeps a single subscription however many times the bottle is
        // opened.
        drag.OnTweenOverAction -= OnCloseBottle;
        drag.OnTweenOverAction += OnCloseBottle;
    }

    public void OnCloseBottle(UGUIDrag drag)
    {
        float duration = 0.5f;
        RectTransform targetRect = itemCap;

        targetRect.DOKill();
        // Returns to the anchored position captured in Start.
        targetRect.DOJumpAnchorPos(capOriginalPosition, 100, 1, duration);
        targetRect.DORotate(new Vector3(0, 0, 0), duration).OnComplete(delegate ()
        {
            
        });
    }

    public void OnShowParticleWater(System.Action callback)
    {
        if (null == water)
        {
            return ;
        }
        if (null != mActionSeq)
            mActionSeq.Kill();

        AudioManager.Instance.PlaySoundEffect("effect/pouring");
        mActionSeq = DOTween.Sequence();
        mActionSeq.Append(itemBottle.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -60), 0.2f).OnComplete(delegate ()
          {
              water.gameObject.SetActive(true);
              water.Play();
          }));
        // The pour lasts 0.2 s of tilt plus 1.5 s of water before the hide and callback run.
        mActionSeq.AppendInterval(1.5f);
        mActionSeq.AppendCallback(delegate ()
        {
            OnHideParticleWater();
            if (null != callback)
                callback();
        });
        mActionSeq.Play();
    }

    public void OnHideParticleWater()
    {
        if (null == water)
        {
            return;
        }
        // Killing the sequence here means a hide during a pour also drops its pending callback.
        if (null != mActionSeq)
            mActionSeq.Kill();
        water.Stop();
        water.gameObject.SetActive(false);
    }
}
