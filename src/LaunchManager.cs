/*
 * Starts the app. It sets the frame rate and single touch, gives UnlockManager the purchase ids
 * for the running store, enters the purchase module, restores audio settings and starts loading
 * the home scene. The iOS id set is assigned first. On Android builds that are not raw APKs, it is
 * replaced by the gp_ or amazon_ set.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using static WFrame.GameKit;

public class LaunchManager : MonoBehaviour {
    [Header("ios iap id")]
    public string ios_full_version = string.Empty;

    public string ios_all_content = string.Empty;
    public string ios_all_level   = string.Empty;
    public string ios_no_ads      = string.Empty;

    [Header("google play iap id")]
    public string gp_full_version = string.Empty;

    public string gp_all_content = string.Empty;
    public string gp_all_level   = string.Empty;
    public string gp_no_ads      = string.Empty;

    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;

    public string amazon_all_content = string.Empty;
    public string amazon_all_level   = string.Empty;
    public string amazon_no_ads      = string.Empty;

    [Header("Other")]
    [Range(0.1f, 1)]
    public float bgVolume = 1f;

    private IEnumerator Start() {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled     = false;

        // iosIAP
        UnlockManager.full_version = ios_full_version.Trim();
        // Trim strips stray whitespace from the ids typed in the inspector.
        UnlockManager.all_content  = ios_all_content.Trim();
        UnlockManager.all_level    = ios_all_level.Trim();
        UnlockManager.no_ads       = ios_no_ads.Trim();
        UnlockManager.instance.Init();

        if (Application.platform == RuntimePlatform.Android) {
            if (!DEBUG.BUILD_RAW_APK) {
                // A channel code of 32 selects the gp_ ids; every other code selects the amazon_
                // ids.
                int platformCode = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode"); //获取渠道
                switch (platformCode) {
                    case 32:
                        UnlockManager.full_version = gp_full_version.Trim();
                        UnlockManager.all_content  = gp_all_content.Trim();
                        UnlockManager.all_level    = gp_all_level.Trim();
                        UnlockManager.no_ads       = gp_no_ads.Trim();
                        break;
                    default:
                        UnlockManager.full_version = amazon_full_version.Trim();
                        UnlockManager.all_content  = amazon_all_content.Trim();
                        UnlockManager.all_level    = amazon_all_level.Trim();
                        UnlockManager.no_ads       = amazon_no_ads.Trim();
                        break;
                }
            }
        }

        yield return new WaitForSeconds(0.12f);

        // 进入内购框架
        if (!DEBUG.BUILD_RAW_APK) {
            ModuleManager.Instance.EnterModule(STUDIONAME + "studio");
        }

        // 开启背景音乐
        AudioListener.volume         = PlayerPrefs.GetInt("audio", 1);
        // The stored "audio" int set just above becomes the master volume: 0 mutes, and the
        // default 1 plays at full volume. bgVolume, kept to 0.1–1 in the inspector, scales the
        // music.
        AudioManager.Instance.bgMusicVolume = bgVolume;

        // 检测是否现成解锁完成
        UnlockManager.instance.GetUnlockAllContent();

        // The loading screen moves to SceneHome, with a 2 s delay set through nextDelay.
        var loading         = Loading.Create("SceneHome");
        loading.isLaunchLoading = true;
        loading.nextDelay       = 2f;
    }
}
