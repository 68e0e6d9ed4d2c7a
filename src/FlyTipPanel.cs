/*
 * Finds its "text" child on Awake, then on Start rises 100 units over 1.5 s and removes itself;
 * SetText needs Awake to have run.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tip that floats up and removes itself.
/// </summary>
public class FlyTipPanel : EffectWidget
{
    Text mText;

    protected override void SuperOnAwake()
    {
        mText = CandyUtils.FindComponent<Text>(gameObject, "text");
    }

    protected override void SuperOnStart()
    {
        RectTransform rect = (RectTransform)transform;
        // Runs on unscaled time, so the tip still rises while Time.timeScale is 0.
        rect.DOAnchorPosY(rect.anchoredPosition.y + 100f, 1.5f).SetUpdate(true).OnComplete(DirectDestroy);
    }

    public void SetText(string text)
    {
        mText.text = text;
    }
}
