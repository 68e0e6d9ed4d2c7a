using System;
using UnityEngine;

/// <summary>
/// Base of the UI widgets: Awake runs SuperOnAwake and Start runs SuperOnStart.
/// </summary>
public abstract class EffectWidget : MonoBehaviour
{
    /// <summary>
    /// Set by PanelManager.Create; runs when the widget is removed.
    /// </summary>
    public Action onClose;

    private void Awake()
    {
        SuperOnAwake();
    }

    private void Start()
    {
        SuperOnStart();
    }

    protected abstract void SuperOnAwake();

    protected abstract void SuperOnStart();

    /// <summary>
    /// Removes the widget at once, without a closing effect.
    /// </summary>
    public void DirectDestroy()
    {
        if (onClose != null)
        {
            onClose();
        }
        Destroy(gameObject);
    }
}
