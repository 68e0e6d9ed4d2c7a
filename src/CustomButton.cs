using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Click feedback of a button: plays the "Button1" effect on each click.
/// </summary>
public class CustomButton : MonoBehaviour
{
    void Awake()
    {
        Button btn = gameObject.GetComponent<Button>();
        if (btn != null)
        {
            btn.onClick.AddListener(() => SampleSound2D.PlayEffect("Button1"));
        }
    }
}
