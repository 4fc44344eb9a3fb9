/*
 * UI controller for the next-app page. OnEnter, OnExit and OnSceneDone are empty, so
 * NextAppManager's call to OnEnter does nothing.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class NextAppUIController : MonoBehaviour
{
    #region Implement interface ILayerWidget
    public WFrame.MenuKit menuKit;

    public void OnEnter()
    {
    }

    public void OnExit()
    {

    }
    #endregion
    public void OnSceneDone()
    {
    }
}
