/*
 * Runs the level-complete panel. It fills in the current and next level numbers and the sub-level
 * progress, wires the Continue and double-coin buttons, and swaps the scene's coin display for the
 * panel's own. Continue loads the active scene again through LoadingScene. The double button plays
 * a rewarded ad; when the callback reports it finished, CoinFly grants 50 more coins, the button
 * hides itself and the text shows a total of 100. Each ad outcome is logged to analytics.
 */
using Assets.FlyObjects.Effects;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SuccessPanel : EffectWidget
{
    Text mNumText;
    GameObject mCoinUiGo;
    GameObject mDoubleCoinGo;

    protected override void SuperOnAwake()
    {
        SetLevelInfo();
        CandyUtils.AutoSetLabel(gameObject);
        GameObject go = CandyUtils.FindGameObject(gameObject, "Continue");
        go.GetComponent<Button>().onClick.AddListener(OnContinueClick);
        go.AddComponent<CustomButton>();

        mDoubleCoinGo = CandyUtils.FindGameObject(gameObject, "X2");
        mDoubleCoinGo.GetComponent<Button>().onClick.AddListener(OnDoubleCoinClick);
        mDoubleCoinGo.AddComponent<CustomButton>();
        mNumText = CandyUtils.FindGameObject(gameObject, "num").GetComponent<Text>();
        // Base reward shown; it becomes 100 only after the doubling ad completes.
        mNumText.text = "50";

        SampleSound2D.PlayEffect("UIIn");

    }

    protected override void SuperOnStart()
    {
        // Hides the Canvas coin layer so only the panel's own CoinLayer shows; CoinFly later
        // animates coins into this one.
        CandyUtils.FindGameObject("Canvas", "CoinLayer").SetActive(false);
        mCoinUiGo = CandyUtils.FindGameObject(gameObject, "CoinLayer");
        CoinLayerUI coinScript = mCoinUiGo.GetComponent<CoinLayerUI>();
        coinScript.DirectShow();
    }

    public void SetLevelInfo()
    {
        GameObject container = CandyUtils.FindGameObject(gameObject, "LevelLayer");
        Text nowLevelText = CandyUtils.FindComponent<Text>(CandyUtils.FindGameObject(container, "NowLevel"), "num");
        Text nextLevelText = CandyUtils.FindComponent<Text>(CandyUtils.FindGameObject(container, "NextLevel"), "num");
        int nowLevel = Singleton<GameManager>.Instance.GetCurrentShowBigLevel();
        // The next level is one above the shown big level: 4 shows as 4, then 5.
        int nextLevel = nowLevel + 1;
        nowLevelText.text = nowLevel.ToString();
        nextLevelText.text = nextLevel.ToString();

        int subLevel = Singleton<GameManager>.Instance.GetCurrentSubLevel();
        // Three sub-level markers named "1" to "3": earlier ones show fill, the current one shows
        // now, and later ones show neither. With subLevel 2, marker 1 is filled, marker 2 shows
        // now and marker 3 is empty.
        for (int i = 1; i <= 3; i++)
        {
            var subLevelGo = CandyUtils.FindGameObject(container, i.ToString());
            var nowGo = CandyUtils.FindGameObject(subLevelGo, "now");
            var fillGo = CandyUtils.FindGameObject(subLevelGo, "fill");
            if (i == subLevel)
            {
                nowGo.SetActive(true);
                fillGo.SetActive(false);
            }
            else if (i < subLevel)
            {
                fillGo.SetActive(true);
                nowGo.SetActive(false);
            }
            else
            {
                fillGo.SetActive(false);
                nowGo.SetActive(false);
            }
        }
    }


    void OnContinueClick()
    {
        if (!CandyUtils.CanClick("Continue")) return;
        // Passes the active scene's name, so Continue loads this same scene again.
        LoadingScene.GotoScene(SceneManager.GetActiveScene().name, "LoadingScene");
        SampleSound2D.PlayEffect("UIOut");
    }

    void OnDoubleCoinClick()
    {
        if (!CandyUtils.CanClick("doubleCoin")) return;
        // When no ad is ready, the failure is logged with reason notready and a floating tip is
        // shown instead.
        if (GameApplication.Instance.IsIncentivizedAdAvailable())
        {
            GameApplication.Instance.ShowIncentivizedAd((isFinish) =>
            {
                if (isFinish)
                {
                    // The level is logged as big-sub, for example "3-2", together with the real
                    // level number.
                    GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>() {
                        { "level",Singleton<GameManager>.Instance.GetCurrentBigLevel()+"-"+ Singleton<GameManager>.Instance.GetCurrentSubLevel() },
                        { "realLevel", Singleton<GameManager>.Instance.GetCurrentRealLevel() },
                        { "type", "double" },
                        { "action","ok" },
                    });
                    // Adds another 50 on top of the base 50; hiding X2 stops the reward being
                    // doubled twice.
                    CoinFly(50);
                    mDoubleCoinGo.SetActive(false);
                    mNumText.text = "100";
                    SampleSound2D.PlayEffect("Success");
                }
                else
                {
                    GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>() {
                        { "level",Singleton<GameManager>.Instance.GetCurrentBigLevel()+"-"+ Singleton<GameManager>.Instance.GetCurrentSubLevel() },
                        { "realLevel", Singleton<GameManager>.Instance.GetCurrentRealLevel() },
                        { "type", "double" },
                        { "action", "fail"},
                        { "reason","cancel" },
                    });
                }
            });
        }
        else
        {
            GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>() {
                        { "level",Singleton<GameManager>.Instance.GetCurrentBigLevel()+"-"+ Singleton<GameManager>.Instance.GetCurrentSubLevel() },
                        { "realLevel", Singleton<GameManager>.Instance.GetCurrentRealLevel() },
                        { "type", "double" },
                        { "action", "fail"},
                        { "reason","notready" },
            });
            PanelManager.Create<FlyTipPanel>("UI/Prefabs/FlyTextUI", GameObject.Find("Canvas"), (panel) =>
            {
                panel.SetText(StringTemplate.Tem("tips:noad").text);
            });
        }

    }
    void CoinFly(int coinNum)
    {
        // The coins are credited at once; the flying coins below only animate the counter, with
        // one AddCoinAni(1) per coin.
        Singleton<GameManager>.Instance.AddCoin(coinNum, false);
        CoinLayerUI coinScript = mCoinUiGo.GetComponent<CoinLayerUI>();
        Vector3 targetPos = CandyUtils.FindGameObject(mCoinUiGo, "targetPos").transform.position;
        Vector3 originPos = mDoubleCoinGo.transform.position;
        var game = GameObject.Find("Game");
        // One coin object is spawned per unit, so 50 coins means 50 sequences.
        for (int i = 0; i < coinNum; i++)
        {
            var coinGo = CandyUtils.InstantiatePrefab("Entities/Prefabs/object/coinGot", game);
            coinGo.transform.position = originPos;
            var sequence = DOTween.Sequence();
            // Each coin waits 0.1 to 1 second, jumps to a random point up to 5 units sideways and
            // 1 vertically, then jumps to targetPos.
            var delayTime = Random.Range(0.1f, 1f);
            sequence.AppendInterval(delayTime);
            var randPos = new Vector3(coinGo.transform.position.x + Random.Range(-5f, 5f), coinGo.transform.position.y - Random.Range(-1f, 1f), 0);
            // InsertCallback uses an absolute time. With a 0.3 delay, the first jump runs from 0.3
            // to 0.8, the sorting order rises to 99 at 0.7, the second jump ends at 1.3, and the
            // coin is then counted and destroyed.
            sequence
                .Append(coinGo.transform.DOJump(randPos, 3, 1, 0.5f))
                .InsertCallback(delayTime + 0.4f, () => { coinGo.GetComponent<SpriteRenderer>().sortingOrder = 99; })
                .Append(coinGo.transform.DOJump(targetPos, 1, 1, 0.5f))
                .AppendCallback(() =>
                {
                    coinScript.AddCoinAni(1);
                    GameObject.Destroy(coinGo);
                });
        }
    }

}
