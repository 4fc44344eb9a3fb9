/*
 * Page manager whose Init and OnLoadingRemoved overrides do nothing.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ZeroManager : GamePageManager {
	protected override void Init() {
	}

	protected override void OnLoadingRemoved() {
	}
}
