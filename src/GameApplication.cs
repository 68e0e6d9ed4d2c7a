using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// The platform services: the maker's SDK (vibration, purchase, ads, share, rating), Unity
/// Analytics and Social.
/// </summary>
public class GameApplication : Singleton<GameApplication>
{
    public bool leaderboardSupported = true;

    /// <summary>
    /// Vibrates only while the settings' vibrate toggle ("is_vibrate_on", on by default) is on.
    /// </summary>
    public void TapticImpact(MTApplication.TapticImpactType type)
    {
        if (PlayerPrefs.GetInt("is_vibrate_on", 1) == 1)
        {
            MTApplication.TapticImpact(type);
        }
    }

    public void IapBuy(string productId, Action<bool, string, string> onResult)
    {
        MTApplication.IapBuy(productId, onResult);
    }

    public void IapRestore(Action<string[]> onRestored)
    {
        MTApplication.IapRestore(onRestored);
    }

    public bool IsIncentivizedAdAvailable()
    {
        return MTApplication.IsIncentivizedAdAvailable();
    }

    public void ShowIncentivizedAd(Action<bool> onFinish)
    {
        MTApplication.ShowIncentivizedAd(onFinish);
    }

    public void Share(string text, Texture2D image)
    {
        MTApplication.Share(text, image);
    }

    public void RateByUrl()
    {
        MTApplication.RateByUrl();
    }

    public void UnityAnalyticsCustom(string eventName, Dictionary<string, object> data)
    {
        Analytics.CustomEvent(eventName, data);
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }
}
