/*
 * Manages a test scene. After loading it enters the UI and view controllers. OnSceneEnd loads
 * SceneLevel7 with no delay, setting nextDelay to one second.
 */
using UnityEngine;
using WFrame;

public class TestManager : GamePageManager {

    public static TestManager Instance;
    [Space]
    public TestUIController uiController;
    public TestViewController viewController;

    void Awake() {
        Instance = this;
    }

    protected override void Init() {

    }
    protected override void OnLoadingRemoved() {
        OnSceneStart();
    }

    public void OnStoryStart() {

    }
    public void OnSceneStart() {
        uiController.OnEnter();
        viewController.OnEnter();
    }

    public void OnSceneEnd() {
            Loading loading = Loading.Create("SceneLevel7", 0f);
            loading.nextDelay = 1f;
    }

}
