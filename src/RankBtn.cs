/*
 * Hides the button when leaderboards are unsupported; otherwise a click opens GameApplication's
 * achievements view and logs a "setting" analytics event of type GameCenter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankBtn : MonoBehaviour
{
    private void Start()
    {
        if (!GameApplication.Instance.leaderboardSupported)
        {
            gameObject.SetActive(false);
        }

        Button btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(OnGameCenterClick);
    }


    void OnGameCenterClick()
    {
        GameApplication.Instance.ShowAchievements();
        GameApplication.Instance.UnityAnalyticsCustom("setting", new Dictionary<string, object>
        {
            {"type", "GameCenter" }
        });
    }

}
