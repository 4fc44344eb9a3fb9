/*
 * Drives the bench layer of the dressup page. OnEnter shows the bench UI and steps the menu in
 * when the story view did not. When every tool on the first bench reports done, it blocks input,
 * hides the bench and tells the view controller to move the model out. Two seconds later it
 * unblocks and ends the view through the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using WFrame;

public class DressupUIController : BaseLayerWidget
{
    private DressupManager Manager;
    private DressupViewController viewController;

    void Start()
    {
        Manager = DressupManager.Instance;
        viewController = Manager.viewController;
    }
    #region 实现接口

    public override void OnEnter()
    {
        StartCoroutine(StartGameUI());
    }

    public override void OnExit()
    {

    }
    #endregion

    private IEnumerator StartGameUI()
    {
        yield return new WaitForSeconds(0f);

        layerBench.SetActive(true);
        BenchKit benchKit = layerBench.GetComponent<BenchKit>();
        benchKit.ShowUI();
        // The menu steps in here when the story view skipped it, or when the NO_STORY debug flag
        // bypasses the story.
        if (!Manager.showMenuInStoryView || GameKit.DEBUG.NO_STORY)
        {
            menuKit.StartItemStepIn(1.5f);
        }
    }

    #region 实现接口

    public override void OnClickSidebarDone()
    {
        base.OnClickSidebarDone();
    }

    public override void OnToolAllDone(bool allDone)
    {
        if (allDone)
        {
            // The active bench is identified by its GameObject name. Only "LayerBench" triggers
            // the finish sequence, and "BenchSecond" currently does nothing.
            if (layerBench.name == "LayerBench")
            {
                StartCoroutine(OnFinishBenchFirst());
            }
            else if (layerBench.name == "BenchSecond")
            {
            }
        }
    }

    IEnumerator OnFinishBenchFirst()
    {
        // The block layer covers the whole 2.5 s sequence. It is removed before OnViewEnd runs.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0f);

        HideBench();

        yield return new WaitForSeconds(0.5f);
        viewController.OnToolAllDone();

        yield return new WaitForSeconds(2f);
        BlockLayer.Remove();

        Manager.OnViewEnd(true);
    }

    public override void UnlockAllSidebarTool()
    {
        base.UnlockAllSidebarTool();
    }

    public override void UnlockAllBenchTool()
    {
        base.UnlockAllBenchTool();
    }
    #endregion
}
