using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A coin count shown in its "num" Text.
/// </summary>
public class CoinLayerUI : MonoBehaviour
{
    Text mNumText;
    int mShowCoin;

    void Awake()
    {
        mNumText = CandyUtils.FindComponent<Text>(gameObject, "num");
    }

    void Start()
    {
        DirectShow();
    }

    /// <summary>
    /// Shows the saved coins at once.
    /// </summary>
    public void DirectShow()
    {
        mShowCoin = GameManager.Instance.GetCurrentCoin();
        mNumText.text = mShowCoin.ToString();
    }

    /// <summary>
    /// Adds to what is shown, as each flying coin lands.
    /// </summary>
    public void AddCoinAni(int coinNum)
    {
        mShowCoin += coinNum;
        mNumText.text = mShowCoin.ToString();
    }
}
