/*
 * View class that declares no members beyond those of BaseView.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WFrame;

public class ZeroStoryController : BaseView {
}
