/*
 * Steps the tool menu in when the view opens. Once every tool on the bench named LayerBench is
 * done, it hides the bench and hands control back to the manager for the next story scene.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WFrame;
using static WFrame.GameKit;

public class ComputerUIController : BaseLayerWidget {
    ComputerManager Manager;

    void Start() {
        Manager = ComputerManager.Instance;
    }

    public override void OnEnter() {
        StartCoroutine(StartGameUI());
    }

    public override void OnExit() {
    }

    IEnumerator StartGameUI() {
        yield return new WaitForSeconds(0f);
        // The menu steps in here only if the story view did not already do it, either because
        // showMenuInStoryView is off or because the story is skipped.
        if (!Manager.showMenuInStoryView || DEBUG.NO_STORY) {
            menuKit.StartItemStepIn();
        }
    }

    public override void OnClickSidebarDone() {
        base.OnClickSidebarDone();
    }

    public override void OnToolAllDone(bool allDone) {
        if (allDone) {
            if (layerBench.name == "LayerBench") {
                StartCoroutine(OnFinishBenchFirst());
            }
            else if (layerBench.name == "BenchSecond") {
            }
        }
    }

    IEnumerator OnFinishBenchFirst() {
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0f);
        HideBench();
        yield return new WaitForSeconds(0.5f);
        BlockLayer.Remove();
        Manager.OnViewEnd();
    }


    public override void UnlockAllSidebarTool() {
        base.UnlockAllSidebarTool();
    }

    public override void UnlockAllBenchTool() {
        base.UnlockAllBenchTool();
    }
}
