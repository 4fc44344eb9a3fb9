/*
 * Runs a dress-design popup where the chosen sidebar entry becomes curToolName, and Update paints
 * through paintRender while that tool is ToolPainter and the mouse is held. Icon clicks pick a pen
 * color or an imgColor tint by index from fixed hex tables, and the reset and waster actions
 * restore defaults per tool. Closing turns off the top canvas raycaster before handing designDress
 * to the view controller.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WFrame;

public class DesignDressPopupController : BasePopUp
{
    private DesignDressPopupUIController uiController;
    [Space]
    public RenderTexturePainter paintRender;
    public Image imgColor;
    public SidebarData firstData;

    [Space]
    public Transform canvasTop;
    public Transform designDress;

    /// <summary>
    /// OnClickIcon indexes this from 1, so icon 3 gives penColors[2]; element 0 is the default pen
    /// color set in Start and on reset.
    /// </summary>
    private string[] penColors = { "#81511c", "#ff64a9", "#920783", "#a0dd1d", "#ef3434", "#ff743d", "#ffd235", "#fe00fe", "#313131", "#1ec2ff" };
    /// <summary>
    /// Uses the same 1-based mapping as penColors, so an icon index of 0 or above 10 falls outside
    /// the array.
    /// </summary>
    private string[] texColors = { "#73d2ff", "#ffce44", "#ff638e", "#ea69ff", "#c2fff8", "#84e676", "#ffffff", "#0068ff", "#994e00", "#FF0000FF" };

    private string curToolName;

    private void Awake()
    {
        uiController = GetComponent<DesignDressPopupUIController>();
        uiController.OnClickIconHandler += OnClickIcon;
    }

    protected override IEnumerator Start()
    {
        // The default pen color is in place before the base start sequence runs.
        paintRender.penColor = Singleton<Helper>.GetInstance().HexToColor(penColors[0]);
        yield return base.Start();
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockAllBenchTool();
        uiController.UnlockAllSidebarTool();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Each show resets the sidebar to firstData, which also makes it the current tool.
        ReshowSidebar(firstData);
    }

    private void Update()
    {
        if (string.IsNullOrEmpty(curToolName))
        {
            return;
        }
        if (curToolName == "ToolPainter")
        {
            // GetMouseButton is false on the release frame, so EndDraw runs once there and Drawing
            // is fed only on frames while the button is held.
            if (Input.GetMouseButton(0))
            {
                paintRender.Drawing(UnityEngine.Input.mousePosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                paintRender.EndDraw();
            }
        }
    }

    public void ReshowSidebar(SidebarData data)
    {
        uiController.ReloadSidebar(data);
        // The sidebar data's name doubles as the tool key compared in Update, OnClickIcon and
        // OnResetTargetNode.
        curToolName = data.name;
    }

    public bool OnClickIcon(SidebarData data, GameObject item, int index)
    {
        bool handled = false;
        if (data.name == "ToolPainter")
        {
            handled = true;
            paintRender.penColor = Singleton<Helper>.GetInstance().HexToColor(penColors[index - 1]);
        }
        else if(data.name == "ToolColor")
        {
            handled = true;
            imgColor.color = Singleton<Helper>.GetInstance().HexToColor(texColors[index - 1]);
        }

        // Returns false for any tool other than ToolPainter and ToolColor.
        return handled;
    }

    public void OnResetTargetNode(SidebarData data)
    {
        if (data.name == "ToolPainter")
        {
            // Clears strokes and restores penColors[0], matching the state set in Start.
            paintRender.ClearCanvas();
            paintRender.penColor = Singleton<Helper>.GetInstance().HexToColor(penColors[0]);
        }
        else if (data.name == "ToolColor")
        {
            imgColor.color = Color.white;
        }
        else if(data.name == "ToolSticker")
        {
        }
        else if(data.name == "ToolTexture")
        {
        }
    }

    public void OnClickToolWaster()
    {
        // Each bench tool with SidebarData and a target node is reset; tools lacking either are
        // skipped.
        BenchKit benchKit = uiController.layerBench.GetComponent<BenchKit>();
        benchKit.ForeachTool((tool) =>
        {
            SidebarData sidebarData = tool.GetComponent<SidebarData>();
            if (null != sidebarData && null != sidebarData.targetNode)
                sidebarData.targetNode.ResetState();
        });
    }

    protected override void OnClose()
    {
        // The raycaster is disabled first so the canvas takes no input while the close runs.
        canvasTop.GetComponent<GraphicRaycaster>().enabled = false;
        RepairManager.Instance.viewController.FinishDiyDress(true, designDress);
        base.OnClose();
    }
}
