using UnityEngine;
using UnityEngine.UI;

public class AddCoinHit
{
    /// <summary>
    /// A "+n" label at the object, gone after a moment.
    /// </summary>
    public static void ShowAddCoin(GameObject go, int coinNum)
    {
        GameObject labelGo = CandyUtils.InstantiatePrefab("UI/Prefabs/AddCoinHit");
        labelGo.transform.position = go.transform.position;
        labelGo.GetComponent<Text>().text = "+" + coinNum;
        Object.Destroy(labelGo, 1f);
    }
}
