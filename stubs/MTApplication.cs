// Stand-in for the maker's mobile SDK (ads, in-app purchase, vibration, share, store rating): no
// store, ad network or device is reached. Purchases answer unpaid and a restore returns nothing
// bought; only a test's own call to paidProducts may set otherwise. A rewarded ad is ready and
// watched unless the caller sets adReady or adWatched false.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MTApplication
{
    public enum TapticImpactType { Light, Medium, Heavy }

    public static List<TapticImpactType> taptics = new List<TapticImpactType>();
    public static List<string> calls = new List<string>();
    public static HashSet<string> paidProducts = new HashSet<string>();
    public static bool adReady = true;
    public static bool adWatched = true;

    static void Keep(string call)
    {
        calls.Add(call);
        Debug.Log("MTApplication: " + call);
    }

    public static void TapticImpact(TapticImpactType type)
    {
        taptics.Add(type);
    }

    public static void IapBuy(string productId, Action<bool, string, string> onResult)
    {
        Keep("IapBuy " + productId);
        bool paid = paidProducts.Contains(productId);
        onResult(paid, productId, paid ? "receipt" : "");
    }

    public static void IapRestore(Action<string[]> onRestored)
    {
        Keep("IapRestore");
        onRestored(new List<string>(paidProducts).ToArray());
    }

    public static bool IsIncentivizedAdAvailable() { return adReady; }

    public static void ShowIncentivizedAd(Action<bool> onFinish)
    {
        Keep("ShowIncentivizedAd");
        onFinish(adWatched);
    }

    public static void Share(string text, Texture2D image)
    {
        Keep("Share " + text);
    }

    public static void RateByUrl()
    {
        Keep("RateByUrl");
    }

    internal static void Reset()
    {
        taptics.Clear();
        calls.Clear();
        paidProducts.Clear();
        adReady = adWatched = true;
    }
}
