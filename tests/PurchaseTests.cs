/*
 * Checks the purchase gate on level 2 and the rate popup. The store is simulated: Store.requests
 * records the offers made, and Store.MarkPurchased completes a purchase. The rate popup test
 * checks that OnClickRate sets UnlockManager's rated flag and raises the close event.
 */
using UnityEngine;
using WFrame;
using Xunit;

public class PurchaseTests {
    [Fact]
    public void Level_two_stays_locked_until_levels_are_bought_and_content_unlocks_its_sidebar_tools() {
        Scene.Fresh();
        var manager = Scene.Build<LipstickManager>("SceneLevel2");
        var tool = Scene.Add(manager.uiController.transform, "Lipstick", typeof(SidebarData)).GetComponent<SidebarData>();
        // Locked at the start, so that unlocking can be observed once all_content is bought.
        tool.isLocked = true;
        manager.viewController.touchSwitch.gameObject.AddComponent<UnityEngine.UI.Image>();
        manager.gameObject.SetActive(true);

        // The storyboard closes after 4 s; unpaid, the gate offers the levels and the story does not start.
        Engine.Run(15);
        // Exactly one offer is made, for all_level.
        Assert.Equal(new[] { UnlockManager.all_level }, Store.requests);
        Assert.DoesNotContain("anim/lv2/1", AudioManager.Instance.musicPlayed);

        Store.MarkPurchased(UnlockManager.all_level);
        Engine.Run(10);
        Assert.Contains("anim/lv2/1", AudioManager.Instance.musicPlayed);

        // Buying all_level alone leaves the tool locked.
        Assert.True(tool.isLocked);
        Store.MarkPurchased(UnlockManager.all_content);
        Assert.False(tool.isLocked);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void Rating_sets_the_rated_flag_and_closes_the_popup() {
        Scene.Fresh();
        bool closed = false;
        var popup = BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        popup.onCloseEvent.AddListener(() => closed = true);
        // One frame lets the popup start before it is clicked.
        Engine.Step();

        Assert.False(UnlockManager.instance.GetRateused());
        popup.OnClickRate();
        Assert.True(UnlockManager.instance.GetRateused());
        Assert.True(closed);
    }
}
