// Stand-in for the in-app billing store: it lists the prices and never takes a payment: every purchase
// or restore answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Store
{
    static readonly Dictionary<string, string> prices = new Dictionary<string, string>
    {
        { "hint15", "¥6.00" },
        { "skip10", "¥6.00" },
        { "noads", "¥12.00" },
        { "premium", "¥30.00" }
    };

    /// <summary>The listed price of a product; "" for an unknown one.</summary>
    public static string GetPrice(string productId)
    {
        string price;
        return prices.TryGetValue(productId, out price) ? price : "";
    }

    public static void Purchase(string productId, Action<bool> onResult)
    {
        Debug.Log("[Store] Purchase " + productId + ": the store stand-in takes no payment");
        if (onResult != null)
        {
            onResult(false);
        }
    }

    public static void Restore(Action<bool> onResult)
    {
        Debug.Log("[Store] Restore: the store stand-in has no purchases");
        if (onResult != null)
        {
            onResult(false);
        }
    }
}
