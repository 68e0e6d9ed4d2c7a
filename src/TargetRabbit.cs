/*
 * Rabbit target with an emotion child object. The object is shown when a level finishes loading,
 * and its angry-out animation plays once when the level starts. These handlers are subscribed to
 * GameManager events in Awake and removed in OnDestroy.
 */
using System;
using UnityEngine;

public class TargetRabbit : Target
{
    private GameObject mEmotionGo;
    private Animator mEmotionAnimator;


    protected override void Awake()
    {
        base.Awake();

        mEmotionGo = CandyUtils.FindGameObject(gameObject, "emotion");
        mEmotionAnimator = mEmotionGo.GetComponent<Animator>();

        Singleton<GameManager>.Instance.OnLevelLoadFinish += ShowAngry;
        Singleton<GameManager>.Instance.OnLevelStart += HideAngry;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // This is skipped while the application quits, so GameManager's Instance is not touched
        // during shutdown.
        if (!Singleton<GameManager>.applicationIsQuitting)
        {
            Singleton<GameManager>.Instance.OnLevelStart -= HideAngry;
            Singleton<GameManager>.Instance.OnLevelLoadFinish -= ShowAngry;
        }
    }

    protected override void OpenAni()
    {
        base.OpenAni();
        mAnimator.Play("target@Die");

        ParticleSystem targetDieParticle = CandyUtils.InstantiatePrefab("Effect/target_die").GetComponent<ParticleSystem>();
        targetDieParticle.transform.position = transform.position;

        mEmotionAnimator.Play("emotion@sadShow");
        if (Singleton<GameManager>.Instance.CheckLevelStartFinish())
        {
            Singleton<GameManager>.Instance.PauseGame();
            Singleton<GameManager>.Instance.TimeScaleNormal();
        }
        // Random.Range with int arguments excludes the upper bound, so this picks HitTarget1 to
        // HitTarget4.
        SampleSound2D.PlayEffect("HitTarget"+ UnityEngine.Random.Range(1,5));
    }

    protected override void OpenAniFinish()
    {
        // DestroySelf runs before the base method, which then asks GameManager to destroy the
        // target once.
        DestroySelf();
        base.OpenAniFinish();
    }

    private bool isHideAngry = false;
    private void HideAngry()
    {
        if (!isHideAngry)
        {
            isHideAngry = true;
            mEmotionAnimator.Play("emotion@angryOut");
        }
    }

    private void ShowAngry()
    {
        mEmotionGo.SetActive(true);
    }

}
