/*
 * Runs the dressup model scene: it shows the model with an entry animation and reacts to each
 * bench tool. Every tool handler changes sprites on the model, plays particles or sounds, then
 * calls uiController.SetToolDone with a tool name. DressupUIController uses those calls to detect
 * when all tools are finished and then calls OnToolAllDone here. The hover handlers accumulate
 * progress in counters across repeated calls. The makeup tool switches the model into makeup mode
 * and opens uiDesign until OnToolMakeupDone switches it back.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WFrame;
using WFrame.GAMEKIT;

public class DressupViewController : BaseView
{
    private DressupManager Manager;
    private DressupUIController uiController;

    [Space]
    public DressupDesignUIController uiDesign;

    [Space]
    public GameObject viewPanel;
    public GameObject layerModel;
    public MakeupModel kitMakeup;
    public SpriteRenderer spBackground;
    public SpriteRenderer spModelBackground;

    [Space]
    [Header("头发部分")]
    public Transform[] hairs;
    /// <summary>
    /// Counts hover calls toward the next hair stage and resets to 0 at each step.
    /// </summary>
    private int m_hoverHairTick = 0;
    /// <summary>
    /// Index into hairs of the hair currently shown.
    /// </summary>
    private int m_hairShowIndex = 0;

    [Space]
    public SpriteRenderer dressDefault;
    public SpriteRenderer dressClone;

    public SpriteRenderer shoeDefault;
    public SpriteRenderer shoeClone;

    public GameObject bagDefault;

    /// <summary>
    /// Number of mask pieces faded out completely.
    /// </summary>
    private int countMabu = 0;

    /// <summary>
    /// Keeps the model background activation to the first entry only.
    /// </summary>
    private bool effectEnterPlayed = false;

    [Space]
    public GameObject[] itemNecklaces;

    void Start()
    {
        // Both objects start hidden until OnEnter activates them.
        viewPanel.SetActive(false);
        layerModel.SetActive(false);

        Manager = DressupManager.Instance;
        uiController = Manager.uiController;
    }

    #region 实现接口

    public void OnEnter()
    {
        Manager.PlayPageBgMusic();

        viewPanel.SetActive(true);
        layerModel.SetActive(true);

        // 模特入场动画
        ActionKit act = layerModel.GetComponent<ActionKit>();
        if (null != act)
        {
            act.MoveIn(0, () =>
            {
                // The MoveIn callback fires on every entry, but the flag makes this step one-shot.
                if (!effectEnterPlayed)
                {
                    effectEnterPlayed = true;
                    spModelBackground.gameObject.SetActive(true);
                }
            });
        }
    }

    public void OnExit()
    {
        viewPanel.SetActive(false);
        layerModel.SetActive(false);
    }

    #endregion

    #region 面具道具

    public void OnHoverToolMabu(CollisionTriggerTool tool)
    {
        // Each call lowers the touched sprite's alpha by 0.05. From full opacity, about 19 calls
        // push it below 0.06 (1 - 19 × 0.05 = 0.05).
        SpriteRenderer sprite = tool.currentCollider.GetComponent<SpriteRenderer>();
        Color spColor = sprite.color;
        spColor.a -= 0.05f;
        sprite.color = spColor;

        if (sprite.color.a < 0.06f)
        {
            countMabu++;
            // Destroying the collider stops this piece from triggering further hovers. Alpha is
            // then forced to exactly 0.
            DestroyImmediate(tool.currentCollider);
            sprite.gameObject.SetActive(false);
            spColor.a = 0;
            sprite.color = spColor;

            // Removing before adding keeps a single subscription even if several pieces finish
            // during one drag.
            tool.drager.OnTweenOverAction -= OnToolMabuBack;
            tool.drager.OnTweenOverAction += OnToolMabuBack;
            tool.startDragVoicePath = null;

            GamePageManager.PlayParticle(EGameParticle.TOGETHER, sprite.transform.position);
        }
    }

    void OnToolMabuBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolMabuBack;
        // Completion is checked when the dragged tool finishes tweening back. The tool is marked
        // done only when exactly three pieces have been cleared.
        if (countMabu == 3)
        {
            uiController.SetToolDone("ToolTowel");
        }

    }

    #endregion

    #region 头发道具

    public void OnHoverHair(CollisionTriggerTool tool)
    {

        // Hover progress stops once the last hair stage is showing.
        if (m_hairShowIndex >= hairs.Length - 1)
        {
            return;
        }

        if (m_hoverHairTick > 150)
        {
            return;
        }

        m_hoverHairTick++;

        // Every 150 hover calls advance one stage. With four hairs, reaching the last one takes
        // 450 calls.
        if (m_hoverHairTick == 150)
        {
            m_hairShowIndex++;
            m_hoverHairTick = 0;

            if (m_hairShowIndex <= hairs.Length - 1)
            {
                // The particle always plays at the first hair's position, whatever stage is shown.
                GamePageManager.PlayParticle(EGameParticle.QUANPINGSMALL, hairs[0].transform.position);

                hairs[m_hairShowIndex - 1].gameObject.SetActive(false);
                hairs[m_hairShowIndex].gameObject.SetActive(true);
                // Only on reaching the final stage is the tool marked done, and that happens when
                // it returns after the drag.
                if (m_hairShowIndex == hairs.Length - 1)
                {
                    tool.drager.OnTweenOverAction -= OnToolHairBack;
                    tool.drager.OnTweenOverAction += OnToolHairBack;
                    tool.startDragVoicePath = null;
                }
            }
        }
    }

    void OnToolHairBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolHairBack;
        uiController.SetToolDone("ToolHair");
    }
    #endregion

    #region 衣服道具

    public void OnHoverDress(CollisionTriggerTool tool)
    {
        uiController.HideHandTip();
        // The tool is disabled and sent back at once, so the swap happens a single time.
        tool.enabled = false;
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        AudioManager.Instance.PlaySoundEffect("UI/button");
        dressDefault.gameObject.SetActive(false);
        dressClone.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        // The clone scales to 1 over 0.5 s. The particle then plays at the hidden default's
        // position, and the tool is marked done 1 s later.
        seq.Append(dressClone.transform.DOScale(1f, 0.5f));
        seq.OnComplete(() =>
        {
            // 展示粒子特效
            GamePageManager.PlayParticle(EGameParticle.TOGETHER, dressDefault.transform.position);

            StartCoroutine(OnDressToolFinish());
        });
        seq.Play();
    }

    void OnDressToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnDressToolBack;
    }

    IEnumerator OnDressToolFinish()
    {
        yield return new WaitForSeconds(1f);
        uiController.SetToolDone("ToolDress");
    }

    #endregion

    #region 鞋子道具

    public void OnHoverShoe(CollisionTriggerTool tool)
    {
        // This follows the same flow as the dress tool, using the shoe sprites and "ToolShoe".
        Manager.uiController.HideHandTip();

        tool.enabled = false;
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        AudioManager.Instance.PlaySoundEffect("UI/button");
        shoeDefault.gameObject.SetActive(false);
        shoeClone.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Append(shoeClone.transform.DOScale(1f, 0.5f));
        seq.OnComplete(() =>
        {
            // 展示粒子特效
            GamePageManager.PlayParticle(EGameParticle.TOGETHER, shoeDefault.transform.position);

            StartCoroutine(OnShoeToolFinish());
        });
        seq.Play();
    }

    void OnShoeToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnShoeToolBack;
    }

    IEnumerator OnShoeToolFinish()
    {
        yield return new WaitForSeconds(1f);
        uiController.SetToolDone("ToolShoe");
    }

    #endregion

    #region 包包道具
    public void OnUpdateBagActive()
    {
        // Each call toggles the bag. The tool is marked done 1 s after the first toggle, while it
        // is not yet done.
        bagDefault.SetActive(!bagDefault.activeSelf);

        if (!uiController.IsToolDone("ToolBag"))
        {
            StartCoroutine(OnFinishToolBag());
        }
    }

    IEnumerator OnFinishToolBag()
    {
        yield return new WaitForSeconds(1f);
        uiController.SetToolDone("ToolBag");
    }

    #endregion

    /// <summary>
    /// Called from DressupUIController when the first bench is complete. It hides the model
    /// background and slides the model out.
    /// </summary>
    public void OnToolAllDone()
    {
        spModelBackground.gameObject.SetActive(false);
        layerModel.GetComponent<ActionKit>().MoveOut();
    }

    #region Necklace
    public void OnHoverNecklace(CollisionTriggerTool tool)
    {
        uiController.HideHandTip();
        tool.enabled = false;
        tool.SetDragEnable(false);
        // After disabling the tool, the hover path shares the click path.
        tool.drager.BackPosition();
        OnClickNecklace();
    }

    public void OnClickNecklace()
    {
        StartCoroutine(OnNecklaceDone());
    }

    private IEnumerator OnNecklaceDone()
    {
        BlockLayer.Show("BlockLayer2");
        // Every necklace item is toggled. Only items that become visible get a particle and a 0.8
        // s pause, so showing three items takes 2.4 s. Hiding items adds no wait.
        foreach (var item in itemNecklaces)
        {
            bool visible = item.activeSelf;
            item.SetActive(!visible);
            if (!visible)
            {
                // 展示粒子特效
                GamePageManager.PlayParticle(EGameParticle.TOGETHER, item.transform.position);
                yield return new WaitForSeconds(0.8f);
            }
        }
        BlockLayer.Remove();

        // The sound and the done mark happen only the first time. Later clicks just toggle the
        // items.
        if (!uiController.IsToolDone("ToolNecklace"))
        {
            AudioManager.Instance.PlaySoundEffect("lv1/8");
            yield return new WaitForSeconds(0.5f);
            uiController.SetToolDone("ToolNecklace");
        }
    }
    #endregion

    #region Lipstick
    public void OnClickToolMakeup(GameObject tool)
    {
        // The bench is hidden before the model switches to makeup mode.
        uiController.ToggleBench(false);
        StartCoroutine(StartLayerMakeup());
    }

    IEnumerator StartLayerMakeup()
    {
        BlockLayer.Show("BlockLayer2");

        kitMakeup.SwitchToModelMakeup();

        yield return new WaitForSeconds(1f);

        // The design widget slides in and is entered only in its completion callback. The block
        // layer is removed right after the slide starts.
        uiDesign.kitWidget.MoveIn(0f, delegate
        {
            uiDesign.OnEnter();
            uiDesign.ShowDefaultSidebar();
        });
        BlockLayer.Remove();
    }

    public void OnToolMakeupDone(bool done)
    {
        // With done false, the model and bench are still restored, but ToolMakeup is not marked.
        StartCoroutine(FinishLayerMakeup(done));
    }

    IEnumerator FinishLayerMakeup(bool done)
    {
        BlockLayer.Show("BlockLayer2");

        kitMakeup.SwitchToModelDressup();
        uiController.ToggleBench(true);
        yield return new WaitForSeconds(1f);

        if (done)
        {
            if (!uiController.IsToolDone("ToolMakeup"))
            {
                uiController.SetToolDone("ToolMakeup");
            }
        }
        BlockLayer.Remove();
    }
    #endregion
}
