using UnityEngine;
using Xunit;

public class ProgressTests {
    [Fact]
    public void Progress_survives_a_restart_and_the_map_level_is_never_lowered() {
        Scene.Fresh();
        string saves = Application.persistentDataPath;
        UnlockManager.instance.SetMapLevel(4);
        UnlockManager.instance.SetMapLevel(2);
        UnlockManager.currentLv = 3;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.instance.SaveLvCompleteCount();

        // A restart: the player starts again and reads its saved settings from the same folder. A look
        // at an empty folder first (nothing saved there) leaves nothing of the old values in memory.
        Engine.Reset();
        Application.persistentDataPath = saves + "-elsewhere";
        Assert.Equal(1, UnlockManager.instance.GetUnlockMapLevel());
        Application.persistentDataPath = saves;
        UnlockManager.instance.Init();

        Assert.Equal(4, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(3, UnlockManager.currentLv);
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
    }
}
