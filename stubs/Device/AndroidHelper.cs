// Stand-in for the studio's Android bridge (AndroidHelper): hands out the purchase manager's Java object,
// whose static "platformCode" (the store channel) a test sets with AndroidJavaObject.SetStatic.
using UnityEngine;

/// <summary>
/// Access to the Android side.
/// </summary>
public static class AndroidHelper {
    /// <summary> The Java purchase manager (its statics hold the store channel). </summary>
    public static AndroidJavaObject getIapManagerAndroidObject() {
        return new AndroidJavaObject("IapManager");
    }
}
