/*
 * Page manager of the next-app page. Once loading ends, it enters its module (unless BUILD_RAW_APK
 * is set) and starts the UI and view controllers. When the view ends, it shows a one-second
 * blocking pause and then loads SceneMap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class NextAppManager : GamePageManager
{
    public static NextAppManager Instance;

    [Space]
    public NextAppUIController uiController;
    public NextAppViewController viewController;
    public NextAppStoryViewController storyViewController;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {

    }

    protected override void OnLoadingRemoved()
    {
        if(!WFrame.GameKit.DEBUG.BUILD_RAW_APK)
        {
            ModuleManager.Instance.EnterModule(WFrame.GameKit.STUDIONAME + "noncore_nextapp");
        }

        OnViewStart();
    }

    #region Primary functions

    public void OnStoryStart()
    {

    }

    public void OnViewStart()
    {
        // The UI is entered before the view, which immediately starts its timed sequence.
        uiController.OnEnter();
        viewController.OnEnter();
    }

    /// <summary>
    /// NextAppViewController calls this when its rating popup closes.
    /// </summary>
    public void OnViewEnd()
    {
        OnModuleEnd();
    }

    #endregion
    #region Level contral

    public void OnModuleEnd()
    {
        StartCoroutine(ShowLevelComplete());

    }

    IEnumerator ShowLevelComplete()
    {
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(1f);

        BlockLayer.Remove();

        // The map scene is loaded, with nextDelay applied at 0.5 s.
        Loading loading = Loading.Create("SceneMap", 0f);
        loading.nextDelay = 0.5f;
    }
    #endregion
}
