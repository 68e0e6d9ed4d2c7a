/*
 * Shows the tutorial overlay during a level. It hides when the level fails, shows again on reborn,
 * and on level finish unsubscribes and plays the tutorial@out animation.
 */
using Candy;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    void Awake()
    {
        CandyUtils.AutoSetLabel(gameObject);
        Singleton<GameManager>.Instance.OnLevelFinish += HideAndDestroy;
        Singleton<GameManager>.Instance.OnLevelFail += Hide;
        Singleton<GameManager>.Instance.OnLevelReborn += Show;
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }

    public void HideAndDestroy()
    {
        Singleton<GameManager>.Instance.OnLevelFinish -= HideAndDestroy;
        Singleton<GameManager>.Instance.OnLevelFail -= Hide;
        Singleton<GameManager>.Instance.OnLevelReborn -= Show;
        // Unity's overloaded null check is false for a destroyed component, so no animation is
        // played on one.
        if (this != null)
        {
            gameObject.GetComponent<Animator>().Play("tutorial@out");
        }
    }
    void DestroySelf()
    {
        Destroy(gameObject);
    }

    void Show()
    {
        gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        // Unsubscribing is skipped while the quitting flag is set, so Instance is not touched
        // then.
        if (!Singleton<GameManager>.applicationIsQuitting)
        {
            Singleton<GameManager>.Instance.OnLevelFinish -= HideAndDestroy;
            Singleton<GameManager>.Instance.OnLevelFail -= Hide;
            Singleton<GameManager>.Instance.OnLevelReborn -= Show;
        }
    }
}
