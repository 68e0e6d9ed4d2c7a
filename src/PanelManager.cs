using System;
using DG.Tweening;
using UnityEngine;

public class PanelManager
{
    /// <summary>
    /// These panels close themselves, so there is no other way to close them.
    /// </summary>
    public enum CloseType
    {
        None
    }

    /// <summary>
    /// Makes the prefab under parent, hands its T to onCreate, then opens it with a scale effect
    /// from fromScale to 1 after the delay. onClose runs when the panel is removed.
    /// </summary>
    public static T Create<T>(string path, GameObject parent, Action<T> onCreate = null, CloseType closeType = CloseType.None,
        float fromScale = 0.9f, Ease ease = Ease.OutBack, Action onClose = null, float delay = 0f) where T : EffectWidget
    {
        GameObject go = CandyUtils.InstantiatePrefab(path, parent);
        T panel = go.GetComponent<T>();
        panel.onClose = onClose;
        if (onCreate != null)
        {
            onCreate(panel);
        }
        go.transform.localScale = Vector3.one * fromScale;
        go.transform.DOScale(1f, 0.2f).SetEase(ease).SetDelay(delay).SetUpdate(true);
        return panel;
    }
}
