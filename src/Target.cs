/*
 * Base class for hittable level targets. A Ball, Missile or PlayerBullet hit spawns a hit effect
 * and a medium haptic pulse, then calls Hit, which counts lifeNum down. Subclasses override HitAni
 * for non-final hits and OpenAni for the final hit. OpenAniFinish asks GameManager to destroy the
 * target, at most once. While a ball cannon is active the collider is a trigger, so hits arrive
 * through OnTriggerEnter2D instead of OnCollisionEnter2D.
 */
using UnityEngine;
using DG.Tweening;

public class Target : ItemBase
{
    public int lifeNum = 1;

    protected Animator mAnimator;
    private BoxCollider2D collider2d;
    protected override void Awake()
    {
        base.Awake();

        mAnimator = this.gameObject.GetComponent<Animator>();
        collider2d = this.gameObject.GetComponent<BoxCollider2D>();
    }
    protected override void Start()
    {
        base.Start();
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ball"||collision.gameObject.tag == "Missile" || collision.gameObject.tag == "PlayerBullet")
        {
            // A collision supplies a contact point for the effect; the trigger path below has none
            // and uses the target's own position.
            CandyUtils.InstantiatePrefab("Effect/ball_hittarget").transform.position = collision.contacts[0].point;
            GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Medium);
            Hit(collision.gameObject.tag);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Ball" || collision.tag == "Missile" || collision.tag == "PlayerBullet")
        {
            //击中目标时全局减速
            if (collision.tag == "Ball")
            {
                Singleton<GameManager>.Instance.TimeScale(0.2f);

                Sequence mySequence = DOTween.Sequence();
                mySequence.AppendInterval(0.5f);
                mySequence.AppendCallback(() => Singleton<GameManager>.Instance.TimeScaleNormal());
                // This sequence runs on unscaled time, so normal speed returns after 0.5 real
                // seconds instead of being stretched by the 0.2 slowdown.
                mySequence.SetUpdate(true);
            }
            CandyUtils.InstantiatePrefab("Effect/ball_hittarget").transform.position = this.transform.position;
            GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Medium);
            Hit(collision.tag);
        }
    }

    public void Hit(string hitTag = "Ball")
    {

        // Trace with lifeNum 2: the first hit leaves 1 and plays HitAni, the second leaves 0 and
        // runs the destroy branch, and a third returns here. A negative lifeNum is never
        // decremented and takes the destroy branch on every hit.
        if (lifeNum == 0)
        {
            return;
        }
        if (lifeNum > 0)
        {
            lifeNum--;
        }
       
        Singleton<GameManager>.Instance.mLastHitBoxTag = hitTag;
        if (lifeNum>0)
        {
            HitAni();
        }
        else
        {
            // The collider is disabled first so no further contacts reach Hit while the open
            // animation plays.
            this.gameObject.GetComponent<Collider2D>().enabled = false;
            Singleton<GameManager>.Instance.DestroyTargetNoAni();
            OpenAni();      
            if (Singleton<GameManager>.Instance.CheckLevelStartFinish())
            {
                PanelManager.Create<SuccessText>("UI/Prefabs/SuccessText", GameObject.Find("Canvas"), null, PanelManager.CloseType.None, 0.9f, DG.Tweening.Ease.InOutSine);
                CandyUtils.InstantiatePrefab("UI/Prefabs/SuccessParticlePanel", GameObject.Find("Canvas"));
            }
        }
       

    }

    protected virtual void HitAni()
    {

    }
    protected virtual void OpenAni()
    {

    }

    private bool isDestroy = false;
    protected virtual void OpenAniFinish()
    {
        if (lifeNum==0)
        {
            if (!isDestroy)
            {
                isDestroy = true;
                Singleton<GameManager>.Instance.DestroyTarget();
            }
        }  

    }

    protected override void OnBallCannonStart()
    {
        base.OnBallCannonStart();
        collider2d.isTrigger = true;
    }
    protected override void OnBallCannonEnd()
    {
        base.OnBallCannonEnd();
        collider2d.isTrigger = false;
    }

}
