using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Saved progress, coins and skins, and the level: loaded on each scene load, started by the first
/// joystick press, timed, failed at 0 and finished when every target's death animation has ended.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public enum LockType
    {
        Unlock,
        CoinLock,
        IapLock
    }

    public ED_Void OnLevelLoadFinish;
    public ED_Void OnLevelStart;
    public ED_Void OnLevelFail;
    public ED_Void OnLevelReborn;
    public ED_Void OnLevelFinish;
    /// <summary>
    /// Raised by the ball cannon.
    /// </summary>
    public ED_Void OnBallCannonStart;
    public ED_Void OnBallCannonEnd;

    /// <summary>
    /// Seconds a level gives.
    /// </summary>
    public float levelTime = 10f;
    public float mCurrentLeftTime;
    public string mLastHitBoxTag;

    int mTargetNum;
    int mTargetDeadNum;
    int mTargetDestroyNum;
    bool isLevelStart;
    bool isTimeRunning;
    InLevelPanel mInLevelPanel;

    private void Awake()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        mTargetNum = FindObjectsOfType<Target>().Length;
        mTargetDeadNum = 0;
        mTargetDestroyNum = 0;
        isLevelStart = false;
        isTimeRunning = false;
        mCurrentLeftTime = levelTime;
        mInLevelPanel = FindObjectOfType<InLevelPanel>();

        GameObject handleGo = CandyUtils.FindGameObject("Canvas", "HandlePanel");
        if (handleGo)
        {
            handleGo.GetComponent<HandlePanel>().OnMoveStart += OnFirstMove;
        }

        if (OnLevelLoadFinish != null)
        {
            OnLevelLoadFinish();
        }
    }

    /// <summary>
    /// The first joystick press of a level, the one that hides the overlay, starts the clock.
    /// </summary>
    private void OnFirstMove()
    {
        if (isLevelStart)
            return;
        isLevelStart = true;
        isTimeRunning = true;
        if (OnLevelStart != null)
        {
            OnLevelStart();
        }
    }

    void Update()
    {
        if (!isTimeRunning)
            return;
        mCurrentLeftTime -= Time.deltaTime;
        if (mCurrentLeftTime <= 0)
        {
            mCurrentLeftTime = 0;
            isTimeRunning = false;
        }
        if (mInLevelPanel)
        {
            mInLevelPanel.SetTimeText(mCurrentLeftTime);
        }
        if (!isTimeRunning && OnLevelFail != null)
        {
            OnLevelFail();
        }
    }

    public void PauseGame()
    {
        isTimeRunning = false;
    }

    /// <summary>
    /// Revives the level: the time is refilled and runs again.
    /// </summary>
    public void Reborn()
    {
        mCurrentLeftTime = levelTime;
        isTimeRunning = true;
        if (OnLevelReborn != null)
        {
            OnLevelReborn();
        }
    }

    public void TimeScale(float scale)
    {
        Time.timeScale = scale;
    }

    public void TimeScaleNormal()
    {
        Time.timeScale = 1f;
    }

    #region 目标
    /// <summary>
    /// A target was hit to death; its death animation is still to end.
    /// </summary>
    public void DestroyTargetNoAni()
    {
        mTargetDeadNum++;
    }

    /// <summary>
    /// Every target of the level has been hit to death.
    /// </summary>
    public bool CheckLevelStartFinish()
    {
        return mTargetDeadNum >= mTargetNum;
    }

    /// <summary>
    /// A target's death animation ended; after the last one the level is finished.
    /// </summary>
    public void DestroyTarget()
    {
        mTargetDestroyNum++;
        if (mTargetDestroyNum == mTargetNum)
        {
            LevelFinish();
        }
    }

    private void LevelFinish()
    {
        isTimeRunning = false;
        if (OnLevelFinish != null)
        {
            OnLevelFinish();
        }
        PanelManager.Create<SuccessPanel>("UI/Prefabs/SuccessPanel", GameObject.Find("Canvas"), null, PanelManager.CloseType.None, 0.9f, Ease.OutBack);
        // 当断点关卡通关时
        if (GetCurrentSubLevel() == 3)
        {
            GameAchievement.Instance.CheckAchievement();
            GameAchievement.Instance.SubmitTopScore();
        }
        PlayerPrefs.SetInt("real_level", GetCurrentRealLevel() + 1);
    }
    #endregion

    #region 关卡进度
    /// <summary>
    /// Sub-levels counted from 1; three make a big level.
    /// </summary>
    public int GetCurrentRealLevel()
    {
        return PlayerPrefs.GetInt("real_level", 1);
    }

    public int GetCurrentSubLevel()
    {
        return (GetCurrentRealLevel() - 1) % 3 + 1;
    }

    public int GetCurrentBigLevel()
    {
        return (GetCurrentRealLevel() - 1) / 3 + 1;
    }

    public int GetCurrentShowBigLevel()
    {
        return GetCurrentBigLevel();
    }
    #endregion

    #region 金币与皮肤
    public int GetCurrentCoin()
    {
        return PlayerPrefs.GetInt("coin_num", 0);
    }

    public void UseCoin(int coinNum)
    {
        PlayerPrefs.SetInt("coin_num", GetCurrentCoin() - coinNum);
    }

    /// <summary>
    /// Saves the coins; showNow makes every coin display show the new total at once.
    /// </summary>
    public void AddCoin(int coinNum, bool showNow)
    {
        PlayerPrefs.SetInt("coin_num", GetCurrentCoin() + coinNum);
        if (showNow)
        {
            foreach (CoinLayerUI coinLayer in FindObjectsOfType<CoinLayerUI>())
                coinLayer.DirectShow();
        }
    }

    /// <summary>
    /// Never saved reads as CoinLock.
    /// </summary>
    public LockType GetItemLockState(string itemKey)
    {
        return (LockType)PlayerPrefs.GetInt("lock_" + itemKey, (int)LockType.CoinLock);
    }

    public void UnlockItem(string itemKey)
    {
        PlayerPrefs.SetInt("lock_" + itemKey, (int)LockType.Unlock);
    }

    public int GetCurrentBallNo()
    {
        return PlayerPrefs.GetInt("current_ball", 1);
    }

    public void SetCurrentBallNo(int ballNo)
    {
        PlayerPrefs.SetInt("current_ball", ballNo);
    }
    #endregion
}
