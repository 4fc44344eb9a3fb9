// Stand-in for the store behind the studio's purchase module (App Store / Google Play / Amazon): nothing
// is bought and every purchase request is refused; only a test's own MarkPurchased call marks a product bought.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Answers whether a product is bought and takes purchase requests. Cleared on Engine.Reset.
/// </summary>
public static class Store {
    private static readonly HashSet<string> s_Bought = new HashSet<string>();

    /// <summary> The product ids asked for through Purchase, in order. </summary>
    public static readonly List<string> requests = new List<string>();

    /// <summary> The purchase notice: raised with the product id when a product is bought. </summary>
    public static event Action<string> onPurchased;

    static Store() {
        Engine.onReset += Clear;
    }

    /// <summary> True only for a product marked bought by MarkPurchased. </summary>
    public static bool IsPurchased(string productId) {
        return !string.IsNullOrEmpty(productId) && s_Bought.Contains(productId);
    }

    /// <summary>
    /// Records the request and answers through the callback: false (refused) unless the product is
    /// already bought.
    /// </summary>
    public static void Purchase(string productId, Action<bool> callback) {
        requests.Add(productId);
        if (callback != null) {
            callback(IsPurchased(productId));
        }
    }

    /// <summary>
    /// For tests: marks the product bought and raises the purchase notice, as the store would after
    /// a real purchase.
    /// </summary>
    public static void MarkPurchased(string productId) {
        if (string.IsNullOrEmpty(productId)) {
            return;
        }
        s_Bought.Add(productId);
        if (onPurchased != null) {
            onPurchased(productId);
        }
    }

    private static void Clear() {
        s_Bought.Clear();
        requests.Clear();
    }
}
