using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part for the launch scene. It creates the object holding LaunchManager with
/// the fields the scene would fill, steps frames until the SceneHome load has begun, and prints what the run did.
/// </summary>
public static class Program {
    public static void Main() {
        var go = new GameObject("LaunchManager");
        go.SetActive(false);
        var launch = go.AddComponent<LaunchManager>();
        launch.ios_full_version = " ios.full_version ";
        launch.ios_all_content  = " ios.all_content ";
        launch.ios_all_level    = " ios.all_level ";
        launch.ios_no_ads       = " ios.no_ads ";
        launch.bgVolume         = 0.8f;
        go.SetActive(true);

        bool loaded = Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneHome", 10);

        Loading loading = Loading.current;
        Console.WriteLine();
        Console.WriteLine("Launch " + (loaded ? "reached the SceneHome load" : "did not reach the SceneHome load")
            + " at " + Time.time.ToString("F2") + " s");
        Console.WriteLine("Product ids: full_version=" + UnlockManager.full_version + ", all_content=" + UnlockManager.all_content
            + ", all_level=" + UnlockManager.all_level + ", no_ads=" + UnlockManager.no_ads);
        Console.WriteLine("Modules entered: " + string.Join(", ", ModuleManager.Instance.enteredModules));
        Console.WriteLine("AudioListener volume: " + AudioListener.volume + ", background music volume: " + AudioManager.Instance.bgMusicVolume);
        Console.WriteLine("Scenes asked for: " + string.Join(", ", SceneManager.loadHistory));
        if (loading != null) {
            Console.WriteLine("Loading: launch load " + loading.isLaunchLoading + ", next delay " + loading.nextDelay + " s");
        }
        foreach (Exception error in Engine.errors) {
            Console.WriteLine("Error: " + error.Message);
        }
        Environment.ExitCode = loaded && Engine.errors.Count == 0 ? 0 : 1;
    }
}
