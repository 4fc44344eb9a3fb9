/*
 * Runs the play view of the makeup level: it shows and hides the panel and model and answers each
 * dragged or clicked tool by changing the model's objects and sprites. Hair steps through a
 * sequence of hair objects while a tool hovers, dress and shoe swap in scaled clones, the necklace
 * toggles its items, and lipstick goes through a choice popup to either a draggable lipstick or a
 * mouth popup. Each result is reported by tool name, such as ToolHair or Lipstick, through the UI
 * controller's SetToolDone.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MakeupViewController : BaseView {

    MakeupManager Manager;
    MakeupUIController uiController;

    [Space(10)]
    public GameObject viewPanel;

    #region 头发部分

    [Header("头发部分")]
    public Transform[] hairs;

    /// <summary>
    /// Counts hover calls toward the next hair stage and restarts at 0 each time a stage advances.
    /// </summary>
    private int m_hoverHairTick = 0;
    /// <summary>
    /// Index of the hair stage currently shown, starting at 0.
    /// </summary>
    private int m_hairShowIndex = 0;

    [Space(20)]
    public ProgressBar proBar;

    #endregion

    #region 嘴唇部分

    [Space(30)]
    public GameObject layerModel;
    public Transform layerMakeup;
    public WFrame.BenchTool toolLipstick;
    private GameObject layerLipstick;

    #endregion

    #region 衣服部分

    [Space(40)]
    public SpriteRenderer dressDefault;
    public SpriteRenderer dressClone;
    public SpriteRenderer dressMakeup;

    public SpriteRenderer shoeDefault;
    public SpriteRenderer shoeClone;

    #endregion

    #region 项链部分

    [Space(40)]
    public GameObject[] itemNecklaces;

    #endregion

    #region 口红钢笔

    public WFrame.ActionKit kitToolLipstick;
    public GameObject benchToolLip;
    public RenderTexturePainter lip_canvas;
    /// <summary>
    /// Local position the lipstick is put back to before each drag, saved when it moves in.
    /// </summary>
    private Vector3 toolOriginalPosition;

    #endregion

    void Start ()
    {
        this.viewPanel.SetActive (false);
        this.layerModel.SetActive (false);

        this.Manager = MakeupManager.Instance;
        this.uiController = this.Manager.uiController;

        // 拖动口红的返回
        this.kitToolLipstick.GetComponent<UGUIDrag> ().OnPrevBeginDragAction += this.OnPrevBeginDragAction;
        // Dragging stays off until FinishToolLipstick has moved the lipstick in.
        this.kitToolLipstick.GetComponent<UGUIDrag> ().enabled = false;
    }

    public void OnEnter ()
    {
        this.Manager.PlayPageBgMusic ();

        this.viewPanel.SetActive (true);
        this.layerModel.SetActive (true);

        WFrame.ActionKit kit = this.layerModel.GetComponent<WFrame.ActionKit> ();
        if (null != kit) {
            kit.MoveIn ();
        }
    }

    public void OnExit ()
    {
        this.viewPanel.SetActive (false);
        this.layerModel.SetActive (false);
    }

    public void ModelMoveOut ()
    {
        // The background sprite is hidden before the model slides to x = 6 over 1 second; the UI
        // controller waits 2 seconds after this call before ending play.
        Transform bg = this.layerModel.transform.Find ("BGSprite");
        if (null != bg) {
            bg.gameObject.SetActive (false);
        }

        this.layerModel.transform.DOMoveX (6f, 1f);
    }

    protected override void OnSidebarToolBack (UGUIDrag drager)
    {
        // LipDiy1 opens the mouth popup on its drag target instead of reloading the sidebar; any
        // other tool reloads the sidebar from its own SidebarData.
        if (drager.name == "LipDiy1") {
            // hard code
            BasePopUp.Show<LisptickPopupController> ("MakeupMouthPopup", drager.dragTarget);
        } else {
            WFrame.SidebarData data = drager.gameObject.GetComponent<WFrame.SidebarData> ();
            this.uiController.SwitchToSidebar ();
            this.uiController.ReloadSidebar (data);
        }
    }

    // 显示/隐藏 进度条
    public void ShowProgress (bool visible)
    {
        if (this.proBar.gameObject.activeSelf != visible) {
            this.proBar.gameObject.SetActive (visible);
        }
    }

    #region 头发逻辑

    public void OnHoverHair (CollisionTriggerTool tool)
    {
        // The progress bar appears only while a later hair stage remains.
        if (this.m_hairShowIndex < this.hairs.Length - 1) {
            this.ShowProgress (true);
        }

        if (this.m_hoverHairTick > 75) {
            return;
        }

        this.m_hoverHairTick++;
        // Each stage needs 75 hover calls: on the 75th the index advances and the tick restarts.
        // With 4 hair entries, progress goes 1/3, 2/3, 1 over 225 calls.
        if (this.m_hoverHairTick == 75) {
            this.m_hairShowIndex++;
            this.m_hoverHairTick = 0;

            if (this.m_hairShowIndex <= this.hairs.Length - 1) {
                
                // The particle plays 2 units above the first hair object, whatever stage is
                // showing.
                Vector3 particlePos = this.hairs [0].transform.position;
                particlePos.y += 2f;
                GamePageManager.PlayParticle (EGameParticle.TOGETHER, particlePos);

                // The float cast avoids integer division; index 2 of 4 hairs gives 2/3.
                this.proBar.progress = (float)this.m_hairShowIndex / (this.hairs.Length - 1);
                this.hairs [this.m_hairShowIndex - 1].gameObject.SetActive (false);
                this.hairs [this.m_hairShowIndex].gameObject.SetActive (true);

                if (this.m_hairShowIndex == this.hairs.Length - 1) {
                    tool.drager.OnTweenOverAction -= this.OnToolHairBack;
                    tool.drager.OnTweenOverAction += this.OnToolHairBack;
                    tool.startDragVoicePath = null;

                    // After a 0.18 second delay a particle plays on the bar, but only if the bar
                    // is still visible.
                    Sequence mySequence = DOTween.Sequence ();
                    mySequence.SetDelay (0.18f);
                    mySequence.OnComplete (delegate() {
                        if (this.proBar.gameObject.activeSelf) {
                            GamePageManager.PlayParticle (EGameParticle.TOGETHER, this.proBar.bar.position);
                        }
                    });
                    mySequence.Play ();
                }
            }
        }
    }

    // 头发工具回调
    void OnToolHairBack (UGUIDrag drager)
    {
        // Runs when the hair tool's return tween ends after the last stage; it unsubscribes itself
        // so it fires once, then hides the bar and marks ToolHair done.
        this.ShowProgress (false);

        AudioManager.Instance.PlaySoundEffect ("lv1/6");
        drager.OnTweenOverAction -= this.OnToolHairBack;
        this.uiController.SetToolDone ("ToolHair");
    }

    #endregion

    #region 连衣裙&鞋

    public void OnDressToolStart (GameObject tool)
    {
        Vector3 endPos = this.dressDefault.transform.position;
        endPos.y += 1f;
        this.uiController.ShowHandTip (tool.transform.position, endPos);
    }

    public void OnShoeToolStart (GameObject tool)
    {
        this.uiController.ShowHandTip (tool.transform.position, this.shoeDefault.transform.position);
    }

    public void OnHoverDress (CollisionTriggerTool tool)
    {
        this.uiController.HideHandTip ();

        // The tool is disabled and sent back so it cannot start the swap a second time.
        tool.enabled = false;
        tool.SetDragEnable (false);
        tool.drager.BackPosition ();
        AudioManager.Instance.PlaySoundEffect ("UI/button");

        // Both the makeup and default dress are hidden and the clone shown; the clone scales to 1
        // over 0.5 seconds, then the particle and the finish coroutine run.
        this.dressMakeup.gameObject.SetActive (false);
        this.dressDefault.gameObject.SetActive (false);
        this.dressClone.gameObject.SetActive (true);

        Sequence mySequence = DOTween.Sequence ();
        mySequence.Append (this.dressClone.transform.DOScale (1f, 0.5f));
        mySequence.OnComplete (delegate() {
            GamePageManager.PlayParticle (EGameParticle.TOGETHER, this.dressDefault.transform.position);
            StartCoroutine (this.OnDressToolFinish ());
        });
        mySequence.Play ();
    }

    void OnDressToolBack (UGUIDrag drager)
    {
        drager.OnTweenOverAction -= this.OnDressToolBack;
    }

    IEnumerator OnDressToolFinish ()
    {
        AudioManager.Instance.PlaySoundEffect ("lv1/7");
        yield return new WaitForSeconds (1f);

        this.uiController.SetToolDone ("ToolDress");
    }

    public void OnHoverShoe (CollisionTriggerTool tool)
    {
        Manager.uiController.HideHandTip ();

        tool.enabled = false;
        tool.SetDragEnable (false);
        tool.drager.BackPosition ();
        AudioManager.Instance.PlaySoundEffect ("UI/button");

        this.shoeDefault.gameObject.SetActive (false);
        this.shoeClone.gameObject.SetActive (true);

        Sequence mySequence = DOTween.Sequence ();
        mySequence.Append (this.shoeClone.transform.DOScale (1f, 0.5f));
        // Unlike the dress, the shoe clone also moves to local (0, 0, -1) while it scales.
        mySequence.Join (this.shoeClone.transform.DOLocalMove (new Vector3 (0f, 0f, -1f), 0.5f));
        mySequence.OnComplete (delegate {
            GamePageManager.PlayParticle (EGameParticle.TOGETHER, this.shoeDefault.transform.position);
            StartCoroutine (this.OnShoeToolFinish ());
        });
        mySequence.Play ();
    }

    void OnShoeToolBack (UGUIDrag drager)
    {
        drager.OnTweenOverAction -= this.OnShoeToolBack;
    }

    IEnumerator OnShoeToolFinish ()
    {
        yield return new WaitForSeconds (1f);

        this.uiController.SetToolDone ("ToolShoe");
    }

    #endregion

    #region 项链

    public void OnHoverNecklace (CollisionTriggerTool tool)
    {
        this.uiController.HideHandTip ();

        tool.enabled = false;
        tool.SetDragEnable (false);
        tool.drager.BackPosition ();

        this.OnClickNecklace ();
    }

    public void OnClickNecklace ()
    {
        this.StartCoroutine (this.OnNecklaceDone ());
    }

    IEnumerator OnNecklaceDone ()
    {
        BlockLayer.Show ("BlockLayer2");

        // Each item's active state is flipped; only items turned on get a particle and a 0.8
        // second pause, so items that were on are hidden with no wait.
        foreach (GameObject item in this.itemNecklaces) {
            bool visible = item.activeSelf;
            item.SetActive (!visible);
            if (!visible) {
                GamePageManager.PlayParticle (EGameParticle.TOGETHER, item.transform.position);
                yield return new WaitForSeconds (0.8f);
            }
        }

        BlockLayer.Remove ();

        // ToolNecklace is marked done only on the first completion; later calls just show or hide
        // the items.
        if (!this.uiController.IsToolDone ("ToolNecklace")) {
            AudioManager.Instance.PlaySoundEffect ("lv1/8");
            yield return new WaitForSeconds (0.5f);
            this.uiController.SetToolDone ("ToolNecklace");
        }
    }

    #endregion

    #region 口红 钢笔

    // hard code
    public void OnClickToolLipstick (GameObject tool)
    {
        BasePopUp.Show<MakeupLipPopupController> ("ChooseLipPopup", tool.transform);
        this.uiController.SetToolEnable ("Lipstick", false);
    }

    public void FinishToolLipstick (string toolName)
    {
        // ToolChunGao brings in the draggable lipstick, ToolHeZi opens the mouth popup at the lip
        // bench tool, and any other name does nothing.
        if (toolName == "ToolChunGao") {
            // hard code
            this.kitToolLipstick.MoveIn (0f, delegate {
                this.kitToolLipstick.GetComponent<UGUIDrag> ().enabled = true;
                this.toolOriginalPosition = this.kitToolLipstick.transform.localPosition;
                this.kitToolLipstick.transform.DOLocalJump (this.kitToolLipstick.transform.localPosition, 30f, 1, 0.5f).SetLoops (-1);
                this.uiController.ShowHandTip (this.kitToolLipstick.transform.position, lip_canvas.transform.position, 1f);
            });
        } else if (toolName == "ToolHeZi") {
            this.OnClickToolLipstickDiy1 (this.benchToolLip);
        }
    }

    /**
     拖动口红的时候 如果点空白会吸附到百宝箱的位置 这里的处理是 在该拖拽开始前回位置
     */
    void OnPrevBeginDragAction (UGUIDrag drager, UnityEngine.EventSystems.PointerEventData data)
    {
        ResetLuoSiDaoPosition ();
    }

    public void ResetLuoSiDaoPosition ()
    {
        // Killing tweens by GameObject and by transform stops the endless bounce before the saved
        // position is restored.
        DOTween.Kill (this.kitToolLipstick.transform.gameObject);
        this.kitToolLipstick.transform.DOKill ();
        this.kitToolLipstick.transform.localPosition = this.toolOriginalPosition;
    }

    //hard code
    public void OnLipstickCheckComplete ()
    {
        // Plays a particle on the lip canvas and arranges for the finish to run after the
        // lipstick's next return tween; removing before adding keeps a single subscription.
        GamePageManager.PlayParticle (EGameParticle.TOGETHER, lip_canvas.transform.position);
        UGUIDrag drager = this.kitToolLipstick.GetComponent<UGUIDrag> ();
        drager.OnTweenOverAction -= this.OnToolLipstickBack;
        drager.OnTweenOverAction += this.OnToolLipstickBack;
    }

    //hard code
    void OnToolLipstickBack (UGUIDrag drager)
    {
        drager.OnTweenOverAction -= this.OnToolLipstickBack;
        // The lipstick moves out, and only after that is Lipstick marked done.
        this.kitToolLipstick.MoveOut (0f, delegate() {
            this.OnFinishToolLipstickDiy2 ();
        });
    }

    public void OnClickToolLipstickDiy2 (GameObject tool)
    {
        // Removes any lip layer placed by UpdateLipstick.
        if (null != this.layerLipstick) {
            Object.DestroyImmediate (this.layerLipstick);
            this.layerLipstick = null;
        }
    }

    void OnFinishToolLipstickDiy2 ()
    {
        this.uiController.SetToolDone ("Lipstick");
    }

    public void OnClickToolLipstickDiy1 (GameObject tool)
    {
        Transform targetTransform = null;
        if (null != tool) {
            targetTransform = tool.transform;
        }
        BasePopUp.Show<LisptickPopupController> ("MakeupMouthPopup", targetTransform);
    }

    public void OnUpdateLipstick ()
    {
        this.StartCoroutine (this.UpdateLipstick ());
    }

    IEnumerator UpdateLipstick ()
    {
        // Waits until the end of the frame before reading the cloned lips from GameData.
        yield return new WaitForEndOfFrame ();

        this.uiController.SetToolDone ("Lipstick");
        if (null != this.layerLipstick) {
            // Any earlier lip layer is destroyed so only one stays attached to the makeup layer.
            Object.DestroyImmediate (this.layerLipstick);
        }

        // 从 GameData 取出克隆的嘴唇
        this.layerLipstick = WFrame.GameData.Instance.GetObject (WFrame.ModelInfo.CLONE_LAYER_LIPSTICK);
        if (null != this.layerLipstick) {
            // 确保实例新加入的一定存在场景中 故从 GameData中移除关联
            WFrame.GameData.Instance.RemoveObject (WFrame.ModelInfo.CLONE_LAYER_LIPSTICK, false);

            Transform tran = this.layerLipstick.transform;
            tran.SetParent (this.layerMakeup);
            tran.localPosition = new Vector3 (4.577f, 5.087f, 0);
            tran.localScale = new Vector3 (0.25f, 0.25f, 1);

            GamePageManager.PlayParticle (EGameParticle.TOGETHER, tran.position);
        }
    }

    #endregion

    #region 百宝盒

    public void OnClickToolBag (GameObject tool)
    {
        BasePopUp.Show<PuzzleBagPopupController> ("PuzzleBagPopup", tool.transform);
    }

    public void OnFinishToolBag ()
    {
        // The check means repeated bag completions mark ToolBag done only once.
        if (!this.uiController.IsToolDone ("ToolBag")) {
            this.uiController.SetToolDone ("ToolBag");
        }
    }

    #endregion

}
