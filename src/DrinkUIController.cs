/*
 * Handles the drink level's UI during the view phase. It slides the menu in when the view starts
 * and opens the bench on request. When every bench tool is done it hides the bench and ends the
 * view through the manager with a fade. It also adds a one-off sticker voice line to the sidebar
 * sound and unlocks bench tools under the bench layer.
 */
using WFrame;
using System.Collections;
using UnityEngine;

public class DrinkUIController : BaseLayerWidget
{
    DrinkManager Manager;
    bool voiceSickerPlayed;

    void Start()
    {
        Manager = DrinkManager.Instance;
    }

    public override void OnEnter()
    {
        StartCoroutine(StartGameUI());
    }

    public override void OnExit()
    {

    }

    IEnumerator StartGameUI()
    {
        yield return new WaitForSeconds(1);

        // Slides the menu in only if the story did not already do it, or when NO_STORY skips the
        // story so its OnEnter never ran.
        if (!Manager.showMenuInStoryView || WFrame.GameKit.DEBUG.NO_STORY)
            menuKit.StartItemStepIn(0.5f);
    }

    // extra
    public void InitShowBench()
    {
        StartCoroutine(StartInitShowBench());
    }

    IEnumerator StartInitShowBench()
    {
        BlockLayer.Show("BlockLayer2");
        layerBench.SetActive(true);

        var benchKit = layerBench.GetComponent<BenchKit>();
        benchKit.ShowUI();
        yield return new WaitForSeconds(0.35f);

        BlockLayer.Remove();
    }

    // rewrite sidebar sound callback
    protected override void PlayRandomSound(SidebarData data)
    {
        if (!voiceSickerPlayed && data.name == "ToolSticker")
        {
            // Range with ints excludes the upper bound, so rand is 1 to 4. That gives the voice
            // line a one in four chance per sticker sound, until it has played once.
            var rand = UnityEngine.Random.Range(1, 5);
            if (rand == 2)
            {
                voiceSickerPlayed = true;
                AudioManager.Instance.PlaySoundEffect("lv4/10");
                return;
            }
        }
        base.PlayRandomSound(data);
    }

    public override void OnClickSidebarDone()
    {
        base.OnClickSidebarDone();
    }

    public override void OnToolAllDone(bool allDone)
    {
        // Ignored unless every tool is done.
        if (allDone)
            StartCoroutine(OnFinishBenchSecond());
    }

    IEnumerator OnFinishBenchSecond()
    {
        AudioManager.Instance.PlaySoundEffect("lv4/13");
        BlockLayer.Show("BlockLayer2");
        HideBench();

        yield return new WaitForSeconds(2);

        BlockLayer.Remove();
        Manager.OnViewEnd(true);
    }

    // unlock
    public override void UnlockAllSidebarTool()
    {
        base.UnlockAllSidebarTool();
    }

    public override void UnlockAllBenchTool()
    {
        UnlockBenchTool(layerBench.transform);
    }
}
