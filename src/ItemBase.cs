using UnityEngine;

/// <summary>
/// Base of the level's items: joins the ball cannon's start and end events of GameManager.
/// </summary>
public class ItemBase : MonoBehaviour
{
    protected virtual void Awake()
    {
        Singleton<GameManager>.Instance.OnBallCannonStart += OnBallCannonStart;
        Singleton<GameManager>.Instance.OnBallCannonEnd += OnBallCannonEnd;
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
        if (!Singleton<GameManager>.applicationIsQuitting)
        {
            Singleton<GameManager>.Instance.OnBallCannonStart -= OnBallCannonStart;
            Singleton<GameManager>.Instance.OnBallCannonEnd -= OnBallCannonEnd;
        }
    }

    protected virtual void OnBallCannonStart()
    {
    }

    protected virtual void OnBallCannonEnd()
    {
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
