/*
 * Holds one sale reward item. Its ID is matched against the sale config by UISalePage, and SetText
 * writes the same text to all three caption layers.
 */
using UnityEngine;

public class UISaleItemPanel : MonoBehaviour
{
    public string ID;

    public TMPro.TextMeshProUGUI Caption_1;

    public TMPro.TextMeshProUGUI Caption_2;

    public TMPro.TextMeshProUGUI Caption_3;

    public void SetText(string text)
    {
        Caption_1.text = text;
        Caption_2.text = text;
        Caption_3.text = text;
    }

}
