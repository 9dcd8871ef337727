/*
 * Shows amount out of max as a fill ratio and a label; for example, 3 and 10 give a fill of 0.3
 * and the label "3 / 10". A max of zero gives a non-finite fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProgressBar : MonoBehaviour
{
    public const string Separator = " / ";

    public Image Progress;

    public TMPro.TextMeshProUGUI Label;

    public void Setup(int amount, int max)
    {
        Progress.fillAmount = (float)amount / max;
        Label.text = amount + Separator + max;
    }
}
