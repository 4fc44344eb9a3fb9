/*
 * Layer widget whose enter and exit overrides are left empty.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using WFrame;

public class DesignDressPopupUIController : BaseLayerWidget {
	public override void OnEnter() {
	}

	public override void OnExit() {
	}
}
