/*
 * Drives the level's tool benches. Entering play shows the current bench and, when the story view
 * did not, slides the menu in. When all tools on a bench are done, the first bench gives way to
 * the second with the model reframed, and finishing the second hides the bench, moves the model
 * out and reports the end of play to the manager. The lipstick bench is a sub-bench whose
 * completion brings the main bench back with Lipstick marked done.
 */
using UnityEngine;
using System.Collections;
using WFrame;

public class MakeupUIController : BaseLayerWidget {

    [Space(10)]
    public GameObject benchFirst;
    public GameObject benchSecond;
    public GameObject benchLipstick;

    public MakeupModel layerModel;

    private MakeupManager Manager;

    void Start ()
    {
        this.Manager = MakeupManager.Instance;

        // In the editor the starting bench follows the model's serialized state; otherwise
        // layerBench keeps whatever it already holds.
        if (WFrame.GameKit.isEdior) {
            switch (this.Manager.modelController.state) {
            case MakeupModel.ModelState.MAKEUP:
                this.layerBench = this.benchFirst;
                break;
            case MakeupModel.ModelState.DRESSUP:
                this.layerBench = this.benchSecond;
                break;
            default:
                break;
            }
        }
    }

    public override void OnEnter ()
    {
        this.StartCoroutine (this.StartGameUI ());
    }

    public override void OnExit ()
    {
        
    }

    IEnumerator StartGameUI ()
    {
        yield return new WaitForSeconds (1f);
        this.layerBench.SetActive (true);
        BenchKit benchKit = this.layerBench.GetComponent<BenchKit> ();
        benchKit.ShowUI ();

        // The menu slides in here only if the story view did not slide it in, or when the story is
        // skipped entirely.
        if (!Manager.showMenuInStoryView || GameKit.DEBUG.NO_STORY) {
            this.menuKit.StartItemStepIn (1.5f);
        }
    }

    public override void OnClickSidebarDone ()
    {
        base.OnClickSidebarDone ();
    }

    public void OnClickToolLipstick ()
    {
        // The main bench is hidden first, and the lipstick bench moves in from that hide's
        // completion callback.
        this.ToggleBench (false, false, delegate() {
            WFrame.ActionKit kit = this.benchLipstick.GetComponent<WFrame.ActionKit> ();
            kit.MoveIn ();
        });
    }

    public void SetLipToolDone (string toolName)
    {
        if (string.IsNullOrEmpty (toolName)) {
            return;
        }

        WFrame.BenchKit kitBench = this.benchLipstick.GetComponent<WFrame.BenchKit> ();
        kitBench.SetToolDone (toolName, this.CheckLipToolAllDone);
    }

    void CheckLipToolAllDone (WFrame.BenchTool tool)
    {
        WFrame.BenchKit kitBench = this.benchLipstick.GetComponent<WFrame.BenchKit> ();
        bool allDone = false;

        // Without a BenchKit on the lipstick bench, allDone stays false and nothing advances.
        if (null != kitBench) {
            allDone = kitBench.CheckToolAllDone ();
        }

        this.OnLipToolAllDone (allDone);
    }

    void OnLipToolAllDone (bool allDone)
    {
        if (allDone) {
            WFrame.ActionKit kit = this.benchLipstick.GetComponent<WFrame.ActionKit> ();
            // The lipstick bench slides out first; only after that does the main bench return and
            // get Lipstick marked done.
            kit.MoveOut (0f, delegate {
                this.ToggleBench (true, true, delegate {
                    this.SetToolDone ("Lipstick");
                });
            });
        }
    }

    public void ToggleBenchLipstick (bool visible)
    {
        WFrame.ActionKit kit = this.benchLipstick.GetComponent<WFrame.ActionKit> ();
        if (visible) {
            kit.autoHideAfterActionOut = true;
            kit.MoveIn ();
        } else {
            kit.autoHideAfterActionOut = false;
            kit.MoveOut ();
        }
    }

    public override void OnToolAllDone (bool allDone)
    {
        if (allDone) {
            // Benches are told apart by GameObject name, so renaming BenchFirst or BenchSecond in
            // the scene stops the matching finish from running.
            if (this.layerBench.name == "BenchFirst") {
                StartCoroutine (this.OnFinishBenchFirst ());
            } else if (this.layerBench.name == "BenchSecond") {
                StartCoroutine (this.OnFinishBenchSecond ());
            }
        }
    }

    IEnumerator OnFinishBenchFirst ()
    {
        BlockLayer.Show ("BlockLayer2");
        // Input stays blocked through the 1 second pause and the half second while the second
        // bench and dress framing come in.
        yield return new WaitForSeconds (1f);

        this.ChangeToBench (this.benchSecond);
        this.layerModel.SwitchToModelDressup ();

        yield return new WaitForSeconds (0.5f);
        BlockLayer.Remove ();
    }

    IEnumerator OnFinishBenchSecond ()
    {
        BlockLayer.Show ("BlockLayer2");
        yield return new WaitForSeconds (0.5f);
        this.HideBench ();
        this.Manager.viewController.ModelMoveOut ();

        yield return new WaitForSeconds (2f);
        BlockLayer.Remove ();
        // Called after the 2 second wait so the model's 1 second move out has ended before the
        // manager picks the next part.
        this.Manager.OnViewEnd ();
    }

    public override void UnlockAllSidebarTool ()
    {
        base.UnlockAllSidebarTool ();
    }

    /// <summary>
    /// Only the two main benches are unlocked; the lipstick bench is not included.
    /// </summary>
    public override void UnlockAllBenchTool ()
    {
        this.UnlockBenchTool (this.benchFirst.transform);
        this.UnlockBenchTool (this.benchSecond.transform);
    }

}
