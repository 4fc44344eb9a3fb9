/*
 * Layer widget whose enter and exit hooks do nothing.
 */
using UnityEngine;

public class PhoneUIController : WFrame.BaseLayerWidget
{

    #region

    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
    }
    #endregion
}
