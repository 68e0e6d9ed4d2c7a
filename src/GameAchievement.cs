/*
 * Reports stage-completion achievements and a leaderboard score through Unity's Social API, and
 * does nothing when GameApplication says leaderboards are unsupported. Start authenticates the
 * local user. Later calls report only while that user is authenticated, and otherwise they just
 * log. Achievement names are built as "Reach" plus the stage number. On Android they are swapped
 * for IDs from a table filled in Awake. A PlayerPrefs flag per stage, written only after a
 * successful report, keeps a stage from being reported again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;

public class GameAchievement : Singleton<GameAchievement>
{

    #region 成就数据库
    /// <summary>
    /// 成就名 - GPGS ID
    /// </summary>
    Dictionary<string, string> androidAchievementDict;

    #endregion

    private void Awake()
    {
        // Holds five stage achievements and one leaderboard key; the two submit methods treat a
        // name missing from this table differently.
        androidAchievementDict = new Dictionary<string, string>();
        androidAchievementDict.Add("Reach10", "GPGS_ACHIEVEMENT_ID_REACH10");
        androidAchievementDict.Add("Reach20", "GPGS_ACHIEVEMENT_ID_REACH20");
        androidAchievementDict.Add("Reach30", "GPGS_ACHIEVEMENT_ID_REACH30");
        androidAchievementDict.Add("Reach40", "GPGS_ACHIEVEMENT_ID_REACH40");
        androidAchievementDict.Add("Reach50", "GPGS_ACHIEVEMENT_ID_REACH50");
        androidAchievementDict.Add("endlessTopScore", "GPGS_LEADERBOARD_ID_ENDLESS_TOP_SCORE");
    }


    // Use this for initialization
    void Start()
    {
        if (!GameApplication.Instance.leaderboardSupported)
            return;
        Social.localUser.Authenticate(
        (bool success) =>
        {
            if (success)
            {
                Debug.Log("Success to authenticate");
            }
            else
            {
                Debug.Log("Failed to authenticate");
            }
        });
    }

    /// <summary>
    /// 当断点关卡通关时，提交成就进度
    /// </summary>
    public void CheckAchievement()
    {
        if (!GameApplication.Instance.leaderboardSupported)
            return;

        int stage = Singleton<GameManager>.Instance.GetCurrentShowBigLevel();
        // Only every tenth stage counts: stage 30 gives 30 % 10 == 0 and is checked, while stage
        // 31 is skipped.
        if (stage % 10 == 0)
        {
            if (PlayerPrefs.GetInt("IsSubmit" + stage, 0) == 0)
            {
                SubmitFinishAchievement(stage);
            }
        }
    }

    private void SubmitFinishAchievement(int stage)
    {
        if (!GameApplication.Instance.leaderboardSupported)
            return;

        if (PlayerPrefs.GetInt("IsSubmit" + stage, 0) == 1)
            return;

        if (Social.localUser.authenticated)
        {
            string achievementName = "Reach" + stage;
            // An Android stage without a GPGS ID is not reported.
            if (Application.platform == RuntimePlatform.Android && !androidAchievementDict.TryGetValue(achievementName, out achievementName))
                return;
            // A progress of 100 marks the achievement fully complete; on Android the name is now
            // the mapped ID, though the logs below still print Reach plus the stage.
            Social.ReportProgress(achievementName, 100.0f, (bool success) =>
            {
                if (success)
                {
                    // The flag is written only on success, so a failed report is tried again the
                    // next time CheckAchievement runs on that stage.
                    PlayerPrefs.SetInt("IsSubmit" + stage, 1);
                    Debug.Log("*** 成就进度上传  Reach" + stage + " : success = " + success);
                }
                else
                {
                    Debug.Log("*** 成就进度上传  Reach" + stage + " : success = " + success);
                }
            });
        }
        else
        {
            Debug.Log("Failed to authenticate : finishStage" + stage);
        }
    }

    /// <summary>
    /// 提交最高分
    /// </summary>
    public void SubmitTopScore()
    {
        if (!GameApplication.Instance.leaderboardSupported)
            return;

        // The score reported is the current displayed level number, widened to long for
        // ReportScore.
        long score = Singleton<GameManager>.Instance.GetCurrentShowBigLevel();

        if (Social.localUser.authenticated)
        {
            string achievementName = "endlessTopScore";
            // Unlike SubmitFinishAchievement, this does not check whether the lookup succeeded
            // before reporting.
            if (Application.platform == RuntimePlatform.Android)
                androidAchievementDict.TryGetValue(achievementName, out achievementName);
            Social.ReportScore(score, achievementName, (bool success) =>
            {
                if (success)
                {
                    Debug.Log("*** 最高分上传  topscore" + score);
                }
                else
                {
                    Debug.Log("*** 最高分上传失败  topscore" + score);
                }
            });
        }
        else
        {
            Debug.Log("Failed to authenticate :score");
        }
    }

}
