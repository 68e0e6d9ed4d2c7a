/*
 * Box target that pays out coins. Each non-final hit plays a hit animation and may fling a few
 * coins. The final hit plays the open animation and the success sound, and pauses the game when
 * the level is finished. StartShowCoinAni, SlowDown and EndShowCoinAni stage a 50-coin burst with
 * heavy haptics under a 0.1 time scale, then restore normal speed. Coins are credited to
 * GameManager at once, and each flying sprite adds 1 to the UI counter when it arrives.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Cinemachine;

public class TargetBox : Target
{
    protected override void Awake()
    {
        base.Awake();
        CandyUtils.FindGameObject("Camera", "BombCamera").GetComponent<CinemachineVirtualCamera>().Follow = this.gameObject.transform;
    }

    protected override void HitAni()
    {
        base.HitAni();

        mAnimator.Play("box@Hit", 0, 0);
        // Hit has already decremented lifeNum, so a box starting at 3 gives 2 coins on its first
        // hit and 5 on its second; other counts give none.
        if (lifeNum==2)
        {
            CoinFly(2,true);
        }
        else if (lifeNum == 1)
        {
            CoinFly(5,true);
        }
        SampleSound2D.PlayEffect("HitBox");
    }

    private void BoxShake()
    {
        GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Heavy);
    }
    protected override void OpenAni()
    {
        base.OpenAni();
        mAnimator.Play("box@Open");
        if(Singleton<GameManager>.Instance.CheckLevelStartFinish())
        {
            Singleton<GameManager>.Instance.PauseGame();
        }
        SampleSound2D.PlayEffect("Success");
    }

    private void StartShowCoinAni()
    {
        CoinFly(50);
    }

    private void SlowDown()
    {
        // Invoke delays follow scaled time, so under the 0.1 time scale set below, the 0.01 and
        // 0.02 pulses land about 0.1 and 0.2 real seconds later.
        Invoke("BoxShake",0f);
        Invoke("BoxShake", 0.01f);
        Invoke("BoxShake", 0.02f);
        Singleton<GameManager>.Instance.TimeScale(0.1f);
    }

    private void EndShowCoinAni()
    {
        Singleton<GameManager>.Instance.TimeScaleNormal();
        CancelInvoke("BoxShake");
    }

    private void CoinFly(int coinNum,bool fast=false)
    {
        AddCoinHit.ShowAddCoin(gameObject, coinNum);
        GameObject uiGo=CandyUtils.FindGameObject("Canvas", "CoinLayer");
        uiGo.SetActive(true);
        // The full amount is credited here; the sprites below only drive the counter animation.
        Singleton<GameManager>.Instance.AddCoin(coinNum,false);
        CoinLayerUI coinScript = uiGo.GetComponent<CoinLayerUI>();
        GameObject targetPosGo = CandyUtils.FindGameObject(uiGo, "targetPos");
        for (int i=0;i< coinNum; i++)
        {
            GameObject coinGo = CandyUtils.InstantiatePrefab("Entities/Prefabs/object/coinGot",gameObject);
            SpriteRenderer coinSp = coinGo.GetComponent<SpriteRenderer>();
            coinSp.sortingLayerName = "Item";
            coinSp.sortingOrder = 7;
            Sequence mySequence = DOTween.Sequence();
            float delayTime = UnityEngine.Random.Range(0.1f, 1f);
            if (fast)
            {
                delayTime= UnityEngine.Random.Range(0.1f, 0.2f);
            }
            mySequence.AppendInterval(delayTime);
            Vector3 randPos = new Vector3(coinGo.transform.position.x+ UnityEngine.Random.Range(-5f, 5f), coinGo.transform.position.y- UnityEngine.Random.Range(-1f, 1f),0);
            if (fast)
            {
                randPos = new Vector3(coinGo.transform.position.x + UnityEngine.Random.Range(-2f, 2f), coinGo.transform.position.y - UnityEngine.Random.Range(-1f, 1f), 0);
            }
            mySequence.Append(coinGo.transform.DOJump(randPos,3, 1, 0.5f));
            // At delay + 0.4, near the end of the 0.5 s first jump, the sprite moves to the Top
            // layer so it draws above other items on its way to the counter.
            mySequence.InsertCallback(delayTime+0.4f, () => {
                coinSp.sortingLayerName = "Top";
                coinSp.sortingOrder = 999;
            }
            );
            mySequence.AppendCallback(() => {
                coinGo.transform.DOJump(targetPosGo.transform.position, 1, 1, 0.5f);
            }
            );
            // The second jump is started in a callback rather than appended, so this matching 0.5
            // s interval is what waits for it before the coin is counted and destroyed.
            mySequence.AppendInterval(0.5f);
            mySequence.AppendCallback(() => {
                coinScript.AddCoinAni(1);
                Destroy(coinGo);
            }
            );

        }
    }
}
