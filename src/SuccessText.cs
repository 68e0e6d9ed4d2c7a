/*
 * Shows a randomly chosen finish caption and destroys itself when the AnimationEventCallback on
 * the same object fires.
 */
using Assets.FlyObjects.Effects;
using UnityEngine;
using UnityEngine.UI;

public class SuccessText : EffectWidget
{
    AnimationEventCallback animationCallback;
    Image image;
    protected override void SuperOnAwake()
    {
        image = CandyUtils.FindGameObject(gameObject, "Image").GetComponent<Image>();
        // Random.Range with ints excludes the top value, so the index runs from 1 to 5.
        image.sprite = Resources.Load<Sprite>("UI/Textures/Finish/Text/text_0" + Random.Range(1, 6));
        image.SetNativeSize();
        animationCallback = gameObject.GetComponent<AnimationEventCallback>();
        animationCallback.onAnimationEventCallback += () =>
        {
            DirectDestroy();
        };
    }

    protected override void SuperOnStart()
    {
    }

}
