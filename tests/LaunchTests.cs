/*
 * Switches on a LaunchManager and checks what follows. With no platform set, the trimmed iOS ids
 * reach UnlockManager, the studio module is entered, the volumes are set and SceneHome loads once.
 * On Android, the channel code from AndroidJavaObject picks the store ids instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests {
    /// <summary>
    /// Every store id is filled in, but only the iOS ids carry spaces at both ends, so the first
    /// test can see that they were trimmed.
    /// </summary>
    static LaunchManager NewLaunch() {
        var launch = Scene.Build<LaunchManager>();
        launch.ios_full_version = " ios.full ";
        launch.ios_all_content = " ios.content ";
        launch.ios_all_level = " ios.level ";
        launch.ios_no_ads = " ios.ads ";
        launch.gp_full_version = "gp.full";
        launch.gp_all_level = "gp.level";
        launch.amazon_full_version = "amazon.full";
        launch.amazon_all_level = "amazon.level";
        launch.bgVolume = 0.5f;
        return launch;
    }

    [Fact]
    public void Launch_sets_trimmed_ids_enters_studio_and_loads_home() {
        Scene.Fresh();
        NewLaunch().gameObject.SetActive(true);

        // RunUntil gives false if SceneHome is not active within a limit of 5, so the test fails
        // instead of waiting forever.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneHome", 5));
        Assert.Equal(new[] { "ios.full", "ios.content", "ios.level", "ios.ads" },
            new[] { UnlockManager.full_version, UnlockManager.all_content, UnlockManager.all_level, UnlockManager.no_ads });
        Assert.Equal(new[] { "studio" }, ModuleManager.Instance.enteredModules);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(0.5f, AudioManager.Instance.bgMusicVolume);
        Assert.Equal(new[] { "SceneHome" }, SceneManager.loadHistory);
        Assert.True(Loading.current.isLaunchLoading);
        Assert.Equal(2f, Loading.current.nextDelay);
        Assert.Empty(Engine.errors);
    }

    /// <summary>
    /// Channel 32 is expected to give the gp ids and 7 the amazon ids; each case checks
    /// full_version and all_level, the only two ids the fixture gives each Android store.
    /// </summary>
    [Theory]
    [InlineData(32, "gp.full", "gp.level")]
    [InlineData(7, "amazon.full", "amazon.level")]
    public void On_android_the_channel_code_picks_the_store_ids(int channel, string full, string level) {
        Scene.Fresh();
        Application.platform = RuntimePlatform.Android;
        AndroidJavaObject.SetStatic("platformCode", channel);
        NewLaunch().gameObject.SetActive(true);

        // No scene load is awaited here; half a unit of engine time is taken as enough for the ids
        // to be set.
        Engine.Run(0.5f);
        Assert.Equal(full, UnlockManager.full_version);
        Assert.Equal(level, UnlockManager.all_level);
    }
}
