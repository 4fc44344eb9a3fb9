/*
 * Plays a timed narrated sequence. Three sound clips play in turn, and layerPanel slides left one
 * offsetX step between them. Afterwards a rating popup is shown, and closing it ends the page
 * through NextAppManager.OnViewEnd. Start caches the manager references that OnEnter uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NextAppViewController : BaseView
{
    NextAppManager Manager;
    NextAppUIController uiController;
    NextAppViewController viewController;

    public Transform layerPanel;
    public SpriteRenderer lastContent;
    public Text texView;
    public SpriteRenderer bgSprite;
    /// <summary>
    /// Width of one panel step in local units. The panel moves to -7.68 and then to -15.36.
    /// </summary>
    private float offsetX = 7.68f;


    void Start()
    {
        Manager = NextAppManager.Instance;
        uiController = Manager.uiController;
        viewController = Manager.viewController;
    }

    #region Implement BaseView
    public void OnEnter()
    {
        Manager.PlayPageBgMusic();
        StartStepIn();
    }

    public void OnExit()
    {

    }

    public void StartStepIn()
    {

        StartCoroutine(StartViewAnim());
    }

    /// <summary>
    /// The waits are fixed values, not clip lengths. The popup appears about 17 s after entry: 0.5
    /// + 2 + 1 + 1 + 5 + 1 + 1 + 4 + 1 + 0.5.
    /// </summary>
    private IEnumerator StartViewAnim()
    {
        yield return new WaitForSeconds(0.5f);

        float duration = 2;
        string effect = "lv7/1";
        AudioManager.Instance.PlaySoundEffect(effect);
        yield return new WaitForSeconds(duration);
        yield return new WaitForSeconds(1);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // DOLocalMoveX targets an absolute x, so each step lands on a fixed slide position.
        layerPanel.DOLocalMoveX(-offsetX, 0.5f);

        yield return new WaitForSeconds(1);

        duration = 5;
        effect = "lv7/2";
        AudioManager.Instance.PlaySoundEffect(effect);
        yield return new WaitForSeconds(duration);
        yield return new WaitForSeconds(1);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        layerPanel.DOLocalMoveX(-offsetX * 2, 0.5f);
        yield return new WaitForSeconds(1);

        duration = 4;
        effect = "lv7/3";
        AudioManager.Instance.PlaySoundEffect(effect);
        yield return new WaitForSeconds(duration);
        yield return new WaitForSeconds(1);

        yield return new WaitForSeconds(0.5f);

        // Stops any DOTween tweens targeting texView before the popup opens.
        texView.DOKill();

        RateUsPopUp popup = BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        popup.onCloseEvent.AddListener(delegate ()
        {
            Manager.OnViewEnd();
        });
    }

    #endregion

}
