/*
 * Page manager of the map scene. Awake publishes the singleton, and Init initialises both
 * controllers. When loading ends, it enters the map module (unless BUILD_RAW_APK is set) and
 * starts the UI. It then either plays the map animation directly or shows the rating popup first
 * and plays the animation when that popup closes.
 */
using UnityEngine;

public class MapManager : GamePageManager
{
    public static MapManager Instance;

    [Space]
    public MapViewController viewController;
    public MapUIController uiController;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        viewController.Init();
        uiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        if(!WFrame.GameKit.DEBUG.BUILD_RAW_APK)
        {
            ModuleManager.Instance.EnterModule(WFrame.GameKit.STUDIONAME + "map");
        }
        uiController.StartCoroutine(uiController.ShowUI());

        // 每通过3关显示一次，并且要求用户没有评分过
        int passedCount = UnlockManager.instance.GetLvCompleteCount();
        // The popup shows only when currentLv is 3, the completed count is a positive multiple of
        // 3, and no rating has been given. For example, 6 completions shows it, and 5 goes
        // straight to the animation.
        if (UnlockManager.currentLv == 3 && passedCount > 0 && passedCount % 3 == 0 && !UnlockManager.instance.GetRateused())
        {
            var pop = BasePopUp.Show<RateUsPopUp>(name: "RateUsPopUp", layer: null);
            pop.onCloseEvent.AddListener(delegate ()
            {
                viewController.StartCoroutine(viewController.ShowAnim());
            });
        }
        else
        {
            viewController.StartCoroutine(viewController.ShowAnim());
        }
    }
}
