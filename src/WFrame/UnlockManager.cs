using UnityEngine;

/// <summary>
/// The player's progress, kept in PlayerPrefs (unlocked map level, current level, completed-level
/// count, rated flag), and what the store says is bought. Tells the current page (and open popups)
/// when content or levels are bought.
/// </summary>
public class UnlockManager {
    private const string KeyMapLevel = "UnlockMapLevel";
    private const string KeyCurrentLv = "CurrentLv";
    private const string KeyCompleteCount = "LvCompleteCount";
    private const string KeyRateUsed = "RateUsed";

    /// <summary> Store product ids, set by LaunchManager for the platform. </summary>
    public static string full_version = "full_version";
    public static string all_content = "all_content";
    public static string all_level = "all_level";
    public static string no_ads = "no_ads";

    /// <summary> The level the player is on (1-based); saved by SaveCurrentlv. </summary>
    public static int currentLv = 1;

    private static UnlockManager s_Instance;

    public static UnlockManager instance {
        get {
            if (s_Instance == null) {
                s_Instance = new UnlockManager();
            }
            return s_Instance;
        }
    }

    private UnlockManager() {
        Init();
    }

    /// <summary>
    /// Loads the current level and listens to the store's purchase notices.
    /// </summary>
    public void Init() {
        currentLv = Mathf.Max(1, PlayerPrefs.GetInt(KeyCurrentLv, 1));
        Store.onPurchased -= OnPurchased;
        Store.onPurchased += OnPurchased;
    }

    #region Progress

    /// <summary> Highest unlocked map level, from 1. </summary>
    public int GetUnlockMapLevel() {
        return Mathf.Max(1, PlayerPrefs.GetInt(KeyMapLevel, 1));
    }

    /// <summary> Raises the unlocked map level; a lower value leaves it as it is. </summary>
    public void SetMapLevel(int level) {
        if (level > GetUnlockMapLevel()) {
            PlayerPrefs.SetInt(KeyMapLevel, level);
            PlayerPrefs.Save();
        }
    }

    /// <summary> Back to map level 1, with the player on level 1. </summary>
    public void ResetMapLevel() {
        PlayerPrefs.SetInt(KeyMapLevel, 1);
        PlayerPrefs.Save();
        currentLv = 1;
    }

    public void SaveCurrentlv() {
        PlayerPrefs.SetInt(KeyCurrentLv, currentLv);
        PlayerPrefs.Save();
    }

    /// <summary> Counts one more completed level. </summary>
    public void SaveLvCompleteCount() {
        PlayerPrefs.SetInt(KeyCompleteCount, GetLvCompleteCount() + 1);
        PlayerPrefs.Save();
    }

    public int GetLvCompleteCount() {
        return PlayerPrefs.GetInt(KeyCompleteCount, 0);
    }

    public void ResetLvCompleteCount() {
        PlayerPrefs.SetInt(KeyCompleteCount, 0);
        PlayerPrefs.Save();
    }

    /// <summary> True once the player has rated the game. </summary>
    public bool GetRateused() {
        return PlayerPrefs.GetInt(KeyRateUsed, 0) == 1;
    }

    public void SetRateused() {
        PlayerPrefs.SetInt(KeyRateUsed, 1);
        PlayerPrefs.Save();
    }

    #endregion

    #region Purchases

    /// <summary> All content (or the full version) is bought. </summary>
    public bool IsContentUnlocked() {
        return IsBought(all_content) || IsBought(full_version);
    }

    /// <summary> All levels (or the full version) are bought. </summary>
    public bool IsLevelsUnlocked() {
        return IsBought(all_level) || IsBought(full_version);
    }

    /// <summary>
    /// Asks the store what is bought and tells the current page; returns whether content is bought.
    /// </summary>
    public bool GetUnlockAllContent() {
        bool content = IsContentUnlocked();
        bool levels = IsLevelsUnlocked();
        GamePageManager page = GamePageManager.gamePageInstance;
        if (page != null) {
            if (content) {
                page.UnlockContents();
            }
            if (levels) {
                page.UnlockLevels();
            }
        }
        return content;
    }

    /// <summary>
    /// Offers the levels purchase through the store.
    /// </summary>
    public void BuyLevels() {
        string product = all_level;
        Store.Purchase(product, bought => {
            if (bought) {
                OnPurchased(product);
            }
        });
    }

    private static bool IsBought(string productId) {
        return !string.IsNullOrEmpty(productId) && Store.IsPurchased(productId);
    }

    /// <summary>
    /// The store's notice that a product was bought.
    /// </summary>
    private void OnPurchased(string productId) {
        if (string.IsNullOrEmpty(productId)) {
            return;
        }
        bool full = productId == full_version;
        GamePageManager page = GamePageManager.gamePageInstance;
        if (full || productId == all_content) {
            if (page != null) {
                page.UnlockContents();
            }
            foreach (BasePopUp popup in Object.FindObjectsOfType<BasePopUp>()) {
                popup.UnlockContents();
            }
        }
        if ((full || productId == all_level) && page != null) {
            page.UnlockLevels();
        }
    }

    #endregion
}
