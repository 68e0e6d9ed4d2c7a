/*
 * Builds the skin shop on Awake: fills the "@key" labels, adds one BallElement under "content" for
 * each skin template and loads its LockItem with that key, then makes "close" remove the panel
 * with a click sound; RefreshUI relays to OnUIRefresh.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ball-skin shop: one BallElement a skin template; each element refreshes on OnUIRefresh.
/// </summary>
public class ChangeClothPanel : EffectWidget
{
    public ED_Void OnUIRefresh;

    protected override void SuperOnAwake()
    {
        CandyUtils.AutoSetLabel(gameObject);
        GameObject content = CandyUtils.FindGameObject(gameObject, "content");
        foreach (ItemTemplate tem in ItemTemplate.GetAll())
        {
            GameObject element = CandyUtils.InstantiatePrefab("UI/Prefabs/BallElement", content);
            element.GetComponent<LockItem>().LoadItem(tem.key);
        }

        GameObject closeGo = CandyUtils.FindGameObject(gameObject, "close");
        closeGo.GetComponent<Button>().onClick.AddListener(DirectDestroy);
        closeGo.AddComponent<CustomButton>();
    }

    protected override void SuperOnStart()
    {
    }

    public void RefreshUI()
    {
        // Null until some element has subscribed.
        if (OnUIRefresh != null)
        {
            OnUIRefresh();
        }
    }
}
