/*
 * Relays a frame-animation finish to whatever handler another script assigns, and offers public
 * methods that hide the object, stop its Animator or destroy it.
 */
using Assets.FlyObjects.Effects;
using UnityEngine;

/// <summary>
/// 动画回调,用于任何Controller挂载这个脚本时的序列帧动作结束后的回调函数
/// </summary>
public class AnimationEventCallback : MonoBehaviour
{
    public delegate void OnAnimationEventCallback();

    public OnAnimationEventCallback onAnimationEventCallback;

    /// <summary>
    /// 序列帧动画完成回调事件,用于触发所需要的Action,比如销毁自己或关闭等操作。
    /// </summary>
    public void AminationEventCallback()
    {
        // The check avoids a NullReferenceException when no handler has been assigned.
        if (onAnimationEventCallback != null)
        {
            onAnimationEventCallback();
        }

    }

    public void DisableSelf()
    {
        this.gameObject.SetActive(false);
    }

    public void DisableAnimator()
    {
        gameObject.GetComponent<Animator>().enabled = false;
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
